// Stand-in for the game's server (gameservice.example and appservice.example): a plain program that
// listens on 127.0.0.1:PORT as an HTTP proxy and answers GET http://HOST:PORT/PATH?QUERY with the
// file FOLDER/HOST/PATH, or 404 when there is none.
// Usage: dotnet run --project stubs/GameServer -- FOLDER PORT
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
    public static void Main(string[] args)
    {
        int port = Start(args[0], int.Parse(args[1]));
        Console.WriteLine("Game server stand-in on 127.0.0.1:" + port + " serving " + Path.GetFullPath(args[0]));
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Starts serving in the background; port 0 takes a free port. Returns the port.
    /// </summary>
    public static int Start(string folder, int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Answer(client, folder));
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Answer(TcpClient client, string folder)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            byte[] body = null;
            if (request.Length > 1 && request[0] == "GET" && Uri.TryCreate(request[1], UriKind.Absolute, out Uri url))
            {
                string file = Path.Combine(folder, url.Host, url.AbsolutePath.TrimStart('/'));
                body = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            string status = body == null ? "404 Not Found" : "200 OK";
            Console.WriteLine("GameServer " + string.Join(" ", request) + " " + status);
            body = body ?? Encoding.ASCII.GetBytes("not found");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
