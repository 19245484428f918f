// Stand-in for the Granados SSH client library (namespace Routrek.SSHC; no registry serves it),
// written over SSH.NET (Renci.SshNet): only the members 021's SSHClientProtocol uses. It opens
// a password-authenticated SSH2 session to the end point of the socket the caller connected,
// starts an interactive shell and hands what the shell prints to the channel receiver.
// Compiled into the library.
namespace Routrek.SSHC
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using Renci.SshNet;
    using Renci.SshNet.Common;

    public enum SSHProtocol
    {
        SSH1,
        SSH2,
    }

    public enum AuthenticationType
    {
        PublicKey,
        Password,
        KeyboardInteractive,
    }

    public class SSHConnectionParameter
    {
        public SSHProtocol Protocol { get; set; }

        public AuthenticationType AuthenticationType { get; set; }

        public int WindowSize { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }

    /// <summary>Events of the connection.</summary>
    public interface ISSHConnectionEventReceiver
    {
        void OnDebugMessage(bool always_display, byte[] data);

        void OnIgnoreMessage(byte[] data);

        void OnUnknownMessage(byte type, byte[] data);

        void OnError(Exception error, string msg);

        void OnConnectionClosed();

        void OnAuthenticationPrompt(string[] msg);

        PortForwardingCheckResult CheckPortForwardingRequest(string host, int port, string originator_host, int originator_port);

        void EstablishPortforwarding(ISSHChannelEventReceiver receiver, SSHChannel channel);
    }

    /// <summary>Events of a channel.</summary>
    public interface ISSHChannelEventReceiver
    {
        void OnData(byte[] data, int offset, int length);

        void OnExtendedData(int type, byte[] data);

        void OnChannelClosed();

        void OnChannelEOF();

        void OnChannelError(Exception error, string msg);

        void OnChannelReady();

        void OnMiscPacket(byte type, byte[] data, int offset, int length);
    }

    public class PortForwardingCheckResult
    {
        public bool allowed;

        public ISSHChannelEventReceiver channel;
    }

    public class SSHConnectionInfo
    {
        public string ServerVersionString { get; internal set; }

        public string ClientVersionString { get; internal set; }
    }

    public class SSHConnection
    {
        private readonly SshClient client;
        private readonly SSHConnectionParameter param;
        private readonly ISSHConnectionEventReceiver receiver;
        private bool closed;

        private SSHConnection(SshClient client, SSHConnectionParameter param, ISSHConnectionEventReceiver receiver)
        {
            this.client = client;
            this.param = param;
            this.receiver = receiver;
            ConnectionInfo = new SSHConnectionInfo
            {
                ServerVersionString = client.ConnectionInfo.ServerVersion,
                ClientVersionString = client.ConnectionInfo.ClientVersion,
            };
        }

        public SSHConnectionInfo ConnectionInfo { get; private set; }

        /// <summary>
        /// Opens the session to the end point that <paramref name="socket"/> is connected to.
        /// </summary>
        public static SSHConnection Connect(SSHConnectionParameter param, ISSHConnectionEventReceiver receiver, Socket socket)
        {
            if (param.Protocol != SSHProtocol.SSH2 || param.AuthenticationType != AuthenticationType.Password)
            {
                throw new NotSupportedException("Only SSH2 with password authentication is supported.");
            }
            var endPoint = (IPEndPoint)socket.RemoteEndPoint;
            var info = new ConnectionInfo(endPoint.Address.ToString(), endPoint.Port, param.UserName,
                new PasswordAuthenticationMethod(param.UserName, param.Password ?? string.Empty));
            if (socket.ReceiveTimeout > 0)
            {
                info.Timeout = TimeSpan.FromMilliseconds(socket.ReceiveTimeout);
            }
            var client = new SshClient(info);
            client.Connect();
            var connection = new SSHConnection(client, param, receiver);
            client.ErrorOccurred += (sender, e) => receiver.OnError(e.Exception, e.Exception.Message);
            return connection;
        }

        /// <summary>Starts an interactive shell; what it prints goes to <paramref name="receiver"/>.OnData.</summary>
        public SSHChannel OpenShell(ISSHChannelEventReceiver receiver)
        {
            int window = param.WindowSize > 0 ? param.WindowSize : 4096;
            ShellStream stream = client.CreateShellStream("vt100", 80, 24, 800, 600, window);
            var channel = new SSHChannel(stream, receiver);
            stream.DataReceived += (sender, e) => receiver.OnData(e.Data, 0, e.Data.Length);
            stream.ErrorOccurred += (sender, e) => receiver.OnChannelError(e.Exception, e.Exception.Message);
            receiver.OnChannelReady();
            return channel;
        }

        public void Disconnect(string msg)
        {
            if (closed)
            {
                return;
            }
            closed = true;
            try
            {
                if (client.IsConnected)
                {
                    client.Disconnect();
                }
            }
            finally
            {
                client.Dispose();
                receiver.OnConnectionClosed();
            }
        }
    }

    public class SSHChannel
    {
        private readonly ShellStream stream;
        private readonly ISSHChannelEventReceiver receiver;
        private bool closed;

        internal SSHChannel(ShellStream stream, ISSHChannelEventReceiver receiver)
        {
            this.stream = stream;
            this.receiver = receiver;
        }

        public void Transmit(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        public void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            stream.Dispose();
            receiver.OnChannelClosed();
        }
    }
}
