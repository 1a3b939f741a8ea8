// Stand-in for java.net.Socket: a TCP connection through .NET's System.Net.Sockets.
using System.IO;
using System.Net.Sockets;

namespace Java.Net
{
    public class Socket : Java.Lang.Object
    {
        private readonly TcpClient client;

        public Socket(string host, int port)
        {
            client = new TcpClient(host, port);
        }

        /// <summary>Milliseconds a read may block before it throws; 0 waits for ever.</summary>
        public int SoTimeout
        {
            // A read that outlasts it throws IOException here; Java throws SocketTimeoutException.
            get => client.ReceiveTimeout;
            set => client.ReceiveTimeout = value;
        }

        public bool TcpNoDelay
        {
            get => client.NoDelay;
            set => client.NoDelay = value;
        }

        public bool KeepAlive
        {
            get => (int)client.Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive) != 0;
            set => client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, value);
        }

        public Stream InputStream => client.GetStream();
        public Stream OutputStream => client.GetStream();

        public void Close() => client.Close();
    }
}
