/*
 * Login window. At type load it reads a whole data file as the SQLite connection string, which its
 * own connection and an smsfunctions helper share. It lists saved user names and fills in the
 * stored password when one is picked. Login needs a non-empty password and can save the name and
 * password to accountinfo. It then opens programWindow with the credentials and connection string
 * and closes itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.IO;

using System.Data.SQLite;
using smsFilter;
using System.Diagnostics;

namespace LanmeRo
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Static initializers run in textual order, so the file is open before the next line reads
        /// it, and the static constructor closes it after all of them have run.
        /// </summary>
        private static readonly StreamReader s = File.OpenText(@"c:\DalleLinsmsData\contactdata.sms");
        private static readonly String read = s.ReadToEnd();
        public static StreamReader Reader;
        /// <summary>
        /// Instance fields initialize after the static ones, so read already holds the connection
        /// string here.
        /// </summary>
        private readonly SQLiteConnection Con = new SQLiteConnection(read);
        private readonly smsfunctions SMSFNC = new smsfunctions(read);
        static MainWindow()
        {
            // The connection string has been read by now; the data file is not held open.
            s.Close();
        }
        public MainWindow()
        {
            this.InitializeComponent();

            try
            {
                List<string> users = new List<string>();
                // If loading names throws, the error is shown in a message box and the window
                // still opens with whatever names were added.
                users = SMSFNC.getUsers();
                for (int i = 0; i < users.Count; i++)
                {
                    UserLst.Items.Add(users[i]);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }

        private void loginBtn_Click(object sender, RoutedEventArgs e)
        {
            if (W2SPassword.Password.Length == 0)
            {
                warningTB.Visibility = Visibility.Visible;
                return;
            }
            // Created before the save branch, so if saving fails this window is built but never
            // shown, and the login window stays open.
            programWindow nextWindow  = new programWindow(W2SUsername.Text, W2SPassword.Password, read);
            if (psavechk.IsChecked == true)
            {
                try
                {
                    SQLiteCommand cmd = Con.CreateCommand();
                    cmd.CommandText = "INSERT INTO accountinfo (username, password) VALUES (@name, @password)";
                    cmd.Parameters.Add(new SQLiteParameter("@name", W2SUsername.Text));
                    cmd.Parameters.Add(new SQLiteParameter("@password", W2SPassword.Password));
                    // The connection is open only for this insert, and the finally block closes it
                    // whether the insert or the window switch fails.
                    Con.Open();
                    cmd.ExecuteNonQuery();
                    // Showing the next window before closing this one keeps a window open, which
                    // matters under WPF's default last-window shutdown mode.
                    nextWindow.Show();
                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
                finally
                {
                    Con.Close();
                }
            }
            else
            {
                nextWindow.Show();
                this.Close();
            }
        }

        private void nuacBtn_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://site3.way2sms.com/jsp/UserRegistration.jsp");
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void UserLst_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The password is filled in first. Setting the username afterwards raises TextChanged,
            // which finds the name in the list and also disables the save box.
            string password = SMSFNC.getPassword(UserLst.SelectedItem.ToString());
            W2SPassword.Password = password;
            W2SUsername.Text = UserLst.SelectedItem.ToString();
            psavechk.IsEnabled = false;
        }

        private void W2SUsername_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The save box is enabled only for names not already listed, so a listed account
            // cannot be inserted again.
            if (UserLst.Items.Contains(W2SUsername.Text))
            {
                psavechk.IsEnabled = false;
            }
            else
            {
                psavechk.IsEnabled = true;
            }
        }
    }
}
