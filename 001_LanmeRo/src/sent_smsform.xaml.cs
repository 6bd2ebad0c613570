/*
 * Backs a window that lists the user's sent messages, newest first, as MainControl entries in a
 * stack panel. Recipients, times and texts come from three separate queries and are paired by
 * index, so each query must return its rows in the same order. Typing a numeric search replaces
 * the list with messages whose recipient contains that text and shows the matching contact name.
 */
using System.Windows;
using System.Windows.Controls;
using PGK.Extensions;
using BralaTo;

namespace LanmeRo
{
    public partial class Sent_smsForm
    {
        readonly smsfunctions _smsfunc;
        private readonly string _username;

         public Sent_smsForm(string Connectionstring, string Username)
         {
             InitializeComponent();
             _smsfunc = new smsfunctions(Connectionstring);
             _username = Username;
             scroller.Content = stckpnl;
             LoadSMSHistory();
         }

        public void LoadSMSHistory()
        {

            var count = _smsfunc.getRecipent(_username).Count;
            // Walks from the last row to the first so the most recently stored message ends up at
            // the top of the panel.
            for (int i = count - 1; i >= 0; i--)
            {
                // Each pass of the loop runs all three queries again and keeps only element i from
                // each.
                MainControl tmp = new MainControl(_smsfunc.getRecipent(_username)[i], _smsfunc.getSMStime(_username)[i], _smsfunc.getSMShistory(_username)[i]);
                stckpnl.Children.Add(tmp);
            }
        }

        

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void delABtn_Click(object sender, RoutedEventArgs e)
        {

            _smsfunc.deleteAllSMS(_username);
            confirmationTb.Visibility = Visibility.Visible;
            stckpnl.Children.Clear();
        }

        private void searchTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            CntB.Visibility=Visibility.Visible;
            // An empty or non-numeric search clears the name, hides CntB and reloads the full
            // history.
            if (searchTB.Text.Length > 0&&StringExtensions.IsNumeric(searchTB.Text))
            {
                stckpnl.Children.Clear();
                var count = _smsfunc.getSMSfor(_username, searchTB.Text).Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    MainControl tmp = new MainControl(searchTB.Text, _smsfunc.getSMStimefor(_username, searchTB.Text)[i], _smsfunc.getSMSfor(_username, searchTB.Text)[i]);
                    stckpnl.Children.Add(tmp);

                }
                // getSingleName needs an exact phone-number match, so a partly typed number shows
                // its fallback text even when messages matched.
                nametextBlock.Text = _smsfunc.getSingleName(searchTB.Text,_username);




            }
            else
            {
                stckpnl.Children.Clear();
                nametextBlock.Text = "";
                CntB.Visibility=Visibility.Hidden;
                LoadSMSHistory();


            }
        }
    }
}
