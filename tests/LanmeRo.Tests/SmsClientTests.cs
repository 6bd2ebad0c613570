/*
 * Drives SMSClientLib's Login and SendSMS against the SMS site that SmsSiteFixture runs once for
 * the whole class. The tests cover connecting, reading the send form's post URL and hidden fields,
 * sending to a semicolon-separated number list, and logging out. Each test logs in afresh through
 * LogIn, so each cookie container carries its own session.
 */
using System.Net;
using SMSClientLib;
using Xunit;

namespace LanmeRo.Tests
{
    public class SmsClientTests : IClassFixture<SmsSiteFixture>
    {
        private readonly SmsSiteFixture _site;

        public SmsClientTests(SmsSiteFixture site)
        {
            _site = site;
        }

        private static CookieContainer LogIn()
        {
            string status;
            return Login.Connect(SmsSiteFixture.UserName, SmsSiteFixture.Password, out status);
        }

        [Fact]
        public void ConnectAcceptsTheAccountAndRefusesAWrongPassword()
        {
            string status;

            Login.Connect(SmsSiteFixture.UserName, SmsSiteFixture.Password, out status);
            Assert.Equal("Connected", status);

            Login.Connect(SmsSiteFixture.UserName, "wrong", out status);
            Assert.Equal("Invalid UserName or Password", status);
        }

        [Fact]
        public void SiteParametersHoldThePostUrlAndEveryHiddenField()
        {
            var cookies = LogIn();

            var parameters = Login.GetSiteParameters(cookies);

            // The URL keeps the site's own host name, and requests reach the local site only
            // through the proxy the fixture sets.
            Assert.Equal("http://ver3.way2sms.com/jsp/SendSMS.jsp", parameters[0]);
            // Hidden inputs come back as name=value pairs joined by '&', in form order, ready to
            // be a post body.
            Assert.Matches("^Token=[0-9a-f]{32}&Action=sendSMS$", parameters[1]);
        }

        [Fact]
        public void MessageIsPostedToEveryNumberOfTheList()
        {
            var cookies = LogIn();
            var parameters = Login.GetSiteParameters(cookies);

            // The text holds &, =, + and a non-ASCII character, so a body that left them unencoded
            // would split or garble the field and the stored line would not match.
            Assert.Equal("OK", SendSMS.Send_Processing("9876543210;9123456789;", "fish & chips = 2+2 €", cookies, parameters));

            var sent = _site.Sent();
            Assert.Contains("9876543210: fish & chips = 2+2 €", sent);
            Assert.Contains("9123456789: fish & chips = 2+2 €", sent);

            // A failure to an earlier number is the result, though the last number took it.
            Assert.Equal("Error", SendSMS.Send_Processing("12345;9876543210;", "hi", cookies, parameters));
        }

        [Fact]
        public void AfterLogoutTheSessionIsRefused()
        {
            var cookies = LogIn();
            var parameters = Login.GetSiteParameters(cookies);

            Assert.Equal("Successfully Loggedout", Login.Logout(cookies));

            // Logout removed the session, so SendSMS.jsp fails its token check with 403, and
            // GetSiteParameters finds no form and leaves the URL slot null.
            Assert.Equal("Error", SendSMS.Send_Processing("9876543210;", "too late", cookies, parameters));
            Assert.Null(Login.GetSiteParameters(cookies)[0]);
        }
    }
}
