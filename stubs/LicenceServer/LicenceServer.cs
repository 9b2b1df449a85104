// Stand-in for the vendor's licence / statistics / update web service that SELDABEX.NetHelper talks to.
// It always refuses a licence. It listens on 127.0.0.1 only. Usage: mono LicenceServer.exe <port> [statistics file]
// - .../siteDomainApply.ashx?          the address probe: answers the token "3333"
// - /yxpt/bback/regApply.ashx          licence request (key, code, appid): "not licensed", encrypted with the key
// - /yxpt/bback/statisticsApply.ashx   statistics post: appended to the statistics file, answers "ok"
// - anything else                      an empty body (no update, no port list, no address)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace LicenceServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args.Length > 1 ? args[1] : "statistics.txt");
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static TcpListener Start(int port, string statisticsFile)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    ThreadPool.QueueUserWorkItem(_ => Answer(client, statisticsFile));
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Answer(TcpClient client, string statisticsFile)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string[] requestLine = ReadLine(stream).Split(' ');
                int length = 0;
                for (string header = ReadLine(stream); header != ""; header = ReadLine(stream))
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(header.Substring(15).Trim());
                    }
                }
                byte[] data = new byte[length];
                for (int read = 0; read < length;)
                {
                    read += stream.Read(data, read, length - read);
                }
                string body = Encoding.UTF8.GetString(data);
                string path = requestLine.Length > 1 ? requestLine[1].Split('?')[0] : "";
                Console.WriteLine(requestLine[0] + " " + path + " " + body);
                string answer = "";
                if (path.EndsWith("/siteDomainApply.ashx"))
                {
                    answer = "3333";
                }
                else if (path == "/yxpt/bback/regApply.ashx")
                {
                    string key = HttpUtility.ParseQueryString(body)["key"] ?? "";
                    answer = SELDABEX.ClsSecurity.Encode("{\"state\":0,\"Timestamp\":\"\",\"Hostname\":\"\",\"Qualifier\":\"\"}", key, null);
                }
                else if (path == "/yxpt/bback/statisticsApply.ashx")
                {
                    lock (typeof(Program))
                    {
                        File.AppendAllText(statisticsFile, body + Environment.NewLine);
                    }
                    answer = "ok";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }
    }
}
