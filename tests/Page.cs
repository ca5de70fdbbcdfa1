using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Nugget;
using Xunit;

namespace Raldavan.Tests
{
    // Plays the page in the Chrome app against servers started as Owner starts them, on ports
    // of the tests' own.
    static class Page
    {
        public const int HttpPort = 45466;
        public const int WebSocketPort = 45467;

        static Page()
        {
            new HttpServer(HttpPort).Start();
            new WebSocketServer(WebSocketPort, () => new PwSocket()).Start();
        }

        public static string Get(string pathAndQuery, int port = HttpPort)
        {
            return new WebClient().DownloadString("http://127.0.0.1:" + port + pathAndQuery);
        }

        public static string Post(string session, string json, int port = HttpPort)
        {
            return new WebClient().UploadString("http://127.0.0.1:" + port + "/" + session + "/", HttpUtility.UrlEncode(json));
        }

        public static string Command(string message)
        {
            return Get("/?data=" + Uri.EscapeDataString("{\"message\":\"" + message + "\"}"));
        }

        // An event-source stream, read past its headers; closing it resets the connection.
        public static StreamReader OpenStream(string session, int port = HttpPort)
        {
            var stream = new TcpClient("127.0.0.1", port) {LingerState = new LingerOption(true, 0)}.GetStream();
            stream.ReadTimeout = 10000;
            var request = "GET /" + session + "/?eventsource=true HTTP/1.0\r\n\r\n";
            stream.Write(System.Text.Encoding.ASCII.GetBytes(request), 0, request.Length);
            var reader = new StreamReader(stream);
            while (reader.ReadLine() != "")
            {
            }
            return reader;
        }

        public static string ReadToken(StreamReader stream)
        {
            var match = Regex.Match(stream.ReadLine(), "^data: \\[\"NegotiateTitle:(\\w+)\"\\]$");
            Assert.True(match.Success);
            return match.Groups[1].Value;
        }

        public static Process StartChrome()
        {
            return Process.GetProcessById(ChromeInstallation.StartTorroLixInstance());
        }

        // Negotiates the title of a new session with the window of a Chrome stand-in; returns it.
        public static string Bind(string session, int chromePid, int port = HttpPort)
        {
            var token = ReadToken(OpenStream(session, port));
            var window = X("xdotool search --sync --pid " + chromePid);
            X("xdotool set_window --name " + token + " " + window);
            Post(session, "{\"message\":\"TitleNegotiationComplete\"}", port);
            return window;
        }

        public static string X(string command)
        {
            var shell = Process.Start(new ProcessStartInfo("bash", "-c '" + command + "'")
                                          {UseShellExecute = false, RedirectStandardOutput = true});
            var output = shell.StandardOutput.ReadToEnd().Trim();
            shell.WaitForExit();
            return output;
        }

        public static void WaitUntil(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }
    }
}
