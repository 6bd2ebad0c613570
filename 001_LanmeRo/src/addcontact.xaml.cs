/*
 * Backs a form that adds one contact for a given user to the contactbook table. The constructor
 * strips special characters from the passed number and pre-fills the number box only when the
 * result is 10 or 11 characters long. Each edit of the number box compares it with the user's
 * stored numbers through smsfunctions and disables the add button on an exact match. The add
 * button inserts user, name and cleaned number through the form's own connection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using PGK.Extensions;
using System.Data.SQLite;

namespace LanmeRo
{
    public partial class addcontact
    {
        /// <summary>
        /// These are static, so every instance shares them and each constructor call overwrites the
        /// values.
        /// </summary>
        private static string _phnNumber;
        private static string _uname;
        private static string _cs;
        private readonly SQLiteConnection Con;

        public addcontact(string phonenumber, string username, string ConnectionString)
        {
            InitializeComponent();
            _phnNumber = phonenumber.RemoveAllSpecialCharacters();
            _uname = username;
            _cs = ConnectionString;
            Con = new SQLiteConnection(ConnectionString);
            if (_phnNumber.Length < 10 || _phnNumber.Length > 11)
            {
                newPHNOTB.Text = "";

            }
            else
            {
                // Keeps the last ten characters, so the 11-character "01234567890" becomes
                // "1234567890".
                newPHNOTB.Text = _phnNumber.Substring(_phnNumber.Length - 10);
            }



        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void addcontactBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string numcheck = newPHNOTB.Text.RemoveAllSpecialCharacters();

                // The insert runs only when the cleaned number is non-empty and numeric and the
                // name is non-empty; otherwise the click changes nothing on screen.
                if (numcheck != "" && newnameTB.Text != "" && StringExtensions.IsNumeric(numcheck))
                {
                    using (SQLiteCommand sqlInsert = Con.CreateCommand())
                    {
                        // No column list is given, so the values must match the table's column
                        // order: username, contact name, phone number.
                        sqlInsert.CommandText = @"INSERT INTO contactbook VALUES(@username,@contactname,@contactnumber);";
                        sqlInsert.Parameters.Add(new SQLiteParameter("@username", _uname));
                        sqlInsert.Parameters.Add(new SQLiteParameter("@contactname", newnameTB.Text));
                        sqlInsert.Parameters.Add(new SQLiteParameter("@contactnumber", numcheck));
                        Con.Open();
                        sqlInsert.ExecuteNonQuery();
                    }
                    confirmTB.Visibility = Visibility.Visible;



                }


            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // This runs even when validation skipped the insert and the connection was never
                // opened.
                Con.Close();
            }
        }

        private void newnameTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            confirmTB.Visibility = Visibility.Hidden;
        }

        private void newPHNOTB_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Every keystroke reloads all of the user's numbers from the database. The comparison
            // is exact on the cleaned text, so a number that is only partly typed does not count
            // as a duplicate.
            smsfunctions tmp = new smsfunctions(_cs);
            var preet = new List<string>();
            preet = tmp.getAllNumbers(_uname);

            if (preet.Contains(newPHNOTB.Text.RemoveAllSpecialCharacters()))
            {
                errorTB.Visibility = Visibility.Visible;
                addcontactBtn.IsEnabled = false;
            }
            else
            {
                errorTB.Visibility = Visibility.Hidden;
                addcontactBtn.IsEnabled = true;
            }


        }
    }
}
