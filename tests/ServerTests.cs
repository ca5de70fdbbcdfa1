using System;
using System.Collections.Concurrent;
using System.Threading;
using Xunit;

namespace Raldavan.Tests
{
    public class ServerTests
    {
        [Fact]
        public void EventSourceStreamCarriesWhatWasSentAndANewStreamReplacesTheOld()
        {
            var first = Page.OpenStream("es");
            Page.ReadToken(first);
            Assert.Equal("", first.ReadLine());
            Assert.Null(first.ReadLine());

            var waiting = Page.OpenStream("es");
            var replacing = Page.OpenStream("es");
            Assert.Null(waiting.ReadLine());

            // No window has the token's title: the session is closed, and so is its stream.
            Page.Post("es", "{\"message\":\"TitleNegotiationComplete\"}");
            Assert.Null(replacing.ReadLine());
            Assert.StartsWith("{\"isRunning\":", Page.Post("es", "{\"message\":\"None\"}"));

            // What is sent to a broken stream comes on the next one.
            Page.Bind("es", Page.StartChrome().Id);
            Page.OpenStream("es").Dispose();
            ConnectionManager.Instance.ActiveConnection.Send("Ping:lost");
            Thread.Sleep(500);
            Assert.Equal("data: [\"Ping:lost\"]", Page.OpenStream("es").ReadLine());
        }

        [Fact]
        public void RequestOfNoSessionIsAnsweredWithChromeState()
        {
            var chrome = Owner.Instance.ChromeProcess;
            var expected = "{\"isRunning\":" + chrome.IsRunning().ToString().ToLower() + ",\"pid\":" + chrome.GetPid() +
                           ",\"isWindowHidden\":" + chrome.IsWindowHidden().ToString().ToLower() + "}";
            Assert.Equal(expected, Page.Command("None").Trim());
            Assert.Equal(expected, Page.Get("/?data=" + Uri.EscapeDataString("{\"message\":\"None\",\"url\":\"/a%22b\"}")).Trim());
        }

        [Fact]
        public void WebSocketClientIsAskedToNegotiateItsTitle()
        {
            using (var socket = new WebSocketSharp.WebSocket("ws://127.0.0.1:" + Page.WebSocketPort + "/"))
            {
                var received = new BlockingCollection<string>();
                socket.OnMessage += (sender, e) => received.Add(e.Data);
                socket.Connect();
                string message;
                Assert.True(received.TryTake(out message, 5000));
                Assert.Matches("^NegotiateTitle:\\w+$", message);

                socket.Send("{\"message\":\"TitleNegotiationComplete\"}");
                Page.WaitUntil(() => !ConnectionManager.Instance.IsValidationInProgress());
            }
        }
    }
}
