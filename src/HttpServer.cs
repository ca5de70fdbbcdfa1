/*
 * Serves HTTP requests for sessions named by the first URL path segment. A GET with
 * eventsource=true becomes a long-lived event stream: it registers or reuses a Session in the
 * shared _sessions table, then repeatedly drains that session's message queue to the client.
 * Between tries it waits on the queue. Other GETs (data query parameter) and POSTs (URL-decoded
 * body) go to HandleApplicationRequest. That passes the payload to a known session and returns its
 * queued messages in the same response, or falls back to a session-independent handler.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Web;
using Raldavan;
using SimpleWebServer;

namespace Raldavan
{
	public class HttpServer : BaseHttpServer
	{
		public delegate void EventSourceConnectionHandler(EventSourceMessageQueue messageQueue);
		public event EventSourceConnectionHandler NewEventSourceConnection;
		public event EventSourceConnectionHandler EventSourceConnectionDisconnected;

	    /// <summary>
	    /// Copies the delegate to a local first, so an unsubscribe on another thread between the
	    /// null check and the call cannot leave a null invocation.
	    /// </summary>
	    public void OnNewEventSourceConnection(EventSourceMessageQueue messageQueue)
	    {
	        EventSourceConnectionHandler handler = NewEventSourceConnection;
	        if (handler != null) handler(messageQueue);
	    }

        public void OnEventSourceConnectionDisconnected(EventSourceMessageQueue messageQueue)
        {
            EventSourceConnectionHandler handler = EventSourceConnectionDisconnected;
            if (handler != null) handler(messageQueue);
        }

        /// <summary>
        /// Maps session id strings to Session objects. Entries are added in HandleEventSource and
        /// removed when a session raises OnSessionClose, both under a lock on the table.
        /// </summary>
        private readonly Hashtable _sessions = new Hashtable();
	    public HttpServer(int port) : base(port) {}

        /// <summary>
        /// Returns an empty collection when the URL has no '?'. For example
        /// "/abc/?eventsource=true" yields eventsource = "true".
        /// </summary>
        private NameValueCollection ParseQueryParameters(string url)
        {
            NameValueCollection data = new NameValueCollection();

            int paramIndex = url.IndexOf('?');
            if (paramIndex >= 0)
            {
                string parmstr = url.Substring(paramIndex + 1);
                data = HttpUtility.ParseQueryString(parmstr);
            }

            return data;
        }

        public override void handleGETRequest(HttpProcessor p)
        {
            AppLogger.Instance.LogToFile("START " + p);

            NameValueCollection nvc = ParseQueryParameters(p.http_url);
            if ((nvc.Count > 0) && (nvc["eventsource"] == "true"))
                HandleEventSource(p);
            else
            {
                string requestJson = nvc["data"];
                HandleApplicationRequest(p, requestJson);
            }

            AppLogger.Instance.LogToFile("END " + p);
        }

        private void OnSessionClose(Session session)
        {
            lock (_sessions)
            {
                _sessions.Remove(session.SessionId);
            }
        }

        /// <summary>
        /// Each call serves one event-stream request. A later request for the same session id swaps
        /// its processor into the existing Session, which makes the earlier thread exit at its next
        /// check.
        /// </summary>
        private void HandleEventSource(HttpProcessor processor)
	    {
            string sessionId = GetSessionIdFromRequest(processor);
            Session session;
            DateTime startTime = DateTime.Now;
            string remoteEndPointStr = processor.socket.Client.RemoteEndPoint.ToString();

            lock (_sessions)
            {
                if (!_sessions.ContainsKey(sessionId))
	            {
	                session = new Session(sessionId, processor);
                    _sessions[sessionId] = session;
                    session.OnSessionClose += OnSessionClose;
	            }
	            else
	            {
	                session = _sessions[sessionId] as Session;
	                session.SetEventSourceConnection(processor);
	            }
            }

	        EventSourceMessageQueue messageQueue = session.EventSourceMessageQueue;
            processor.writeEventStream();
			
            // WriteMessagesToClient returns true whenever a batch was dequeued, whether written or
            // requeued, so the loop ends after the first batch. With an empty queue it waits and
            // retries.
            bool disconnected;
            do
            {
                disconnected = WriteMessagesToClient(session, processor);

                if (disconnected)
                {
                    session.SetEventSourceConnection(null);
                    return;
                }

                // Wait for new msgs to come in
                lock (messageQueue) Monitor.Wait(messageQueue, 5000);

                if (session.EventSourceHttpConnection != processor)
                {
                    // New eventsource connection has been established for session - abandon thread
                    return;
                }
                DateTime now = DateTime.Now;
                TimeSpan elapsed = now.Subtract(startTime);
                // Measured from the start of this request, not from the last write, so a stream
                // with no traffic is closed after one minute.
                if (elapsed.TotalMilliseconds > 60000)
                {
                    AppLogger.Instance.LogToFile(remoteEndPointStr + ": Giving up EventSource connection after a minute");
                    session.SetEventSourceConnection(null);  // Get browser to establish new connection
                    break;
                }
            } while (true);
	    }

	    /// <summary>
	    /// Returns false only when DequeueAllAsJson gives null, meaning nothing was queued. On a
	    /// failed write the batch is put back with Requeue so it can go out on a later connection,
	    /// and true is still returned.
	    /// </summary>
	    private bool WriteMessagesToClient(Session session, HttpProcessor processor)
	    {
	        EventSourceMessageQueue messageQueue = session.EventSourceMessageQueue;
            string remoteEndPointStr = processor.socket.Client.RemoteEndPoint.ToString();
	        string jsonText = messageQueue.DequeueAllAsJson();

	        if (jsonText == null)
                return false;

            // Write messages to client
	        try
	        {
	            AppLogger.Instance.LogToFile("Write to Client[" + remoteEndPointStr + "]: " + jsonText);
                Write(processor, jsonText);
            }
            catch (Exception e)
            {
                AppLogger.Instance.LogExceptionToFile(remoteEndPointStr + ": Write to Client Failed", e);
                messageQueue.Requeue(jsonText);
            }
            return true;
	    }

	    /// <summary>
	    /// The whole body is read and URL-decoded before use, so a form-encoded payload such as
	    /// "%7B%7D" reaches the handler as "{}".
	    /// </summary>
	    public override void handlePOSTRequest(HttpProcessor p, StreamReader inputData)
	    {
            string data = inputData.ReadToEnd();
            AppLogger.Instance.LogToFile("START " + p + " data:" + data);

            string requestJson = HttpUtility.UrlDecode(data);
	        HandleApplicationRequest(p, requestJson);
            
            AppLogger.Instance.LogToFile("END " + p);
	    }

        /// <summary>
        /// Status 200 is written before the session lookup, so any exception afterwards is only
        /// logged by the catch below. A known session gets the payload, and its queued outgoing
        /// messages are flushed into this same response. Otherwise
        /// MessageHandler.HandleSessionIndependentMessage produces the reply. Both branches end
        /// with a CRLF.
        /// </summary>
        public void HandleApplicationRequest(HttpProcessor p, string data)
        {
            try
            {
                // Send http code 200 and keep reading incomming messages
                p.WriteHttp200();

                string sessionId = GetSessionIdFromRequest(p);
                Session session = (sessionId != null) ? _sessions[sessionId] as Session : null;

                if (session != null)
                {
                    // The regular request coming in
                    session.IncomingMessage(data);
                    WriteMessagesToClient(session, p);
                }
                else
                {
                    AppLogger.Instance.LogToFile(p + " is request from unregistered session: " + (sessionId ?? "<NONE>"));
                    string outgoingMessage = MessageHandler.HandleSessionIndependentMessage(data);
                    Write(p, outgoingMessage);
                }

                Write(p, "\r\n");
            }
            catch (Exception e)
            {
                AppLogger.Instance.LogToFile("Exception while processing application request (" + p.http_url + "): " + data);
                AppLogger.Instance.LogExceptionToFile("ApplicationRequest Exception", e);
            }
        }
        /// <summary>
        /// Takes the text between the leading character and the next '/', so "/abc/send" gives
        /// "abc". A URL with no further '/' makes Substring throw, and "--no-key--" is returned
        /// instead, so the result is never null.
        /// </summary>
        private string GetSessionIdFromRequest(HttpProcessor p)
        {
            try
            {
                string url = p.http_url;
                url = url.Substring(1);
                return url.Substring(0, url.IndexOf('/'));
            }
            catch (Exception)
            {
                return "--no-key--"; 
            }
		}
        /// <summary>
        /// Flushes after every write so each chunk reaches the client at once, which matters for
        /// the long-lived event stream.
        /// </summary>
        private void Write(HttpProcessor httpProcessor, string s)
		{
			httpProcessor.outputStream.Write(s);
            httpProcessor.outputStream.Flush();
		}
	}
}
