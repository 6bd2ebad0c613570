/*
 * Storage and licence helpers for smsfunctions on its SQLite connection Con. They log a sent
 * message with today's date and read and write the 'pack' count. They also run a licence key check
 * that follows PGDalleLinGenerator's hash rule but only returns a bool.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using LanmeRo;
using System.Data.SQLite;
using smsFilter;

namespace LanmeRo
{
    partial class smsfunctions
    {
        public void updateSentMessages(string number, string message)
        {
            SQLiteCommand cmd = Con.CreateCommand();
            cmd.CommandText = "INSERT INTO sentmessages (number, date, message) VALUES (@number, @date, @message)";
            // Opened before the try, so the finally block runs only once the connection is open,
            // and it closes the connection even if the insert throws.
            Con.Open();
            SQLiteParameter parameterNumber = cmd.CreateParameter();
            SQLiteParameter parameterDate = cmd.CreateParameter();
            SQLiteParameter parameterMessage = cmd.CreateParameter();
            parameterNumber.ParameterName = "@number";
            parameterNumber.Value = number;
            parameterDate.ParameterName = "@date";
            // Stored as a culture-dependent short date string rather than a date value.
            parameterDate.Value = DateTime.Now.Date.ToShortDateString();
            parameterMessage.ParameterName = "@message";
            parameterMessage.Value = message;
            cmd.Parameters.Add(parameterNumber);
            cmd.Parameters.Add(parameterDate);
            cmd.Parameters.Add(parameterMessage);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                Con.Close();
            }
        }
        public int getSmsPack()
        {
            int count;
            SQLiteCommand cmd = Con.CreateCommand();
            cmd.CommandText = "SELECT * FROM software WHERE key='pack'";
            Con.Open();
            SQLiteDataReader dr = cmd.ExecuteReader();
            // Only the first matching row is read, and column 1, the second column, holds the
            // count as text for int.Parse.
            dr.Read();
            count = int.Parse(dr.GetString(1));
            Con.Close();
            return count;
        }
        public void updateSmsPack(int count)
        {
            SQLiteCommand cmd = Con.CreateCommand();
            cmd.CommandText = "UPDATE sms SET count=@count WHERE key='pack'";
            // The count is bound as its decimal text.
            cmd.Parameters.Add(new SQLiteParameter("@count", count.ToString()));
            Con.Open();
            cmd.ExecuteNonQuery();
            Con.Close();
        }
        public bool DalleLinKeyCheck(string input)
        {
            bool valid = false;
            if (input.Contains("|||"))
            {
                // Unlike the simple check, empty pieces are kept and nothing is trimmed, so spaces
                // around a piece change the hash input or the comparison.
                if (input.Split(new string[] { @"|||" }, StringSplitOptions.None).Length == 3)
                {
                    string serial = input.Split(new string[] { @"|||" }, StringSplitOptions.None)[0];
                    string no = input.Split(new string[] { @"|||" }, StringSplitOptions.None)[1];
                    // This dateless hash applies to count 0. Any positive count replaces it: for
                    // example, '5' hashes the serial, '5', the short date five days ahead and the
                    // salt.
                    string hash = smsFilter.ObfuscationNamespace.Security.HexaMD5.GetMd5Hash(serial + no + "<LICENCE_KEY_SALT>");
                    // A count that is not an integer makes int.Parse throw FormatException instead
                    // of returning false.
                    if (int.Parse(no) < 0)
                    {
                        return false;
                    }
                    else if (int.Parse(no) != 0)
                    {
                        hash = smsFilter.ObfuscationNamespace.Security.HexaMD5.GetMd5Hash(serial + no + DateTime.Now.AddDays(int.Parse(no)).ToShortDateString() + "<LICENCE_KEY_SALT>");
                    }
                    // Ordinal, case-sensitive comparison against the third piece.
                    valid = input.Split(new string[] { @"|||" }, StringSplitOptions.None)[2].Equals(hash);
                }
            }
            return valid;
        }
    }
}
