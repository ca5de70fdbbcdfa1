using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SimpleWebServer
{
    public abstract class BaseHttpServer
    {
        private readonly TcpListener _listener;

        protected BaseHttpServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public abstract void handleGETRequest(HttpProcessor p);

        public abstract void handlePOSTRequest(HttpProcessor p, StreamReader inputData);

        // Binds the port, then accepts clients on a background thread: one thread a request.
        public void Start()
        {
            _listener.Start();
            new Thread(listen) { IsBackground = true }.Start();
        }

        private void listen()
        {
            while (true)
            {
                var processor = new HttpProcessor(_listener.AcceptTcpClient(), this);
                new Thread(processor.process) { IsBackground = true }.Start();
            }
        }
    }
}
