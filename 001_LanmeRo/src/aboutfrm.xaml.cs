/*
 * Backs a small window with a close button, three link buttons and an update check. The update
 * button calls CheckUpdate inside a try block, so any network, parsing or indexing failure in it
 * ends in the connection-error message. CheckUpdate downloads a page and cuts out the text between
 * a fixed start marker and the next cell end with GetStringInBetween. It then parses that text as
 * a number to choose which notice to show.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Net;
using System.IO;


namespace LanmeRo
{
    public partial class AboutFrm 
    {
        /// <summary>
        /// These are static, so every instance of the window shares the last response, stream and
        /// reader; only the response is closed after reading.
        /// </summary>
        public static WebResponse Response;
        public static Stream Stream;
        public static StreamReader Reader;
        
        private string[] _result;

        public AboutFrm()
        {
            InitializeComponent();
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void devBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.facebook.com/sampledeveloper");
        }

        private void cplexBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://freesms.codeplex.com/");
        }

        private void sfgBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://sourceforge.net/projects/freesmss/");
        }

        public void CheckUpdate()
        {


            var Request = (HttpWebRequest)WebRequest.Create("http://freesms.codeplex.com/");
            Response = Request.GetResponse();
            Stream = Response.GetResponseStream();
            Reader = new StreamReader(Stream);
            var siteContent = Reader.ReadToEnd();
            Response.Close();

            // Both include flags are false, so element 0 gets only the text strictly between the
            // markers. If the start marker is absent, element 0 stays empty and the parse below
            // throws.
            _result = GetStringInBetween("<td id=\"ReleaseName\" class=\"ActivityData\">Dallelin Free SMS sender V", "</td>", siteContent, false, false);


            // Invariant culture makes a dot the decimal separator whatever the system locale, so
            // "4.5" parses as 4.5.
            var updateno = Convert.ToDouble(_result[0], System.Globalization.CultureInfo.InvariantCulture);
            
            

            // A parsed value of 4 or less shows the up-to-date notice; any larger value offers to
            // open the page.
            if (4 >= updateno)
                MessageBox.Show("Software Is Upto Date!!", "Update Notice", MessageBoxButton.OK);
            else
            {
                var messageBoxResult = MessageBox.Show("Update Available", "Update Notice", MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.Yes)
                    System.Diagnostics.Process.Start("http://freesms.codeplex.com/");


            }
        }

        /// <summary>
        /// Returns two strings: element 0 is the text between the first strBegin and the next
        /// strEnd after it, and element 1 is what follows that strEnd. For example, begin "[", end
        /// "]" and source "a[bc]de" give {"bc", "de"}. A missing strBegin gives an empty element 0
        /// and the whole source in element 1; a missing strEnd after it leaves both empty.
        /// </summary>
        public static string[] GetStringInBetween(String strBegin, String strEnd, String strSource, bool includeBegin, bool includeEnd)
        {

            string[] result = { "", "" };

            int iIndexOfBegin = strSource.IndexOf(strBegin);
            if (iIndexOfBegin != -1)
            {
                // include the Begin string if desired
                if (includeBegin)
                    iIndexOfBegin -= strBegin.Length;

                // Drops everything before the cut point, so the later indexes count from the
                // remainder and not from the original source.
                strSource = strSource.Substring(iIndexOfBegin + strBegin.Length);

                int iEnd = strSource.IndexOf(strEnd);
                if (iEnd != -1)
                {
                    // include the End string if desired
                    if (includeEnd)
                        iEnd += strEnd.Length;

                    result[0] = strSource.Substring(0, iEnd);
                    // advance beyond this segment
                    if (iEnd + strEnd.Length < strSource.Length)
                        result[1] = strSource.Substring(iEnd + strEnd.Length);
                }
            }
            else //Not Found!
                result[1] = strSource;

            return result;
        }

        private void updateBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            CheckUpdate();
            }
            catch(Exception)
            {
                MessageBox.Show("Please Check Your Internet Connection!!", "Connection Error", MessageBoxButton.OK,MessageBoxImage.Stop);
            }


        }
    }
}
