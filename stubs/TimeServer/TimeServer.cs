// Stand-in for the game's time server: answers any HTTP GET on 127.0.0.1 with the current time in the form
// Tools.Delta_T parses ("yyyy-MM-dd HH:mm:ss"). The host starts it and points Const.TimeURL at it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class TimeServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public string Url { get; private set; }

    public TimeServer()
    {
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (SocketException) { return; }
            catch (ObjectDisposedException) { return; }
            using (client)
            using (NetworkStream s = client.GetStream())
            {
                var buf = new byte[4096];
                int n = 0;
                while (n < buf.Length && (n == 0 || !Encoding.ASCII.GetString(buf, 0, n).Contains("\r\n\r\n")))
                {
                    int r = s.Read(buf, n, buf.Length - n);
                    if (r <= 0) break;
                    n += r;
                }
                byte[] body = Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                s.Write(head, 0, head.Length);
                s.Write(body, 0, body.Length);
            }
        }
    }

    public void Dispose() { listener.Stop(); }
}
