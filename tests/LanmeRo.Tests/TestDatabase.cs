/*
 * Gives each instance a fresh SQLite file in its own temp folder, writes a connection string to
 * contactdata.sms and reads it back, then creates the three tables smsfunctions queries. Execute
 * opens a new connection for every statement, and Dispose deletes the whole folder.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace LanmeRo.Tests
{
    /// <summary>
    /// A database laid out as the startup screen's first run makes it, with the connection string
    /// read back from contactdata.sms as the login window reads it.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly string ConnectionString;

        public TestDatabase()
        {
            Directory.CreateDirectory(_folder);
            var dbFile = Path.Combine(_folder, "contactdata.db");
            var infoFile = Path.Combine(_folder, "contactdata.sms");
            SQLiteConnection.CreateFile(dbFile);
            using (var first = new FileInfo(infoFile).CreateText())
            {
                // WriteLine appends a line break and ReadAllText keeps it, so the connection
                // string ends in a newline, the same text the application reads.
                first.WriteLine("data source=" + dbFile + ";synchronous=Full");
            }
            ConnectionString = File.ReadAllText(infoFile);
            Execute("CREATE TABLE \"main\".\"accountinfo\" (\"username\"  TEXT NOT NULL,\"password\"  TEXT NOT NULL,PRIMARY KEY (\"username\" ASC));");
            // contactbook has no key of its own, so one contact name can appear under several
            // users, or twice under one user.
            Execute(@"CREATE TABLE ""main"".""contactbook"" (""username""  TEXT NOT NULL,""contact_name""  TEXT,""phone_number""  TEXT,CONSTRAINT ""uname"" FOREIGN KEY (""username"") REFERENCES ""accountinfo"" (""username"") ON DELETE CASCADE ON UPDATE CASCADE DEFERRABLE INITIALLY DEFERRED);");
            // smshistory has no foreign key, so history can be saved for a user with no account
            // row, as dave is in the history test.
            Execute(@"CREATE TABLE ""main"".""smshistory"" (""recipent""  TEXT NOT NULL,""user""  TEXT NOT NULL,""SMSText""  TEXT NOT NULL,""smsdate""  TEXT NOT NULL);");
        }

        public void Execute(string sql, params SQLiteParameter[] parameters)
        {
            using (var con = new SQLiteConnection(ConnectionString))
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Parameters.AddRange(parameters);
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // Recursive delete removes the database file and contactdata.sms along with the
            // folder.
            Directory.Delete(_folder, true);
        }
    }
}
