/*
 * Wraps one UdpClient for IPMI traffic over RMCP in two separate modes. In the connected mode a
 * constructor binds a fixed local port, connects to one remote host and can probe it with an RMCP
 * ping. SendPacket then does a drain, send and wait exchange, while SOLSendPacket, PeekPacket and
 * ReceivePacket split sending from receiving. In the asynchronous mode the parameterless
 * constructor binds without connecting, and SendRmcpPing records outstanding (address, tag) pairs
 * in requestData under a lock. Start arms a self-renewing BeginReceive loop that matches incoming
 * pongs against those pairs and reports each match through a callback; Stop and Close release the
 * socket and set it to null.
 */
using System;
using System.Net;
using System.Net.Sockets;

using System.Collections.Generic;
using System.Linq;


namespace ZenvoNor.OutOfBand.Rmcp
{
    //UDPソケット用の情報格納クラス
    public class IpmiClient
    {
        /// <summary>
        /// Host and port given to Connect; remoteHost is also handed to ThreadSocketSend on every
        /// exchange.
        /// </summary>
        private string remoteHost;
        private int remotePort;
        private int localPort;
        /// <summary>
        /// The one socket shared by every method; Close and Stop set it to null, and in this class
        /// only Start rebuilds it (through Initialize).
        /// </summary>
        private UdpClient _udp;
        /// <summary>
        /// Stays null until DoRmcpPing or the drain loop in SendPacket fills it from a received
        /// datagram; it is then passed to ThreadSocketSend.
        /// </summary>
        IPEndPoint remoteEP;

        /// <summary>
        /// Receive timeout in milliseconds (30 s) used by the constructors that take no timeout
        /// argument.
        /// </summary>
        private static int DEFAULT_RECIEVE_TIMEOUT = 30000;

        /// <summary>
        /// バッファーサイズ
        /// </summary>
        public int Capacity
        {
            // Returns the capacity field (10485760 bytes, that is 10 MiB); no other member of this
            // class reads that field.
            get { return capacity; }
        }

        /// <summary>
        /// UDPクライアントのReceiveTimeoutを設定します。
        /// </summary>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        internal void SetSocketReceiveTimeout(int timeout)
        {
            // Changes the timeout on the live socket. Any failure, including a socket that Close
            // has already set to null, is logged and rethrown as an initialize error with detail
            // code 125.
            try
            {
                _udp.Client.ReceiveTimeout = timeout;
            }
            catch (Exception e)
            {
                string msg = "Set socket receive timeout error:" + e.Message;
                Logging.Write(Logging.Loglevel.Error, msg);
                throw new IpmiInitializeException(new IpmiSocketException(new IpmiDetailException(msg, 125)));
            }
        }

        /// <summary>
        /// The next six arrays are copied in order into the 12-byte ping that DoRmcpPing builds by
        /// hand; their order and lengths fix the byte offsets of that packet.
        /// </summary>
        byte[] version = new byte[] { 0x06 };
        byte[] reserved = new byte[1];
        byte[] seqNo = new byte[] { 0xff };
        byte[] clsMes = new byte[] { 0x06 };
        byte[] iana = new byte[] { 0x00, 0x00, 0x11, 0xbe };
        byte[] mType = new byte[] { 0x80 };
     
        //バッファー容量
        protected int capacity = 10485760;

        //送受信のタイムアウト
        protected int receiveTimeout = DEFAULT_RECIEVE_TIMEOUT;

        /// <summary>
        /// Send timeout in milliseconds, applied to the socket in the main constructor.
        /// </summary>
        protected int sendTimeout = 30000;//30s

        /// <summary>
        /// UDPクライアントを生成して初期化する。
        /// </summary>
        /// <param name="rHost">リモートホスト名</param>
        /// <param name="rPort">リモートポート番号</param>
        //リモート接続はじめ、Udpのインスタンスを生成してBindしておく。
        public IpmiClient(
            int lPort,          //ローカルポート番号
            string rHost,       //リモートホスト名
            int rPort,          //リモートポート番号
            int rcvTimeout,     //リセプションタイムアウト
            bool doPing         //Pingを打つかどうか
        )
        {
            // Stored before the socket exists because the timeout is applied only after Bind and
            // Connect succeed.
            this.receiveTimeout = rcvTimeout;

            remoteHost = rHost;
            remotePort = rPort;
            localPort = lPort;

            try
            {
                string RecvHostIp = "0.0.0.0";

                IPAddress RecvIpAddress = IPAddress.Parse(RecvHostIp);

                //localPort番ポートにバインドされたソケット
                IPEndPoint localEP = new IPEndPoint(RecvIpAddress, this.localPort);

                _udp = new UdpClient();
                // Set before Bind so that a second bind on the same port raises a SocketException,
                // which the catch below reports as a port already in use (code 120).
                _udp.ExclusiveAddressUse = true;//Bindは、_udp.Client.BdindとUdpClient.Bindの二つがあるが、
                                                //UdpClient.Bindでは、このBind()がfalseだと2重bind避けの例外がでない。
                                                //Win10で例外が出なかった。直接SoketにアクセスしてlocalEPにバインドする。
                _udp.Client.Bind(localEP);

                //受信先IPアドレス/ポートを設定する(Bindと同時で見て良い)
                _udp.Connect(rHost, rPort);

                // On expiry, Receive raises a SocketException, which the send and receive methods
                // map to result code 1.
                _udp.Client.ReceiveTimeout = receiveTimeout;

                this._udp.Client.SendTimeout = this.sendTimeout;

                Logging.Write(Logging.Loglevel.Info, "Bind Local Port : " + lPort);
            }
            catch (SocketException sockExc)
            {
                // Any SocketException from creating, binding or connecting the socket ends up here
                // with detail code 120.
                string msg = String.Format("Maybe UDP Port {0} is used by another UdpClient", localPort);
                Logging.Write(Logging.Loglevel.Warning, msg);
                throw new IpmiSocketException(msg, new IpmiDetailException(msg, 120, sockExc));
            }
            catch (ArgumentException argExc)
            {
                // Raised for invalid arguments such as an out-of-range port; reported with detail
                // code 2.
                string msg = String.Format("IpmiClient: Argument Invalid");
                Logging.Write(Logging.Loglevel.Error, msg);
                throw new IpmiSystemException(msg, new IpmiDetailException(msg, 2, argExc));
            }

            try
            {
                // The ping runs only after the socket is fully set up, because DoRmcpPing sends
                // through the connected socket.
                if (doPing)
                {
                    // DoRmcpPing wraps every failure in an IpmiPingException, so the catch below
                    // sees any failed probe.
                    remoteEP = this.DoRmcpPing();
                }
            }
            catch (IpmiPingException e)
            {
                // A failed ping must not leave the local port bound. The socket is closed and set
                // to null before the exception is rethrown, so the caller gets no usable object.
                try
                {
                    _udp.Close();
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Ping Socket Release Error. Message = {0}", ex.Message);
                    Logging.Write(Logging.Loglevel.Error, msg);
                }
                finally
                {
                    _udp = null;
                }

                // Rethrows the ping error to the caller, so a failed probe makes the constructor
                // fail.
                throw e;
            }
         }

        /// <summary>
        /// Connected client with the default 30 s receive timeout and no ping.
        /// </summary>
        public IpmiClient(
            int lPort,          //ローカルポート番号
            string rHost,       //リモートホスト名
            int rPort)          //リモートポート番号
            : this(lPort, rHost, rPort, IpmiClient.DEFAULT_RECIEVE_TIMEOUT, false) { }

        /// <summary>
        /// Connected client with a caller-chosen receive timeout and no ping.
        /// </summary>
        public IpmiClient(
            int lPort,          //ローカルポート番号
            string rHost,       //リモートホスト名
            int rPort,          //リモートポート番号
            int timeout)        //リセプションタイムアウト
            : this(lPort, rHost, rPort, timeout, false) { }

        
        //RMCP Pingを打ち、BMCに生存確認を行う。
        public IPEndPoint DoRmcpPing()
        {
            // Sends one RMCP ping through the connected socket and blocks until a 28-byte reply
            // arrives or the receive timeout expires. It returns the endpoint the reply came from.
            try
            {
                //Rmcp Ping コマンドの作成
                byte[] r_ping = new byte[12];
                // Offsets: version at 0, reserved at 1, sequence at 2, class at 3, IANA field at 4
                // to 7, message type at 8. The loop below zeroes 9 to 11 (tag, reserved, data
                // length), so n ends at 12.
                Array.Copy(version, 0, r_ping, 0, 1);
                int n = 1;
                Array.Copy(reserved, 0, r_ping, n, 1);
                n++;
                Array.Copy(seqNo, 0, r_ping, n, 1);
                n++;
                Array.Copy(clsMes, 0, r_ping, n, 1);
                n++;
                Array.Copy(iana, 0, r_ping, n, 4);
                n += 4;
                Array.Copy(mType, 0, r_ping, n, 1);
                n++;

                for (; n < r_ping.Length; n++)
                {
                    r_ping[n] = 0x00;
                }

                // No endpoint is given because the socket was connected in the constructor.
                _udp.Send(r_ping, r_ping.Length);

                Byte[] recvBuffer;
                do
                {
                    // Keeps reading until the last datagram read is 28 bytes and nothing is
                    // waiting behind it. 28 is the marshalled size of RmcpPongPacket: a 4-byte
                    // header, then 4 + 4 + 4 + 4 + 2 + 6 bytes.
                    recvBuffer = _udp.Receive(ref this.remoteEP);
                } while (_udp.Available != 0 || recvBuffer.Length != 28);

                return remoteEP;
            }
            catch (SocketException e)
            {
                string msg = "";
                int result = 0;
                // Socket error codes are mapped to result codes: 10060 gives 1 (timeout); 10065
                // and every other code give 2.
                switch (e.ErrorCode)
                {
                    case 10060:
                        msg = "RMCP Ping error: Timeout";
                        result = 1;
                        break;

                    case 10065:
                        msg = "RMCP Ping error: No route to host ";
                        result = 2;
                        break;

                    default:
                        msg = "RMCP Ping error: Socket Exception";
                        result = 2;
                        break;
                }
                Logging.Write(Logging.Loglevel.Error, msg);
                Logging.Write(Logging.Loglevel.Error, e.Message);
                throw new IpmiPingException(new IpmiSocketException(new IpmiDetailException(msg, result, e)));
            }
            catch (Exception ex)
            {
                // Any non-socket failure, for example a socket that is already null, is reported
                // as result 2 and still wrapped in IpmiPingException.
                string msg = "Ping Fatal Error";
                Logging.Write(Logging.Loglevel.Error, msg);
                throw new IpmiPingException(new IpmiSocketException(new IpmiDetailException(msg, 2, ex)));
            }
        }        

        //送受信
        public byte[] SendPacket(byte[] sendByte)
        {
            // Does one request and reply exchange on the connected socket. Whatever fails, the
            // caller gets an IpmiSocketException; no other exception type comes out of this
            // method.
            Byte[] recvByte;
            try
            {
                string toStr = "";
                toStr += "IpmiClient.SendPacket(): sendBytes = ";
                // Builds a hex dump of the request for the debug log, with each byte shown as two
                // upper-case hex digits followed by a space.
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Debug, toStr);


                // ロックなし読み込み dummy, 送信するとフリーズする事象に対する予防措置
                // 意図しない募集で残っていたデータの消去
                while (_udp.Available != 0)
                {
                    // Each datagram still queued is read and thrown away, so the reply collected
                    // below cannot be an earlier, late answer. Each read also overwrites remoteEP
                    // with that datagram's sender.
                    _udp.Receive(ref this.remoteEP);
                }

                // The request goes out before the receiver is started, so ThreadSocketSend has to
                // pick up a reply that may already be queued.
                this._udp.Send(sendByte, sendByte.Length);

                var threadSend = new ThreadSocketSend(_udp, remoteEP, remoteHost);
                // Run is called synchronously, so totalrcvBytes is read only after it returns.
                threadSend.Run();


                toStr = "";
                var tmp0 = threadSend.totalrcvBytes;
                toStr += "IpmiClient.Receive Packet: ";
                foreach (var tmpb in tmp0)
                {
                    toStr += string.Format("{0:X2} ", tmpb);
                }
                Logging.Write(Logging.Loglevel.Debug, String.Format("{0:X2} ", toStr));


                // The reply bytes from ThreadSocketSend are returned unchanged.
                recvByte = threadSend.totalrcvBytes;
            }
            catch (SocketException e)
            {
                string msg = "";
                int result = 0;
                // Same code mapping as the ping: 10060 gives 1, and everything else gives 2.
                switch (e.ErrorCode)
                {
                    case 10060:
                        msg = "UDP Send and receive error: Timeout";
                        result = 1;
                        break;

                    case 10065:
                        msg = "UDP Send and receive error: No route to host ";
                        result = 2;
                        break;

                    default:
                        msg = "UDP Send and receive error: Socket Exception";
                        result = 2;
                        break;
                }
                Logging.Write(Logging.Loglevel.Error, msg);
                Logging.Write(Logging.Loglevel.Error, e.Message);

                string toStr = "SendBytes : ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                // Failed requests are also dumped at error level, so a failure can be traced
                // without debug logging.
                Logging.Write(Logging.Loglevel.Error, toStr);

                throw new IpmiSocketException(new IpmiDetailException(msg, result, e));
            }
            catch (IpmiDetailException ide)
            {
                Logging.Write(Logging.Loglevel.Error, "UDP Send and receive Error");

                string toStr = "SendBytes : ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);
                // An IpmiDetailException raised during the exchange keeps its own code and is only
                // wrapped.
                throw new IpmiSocketException(ide);
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "UDP Send and receive Error");

                string toStr = "SendBytes : ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);
                // Any other failure is wrapped with result 2 and an empty message.
                throw new IpmiSocketException(new IpmiDetailException("", 2, e));
            }
            return recvByte;
        }


        /// <summary>
        /// 送信のみ行います。
        /// SOL通信用で使用します。
        /// </summary>
        /// <param name="sendByte"></param>
        public void SOLSendPacket(byte[] sendByte)
        {
            // Sends without draining or waiting. A serial-over-LAN reply is collected later
            // through PeekPacket and ReceivePacket, so stale datagrams stay queued for that
            // caller.
            try
            {
                string toStr = "";
                toStr += "IpmiClient.SendPacket(): sendBytes = ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Debug, toStr);

                this._udp.Send(sendByte, sendByte.Length);
            }
            catch (SocketException e)
            {
                string msg = "";
                int result = 0;

                // Same mapping as SendPacket, so serial-over-LAN callers see the same result
                // codes.
                switch (e.ErrorCode)
                {
                    case 10060:
                        msg = "UDP Send and receive error: Timeout";
                        result = 1;
                        break;

                    case 10065:
                        msg = "UDP Send and receive error: No route to host ";
                        result = 2;
                        break;

                    default:
                        msg = "UDP Send and receive error: Socket Exception";
                        result = 2;
                        break;
                }
                Logging.Write(Logging.Loglevel.Error, msg);
                Logging.Write(Logging.Loglevel.Error, e.Message);

                string toStr = "SendBytes : ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);

                throw new IpmiSocketException(new IpmiDetailException(msg, result, e));
            }
            catch (IpmiDetailException ide)
            {
                Logging.Write(Logging.Loglevel.Error, "UDP Send and receive Error");

                string toStr = "SendBytes : ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);
                throw new IpmiSocketException(ide);
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "UDP Send and receive Error");

                string toStr = "SendBytes : ";
                foreach (Byte sb in sendByte)
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);
                throw new IpmiSocketException(new IpmiDetailException("", 2, e));
            }
        }


        /// <summary>
        /// 受信データが存在するかどうかを確認します
        /// </summary>
        /// <returns>true:受信データあり / false:受信しておらず</returns>
        public bool PeekPacket()
        {
            // Checks only the bytes the socket already holds, and never blocks; a caller can poll
            // with it before ReceivePacket so that it does not wait out the receive timeout.
            return (this._udp.Available > 0 ? true : false);
        }

        /// <summary>
        /// 受信データを返します。
        /// SOL通信時に利用を想定しています。
        /// </summary>
        /// <returns>受信データ</returns>
        public byte[] ReceivePacket()
        {
            // Starts as null so the error paths below can log it with the ?? fallback even when
            // nothing was received.
            Byte[] recvByte = null;
            try
            {
                string toStr = "";
                toStr += "IpmiClient.ReceivePacket()";
                Logging.Write(Logging.Loglevel.Debug, toStr);

                // Sends nothing; it only runs ThreadSocketSend to gather whatever reply the remote
                // sends next.
                var threadSend = new ThreadSocketSend(_udp, remoteEP, remoteHost);
                threadSend.Run();

                toStr = "";
                var tmp0 = threadSend.totalrcvBytes;
                toStr += "IpmiClient.Receive Packet: ";
                foreach (var tmpb in tmp0)
                {
                    toStr += string.Format("{0:X2} ", tmpb);
                }
                Logging.Write(Logging.Loglevel.Debug, String.Format("{0:X2} ", toStr));

                recvByte = threadSend.totalrcvBytes;
            }
            catch (SocketException e)
            {
                string msg = "";
                int result = 0;
                switch (e.ErrorCode)
                {
                    case 10060:
                        msg = "UDP Send and receive error: Timeout";
                        result = 1;
                        break;

                    case 10065:
                        msg = "UDP Send and receive error: No route to host ";
                        result = 2;
                        break;

                    default:
                        msg = "UDP Send and receive error: Socket Exception";
                        result = 2;
                        break;
                }
                Logging.Write(Logging.Loglevel.Error, msg);
                Logging.Write(Logging.Loglevel.Error, e.Message);

                string toStr = "SendBytes : ";
                // An empty array stands in when no reply was assigned, so the foreach never meets
                // null.
                foreach (Byte sb in recvByte ?? new byte[0])
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);

                throw new IpmiSocketException(new IpmiDetailException(msg, result, e));
            }
            catch (IpmiDetailException ide)
            {
                Logging.Write(Logging.Loglevel.Error, "UDP Send and receive Error");

                string toStr = "SendBytes : ";
                foreach (Byte sb in recvByte ?? new byte[0])
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);
                throw new IpmiSocketException(ide);
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "UDP Send and receive Error");

                string toStr = "SendBytes : ";
                foreach (Byte sb in recvByte ?? new byte[0])
                {
                    toStr += String.Format("{0:X2} ", sb);
                }
                Logging.Write(Logging.Loglevel.Error, toStr);
                throw new IpmiSocketException(new IpmiDetailException("", 2, e));
            }
            return recvByte;
        }


        /// <summary>
        /// Close errors are only logged, never thrown; the finally block still sets the socket to
        /// null in that case.
        /// </summary>
        public void Close()
        {
            try
            {
                _udp.Close();
            }
            catch (Exception)
            {
                Logging.Write(Logging.Loglevel.Error, "IpmiClient.Close() Exception");
            }
            finally
            {
                // Start tests for this null to decide whether it must rebuild the socket.
                _udp = null;
            }
        }







        /// <summary>
        /// True only for instances made by the parameterless constructor. SendRmcpPing, Start and
        /// Stop throw NotSupportedException when it is false.
        /// </summary>
        private bool isAsync; //Rmcpのping用に改造した

        /// <summary>
        /// Asynchronous ping mode: binds the configured local port but does not connect, so pings
        /// can go to many addresses and pongs from any of them are received.
        /// </summary>
        public IpmiClient() //Rmcpのping用に改造した
        {
            this.isAsync = true;

            this.localPort = Properties.Settings.Default.LocalRecvPort;
            // RMCP's well-known port 623 is the destination of every ping sent in this mode.
            this.remotePort = 623; //BMC nport

            this.Initialize();
        }

        /// <summary>
        /// Binds to every local interface without setting ExclusiveAddressUse. It also replaces
        /// requestData, which drops every tag still pending from an earlier round.
        /// </summary>
        public void Initialize()
        {
            this._udp = new UdpClient();

            IPEndPoint localEP = new IPEndPoint(IPAddress.Any, this.localPort);

            this._udp.Client.Bind(localEP);

            //Rmcpのping用に改造した
            this.requestData = new Dictionary<string, List<byte>>();
        }

        /// <summary>
        /// RMCP Pingパケットを送信する。
        /// </summary>
        /// <param name="ipaddress">送信先となる指定機器のIPアドレスの配列</param>
        /// <param name="tag">メッセージを特定するための管理用の一意となる値を指定する。</param>
        public void SendRmcpPing(string[] ipaddress, byte tag)
        {
            // Needs the asynchronous mode and a live socket; after Stop, Start has to be called
            // again before sending.
            if (this.isAsync == false || this._udp == null)
            {
                throw new NotSupportedException("Unexpected usage.");
            }

            // Shares this lock with ReceiveCallback, which runs on a thread-pool thread.
            lock (requestData)
            {
                // Distinct collapses repeated addresses, and a tag already pending for an address
                // is not added twice. Example: addresses {A, A} with tag 5 give requestData[A] =
                // [5] and one packet.
                foreach (var ip in ipaddress.Distinct())
                {
                    if (this.requestData.ContainsKey(ip) == false)
                    {
                        // Tags are recorded before any packet is sent, so a pong that arrives
                        // quickly already finds its entry.
                        this.requestData.Add(ip, new List<byte>(new byte[] { tag }));
                    }
                    else
                    {
                        if (this.requestData[ip].Contains(tag) == false)
                        {
                            this.requestData[ip].Add(tag);
                        }
                    }
                }
            }

            try
            {
                var packet = new RmcpPingPacket(tag);

                foreach (var ip in ipaddress.Distinct())
                {
                    // Marshals the struct to exactly 12 bytes and sends it to each address on port
                    // 623. An address that is a host name is resolved by Send, but ReceiveCallback
                    // looks pongs up by the numeric address string, so such entries are never
                    // matched.
                    this._udp.Send(ByteUtility.StructureToByteArray(packet), System.Runtime.InteropServices.Marshal.SizeOf(typeof(RmcpPingPacket)), ip, this.remotePort);
                    Logging.Write(Logging.Loglevel.Debug, string.Format("Send Rmcp ping packet to {0}. (MessageTag={1})", ip, tag));
                }
            }
            catch (Exception)
            {
                // Send failures reach the caller unchanged; tags recorded above stay pending until
                // Stop logs them.
                throw;
            }
        }



        /// <summary>
        /// UDPから受信が行われた際に処理されるメソッド
        /// </summary>
        /// <param name="ar"></param>
        void ReceiveCallback(IAsyncResult ar)
        {
            // EndReceive fills this with the sender of the datagram.
            IPEndPoint ip = null;

            try
            {
                byte[] res = this._udp.EndReceive(ar, ref ip);

                //Pongの応答ぽくなければ処理しない
                if (res.Length != System.Runtime.InteropServices.Marshal.SizeOf(typeof(RmcpPongPacket)))
                {
                    return;
                }

                var pong = ByteUtility.ByteArrayToStructure<RmcpPongPacket>(res);

                // Dictionary key: the sender's address as text, which must equal the string given
                // to SendRmcpPing.
                var address = ip.Address.ToString();

                lock (requestData)
                {
                    // A pong for an unknown address or tag (duplicate, late, or from another
                    // sender) is dropped without calling the callback.
                    if (!this.requestData.ContainsKey(address)) return;

                    if (!this.requestData[address].Contains(pong.messageTag)) return;

                    // Each pending tag is reported at most once. An address left with no tags is
                    // removed, so Stop logs only what is still pending.
                    this.requestData[address].Remove(pong.messageTag);

                    if (this.requestData[address].Count == 0)
                    {
                        this.requestData.Remove(address);
                    }
                }

                try
                {
                    // Called outside the lock, so a callback that calls SendRmcpPing does not wait
                    // on a lock held by this thread. Exceptions from the callback, including a
                    // callback set to null by Stop, are swallowed.
                    this.callback(ip.Address, pong.messageTag);
                }
                catch
                {
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    // Re-arming in finally keeps one receive pending after every datagram, whether
                    // it was used or not. Once Stop sets the socket to null, this throws, the
                    // exception is swallowed, and the loop ends.
                    this._udp.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 非同期の受信を開始する。
        /// </summary>
        public void Start(MonitoringEventCallbck callback)
        {
            // Only the asynchronous mode may start; a socket that Stop has set to null is rebuilt
            // here with an empty request table.
            if (this.isAsync == false)
            {
                throw new NotSupportedException("Unexpected usage.");
            }

            if (this._udp == null)
            {
                this.Initialize();
            }
            


            // Stored before BeginReceive so the first completed receive already sees the callback.
            this.callback = callback;
            this._udp.BeginReceive(new AsyncCallback(this.ReceiveCallback), null);
        }

        /// <summary>
        /// 非同期受信を停止する。
        /// </summary>
        public void Stop()
        {
            if (this.isAsync == false)
            {
                throw new NotSupportedException("Unexpected usage.");
            }

            // Cleared first so that a receive completing during shutdown reports nothing.
            this.callback = null;

            try
            {
                lock (requestData)
                {
                    // Logs every address and tag still waiting for a pong, as an unanswered-host
                    // list.
                    foreach (var data in this.requestData)
                    {
                        Logging.Write(Logging.Loglevel.Debug, string.Format("Could not be pong received from {0}. (MessageTag={1})", data.Key, string.Join(",", data.Value)));
                    }
                }

                if (this._udp != null)
                    this._udp.Close();

                // Any error from Close is swallowed, but the socket is still set to null if Close
                // returns normally, so a later Start builds a new one.
                this._udp = null;
            }
            catch
            {
            }
        }

        #region Rmcp Structure

        /// <summary>
        /// Four one-byte fields that marshal to 4 bytes in declaration order, matching the first
        /// four bytes of the hand-built ping.
        /// </summary>
        private struct RmcpHeader
        {
            public byte version;
            public byte reserved;
            public byte seqNumber;
            public byte classOfMessage;

            /// <summary>
            /// The reserved byte is always zero; only version, sequence number and class vary.
            /// </summary>
            public RmcpHeader(byte ver, byte seqNum, byte clsMsg)
            {
                this.version = ver;
                this.reserved = 0x00;
                this.seqNumber = seqNum;
                this.classOfMessage = clsMsg;
            }
        }

        /// <summary>
        /// Marshals to 12 bytes, the same layout as the ping in DoRmcpPing, except that messageTag
        /// carries the caller's tag so pongs can be matched.
        /// </summary>
        private struct RmcpPingPacket
        {
            public RmcpHeader header;

            public byte iana1;
            public byte iana2;
            public byte iana3;
            public byte iana4;

            public byte messageType;
            public byte messageTag;
            public byte reserved;
            public byte dataLength;

            public RmcpPingPacket(byte msgTag)
            {
                // Same version, sequence and class values as the byte arrays used by DoRmcpPing.
                this.header = new RmcpHeader(0x06, 0xFF, 0x06);

                this.iana1 = 0x0;
                this.iana2 = 0x0;
                this.iana3 = 0x11;
                this.iana4 = 0xbe;

                this.messageType = 0x80; //128 Ping
                this.messageTag = msgTag;
                this.reserved = 0x0;
                this.dataLength = 0x0;
            }
        }

        /// <summary>
        /// Marshals to 28 bytes with no padding, because each uint falls on a 4-byte offset (4, 12
        /// and 16). ReceiveCallback uses that size as its filter and reads only messageTag.
        /// </summary>
        private struct RmcpPongPacket
        {
            public RmcpHeader header;

            public uint ianaEntNumber;
            public byte messageType;
            public byte messageTag;
            public byte reserved;
            public byte dataLength;
            public uint ianaEntNumber2;
            public uint oem;
            public byte supportedEntities;
            public byte supportedInteractions;
            public byte reserved1;
            public byte reserved2;
            public byte reserved3;
            public byte reserved4;
            public byte reserved5;
            public byte reserved6;
        }

        #endregion

        /// <summary>
        /// Receives the sender's address and the tag of each matched pong.
        /// </summary>
        public delegate void MonitoringEventCallbck(IPAddress ip, byte tag);

        /// <summary>
        /// Maps each address string to the ping tags still waiting for a pong; both sender and
        /// receiver access it under lock(requestData).
        /// </summary>
        private Dictionary<string, List<byte>> requestData;
        /// <summary>
        /// Set by Start and cleared by Stop; ReceiveCallback calls it once per matched pong.
        /// </summary>
        private MonitoringEventCallbck callback;
    }
}
