using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Raldavan
{
    public class MessageHandler
    {
        private readonly Connection _connection;

        public MessageHandler(Connection connection)
        {
            _connection = connection;
        }

        private static Hashtable Parse(string json)
        {
            return new Hashtable(new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json));
        }

        public void HandleMessage(string json)
        {
            var parameters = Parse(json);
            var message = parameters["message"] as string;
            switch (message)
            {
                case "Pong":
                    _connection.NotifyPongReceived(parameters["identifier"] as string);
                    break;
                case "TitleNegotiationComplete":
                    _connection.NotifyTitleNegotiationComplete();
                    break;
                default:
                    _connection.NotifyIncomingMessage(message, parameters);
                    break;
            }
        }

        // Answers a page that has no session with the state of the bound Chrome.
        public static string HandleSessionIndependentMessage(string data)
        {
            var parameters = Parse(data);
            var owner = Owner.Instance;
            owner.HandleMessage(parameters["message"] as string, parameters);
            var state = new Dictionary<string, object>
                            {
                                {"isRunning", owner.ChromeProcess.IsRunning()},
                                {"pid", owner.ChromeProcess.GetPid()},
                                {"isWindowHidden", owner.ChromeProcess.IsWindowHidden()}
                            };
            return new JavaScriptSerializer().Serialize(state);
        }
    }
}
