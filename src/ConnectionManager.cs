using System;
using System.Collections.Generic;
using System.Linq;

namespace Raldavan
{
    public class ConnectionManager
    {
        public static readonly ConnectionManager Instance = new ConnectionManager();

        // Keyed by the title token that the connection was asked to give its window.
        private readonly Dictionary<string, ConnectionPendingValidation> _pendingValidations =
            new Dictionary<string, ConnectionPendingValidation>();

        private readonly ConnectionPingMonitor _pingMonitor;

        public Connection ActiveConnection { get; private set; }

        private ConnectionManager()
        {
            _pingMonitor = new ConnectionPingMonitor(this);
            Owner.Instance.ChromeProcess.OnExit += OnChromeExit;
        }

        public bool IsValidationInProgress()
        {
            lock (_pendingValidations)
            {
                return _pendingValidations.Count > 0;
            }
        }

        public void AddConnection(Connection connection, MessageHandler messageHandler)
        {
            var token = Guid.NewGuid().ToString("N");
            lock (_pendingValidations)
            {
                _pendingValidations[token] = new ConnectionPendingValidation(connection, messageHandler);
            }
            connection.OnTitleNegotiationComplete += OnTitleNegotiationComplete;
            AppLogger.Instance.LogToFile("Negotiating title " + token + " with " + connection);
            connection.Send("NegotiateTitle:" + token);
        }

        private void OnTitleNegotiationComplete(Connection connection)
        {
            string token;
            lock (_pendingValidations)
            {
                token = _pendingValidations.Where(p => p.Value.Connection == connection).Select(p => p.Key).FirstOrDefault();
            }
            if (token == null)
            {
                AppLogger.Instance.LogToFile("Title negotiation completed again by " + connection);
                return;
            }

            var chromeProcess = Owner.Instance.ChromeProcess;
            chromeProcess.SetWindowHandle(NativeWIN32.FindWindow(token));
            if (chromeProcess.GetPid() != 0)
            {
                var oldConnection = ActiveConnection;
                if (oldConnection != null && oldConnection != connection)
                {
                    oldConnection.OnIncomingMessage -= Owner.Instance.HandleMessage;
                    oldConnection.Close();
                }
                AppLogger.Instance.LogToFile("Active connection: " + connection);
                ActiveConnection = connection;
                connection.OnIncomingMessage += Owner.Instance.HandleMessage;
            }
            else
            {
                AppLogger.Instance.LogToFile("No Chrome window titled " + token + "; closing " + connection);
                connection.Close();
            }

            lock (_pendingValidations)
            {
                _pendingValidations.Remove(token);
            }
        }

        private void OnChromeExit()
        {
            var connection = ActiveConnection;
            if (connection != null)
            {
                AppLogger.Instance.LogToFile("Chrome exited; dropping active connection " + connection);
                connection.OnIncomingMessage -= Owner.Instance.HandleMessage;
                ActiveConnection = null;
            }
        }
    }
}
