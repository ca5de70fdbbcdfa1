using Nugget;

namespace Raldavan
{
    // One per WebSocket client: hands the connection to ConnectionManager and its text frames to
    // its MessageHandler.
    public class PwSocket : ASendingWebSocket
    {
        private MessageHandler _messageHandler;

        public override void Connected()
        {
            var connection = new Connection(this);
            _messageHandler = new MessageHandler(connection);
            ConnectionManager.Instance.AddConnection(connection, _messageHandler);
        }

        public override void Incoming(string data)
        {
            _messageHandler.HandleMessage(data);
        }
    }
}
