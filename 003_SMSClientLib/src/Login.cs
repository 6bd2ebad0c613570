/*
 * Logs in to an SMS website over HTTP, scrapes the hidden form fields of its send page, and logs
 * out, with one cookie container carrying the session throughout. The public Connect posts the
 * credentials and turns the private integer status into a message, and the container it returns is
 * then passed to GetSiteParameters and Logout. GetSiteParameters calls GetTags to fetch the send
 * page and reduce its form to one normalized input tag per line, then parses that text into a post
 * URL and a query string of hidden fields. Failures come back as status strings, an empty
 * container or unset array slots rather than as exceptions.
 */
using System.Net;
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace SMSClientLib
{
    public class Login
    {
        /// <summary>
        /// Returns the session cookies only on a confirmed login; status is 1 for success, 2 for
        /// rejected credentials or no cookie, 3 for a reply that is not a redirect, 4 for a failed
        /// response and 5 for a failed request, and every path sets one of these.
        /// </summary>
        static CookieContainer Connect(string username, string password, out int status)
        {
            status = 0;
            // Starts as an empty container, so on every failure the caller gets a non-null
            // container with no session in it.
            CookieContainer cookie = new CookieContainer();

            try
            {

                string redirectURL = ""; // To retrieve URL for redirection
                string postData = "username=" + WebUtility.UrlEncode(username) + "&password=" + WebUtility.UrlEncode(password);
                byte[] bytes = Encoding.UTF8.GetBytes(postData);

                HttpWebRequest _httpRequest = (HttpWebRequest)HttpWebRequest.Create(@"http://ver3.way2sms.com/auth.cl");

                // Cookies are collected in a separate container and handed back only after the
                // redirect check below passes.
                CookieContainer tempcookie = new CookieContainer();
                _httpRequest.Method = "POST";
                _httpRequest.CookieContainer = tempcookie;
                // Redirects are not followed because the login outcome is read from the redirect's
                // own Location and Set-Cookie headers, not from the page it points to.
                _httpRequest.AllowAutoRedirect = false;
                _httpRequest.Accept = "*/*";
                _httpRequest.ContentType = "application/x-www-form-urlencoded";
                _httpRequest.Referer = "http://ver3.way2sms.com/content/index.html";
                _httpRequest.ContentLength = bytes.Length;
                _httpRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.0; en-US; rv:1.9.0.5) Gecko/2008120122 Firefox/3.0.5";

                Stream _stream = _httpRequest.GetRequestStream();
                _stream.Write(bytes, 0, bytes.Length);
                _stream.Close();

                try
                {
                    HttpWebResponse o = (HttpWebResponse)_httpRequest.GetResponse();
                    WebHeaderCollection _col = o.Headers;
                    // Redirect and Found are the same value (302), as are Moved and
                    // MovedPermanently (301), so only those two codes are accepted.
                    if (o.StatusCode == HttpStatusCode.Redirect || o.StatusCode == HttpStatusCode.Found || o.StatusCode == HttpStatusCode.MovedPermanently || o.StatusCode == HttpStatusCode.Moved)
                    {
                        // If the Location header is missing, Trim throws and the inner catch
                        // reports status 4.
                        redirectURL = _col["Location"];
                        redirectURL = redirectURL.Trim();

                        if (_col["Set-Cookie"] != null)
                        {
                            // IndexOf must be greater than zero, so a Location that begins with
                            // Main.jsp still fails, while one such as /jsp/Main.jsp passes.
                            if (redirectURL.IndexOf("Main.jsp") > 0)
                            {
                                cookie = tempcookie;
                                status = 1; // success
                                string cookieData = _col["Set-Cookie"];
                            }
                            else
                                status = 2; // invalid username or password
                        }
                        else
                            status = 2; // invalid username or password
                    }
                    else
                        status = 3;
                    o.Close();
                }
                catch
                {
                    status = 4; // response failed
                }

            }

            catch
            {
                status = 5; // request failed
            }
            return cookie;
        }


        /// <summary>
        /// Maps the integer status to text: 0 and 1 both leave Connected, 2 gives the credentials
        /// message, 3 the host message, and 4 or 5 the contact failure.
        /// </summary>
        public static CookieContainer Connect(string userName, string Password, out string Status)
        {
            int returnStatus = 0;
            Status = "Connected";
            CookieContainer cookie = Connect(userName, Password, out returnStatus);
            if (returnStatus == 2)
                Status = "Invalid UserName or Password";
            if (returnStatus == 3)
                Status = "Host not found";
            if (returnStatus == 4 || returnStatus == 5)
                Status = "Failed to contact host";
            return cookie;
           
        }


        /// <summary>
        /// Sends a GET with the session cookies; any response that arrives without an exception
        /// counts as logged out, while a thrown error leaves the default failure text.
        /// </summary>
        public static string Logout(CookieContainer cookie)
        {
            string loggedOutStatus = "Logout failed";

            try
            {
                HttpWebRequest _httpRequest = (HttpWebRequest)HttpWebRequest.Create(@"http://ver3.way2sms.com/jsp/logout.jsp");

                _httpRequest.Method = "GET";

                _httpRequest.AllowAutoRedirect = false;
                _httpRequest.Accept = "*/*";
                _httpRequest.ContentType = "application/x-www-form-urlencoded";
                _httpRequest.CookieContainer = cookie;
                _httpRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.0; en-US; rv:1.9.0.5) Gecko/2008120122 Firefox/3.0.5";

                try
                {
                    HttpWebResponse o = (HttpWebResponse)_httpRequest.GetResponse();
                    Stream strea = o.GetResponseStream();
                    loggedOutStatus = "Successfully Loggedout";
                    o.Close();
                    strea.Close();
                    _httpRequest.Abort();
                }
                catch
                {
                }
                // Runs on both paths, so the request is released even when GetResponse threw.
                _httpRequest.Abort();
            }
            catch
            {
            }

            return loggedOutStatus;
        }

        /// <summary>
        /// Fetches the send page and returns the text from its first &lt;form to about 100
        /// characters past the last hidden input: the first line, then each complete input tag with
        /// double quotes turned into single quotes and all spaces removed, or Error on any failure.
        /// </summary>
        static string GetTags(CookieContainer cookie)
        {
            string strTags = "";
            try
            {
                HttpWebRequest _httpRequest2 = (HttpWebRequest)HttpWebRequest.Create(@"http://ver3.way2sms.com/jsp/InstantSMS.jsp");

                _httpRequest2.Method = "GET";

                _httpRequest2.AllowAutoRedirect = false;
                _httpRequest2.Accept = "*/*";
                _httpRequest2.ContentType = "application/x-www-form-urlencoded";
                _httpRequest2.CookieContainer = cookie;
                _httpRequest2.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.0; en-US; rv:1.9.0.5) Gecko/2008120122 Firefox/3.0.5";

                HttpWebResponse o2 = null;
                try
                {
                    o2 = (HttpWebResponse)_httpRequest2.GetResponse();
                    Stream strea2 = o2.GetResponseStream();
                    StreamReader stm = new StreamReader(strea2, Encoding.UTF8);
                    string htmlBodyData = stm.ReadToEnd();
                    int formStartIndex = 0, formEndIndex = 0;
                    string hiddenTagLike = "<input type=\"hidden\"";
                    formStartIndex = htmlBodyData.IndexOf("<form");
                    // The 100-character margin is meant to take in the rest of the last hidden
                    // tag; if it runs past the end of the page, or the page has no <form so the
                    // start is -1, Substring throws and the result is Error.
                    formEndIndex = htmlBodyData.LastIndexOf(hiddenTagLike) + 100;
                    // Splitting on CRLF assumes the page uses Windows line endings, since each
                    // resulting line is tested on its own below.
                    string[] strSplitInputs = System.Text.RegularExpressions.Regex.Split(htmlBodyData.Substring(formStartIndex, formEndIndex - formStartIndex).Replace("\"","'"), "\r\n");
                    StringBuilder strTagsInputs = new StringBuilder();
                    // The first line, which starts at the form tag, is kept whole so
                    // GetSiteParameters can pull the post path out of it.
                    strTagsInputs.Append(strSplitInputs[0] + "\r\n");
                    foreach (string strSplitInput in strSplitInputs)
                    {

                        // Only lines holding a whole input tag are kept, and removing spaces turns
                        // name='a' value='b' into name='a'value='b', the shape the parser below
                        // expects.
                        if (strSplitInput.Contains("<input") && strSplitInput.EndsWith(">"))
                            strTagsInputs.Append(strSplitInput.Replace(" ","") + "\r\n");
                    }


                    strTags = strTagsInputs.ToString();
                    o2.Close();
                    strea2.Close();
                    stm.Close();
                    _httpRequest2.Abort();
                }
                catch
                {
                    strTags = "Error";
                    if (o2 != null)
                        o2.Close();
                }
                _httpRequest2.Abort();
            }
            catch
            {
                strTags = "Error";
            }
            return strTags;
        }

       

        /// <summary>
        /// Returns a two-slot array: slot 0 holds the absolute post URL and slot 1 the hidden
        /// fields joined as name=value pairs with &amp;. A slot stays null if parsing throws before
        /// it is set, which Send_Processing checks for.
        /// </summary>
        public static string[] GetSiteParameters(CookieContainer cookie)
        {
            string strTags = GetTags(cookie);
            string[] paramsArray = new string[2];
            string[] strSplitInputs = System.Text.RegularExpressions.Regex.Split(strTags, "\r\n");
            string postHidden = "";
            try
            {
                string InboxPostUrl = "";
                // Takes the text from the first / up to the first > (normally the form's action
                // path) and prefixes the host; the Error string contains neither character, so
                // Substring throws here and both slots stay null.
                InboxPostUrl = "http://ver3.way2sms.com" + strTags.Substring(strTags.IndexOf("/"), strTags.IndexOf(">") - strTags.IndexOf("/"));
                paramsArray[0] = InboxPostUrl.Trim().Replace("'", "");

                foreach (string strSplitInput in strSplitInputs)
                {

                    if (strSplitInput.Contains("<input") && strSplitInput.EndsWith(">"))
                    {
                        string name = "";
                        string value = "";
                        int namei = strSplitInput.IndexOf("name=");
                        int valuei = strSplitInput.IndexOf("value=");
                        int idi = strSplitInput.IndexOf("id=");

                        // When an id attribute is present, its value is used as the field name
                        // instead of name; either way the name runs up to value=, so value must
                        // come after it.
                        if (idi < 0)
                            name = strSplitInput.Substring(namei + 5, valuei - namei - 5);
                        else
                            name = strSplitInput.Substring(idi + 3, valuei - idi - 3);
                        // Worked example: <inputtype='hidden'name='k'value='v'> gives name 'k' and
                        // value 'v'>, and the stripping below leaves k and v, which adds k=v& to
                        // the query.
                        value = strSplitInput.Substring(valuei + 6);

                        // Stripping =, ', <, > and / removes the quotes and tag ends, and also
                        // drops any of those characters that appear inside a real name or value.
                        name = name.Replace("=", "").Replace("'", "").Replace("\r\n", "").Replace("<", "").Replace(">", "").Replace("/", "");
                        value = value.Replace("=", "").Replace("'", "").Replace("\r\n", "").Replace("<", "").Replace(">", "").Replace("/", "");
                        postHidden += name + "=" + value + "&";
                    }
                }
                // Cuts off the trailing &; if there are no input lines, LastIndexOf returns -1,
                // Substring throws and slot 1 stays null.
                paramsArray[1] = postHidden.Substring(0, postHidden.LastIndexOf("&")).Replace("'", "");
            }
            catch
            {

            }
            return paramsArray;
        }
    }
}
