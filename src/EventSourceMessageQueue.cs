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
    }
}
