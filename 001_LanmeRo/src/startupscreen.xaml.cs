/*
 * Shows a splash window whose timer opens MainWindow on its first tick. If a marker file exists in
 * a fixed data folder, the tick goes straight to MainWindow. Otherwise it creates the SQLite
 * database file and the accountinfo, contactbook and smshistory tables, writes the connection
 * string into the marker file and then opens MainWindow. The marker is written only after all
 * three tables were created, so an exception while creating them leaves no marker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO;
using System.Data.SQLite;
using System.Windows.Threading;

namespace LanmeRo
{
    public partial class startupScreen
    {
        /// <summary>
        /// Variable Declaration 
        /// </summary>
        private readonly DispatcherTimer t = new DispatcherTimer();

        /// <summary>
        /// Initialization of the Start up Screen
        /// Steeper Targeting the Actual AppWindow Session in After 3 seconds
        /// by t_Tick Function at the Duration of 1 Tick=3Seconds
        /// </summary>

        public startupScreen()
        {
            t.Tick += t_Tick;
            // TimeSpan(0, 0, 3) is three seconds, and the first tick comes after one full
            // interval, not at once.
            t.Interval = new TimeSpan(0, 0, 3);
            t.Start();

            InitializeComponent();
            // Errors while creating the folder are shown and not rethrown, so construction still
            // finishes and the timer keeps running.
            if (!Directory.Exists(@"c:\DalleLinsmsData"))


            {
                var Dirinfo = new DirectoryInfo(@"c:\DalleLinsmsData");
                try
                {
                    Dirinfo.Create();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }
            t.Start();



        }


        /// <summary>
        /// Main Duration Of the Software Launching a Check is Done First.
        /// Weather or not the Software was Launched Frstly!  or so.
        /// 
        /// Also the Database was Initialized at First!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void t_Tick(object sender, EventArgs e)
        {



            MainWindow nextWindow;
            // The marker file, not the database file, decides whether first-run setup happens.
            if (File.Exists(@"c:\DalleLinsmsData\contactdata.sms"))
            {

                nextWindow = new MainWindow();
                nextWindow.Show();

            }

            else
            {

                // In this regular string each group of four backslashes becomes two, and the
                // resulting value is also what gets written into the marker file.
                var connection = "data source=c:\\\\DalleLinsmsData\\\\contactdata.db;synchronous=Full";


                // CreateFile makes the empty database file that the connection below then opens.
                SQLiteConnection.CreateFile(@"c:\DalleLinsmsData\contactdata.db");
                var Con = new SQLiteConnection(connection);
                var createTablecmd1 = Con.CreateCommand();
                var createTablecmd2 = Con.CreateCommand();
                var createTablecmd3 = Con.CreateCommand();
                createTablecmd1.CommandText = "CREATE TABLE \"main\".\"accountinfo\" (\"username\"  TEXT NOT NULL,\"password\"  TEXT NOT NULL,PRIMARY KEY (\"username\" ASC));";
                // Each contactbook row refers to an accountinfo username, with cascading delete
                // and update checked at commit. SQLite enforces this only when foreign keys are
                // switched on for the connection.
                createTablecmd2.CommandText = @"CREATE TABLE ""main"".""contactbook"" (""username""  TEXT NOT NULL,""contact_name""  TEXT,""phone_number""  TEXT,CONSTRAINT ""uname"" FOREIGN KEY (""username"") REFERENCES ""accountinfo"" (""username"") ON DELETE CASCADE ON UPDATE CASCADE DEFERRABLE INITIALLY DEFERRED);";
                // smshistory has no key or reference, so identical rows can be stored any number
                // of times.
                createTablecmd3.CommandText = @"CREATE TABLE ""main"".""smshistory"" (""recipent""  TEXT NOT NULL,""user""  TEXT NOT NULL,""SMSText""  TEXT NOT NULL,""smsdate""  TEXT NOT NULL);";

                Con.Open();
                try
                {
                    // The commands run in order on one open connection; the first failure stops
                    // the rest, and the finally still closes the connection.
                    createTablecmd1.ExecuteNonQuery();
                    createTablecmd2.ExecuteNonQuery();
                    createTablecmd3.ExecuteNonQuery();
                }
                finally
                {
                    Con.Close();
                }

                var createinfoFile = new FileInfo(@"c:\DalleLinsmsData\contactdata.sms");
                var first = createinfoFile.CreateText();
                first.WriteLine(connection);
                first.Close();


                nextWindow = new MainWindow();
                nextWindow.Show();
            }
            // The splash window closes after MainWindow is shown, and stopping the timer keeps a
            // later tick from opening a second MainWindow.
            Close();
            t.Stop();



        }
    }
}
