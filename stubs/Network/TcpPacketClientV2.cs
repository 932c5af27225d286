// Stand-in for the vendor library Pritaza: the TCP packet client (real sockets, framing in PacketCodec.cs).
// The socket is read on a background thread; every listener callback is raised on the frame loop through EngineLoop.Post.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Pritaza
{
    public interface PacketClientListener
    {
        void OnConnectionError();
        void OnConnectionEstablished();
        void OnConnectionLost();
        void OnPacketReceived(PacketReader reader);
    }

    public abstract class PacketClient
    {
        protected PacketClientListener Listener { get; private set; }

        public void SetListener(PacketClientListener listener)
        {
            Listener = listener;
        }

        public abstract void Connect();
        public abstract void Send(PacketWriter packet);
        public abstract void Close();
    }

    public class TcpPacketClientV2 : PacketClient
    {
        private readonly string _Host;
        private readonly int _Port;
        private readonly object _Lock = new object();
        private TcpClient _Tcp;
        private NetworkStream _Stream;
        private bool _Closed;
        private bool _Ended; // the one final callback (error or lost) has been posted

        public TcpPacketClientV2(string host, int port)
        {
            _Host = host;
            _Port = port;
        }

        // Returns at once; the outcome arrives later as OnConnectionEstablished or OnConnectionError.
        public override void Connect()
        {
            lock (_Lock)
            {
                if (_Tcp != null || _Closed) return;
                _Tcp = new TcpClient { NoDelay = true };
            }
            new Thread(Run) { IsBackground = true, Name = "TcpPacketClientV2 " + _Host + ":" + _Port }.Start();
        }

        public override void Send(PacketWriter packet)
        {
            byte[] body = packet;
            lock (_Lock)
            {
                if (_Stream == null || _Closed || body == null) return;
                try
                {
                    _Stream.Write(PacketFrame.Wrap(body));
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
                {
                    // The reading thread sees the closed socket and reports the loss.
                    _Tcp.Close();
                }
            }
        }

        // A closed client raises no more packets; an established link still reports OnConnectionLost once.
        public override void Close()
        {
            lock (_Lock)
            {
                if (_Closed) return;
                _Closed = true;
                _Tcp?.Close();
            }
        }

        private void Run()
        {
            TcpClient tcp;
            lock (_Lock) tcp = _Tcp;
            try
            {
                tcp.Connect(_Host, _Port);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is IOException || e is InvalidOperationException)
            {
                End(established: false);
                return;
            }

            NetworkStream stream;
            lock (_Lock)
            {
                if (_Closed)
                {
                    tcp.Close();
                    return;
                }
                stream = _Stream = tcp.GetStream();
            }
            EngineLoop.Post(() => Listener?.OnConnectionEstablished());

            try
            {
                while (true)
                {
                    var body = PacketFrame.Read(stream);
                    EngineLoop.Post(() =>
                    {
                        if (!_Closed) Listener?.OnPacketReceived(new PacketReader(body));
                    });
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidDataException)
            {
                tcp.Close();
                End(established: true);
            }
        }

        private void End(bool established)
        {
            lock (_Lock)
            {
                // A connect that Close() cut short reports nothing.
                if (_Ended || (!established && _Closed)) return;
                _Ended = true;
            }
            if (established)
                EngineLoop.Post(() => Listener?.OnConnectionLost());
            else
                EngineLoop.Post(() => Listener?.OnConnectionError());
        }
    }
}
