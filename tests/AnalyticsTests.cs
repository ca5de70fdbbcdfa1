using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Raldavan.Tests
{
    public class AnalyticsTests
    {
        // What the metrics stand-in received, as "URL<tab>body" lines; waits for one that matches.
        private static string[] Posted(Func<string, bool> match)
        {
            var log = Environment.GetEnvironmentVariable("METRICS_LOG");
            Func<string[]> lines = () => File.Exists(log) ? File.ReadAllLines(log).Where(match).ToArray() : new string[0];
            Page.WaitUntil(() => lines().Length > 0);
            return lines();
        }

        [Fact]
        public void EventIsPostedWithVersionInstallationIdAndTimes()
        {
            var data = Guid.NewGuid().ToString();
            AnalyticsLogger.log("test-event", data);

            var posted = Posted(l => l.EndsWith("/test-event/" + data)).Single().Split('\t');
            Assert.Equal("http://updates.chatapp.example/desktop/metrics/log.php", posted[0]);
            var fields = posted[1].Split('/');
            Assert.Equal("RELEASE", fields[0]);
            Assert.Equal(typeof(AnalyticsLogger).Assembly.GetName().Version.ToString(), fields[1]);
            // The id that the next start reads again.
            Assert.Equal(Registry.CurrentUser.OpenSubKey(@"Software\Torrolix\InstallID").GetValue("id"), fields[2]);
            Assert.Matches(@"^\d{4}\.\d\d\.\d\d_\d\d:\d\d:\d\d_[+-]\d\d:\d\d$", fields[3]);
            Assert.Matches(@"^\d{4}\.\d\d\.\d\d_\d\d:\d\d:\d\d$", fields[4]);
        }

        [Fact]
        public void CountersAreSentOnceAndNotAgainWhenUnchanged()
        {
            var name = Guid.NewGuid().ToString("N");
            AnalyticsLogger.IncrementCounter(name + "a");
            AnalyticsLogger.IncrementCounter(name + "a");
            AnalyticsLogger.IncrementCounter(name + "b");
            var logCounters = typeof(AnalyticsLogger).GetMethod("LogCounters", BindingFlags.NonPublic | BindingFlags.Static);

            logCounters.Invoke(null, null);
            Posted(l => l.Contains("/counters/") && l.Contains(name + "a=2,") && l.Contains(name + "b=1,"));
            var sent = Posted(l => l.Contains("/counters/")).Length;
            logCounters.Invoke(null, null);
            AnalyticsLogger.log("after-counters", name);
            Posted(l => l.EndsWith("/after-counters/" + name));
            Thread.Sleep(500);
            Assert.Equal(sent, Posted(l => l.Contains("/counters/")).Length);
        }

        [Fact]
        public void LoggerStartWritesANewFileAndDeletesFilesOlderThanSevenDays()
        {
            GC.KeepAlive(AppLogger.Instance); // the start's own logger and file come first
            var logs = Path.Combine(Environment.CurrentDirectory, "..", "logs");
            var old = Path.Combine(logs, "old.txt");
            var recent = Path.Combine(logs, "recent.txt");
            File.WriteAllText(old, "");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-8));
            File.WriteAllText(recent, "");
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-6));
            var before = Directory.GetFiles(logs);

            Activator.CreateInstance(typeof(AppLogger), true);
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            Assert.Single(Directory.GetFiles(logs).Except(before));
            File.Delete(recent);
        }
    }
}
