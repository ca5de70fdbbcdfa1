using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Timers;
using Raldavan.Properties;
using Xunit;

namespace Raldavan.Tests
{
    public class WindowTests
    {
        private static bool IsMapped(string window)
        {
            return Page.X("xwininfo -id " + window).Contains("IsViewable");
        }

        private static string[] StartChromeApp()
        {
            var args = ChromeInstallation.Path + ".args";
            File.Delete(args);
            Owner.Instance.StartTorroLixChromeApp();
            Page.WaitUntil(() => File.Exists(args) && File.ReadAllLines(args).Length == 3);
            return File.ReadAllLines(args);
        }

        [Fact]
        public void ChromeAppStartsWithProfileExtensionAndAppId()
        {
            var localState = StartChromeApp()[0].Substring("--user-data-dir=".Length) + "\\Local State";
            File.WriteAllText(localState, "{}");

            var lines = StartChromeApp();
            Assert.StartsWith("--user-data-dir=", lines[0]);
            Assert.StartsWith("--load-extension=", lines[1]);
            Assert.Equal("--app-id=" + Settings.Default.TalkToChromeExtensionId, lines[2]);
            Assert.Contains("\"to\": false", File.ReadAllText(localState));
            Assert.Contains("\"reporting_enabled\": true", File.ReadAllText(localState));
        }

        [Fact]
        public void TitleNegotiationBindsTheChromeWindowOrClosesTheConnection()
        {
            var chrome = Page.StartChrome();
            Page.Bind("bound", chrome.Id);
            Assert.Equal(chrome.Id, Owner.Instance.ChromeProcess.GetPid());
            Assert.Equal("Session(bound)", ConnectionManager.Instance.ActiveConnection.ToString());

            Page.ReadToken(Page.OpenStream("unbound"));
            Page.Post("unbound", "{\"message\":\"TitleNegotiationComplete\"}");
            Assert.Equal("Session(bound)", ConnectionManager.Instance.ActiveConnection.ToString());
            Assert.StartsWith("{\"isRunning\":", Page.Post("unbound", "{\"message\":\"None\"}"));
            Assert.False(ConnectionManager.Instance.IsValidationInProgress());
        }

        [Fact]
        public void HeartbeatPongClearsPingsAndMoreThanThreeMissedCloseTheConnection()
        {
            var chrome = Page.StartChrome();
            Page.Bind("heartbeat", chrome.Id);
            var monitor = typeof(ConnectionManager).GetField("_pingMonitor", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(ConnectionManager.Instance);
            ((Timer)monitor.GetType().GetField("_pingTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor)).Stop();
            Action tick = () => monitor.GetType().GetMethod("PingTimerElapsed", BindingFlags.NonPublic | BindingFlags.Instance)
                                    .Invoke(monitor, new object[] {null, null});

            tick();
            Assert.Equal("data: [\"Ping:PINGCOUNT_1\"]\n\n\r\n",
                         Page.Post("heartbeat", "{\"message\":\"Pong\",\"identifier\":\"PINGCOUNT_1\"}"));
            for (var i = 0; i < 4; i++)
            {
                tick();
            }
            Assert.StartsWith("data: [\"Ping:PINGCOUNT_2\",", Page.Post("heartbeat", "{\"message\":\"None\"}"));
            tick();
            Assert.StartsWith("{\"isRunning\":", Page.Post("heartbeat", "{\"message\":\"None\"}"));
        }

        [Fact]
        public void WindowCommandsOfTheActiveConnectionReachTheWindow()
        {
            var chrome = Page.StartChrome();
            var window = Page.Bind("commands", chrome.Id);

            Page.Post("commands", "{\"message\":\"HideWindow\"}");
            Assert.False(IsMapped(window));
            Assert.Contains("\"isWindowHidden\":true", Page.Command("None"));
            Page.Post("commands", "{\"message\":\"BringToFront\"}");
            Assert.True(IsMapped(window));
            Page.Post("commands", "{\"message\":\"Flash\"}");
            Assert.Contains("urgency hint bit is set", Page.X("xprop -id " + window + " WM_HINTS"));

            var dialog = Process.Start(ChromeInstallation.Path);
            Page.X("xdotool set_window --name \"Confirm Navigation\" $(xdotool search --sync --pid " + dialog.Id + ")");
            Page.Post("commands", "{\"message\":\"SupressConfirmDialog\",\"hideMainWindow\":false}");
            Assert.True(dialog.WaitForExit(5000));
            Assert.True(IsMapped(window));
        }

        [Fact]
        public void ChromeExitDropsTheActiveConnectionAndBringToFrontStartsANewChrome()
        {
            var chrome = Page.StartChrome();
            Page.Bind("crash", chrome.Id);
            chrome.Kill();
            Page.WaitUntil(() => ConnectionManager.Instance.ActiveConnection == null);

            var before = Page.X("pgrep -c -x chrome.exe");
            Page.Command("BringToFront");
            Page.WaitUntil(() => int.Parse(Page.X("pgrep -c -x chrome.exe")) == int.Parse(before) + 1);
        }

        [Fact]
        public void ExitKillsTheBoundChromeAndEndsTheProgram()
        {
            var program = Process.Start(new ProcessStartInfo("mono", "Raldavan.exe") {UseShellExecute = false});
            try
            {
                Page.WaitUntil(() => Page.X("pgrep -P " + program.Id) != "");
                var chrome = Page.X("pgrep -P " + program.Id);
                Page.Bind("exit", int.Parse(chrome), Owner.HttpPort);
                Page.Post("exit", "{\"message\":\"Exit\"}", Owner.HttpPort);
                Assert.True(program.WaitForExit(10000));
                Assert.Equal(0, program.ExitCode);
                Assert.Equal("", Page.X("ps -o pid= -p " + chrome));
            }
            finally
            {
                if (!program.HasExited) program.Kill();
            }
        }
    }
}
