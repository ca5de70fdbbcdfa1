// Stand-in for the Nugget WebSocket server library, which no package registry serves: only what
// this program calls, handing the protocol on to WebSocketSharp-netstandard.
using System;
using System.Net;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Nugget
{
    // A client of the server: Connected() once it can Send, Incoming() for each text frame.
    public abstract class ASendingWebSocket
    {
        internal Action<string> Sender;

        public abstract void Connected();

        public abstract void Incoming(string data);

        public void Send(string data)
        {
            Sender(data);
        }
    }

    public class WebSocketServer
    {
        private readonly WebSocketSharp.Server.WebSocketServer _server;

        public WebSocketServer(int port, Func<ASendingWebSocket> socketFactory)
        {
            _server = new WebSocketSharp.Server.WebSocketServer(IPAddress.Loopback, port, false);
            _server.AddWebSocketService<Client>("/", client => client.Socket = socketFactory());
        }

        public void Start()
        {
            _server.Start();
        }

        private class Client : WebSocketBehavior
        {
            internal ASendingWebSocket Socket;

            protected override void OnOpen()
            {
                Socket.Sender = Send;
                Socket.Connected();
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                Socket.Incoming(e.Data);
            }
        }
    }
}
