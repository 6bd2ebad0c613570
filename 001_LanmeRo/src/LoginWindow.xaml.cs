/*
 * Lets a logged-in user pick contacts, type a message and send it without blocking the window. The
 * constructor loads the user's contacts through SMSfunc and wires a BackgroundWorker. The send
 * button copies the recipient text, the message and the array SMSfunc.SMS builds from it into
 * fields, then starts the worker. The worker logs in, sends once per array element, saves history
 * if all went OK, and the completion handler shows the status. Selecting contacts toggles their
 * numbers in a semicolon-terminated list mirrored into phnnoTB.
 */
using System;
using System.Text;
using System.Windows;
using LanmeRo;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using PGK.Extensions;
using System.Windows.Threading;


namespace LanmeRo
{
    /// <summary>
    /// Interaction logic for programWindow.xaml
    /// </summary>
    public partial class programWindow : Window
    {
        /// <summary>
        /// Static, so creating another programWindow overwrites the credentials and connection
        /// string every instance reads.
        /// </summary>
        private static string _uname;
        private static string _password;
        private static string _connectionstring;
        readonly smsfunctions SMSfunc;
        private readonly System.ComponentModel.BackgroundWorker _backgroundWorker = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// SMS, smstext and tempSMS are set on the UI thread just before RunWorkerAsync and read by
        /// DoWork, so they must be assigned first.
        /// </summary>
        string[] SMS;
        /// <summary>
        /// Written by DoWork on the worker thread and read by RunWorkerCompleted once the worker
        /// ends.
        /// </summary>
        string _status;
        /// <summary>
        /// Holds numbers as "n1;n2;", each entry ending in ";", which the toggle logic in
        /// ContactLst_SelectionChanged relies on.
        /// </summary>
        private readonly StringBuilder numberlist = new StringBuilder();
        string smstext;
        string tempSMS;

        public programWindow(string username, string password, string connectionstring)
        {
            InitializeComponent();
            // Extended selection lets several contacts be picked, each pick adding its number.
            ContactLst.SelectionMode = System.Windows.Controls.SelectionMode.Extended;

            _uname = username;
            _password = password;
            _connectionstring = connectionstring;

            SMSfunc = new smsfunctions(connectionstring);
            try
            {
                var names = new System.Collections.Generic.List<string>();
                names = SMSfunc.getContacts(_uname);
                for (int i = 0; i < names.Count; i++)
                {
                    ContactLst.Items.Add(names[i]);
                }
            }
            catch (Exception ex)
            {
                // A failed load only reports the exception; the window still opens with whatever
                // was added.
                MessageBox.Show(ex.ToString());
            }

            // Handlers are attached once per window, so repeated sends reuse the same worker.
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
        }

        private void sndSMSbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                statusTB.Text = "";

                if (phnnoTB.Text != "")
                {
                    // Throwing here routes a second send, made while the worker runs, into the
                    // busy-message catch below.
                    if (_backgroundWorker.IsBusy)
                        throw new InvalidOperationException();
                    // If building the array throws, the general catch below reports a connection
                    // problem and the worker is not started.
                    SMS = SMSfunc.SMS(MsgTb.Text);
                    smstext = phnnoTB.Text;
                    tempSMS = MsgTb.Text;
                    _backgroundWorker.RunWorkerAsync();
                }
                else
                {
                    statusTB.Text = "Please Enter a number......";
                }
               
            }
            catch (System.InvalidOperationException )
            {
                MessageBox.Show("Busy Sending SMS,Try later");
            }
            catch (Exception)
            {
                MessageBox.Show("Please Check Your Connection!!");
            }
        }

        private void MsgTb_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            statusTB.Text = "";
            chCountTB.Text = Convert.ToString(MsgTb.Text.Length);
            // The part count comes from SmsCounter, not from the character count shown above it.
            smsconterTB.Text = Convert.ToString(SMSfunc.SmsCounter(MsgTb.Text));
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        private void minBtn_Click(object sender, RoutedEventArgs e)
        {
            Window.WindowState = WindowState.Minimized;
        }

        private void helpBtn_Click(object sender, RoutedEventArgs e)
        {
            var abt = new LanmeRo.AboutFrm();
            abt.Show();
        }

        private void clearBtn_Click(object sender, RoutedEventArgs e)
        {
            MsgTb.Clear();
            chCountTB.Text = "0";
        }

        private void addContactBtn_Click(object sender, RoutedEventArgs e)
        {
            var phnnonum = phnnoTB.Text.RemoveAllSpecialCharacters();
            // An empty number is accepted, so the add form can open with no number prefilled.
            if (phnnonum.IsNumeric() || (phnnonum == ""))
            {
                // Only names returned by getUsers may add contacts; any other login is reported as
                // temporary.
                if (SMSfunc.getUsers().Contains(_uname))
                {
                    var addcontact = new LanmeRo.addcontact(phnnoTB.Text, _uname, _connectionstring);
                    addcontact.Show();
                }
                else
                {
                    MessageBox.Show("Your Account Is A Temporary Account!!");
                }
            }
            else
            {
                statusTB.Text = "Please Enter a valid Mobile Number.....";
            }
        }

        private void ContactLst_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            delinfoTB.Visibility = System.Windows.Visibility.Hidden;
            try
            {
                // A selection change toggles the number of the contact it selects. If it is already
                // in the list, it is removed with its trailing ";". Otherwise it is appended with one.
                var tempnumber = numberlist.ToString();
                // When a change only deselects, AddedItems is empty, contact is null and the next
                // line throws, which the catch handles; deselecting does not remove a number.
                var contact = e.AddedItems.Count > 0 ? e.AddedItems[0] : null;
                var number = SMSfunc.getPhoneNo(contact.ToString(), _uname);
                // The leading ";" makes matches whole entries: with "111;222;", ";222;" matches,
                // but "1222;" would not match number 222.
                if ((";" + tempnumber).Contains(";" + number + ";"))
                {
                    string strreplace;
                    // The index in the prefixed string equals the number's start in numberlist.
                    // Example: ";111;222;" gives index 4, and removing 4 characters at 4 from
                    // "111;222;" leaves "111;".
                    int index = (";" + tempnumber).IndexOf(";" + number + ";");
                    strreplace = numberlist.ToString().Remove(index, number.Length + 1);
                    numberlist.Remove(0, numberlist.Length);
                    numberlist.Append(strreplace);
                }
                else
                {
                    numberlist.Append(number + ";");

                }
            }
            catch (NullReferenceException )
            {
                // Clearing the selection raises another change with no added items, which again
                // ends here without altering numberlist.
                ContactLst.UnselectAll();
            }
            // Runs after the catch too, so phnnoTB always shows the current list.
            phnnoTB.Text = numberlist.ToString();

        }

        private void contactSearchTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // If neither radio button is checked, the list stays empty.
            ContactLst.Items.Clear();
            if (nameRB.IsChecked == true)
            {
                try
                {
                    var names = new System.Collections.Generic.List<string>();
                    names = SMSfunc.getNames(contactSearchTB.Text, _uname);
                    if (names.Count > 0)
                    {
                        for (int i = 0; i < names.Count; i++)
                        {
                            ContactLst.Items.Add(names[i]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            else if (PNRB.IsChecked == true)
            {
                try
                {
                    var names = new System.Collections.Generic.List<string>();
                    names = SMSfunc.getNumbers(contactSearchTB.Text, _uname);
                    if (names.Count > 0)
                    {
                        for (int i = 0; i < names.Count; i++)
                        {
                            ContactLst.Items.Add(names[i]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void delbtn_Click(object sender, RoutedEventArgs e)
        {
            if (ContactLst.SelectedItem != null)
            {
                // Deletes by the displayed text; the list is not reloaded, so the entry stays
                // visible until the next search.
                SMSfunc.DeleteContact(ContactLst.SelectedItem.ToString(), _uname);
                delinfoTB.Visibility = System.Windows.Visibility.Visible;

            }
        }

        private void sentsmsBtn_Click(object sender, RoutedEventArgs e)
        {
            var sent = new LanmeRo.Sent_smsForm(_connectionstring, _uname);
            sent.Show();
        }

        private void _backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string Status = ""; 
            
            // Runs on the worker thread, so no controls are touched here; the login status is kept
            // in case no part is sent.
            var cookies = SMSClientLib.Login.Connect(_uname, _password, out Status);
            _status = Status;
            string[] siteparameters = SMSClientLib.Login.GetSiteParameters(cookies);
            var endnumber = "";
            // A pass overwrites _status only while every part so far went "OK", so the first failure stays.
            for (int i = 0; i < SMS.Length; i++)
            {
                endnumber = SMS[i];
                string send_procstatus = SMSClientLib.SendSMS.Send_Processing(smstext, endnumber, cookies, siteparameters);
                // The first pass always replaces the login status. Example: results OK, "X", OK
                // leave _status as "X".
                if (i == 0 || _status == "OK")
                    _status = send_procstatus;
            }
            // History is saved only when every part was sent.
            if (_status == "OK")
            {
                // The timestamp is DateTime.Now formatted with the current culture's default
                // format.
                SMSfunc.saveHistory(_uname, smstext,tempSMS,DateTime.Now.ToString());
            }
        }


        /// <summary>
        /// Shows _status, or the error that stopped the worker.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                statusTB.Text = _status;

            }
            else if (e.Error != null)
            {
                // An exception thrown in DoWork, for example from login or sending, ends up here
                // and its message is shown instead of _status.
                statusTB.Text = e.Error.Message;

            }
            else
            {
                statusTB.Text = _status;

                // Everything completed normally.
            }
        }
    }
}
