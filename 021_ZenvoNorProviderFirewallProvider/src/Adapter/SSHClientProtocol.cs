/*
 * Drives an interactive SSH2 shell over an IPv4 TCP socket with password login. Connect opens the
 * socket and shell channel, then sets the remote prompt to a fixed marker so each command's output
 * can be framed. Execute sends a line and blocks, polling a flag that the OnData callback sets
 * once the marker appears in received text. The text around the marker then becomes the console
 * result. Teardown runs from a channel close through OnChannelClosed and OnConnectionClosed to an
 * isFinished flag that Disconnect polls. The required order is Connect, then Execute and
 * GetReturnConsole per command, and Disconnect or Dispose last.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Routrek;
using Routrek.SSHC;
using ZenvoNor.Provider.FirewallProvider;

namespace ZenvoNor.Provider.FirewallProvider.Adapter {
    /// <summary>
    /// SSH Protocol
    /// </summary>
    public class SSHClientProtocol : ISSHConnectionEventReceiver, ISSHChannelEventReceiver, IDisposable {


        #region const field -----

        /// <summary>
        /// port number
        /// </summary>
        private const int CONNECT_PORTNO = 22;

        /// <summary>
        /// program
        /// </summary>
        private const string COMMAND_ROOTLOGIN = "su -l";

        /// <summary>
        /// command prompt
        /// </summary>
        private const string PROMPT = "NECPVMService";

        #endregion


        #region private field -----

        private Socket socket;
        private SSHConnection conn;
        private SSHChannel channel;
        private SSHConnectionParameter param;
        /// <summary>
        /// Set by OnData on the receive side and polled by WaitResponse; Execute clears it before
        /// each send.
        /// </summary>
        private bool outputReady;
        private bool isConnected;
        private bool isFinished;
        /// <summary>
        /// Holds raw text until the marker arrives, while outputBufferReady keeps the last complete
        /// response with the marker removed.
        /// </summary>
        private string outputBuffer;
        private string outputBufferReady;
        /// <summary>
        /// Milliseconds; used for the socket send and receive timeouts and as the budget of the
        /// polling loops in WaitResponse and Disconnect.
        /// </summary>
        private readonly int TimeOut;

        #endregion
        

        #region public method -----

        /// <summary>
        /// constractor
        /// </summary>
        /// <param name="timeout"></param>
        public SSHClientProtocol(int timeout) {
            socket = null;
            conn = null;
            channel = null;
            param = new SSHConnectionParameter();
            outputBuffer = string.Empty;
            outputBufferReady = string.Empty;
            param.Protocol = SSHProtocol.SSH2;
            param.AuthenticationType = AuthenticationType.Password;
            param.WindowSize = 4096;
            TimeOut = timeout;
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~SSHClientProtocol() {
            Dispose();
        }

        /// <summary>
        /// リソースを解放する
        /// </summary>
        public void Dispose() {
            // Disconnect returns at once when no shell is open, so a second Dispose does nothing
            // more; after Dispose, param is null and Connect cannot be used again.
            Disconnect();
            socket = null;
            conn = null;
            channel = null;
            param = null;
            GC.SuppressFinalize(this);
        }

        #endregion


        #region protected method -----


        #region Connect Method

        /// <summary>
        /// 接続
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="userAccount">アカウント</param>
        /// <param name="password">パスワード</param>
        protected void Connect(IPAddress ipAddress, string userAccount, string password) {
            param.UserName = userAccount;
            // The password argument arrives in encoded form and is decoded before it goes into the
            // connection parameters.
            param.Password = ZenvoNor.Encoding.Decode(password);
            
            try {
                // Only IPv4 sockets are created, so an IPv6 address fails at socket.Connect.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                socket.ReceiveTimeout = TimeOut;
                socket.SendTimeout = TimeOut;
                socket.Connect(new IPEndPoint(ipAddress, CONNECT_PORTNO));
                if (!socket.Connected) {
                    throw new ConnectionException("Socket is not Connected");
                }
                // Performs the SSH handshake and password authentication on the connected socket;
                // this instance receives both connection and shell channel events.
                conn = SSHConnection.Connect(param, this, socket);
                channel = conn.OpenShell(this);
                var info = conn.ConnectionInfo;
                isConnected = true;
                // The one-second pause gives the login banner time to arrive; that text stays in
                // outputBuffer until the first marker is seen.
                Thread.Sleep( 1000 );

                //プロンプト名変更
                Execute(string.Format("export PS1={0}", PROMPT));
                GetReturnConsole();
            } catch {
                // On any failure, including a timeout while waiting for the first prompt, the
                // shell is closed and the socket dropped before the exception is rethrown.
                Disconnect();
                if (socket.Connected)
                {
                    socket.Disconnect(false);
                }
                throw;
            }


         }

        #endregion


        #region Disconnect Method

        /// <summary>
        /// 切断
        /// </summary>
        protected void Disconnect() {
            if (!isConnected) {
                return;
            }
                // Closing the channel starts the chain in the handlers below: OnChannelClosed
                // disconnects the connection, and OnConnectionClosed closes the socket and sets
                // isFinished.
                channel.Close();
            var wait = 0L;
            // Polls in 200 ms steps; with TimeOut 1000 it sleeps at most five times, and when the
            // budget runs out it returns without error.
            while (!isFinished && (wait += 200) <= TimeOut) {
                Thread.Sleep(200);
            }
            isConnected = false;
        }

        #endregion


        #region Execute Method

        /// <summary>
        /// 指定されたコマンドを実行する。
        /// </summary>
        /// <param name="command">コマンド</param>
        protected void Execute(string command) {
            if (string.IsNullOrEmpty(command)) {
                return;
            }
            outputReady = false;
            // The command is sent as ASCII followed by a carriage return, like a typed Enter;
            // characters outside ASCII are replaced by '?'.
            var bytes = System.Text.Encoding.ASCII.GetBytes(string.Format("{0}\r", command));
            channel.Transmit(bytes);
            WaitResponse();
            OutPutCommandLog();
            return;
        }
        
        /// <summary>
        /// コンソール出力が引き渡されていないかチェックする。
        /// </summary>
        private void WaitResponse() {
            var wait = 0L;
            while (!outputReady) {
                Thread.Sleep(100);
                // Only sleep time is counted; with TimeOut 3000 the thirtieth poll reaches 3000
                // and throws TimeoutException.
                if (TimeOut <= (wait += 100)) {
                    throw new System.TimeoutException(
                        string.Format(CultureInfo.CurrentCulture, Resources.Error_Console_TimeOut));
                }
            }
        }

        /// <summary>
        /// rootログイン
        /// </summary>
        /// <param name="password">パスワード</param>
        private void RootLogin(string password) {
            // Sends the su line and, 100 ms later, the password, then waits 500 ms; the reply is
            // not parsed, and clearing outputBufferReady drops any completed response.
            var cmd = System.Text.Encoding.ASCII.GetBytes(string.Format("{0}\r", COMMAND_ROOTLOGIN));
            channel.Transmit(cmd);
            Thread.Sleep(100);
            cmd = System.Text.Encoding.ASCII.GetBytes(string.Format("{0}\r", password));
            channel.Transmit(cmd);
            Thread.Sleep(500);
            outputBufferReady = string.Empty;
        }

        /// <summary>
        /// コンソール取得
        /// </summary>
        protected string GetReturnConsole() {
            return outputBufferReady;
        }

        /// <summary>
        /// １行毎にログ出力を行う。
        /// </summary>
        private void OutPutCommandLog() {
            // Writes each line of the last response to the debug log.
            var reader = new System.IO.StringReader(GetReturnConsole());
            if (reader == null) {
                return;
            }
            var line = string.Empty;
            while ((line = reader.ReadLine()) != null) {
                Logger.DebugLog(FirewallUtility.GetCallMethodName(3), DLevel.Entering,
                   string.Format("  console > {0}", line));
            }
            return;
        }
        #endregion



        #endregion


        #region ISSHChannelEventReceiver

        public void OnData(byte[] data, int offset, int length) {
            bool lockTaken = false;
            string lockObject = null;
            try {
                // The lock object is the current outputBuffer string instance, kept in lockObject
                // so that Exit releases that same object after outputBuffer is reassigned below.
                System.Threading.Monitor.Enter(lockObject = outputBuffer, ref lockTaken);
                outputBuffer += System.Text.Encoding.ASCII.GetString(data, offset, length);
                // The check runs on the whole accumulated text, so a marker split across two calls
                // still matches once its second half is appended.
                if (outputBuffer.Contains(PROMPT)) {
                    // The echoed command and the output both remain once the marker is removed;
                    // the buffer is reset so the next response starts empty.
                    outputBufferReady = outputBuffer.Replace(PROMPT, string.Empty);
                    outputBuffer = string.Empty;
                    outputReady = true;
                }
            }
            finally {
                if (lockTaken) System.Threading.Monitor.Exit(lockObject);
            }
            return;

        }

        public void OnDebugMessage(bool always_display, byte[] data) {
        }

        public void OnIgnoreMessage(byte[] data) {
        }

        public void OnAuthenticationPrompt(string[] msg) {
        }

        public void OnError(System.Exception error, string msg) {
        }

        /// <summary>
        /// A channel closed by the server ends the whole SSH connection, which leads to
        /// OnConnectionClosed.
        /// </summary>
        public void OnChannelClosed() {
            conn.Disconnect("");
        }

        /// <summary>
        /// End of data from the server closes the channel locally, which feeds into
        /// OnChannelClosed.
        /// </summary>
        public void OnChannelEOF() {
            channel.Close();
        }

        public void OnExtendedData(int type, byte[] data) {
        }

        #endregion


        #region ISSHConnectionEventReceiver

        public void OnConnectionClosed() {
            // This is the last teardown step; setting isFinished ends Disconnect's wait loop.
            socket.Close();
            isFinished = true; 
        }

        public void OnUnknownMessage(byte type, byte[] data) {
        }

        public void OnChannelReady() {
            isConnected = true;
        }

        public void OnChannelError(System.Exception error, string msg) {
        }

        public void OnMiscPacket(byte type, byte[] data, int offset, int length) {
        }

        public PortForwardingCheckResult CheckPortForwardingRequest(string host, int port, string originator_host, int originator_port) {
            // Every port forwarding request is accepted, and its channel events are routed to this
            // instance.
            var result = new PortForwardingCheckResult();
            result.allowed = true;
            result.channel = this;
            return result;
        }

        public void EstablishPortforwarding(ISSHChannelEventReceiver rec, SSHChannel channel) {
            // Replaces the shell channel field with the forwarded channel, so later Execute and
            // Disconnect calls act on that channel.
            this.channel = channel;
        }
        #endregion
    }
}
