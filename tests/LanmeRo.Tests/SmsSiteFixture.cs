using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace LanmeRo.Tests
{
    /// <summary>
    /// Starts the SMS site stand-in on a free loopback port with one account, and points
    /// WebRequest's proxy at it, since SMSClientLib names the site's host.
    /// </summary>
    public sealed class SmsSiteFixture : IDisposable
    {
        public const string UserName = "9000000001";
        // Holds characters that a form body has to encode.
        public const string Password = "se&cr+et=1";
        private readonly Process _site;
        private readonly HttpClient _direct = new HttpClient();
        private readonly string _sentUrl;

        public SmsSiteFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SmsSite.dll"));
            start.ArgumentList.Add(port.ToString());
            start.ArgumentList.Add(UserName + ":" + Password);
            _site = Process.Start(start);
            _site.BeginOutputReadLine();

            _sentUrl = "http://127.0.0.1:" + port + "/sent";
            for (var tries = 0; ; tries++)
            {
                try { Sent(); break; }
                catch (HttpRequestException) when (tries < 100) { Thread.Sleep(200); }
            }
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }

        /// <summary>The messages the stand-in accepted, one "number: text" a line.</summary>
        public string Sent()
        {
            return _direct.GetStringAsync(_sentUrl).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            _site.Kill();
            _site.Dispose();
            _direct.Dispose();
        }
    }
}
