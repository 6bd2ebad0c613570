/*
 * Sends one message to each number in a semicolon-separated list by posting it to the scraped post
 * URL, together with the hidden fields from GetSiteParameters and the session cookies.
 * Send_Processing cleans the list and calls SendTo once per number, in order, then folds the
 * per-number HTTP status names into one result.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace SMSClientLib
{
    public class SendSMS
    {
        public static string Send_Processing(string mobileNo, string message, CookieContainer cookie, string[] siteParameters)
        {
            string status = "Error";


            // Collapsing in this order shrinks short runs of semicolons to one; for example a;;;b
            // becomes a;b and ;;;;; becomes ;.
            mobileNo = mobileNo.Replace(";;;;", ";");
            mobileNo = mobileNo.Replace(";;;", ";");
            mobileNo = mobileNo.Replace(";;", ";");

            // One leading and one trailing semicolon are trimmed so Split yields no empty entries
            // at the ends; an empty list still splits into a single empty number.
            mobileNo = mobileNo.EndsWith(";") ? mobileNo.Substring(0, mobileNo.Length - 1) : mobileNo;
            mobileNo = mobileNo.IndexOf(";") == 0 ? mobileNo.Substring(1) : mobileNo;
            string[] mobileNos = mobileNo.Split(';');
            // One slot longer than the number count; the spare slot stays null and is skipped by
            // the null test below.
            string[] status_list = new string[mobileNos.Length + 1];

            int i = 0;
            string InboxPostUrl = siteParameters[0];
            string postHideen = siteParameters[1];
            // Both site parameters must be present; a slot left null by a failed parse returns the
            // error text before any request is sent.
            if (string.IsNullOrEmpty(InboxPostUrl) || string.IsNullOrEmpty(postHideen))
            return "Programe Error";
            foreach (string strMobileNo in mobileNos)
            {
                status = SendTo(strMobileNo, message, cookie, InboxPostUrl, postHideen);
                status_list[i++] = status;
            }

            // A failure to any number is the result; "OK" only when every number took it.
            return Array.Find(status_list, s => s != null && s != "OK") ?? status;
        }

        /// <summary>
        /// Returns the name of the HTTP status, such as OK or Found (redirects are not followed),
        /// or Error when building, sending or reading the request fails.
        /// </summary>
        static string SendTo(string mobileNo, string message, CookieContainer cookie, string url, string postHidden)
        {
            string statusMessage = "Error";
            // The hidden fields are inserted as GetSiteParameters prepared them; only the number
            // and the message are URL-encoded here.
            string postData = postHidden + "&MobNo=" + WebUtility.UrlEncode(mobileNo) + "&textArea=" + WebUtility.UrlEncode(message) + "&Send1=sending..";
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            try
            {
                HttpWebRequest _httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);

                _httpRequest.Method = "POST";
                _httpRequest.AllowAutoRedirect = false;
                _httpRequest.Accept = "*/*";
                _httpRequest.Referer = "http://ver3.way2sms.com/jsp/InstantSMS.jsp";
                _httpRequest.ContentType = "application/x-www-form-urlencoded";
                _httpRequest.ContentLength = bytes.Length;
                _httpRequest.CookieContainer = cookie;
                _httpRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.0; en-US; rv:1.9.0.5) Gecko/2008120122 Firefox/3.0.5";

                using (Stream _stream = _httpRequest.GetRequestStream())
                    _stream.Write(bytes, 0, bytes.Length);

                try
                {
                    // HttpWebRequest throws on error status codes, so those replies come back as
                    // Error rather than as a status name.
                    HttpWebResponse o = (HttpWebResponse)_httpRequest.GetResponse();
                    statusMessage = o.StatusCode.ToString();
                    o.Close();
                }
                catch
                {
                    statusMessage = "Error";
                }
                _httpRequest.Abort();
            }
            catch
            {
            }
            return statusMessage;
        }
    }

}
