/*
 * Pairs a Connection with its MessageHandler. Both are set once in the constructor and exposed as
 * readonly fields.
 */
namespace Raldavan
{
    public class ConnectionPendingValidation
    {
        public readonly Connection Connection;
        public readonly MessageHandler MessageHandler;

        public ConnectionPendingValidation(Connection connection, MessageHandler messageHandler)
        {
            Connection = connection;
            MessageHandler = messageHandler;
        }
    }
}
