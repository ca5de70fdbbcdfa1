using System;
using System.Collections;
using Nugget;

namespace Raldavan
{
    public class Owner
    {
        public const int HttpPort = 45456;
        public const int WebSocketPort = 45457;

        public static readonly Owner Instance = new Owner();

        public readonly ChromeProcess ChromeProcess = new ChromeProcess();

        public void Start()
        {
            new HttpServer(HttpPort).Start();
            new WebSocketServer(WebSocketPort, () => new PwSocket()).Start();
            AppLogger.Instance.LogToFile("Serving HTTP on 127.0.0.1:" + HttpPort + ", WebSocket on 127.0.0.1:" + WebSocketPort);
            AppLogger.Instance.LogToFile("Connection manager ready: " + ConnectionManager.Instance);
            StartTorroLixChromeApp();
        }

        public void StartTorroLixChromeApp()
        {
            try
            {
                ChromeInstallation.StartTorroLixInstance();
            }
            catch (Exception e)
            {
                AppLogger.Instance.LogExceptionToFile("Cannot start the Chrome app", e);
            }
        }

        public void HandleMessage(string message, Hashtable parameters)
        {
            AppLogger.Instance.LogToFile("Handling message: " + message);
            switch (message)
            {
                case "BringToFront":
                    ChromeProcess.BringToFront();
                    break;
                case "Flash":
                    ChromeProcess.Flash();
                    break;
                case "HideWindow":
                    ChromeProcess.HideWindow();
                    break;
                case "SupressConfirmDialog":
                    ChromeProcess.SupressConfirmDialog(Convert.ToBoolean(parameters["hideMainWindow"]));
                    break;
                case "Exit":
                    ChromeProcess.KillCurrentProcess();
                    AppLogger.Instance.Exit();
                    Environment.Exit(0);
                    break;
                default:
                    AppLogger.Instance.LogToFile("Ignoring unknown message: " + message);
                    break;
            }
        }
    }
}
