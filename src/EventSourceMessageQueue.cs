using System.Collections.Generic;
using System.Threading;
using System.Web.Script.Serialization;

namespace Raldavan
{
    public class EventSourceMessageQueue
    {
        private readonly List<string> _messages = new List<string>();

        // HttpServer waits on this object for new messages.
        public void Enqueue(string message)
        {
            lock (this)
            {
                _messages.Add(message);
                Monitor.PulseAll(this);
            }
        }

        public string DequeueAllAsJson()
        {
            lock (this)
            {
                if (_messages.Count == 0)
                {
                    return null;
                }
                var json = new JavaScriptSerializer().Serialize(_messages);
                _messages.Clear();
                return "data: " + json + "\n\n";
            }
        }

        // Puts back, ahead of newer messages, what DequeueAllAsJson gave and could not be written.
        public void Requeue(string eventText)
        {
            lock (this)
            {
                _messages.InsertRange(0, new JavaScriptSerializer().Deserialize<List<string>>(eventText.Substring("data: ".Length)));
            }
        }
    }
}
