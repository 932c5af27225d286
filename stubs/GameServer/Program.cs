// Stand-in game server: answers the client's sign-in conversation and the way to the home screen in the packet format
// of src/ApiTranslator.cs (codec shared from stubs/Network/PacketCodec.cs). Users live in memory. It is no rebuilt game
// server: no shop, mission or story rules; other requests are logged and left unanswered.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = -1;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port" && !int.TryParse(args[i + 1], out port)) port = -1;
            }
            if (port < 0 || port > IPEndPoint.MaxPort)
            {
                Console.Error.WriteLine("usage: GameServer --port N   (0 picks a free port)");
                return 2;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);

            var users = new Users();
            var next = 0;
            while (true)
            {
                var tcp = listener.AcceptTcpClient();
                var session = new Session(tcp, users, ++next);
                new Thread(session.Run) { IsBackground = true, Name = "session " + next }.Start();
            }
        }
    }
}
