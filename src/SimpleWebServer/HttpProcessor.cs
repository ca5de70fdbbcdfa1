using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Raldavan;

namespace SimpleWebServer
{
    public class HttpProcessor
    {
        public readonly TcpClient socket;
        public readonly StreamWriter outputStream;
        public string http_method;
        public string http_url;

        private readonly BaseHttpServer _server;
        private readonly Stream _stream;
        private readonly string _remoteEndPoint;

        public HttpProcessor(TcpClient socket, BaseHttpServer server)
        {
            this.socket = socket;
            _server = server;
            _stream = socket.GetStream();
            outputStream = new StreamWriter(_stream);
            _remoteEndPoint = socket.Client.RemoteEndPoint.ToString();
        }

        public void process()
        {
            try
            {
                var request = ReadLine().Split(' ');
                http_method = request[0];
                http_url = request[1];

                var contentLength = 0;
                string header;
                while ((header = ReadLine()) != "")
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        contentLength = int.Parse(header.Substring("Content-Length:".Length).Trim());
                    }
                }

                if (http_method == "POST")
                {
                    var body = new byte[contentLength];
                    var read = 0;
                    int n;
                    while (read < contentLength && (n = _stream.Read(body, read, contentLength - read)) > 0)
                    {
                        read += n;
                    }
                    _server.handlePOSTRequest(this, new StreamReader(new MemoryStream(body, 0, read)));
                }
                else
                {
                    _server.handleGETRequest(this);
                }
                outputStream.Flush();
            }
            catch (Exception e)
            {
                AppLogger.Instance.LogExceptionToFile("Failed to process request " + this, e);
            }
            finally
            {
                socket.Close();
            }
        }

        // Reads one header line byte by byte, so that the body stays unread in the stream.
        private string ReadLine()
        {
            var line = new StringBuilder();
            int c;
            while ((c = _stream.ReadByte()) != '\n')
            {
                if (c == -1)
                {
                    throw new IOException("Connection closed inside the request head");
                }
                if (c != '\r')
                {
                    line.Append((char)c);
                }
            }
            return line.ToString();
        }

        public void WriteHttp200()
        {
            WriteHeaders("text/plain");
        }

        public void writeEventStream()
        {
            WriteHeaders("text/event-stream\r\nCache-Control: no-cache");
        }

        private void WriteHeaders(string contentType)
        {
            outputStream.Write("HTTP/1.0 200 OK\r\nContent-Type: " + contentType + "\r\nConnection: close\r\n\r\n");
            outputStream.Flush();
        }

        public override string ToString()
        {
            return _remoteEndPoint + " " + http_method + " " + http_url;
        }
    }
}
