using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Serial-over-LAN session with a BMC over RMCP+ (IPMI 2.0): the worker thread opens the session,
    /// activates the SOL payload (App 0x48, payload type 1, instance 1), then passes received
    /// characters on and sends queued input, each data packet resent until the BMC acknowledges it.
    /// </summary>
    public class SolHandler : ISolHandler
    {
        internal const byte NETFN_APP = 0x06;
        internal const byte CMD_ACTIVATE_PAYLOAD = 0x48;
        internal const byte CMD_DEACTIVATE_PAYLOAD = 0x49;
        internal const byte PAYLOAD_TYPE_SOL = 0x01;
        internal const byte PAYLOAD_INSTANCE = 0x01;
        /// <summary>Activate Payload completion code: the payload is active in another session.</summary>
        internal const byte CC_ALREADY_ACTIVE = 0x80;

        private readonly Func<IRmcpClientControl> clientFactory;
        private readonly SOLConfigurationValues config;
        private readonly Queue<byte[]> inputQueue = new Queue<byte[]>();
        private IRmcpClientControl client;
        private Thread worker;
        private volatile bool stopping;
        private bool activated;

        public int ThreadTimeout { get; set; }

        public event EventHandler<AlreadyActivatedEventArgs> AlreadyActivated = (o, e) => { };
        public event EventHandler<SolConnectedEventArgs> SolConnected = (o, e) => { };
        public event EventHandler<MessageReceivedEventArgs> MessageReceived = (o, e) => { };
        public event EventHandler<ExceptionEventArgs> ExceptionOccurred = (o, e) => { };

        public SolHandler(IPAddress host, string account, string password, SOLConfigurationValues config)
            : this(() => new RmcpClientControl(host, account, password), config)
        {
        }

        internal SolHandler(Func<IRmcpClientControl> clientFactory, SOLConfigurationValues config)
        {
            if (config == null)
            {
                throw new PimIpmiArgumentException("config is null");
            }
            this.clientFactory = clientFactory;
            this.config = config;
            this.ThreadTimeout = 10000;
        }

        public void Start()
        {
            this.stopping = false;
            this.worker = new Thread(this.Run) { IsBackground = true, Name = "SolHandler" };
            this.worker.Start();
        }

        public void InputMessage(byte[] message)
        {
            if (message == null || message.Length == 0)
            {
                return;
            }
            lock (this.inputQueue)
            {
                this.inputQueue.Enqueue(message);
            }
        }

        public void Dispose()
        {
            this.stopping = true;
            if (this.worker != null && this.worker != Thread.CurrentThread)
            {
                this.worker.Join(this.ThreadTimeout);
            }
            this.worker = null;
        }

        private void Run()
        {
            try
            {
                this.client = this.clientFactory();
                this.client.OpenRmcpSession();
                this.Activate();
                this.SolConnected(this, new SolConnectedEventArgs());
                this.Communicate();
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logging.Error(Utility.GetMethodName(), "SOL session ended by an error.", ex);
                if (!this.stopping)
                {
                    this.ExceptionOccurred(this, new ExceptionEventArgs(ex));
                }
            }
            finally
            {
                this.Close();
            }
        }

        /// <summary>
        /// Activates the SOL payload with encryption and authentication. When another session holds
        /// it, AlreadyActivated asks whether to take it over: then it is deactivated and activated
        /// again; else the completion code error ends the session.
        /// </summary>
        private void Activate()
        {
            byte[] request = { PAYLOAD_TYPE_SOL, PAYLOAD_INSTANCE, 0xC0, 0x00, 0x00, 0x00 };
            try
            {
                this.client.SendCommand(NETFN_APP, CMD_ACTIVATE_PAYLOAD, request);
            }
            catch (PimIpmiCmpCodeException ex)
            {
                if (ex.CompletionCode != CC_ALREADY_ACTIVE)
                {
                    throw;
                }
                var args = new AlreadyActivatedEventArgs();
                this.AlreadyActivated(this, args);
                if (!args.ForceActivate)
                {
                    throw;
                }
                this.client.SendCommand(NETFN_APP, CMD_DEACTIVATE_PAYLOAD, new byte[] { PAYLOAD_TYPE_SOL, PAYLOAD_INSTANCE, 0x00, 0x00, 0x00, 0x00 });
                this.client.SendCommand(NETFN_APP, CMD_ACTIVATE_PAYLOAD, request);
            }
            this.activated = true;
        }

        /// <summary>
        /// One data packet is in flight at a time, with sequence numbers 1 to 15. An idle session
        /// sends an empty packet every KeepAliveInterval, so a silent BMC is found as not responding.
        /// </summary>
        private void Communicate()
        {
            byte seq = 0;
            byte[] pending = null;
            int retries = 0;
            DateTime sentAt = DateTime.MinValue;
            DateTime lastTraffic = DateTime.UtcNow;
            DateTime lastInput = DateTime.UtcNow;

            while (!this.stopping)
            {
                bool idle = true;
                if (this.client.PeekMessage())
                {
                    idle = false;
                    var payload = new SOLPayload(this.client.ReceiveSOLMessage());
                    lastTraffic = DateTime.UtcNow;
                    if (payload.Deactivated)
                    {
                        throw new PimIpmiSolDeactivatedException("SOL payload deactivated by the BMC.");
                    }
                    if (pending != null && payload.AckSeqNum == seq)
                    {
                        pending = null;
                    }
                    if (payload.CharData.Length > 0)
                    {
                        this.MessageReceived(this, new MessageReceivedEventArgs(payload.CharData));
                    }
                }

                if (pending == null)
                {
                    lock (this.inputQueue)
                    {
                        if (this.inputQueue.Count > 0)
                        {
                            pending = this.inputQueue.Dequeue();
                            lastInput = DateTime.UtcNow;
                        }
                    }
                    if (pending == null && (DateTime.UtcNow - lastTraffic).TotalMilliseconds >= this.config.KeepAliveInterval)
                    {
                        pending = new byte[0];
                    }
                    if (pending != null)
                    {
                        seq = (byte)(seq % 15 + 1);
                        retries = 0;
                        this.client.SendSOLMessage(pending, seq);
                        sentAt = lastTraffic = DateTime.UtcNow;
                        idle = false;
                    }
                }
                else if ((DateTime.UtcNow - sentAt).TotalMilliseconds >= this.config.SendRetryInterval)
                {
                    if (retries >= this.config.SendRetryMaxCount)
                    {
                        throw new PimIpmiSolNotRespondingException("The BMC does not acknowledge SOL packets.");
                    }
                    retries++;
                    this.client.SendSOLMessage(pending, seq);
                    sentAt = DateTime.UtcNow;
                }

                if (this.config.AutoDisconnectTimespan > TimeSpan.Zero && DateTime.UtcNow - lastInput > this.config.AutoDisconnectTimespan)
                {
                    throw new PimIpmiSolAutoDisconnectedException("SOL session disconnected after its idle time.");
                }
                if (idle)
                {
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>Deactivates the payload if it was activated and closes the session; errors are only logged.</summary>
        private void Close()
        {
            if (this.client == null)
            {
                return;
            }
            try
            {
                if (this.activated)
                {
                    this.activated = false;
                    this.client.SendCommand(NETFN_APP, CMD_DEACTIVATE_PAYLOAD, new byte[] { PAYLOAD_TYPE_SOL, PAYLOAD_INSTANCE, 0x00, 0x00, 0x00, 0x00 });
                }
            }
            catch (Exception ex)
            {
                Logging.Warn(Utility.GetMethodName(), "SOL payload deactivation failed.", ex);
            }
            try
            {
                if (this.client.IsSessionOpened)
                {
                    this.client.CloseRmcpSession();
                }
            }
            catch (Exception ex)
            {
                Logging.Warn(Utility.GetMethodName(), "RMCP session close failed.", ex);
            }
        }
    }
}
