/*
 * Wraps one SQLite connection for the account, contact book and sent-message tables, and adds
 * helpers that split message text into parts of up to 140 characters. Reads go through fetch,
 * which opens the connection, fills a data set and flattens every cell into one list of strings. A
 * single-column query therefore returns one string per row. Writes open and close the same
 * connection around one command. Because each call opens the shared connection itself, a call
 * expects it to be closed when it starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace LanmeRo
{
    partial class smsfunctions
    {
       
        /// <summary>
        /// Created once per instance and opened and closed around each database call rather than
        /// kept open.
        /// </summary>
        private readonly SQLiteConnection Con;
        /// <summary>
        /// Each fetch replaces this with a new adapter, so it holds only the adapter from the most
        /// recent read.
        /// </summary>
        private SQLiteDataAdapter _Cadp;


        ///////////////////////////////////////////////////////////////////////

        public smsfunctions(string Connection_string)
        {
       

            Con = new SQLiteConnection(Connection_string);

           

        }

        #region Fetch_data

        /// <summary>
        /// Fetch Data from Database Can Get Almost all Field By spicifying Command.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private List<string> fetch(string command, params SQLiteParameter[] parameters)
        {
            // Open sits before the try, so when opening fails the finally is skipped and the
            // exception reaches the caller.
            Con.Open();

            var result = new List<string>();
            try
            {
                var sqlSelect = new SQLiteCommand(command, Con);
                sqlSelect.Parameters.AddRange(parameters);
                _Cadp = new SQLiteDataAdapter(sqlSelect);
                var dt = new DataSet();
                _Cadp.Fill(dt);

                // Cells are added row by row, column by column. Rows (a,b) and (c,d) give
                // {a,b,c,d}. Every value goes through ToString, so a database NULL becomes an
                // empty string.
                foreach (DataRow rw in dt.Tables[0].Rows)
                {
                    for (int i = 0; i < dt.Tables[0].Columns.Count; i++)
                    {
                        result.Add(rw[i].ToString());

                    }


                }
            }
            finally
            {
                Con.Close();
            }


            return result;
        }

        #endregion Fetch_data

        #region AccountInfo

        /// <summary>
        /// Get Avaialable user with a List
        /// </summary>
        /// <returns></returns>
        public List<string> getUsers()
        {
            var UserList = new List<string>();
            UserList = fetch("select username from accountinfo;");

            return UserList;

        }

        /// <summary>
        /// Get Password From His/HER Username in Right in Text String.
        /// </summary>
        /// <param name="Username"></param>
        /// <returns></returns>
        public string getPassword(string Username)
        {
            var password = new List<string>();

            password = fetch("select password from accountinfo where username=@username;",
                new SQLiteParameter("@username", Username));

            // Indexing the first result throws when the user name has no row.
            return password[0];
        }

    #endregion AccountInfo

        #region phonebook
        /// <summary>
        /// Get Contact Names in a List.
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public List<string> getContacts(string username)
        {
            var contactname = new List<string>();
            // Distinct merges repeated names, so a name saved twice with different numbers appears
            // once.
            contactname = fetch("SELECT distinct contact_name FROM contactbook WHERE username=@username;",
                new SQLiteParameter("@username", username));

            return contactname;
        }


        /// <summary>
        /// Get Phone number From contact name in Text
        /// </summary>
        /// <param name="Contactname"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        public string getPhoneNo(string Contactname, string username)
        {
            var phoneno = new List<string>();

            phoneno = fetch("select phone_number from contactbook where contact_name=@contactname and username=@username;",
                new SQLiteParameter("@contactname", Contactname), new SQLiteParameter("@username", username));

            // Returns only the first matching number and throws when no contact has that name for
            // the user.
            return phoneno[0];

        }
        /// <summary>
        /// Fetch Names From the Contactbook with a String
        /// </summary>
        /// <param name="Search"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        public List<string> getNames(string Search, string username)
        {
            var Namelist = new List<string>();

            // The search text is bound as a parameter and wrapped in % wildcards inside SQL. In
            // the search text itself, % and _ also act as wildcards, and SQLite matches ASCII
            // letters in LIKE without regard to case.
            Namelist = fetch("SELECT contact_name FROM contactbook WHERE contact_name LIKE '%' || @search || '%' and username=@username;",
                new SQLiteParameter("@search", Search), new SQLiteParameter("@username", username));
            return Namelist;
        }

        /// <summary>
        /// Fetch Phone Number List From Phonebook 
        /// With a String Query
        /// </summary>
        /// <param name="Search"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        public List<string> getNumbers(string Search, string username)
        {
            var Numberlist = new List<string>();

            // Filters on phone_number but returns the contact name of each matching row, one entry
            // per row.
            Numberlist = fetch("SELECT contact_name FROM contactbook WHERE phone_number LIKE '%' || @search || '%' and username=@username;",
                new SQLiteParameter("@search", Search), new SQLiteParameter("@username", username));
            return Numberlist;
        }

        /// <summary>
        /// Fetch All Contacts From the Contactbook against the username
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public List<string> getAllNumbers(string username)
        {
            var Search = new List<string>();

            Search = fetch("SELECT phone_number FROM contactbook WHERE username=@username;",
                new SQLiteParameter("@username", username));

            return Search;
        }


        /// <summary>
        /// Delete Selected Contact With Name.
        /// </summary>
        /// <param name="Contact"></param>
        /// <param name="username"></param>
        public void DeleteContact(string Contact, string username)
        {
            var sqlInsert = Con.CreateCommand();
            // Removes every row with that name for the user, so all numbers stored under the name
            // go with it.
            sqlInsert.CommandText = @"DELETE FROM contactbook WHERE contact_name=@contact and username=@username;";
            sqlInsert.Parameters.Add(new SQLiteParameter("@contact", Contact));
            sqlInsert.Parameters.Add(new SQLiteParameter("@username", username));

            Con.Open();
            try
            {
                sqlInsert.ExecuteNonQuery();
            }
            finally
            {
                Con.Close();
            }
        }



#endregion phonebook

        #region SMSControls

		/// <summary>
		/// Need SMS in Custom Split Timings within the Length of 140 Characterss
		/// </summary>
		/// <param name="SMS"></param>
		/// <returns></returns>
		public int SmsCounter(string SMS)
		{
			const int message = 140;
			double Rounder;


			// Integer division gives 0 for any length under 140, including empty text, so such
			// text counts as one part.
			if (SMS.Length / message == 0)
			{
				Rounder = 1;
			}
			else
			{
				double parts = SMS.Length / (double)message;
				// Otherwise the result is rounded up. 140 characters give exactly 1.0 and stay one
				// part, 141 give about 1.007 and become two, and 280 give two.
				Rounder = Math.Floor(parts) < parts ? Math.Floor(parts) + 1 : Math.Floor(parts);
			}



			return (int)Rounder;
		}


		
		

		/// <summary>
		/// Cuts the text into SmsCounter parts, each the next 140 characters or whatever remains.
		/// 300 characters give parts of 140, 140 and 20. Empty text gives one empty part, because
		/// SmsCounter returns 1 and Substring(0, 0) is "".
		/// </summary>
		public string[] SMS(string SMSText)
		{
			double count = SmsCounter(SMSText);
			var sms = new string[(int)count];
			var counter = 0;
			for (var i = 0; i < count; i++)
			{
				sms[i] = SMSText.Substring(counter, Math.Min(140, SMSText.Length - counter));
				counter = 140 + counter;
			}

			return sms;
		}

        #endregion SMSControls

        #region Positing the SMS in History

        public void saveHistory(string Username, string contactnumbers, string Msgtxt, string Time)
        {

            var sqlInsert = Con.CreateCommand();
            // Columns are named here, so the table's column order does not matter. The date is
            // stored as whatever text the caller passes in.
            sqlInsert.CommandText = @"INSERT INTO smshistory(recipent,user,SMSText,smsdate) VALUES(@recipent,@user,@smstext,@smsdate);";
            sqlInsert.Parameters.Add(new SQLiteParameter("@recipent", contactnumbers));
            sqlInsert.Parameters.Add(new SQLiteParameter("@user", Username));
            sqlInsert.Parameters.Add(new SQLiteParameter("@smstext", Msgtxt));
            sqlInsert.Parameters.Add(new SQLiteParameter("@smsdate", Time));
            Con.Open();
            try
            {
                sqlInsert.ExecuteNonQuery();
            }
            finally
            {
                Con.Close();
            }

        }

        public List<string> getSMShistory(string Username)
        {
            var smshistory = new List<string>();

            // The three history getters use the same WHERE clause with no ORDER BY, and callers
            // pair their results by position.
            smshistory = fetch(@"SELECT SMStext FROM smshistory WHERE user=@user;",
                new SQLiteParameter("@user", Username));
            return smshistory;
        }


        public List<string> getSMStime(string Username)
        {
            var smshistory = new List<string>();

            smshistory = fetch(@"SELECT smsdate FROM smshistory WHERE user=@user;",
                new SQLiteParameter("@user", Username));
            return smshistory;
        }

      
        public List<string> getRecipent(string Username)
        {
            var recipentname = new List<string>();

            recipentname = fetch(@"SELECT recipent FROM smshistory WHERE user=@user;",
                new SQLiteParameter("@user", Username));
            return recipentname;
        }


        public void deleteAllSMS(string Username)
        {
            var delete = Con.CreateCommand();

            delete.CommandText = "delete from smshistory where user=@user";
            delete.Parameters.Add(new SQLiteParameter("@user", Username));
            Con.Open();
            try
            {
                delete.ExecuteNonQuery();
            }
            finally
            {
                Con.Close();
            }
        }

        public List<string> getSMSfor(string Username, string Recipent_no)
        {
            var smshistory = new List<string>();

            // The recipient matches as a substring, so "123" also returns messages sent to any
            // number that contains 123.
            smshistory = fetch(@"SELECT SMSText FROM smshistory WHERE user=@user and recipent LIKE '%' || @recipent || '%';",
                new SQLiteParameter("@user", Username), new SQLiteParameter("@recipent", Recipent_no));

            return smshistory;
        }



        public List<string> getSMStimefor(string Username, string Recipent_no)
        {
             var smshistory = new List<string>();

            smshistory = fetch(@"SELECT smsdate FROM smshistory WHERE user=@user and recipent LIKE '%' || @recipent || '%';",
                new SQLiteParameter("@user", Username), new SQLiteParameter("@recipent", Recipent_no));

            return smshistory;

        }



        #endregion Positing the SMS in History

        /// <summary>
        /// Matches the phone number exactly and returns the first contact name found, or the fixed
        /// fallback text when there is none.
        /// </summary>
        public string getSingleName(string Search, string username)
        {
            var Namelist = new List<string>();
            string foundname;
            Namelist = fetch("SELECT contact_name FROM contactbook WHERE  phone_number =@search and username=@username;",
                new SQLiteParameter("@search", Search), new SQLiteParameter("@username", username));

            
                if (Namelist.Count > 0)
                {
                    foundname = Namelist[0];
                }
           

            else
            {
             foundname= "No Name Available";
            }

           return foundname;
        }

       
    


    }
}
