using System;
using System.Threading;
using SimpleWebServer;

namespace Raldavan
{
    public class Session
    {
        public delegate void SessionCloseHandler(Session session);

        public event SessionCloseHandler OnSessionClose;

        public readonly string SessionId;
        public readonly EventSourceMessageQueue EventSourceMessageQueue = new EventSourceMessageQueue();
        private readonly MessageHandler _messageHandler;

        public HttpProcessor EventSourceHttpConnection { get; private set; }

        public Session(string sessionId, HttpProcessor eventSourceConnection)
        {
            SessionId = sessionId;
            EventSourceHttpConnection = eventSourceConnection;
            var connection = new Connection(this);
            _messageHandler = new MessageHandler(connection);
            ConnectionManager.Instance.AddConnection(connection, _messageHandler);
        }

        // A waiting stream leaves as soon as it is no longer the session's stream.
        public void SetEventSourceConnection(HttpProcessor processor)
        {
            lock (EventSourceMessageQueue)
            {
                EventSourceHttpConnection = processor;
                Monitor.PulseAll(EventSourceMessageQueue);
            }
        }

        public void IncomingMessage(string data)
        {
            _messageHandler.HandleMessage(data);
        }

        public void Send(string message)
        {
            EventSourceMessageQueue.Enqueue(message);
        }

        public void Close()
        {
            AppLogger.Instance.LogToFile("Closing " + this);
            SetEventSourceConnection(null);
            if (OnSessionClose != null)
            {
                OnSessionClose(this);
            }
        }

        public override string ToString()
        {
            return "Session(" + SessionId + ")";
        }
    }
}
