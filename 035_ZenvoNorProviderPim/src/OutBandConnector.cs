/*
 * Runs out-of-band commands against a machine's management controller over RMCP, with optional
 * retries around the ping, the session open and the command itself. Initialize resolves the
 * logical and physical machine records, the settings, the RMCP account and protocol, and the
 * target IP address. Connect builds the IPMI client once and opens a session; Disconnect closes
 * the session and drops the client. Execute chains these steps according to its flags and runs the
 * caller's action between them. ParseException turns client exceptions into provider exceptions,
 * logs them, passes them to the TraceException callback and may update the stored connection
 * status.
 */
using System;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.OutOfBand;
using Machine = ZenvoNor.Model.Machine;
using MachineAccount = ZenvoNor.Model.MachineAccount;
using MachineSettings = ZenvoNor.Model.MachineSettings;
using Protocol = ZenvoNor.Model.Protocol;

namespace ZenvoNor.Provider.Pim
{
    /// <summary>
    /// Connect reads the host, user and password from the inherited account, so Initialize must
    /// load the account and address before any connection is attempted.
    /// </summary>
    internal class OutBandConnector : Connection, IConnector
    {
        /// <summary>
        /// Created on the first connect and kept until Disconnect clears it. While it is set, both
        /// Initialize overloads return at once, so the records behind a live client are not
        /// reloaded.
        /// </summary>
        private IIpmiClient _ipmi;
        private Machine _logicalMachine;
        private Machine _physicalMachine;
        private MachineSettings _settings;
        private IPAddress _ip;

        public ConnectType Type { get { return ConnectType.OutOfBand; } }
        /// <summary>
        /// Requires both a client and an open session; a client whose session has been closed
        /// counts as disconnected.
        /// </summary>
        public bool IsConnected { get { return (_ipmi != null && _ipmi.Rmcp.IsSessionOpened); } }
        public RetryType RetryFlags { get; set; }
        public bool IsCommandRetry { get { return ((RetryFlags & RetryType.Command) == RetryType.Command); } }
        public bool IsSessionRetry { get { return ((RetryFlags & RetryType.Session) == RetryType.Session); } }
        public ConnectorProcType ConnectorProcFlags { get; set; }
        public bool UseDeviceInfo { get { return ((ConnectorProcFlags & ConnectorProcType.UseDeviceInfo) == ConnectorProcType.UseDeviceInfo); } }
        protected bool IsvIOTarget { get { return ((ConnectorProcFlags & ConnectorProcType.vIO) == ConnectorProcType.vIO); } }
        public NotifyMessageCallback NotifyMessage { get; set; }
        public TraceExceptionCallback TraceException { get; set; }

        public IIpmiClient Ipmi { get { return _ipmi; } }
        /// <summary>
        /// A machine with the FC subtype bit counts as the logical machine. getMachineInfo uses
        /// this flag to decide which counterpart record to read.
        /// </summary>
        public bool IsLogical { get { return ((Machine.MachineSubType & MachineSubType.FC) == MachineSubType.FC); } }
        public Machine LogicalMachine { get { return _logicalMachine; } }
        public Machine PhysicalMachine { get { return _physicalMachine; } }
        /// <summary>
        /// Prefers the logical machine, then the physical one, then the constructor's machine.
        /// Before Initialize both fields are null, so the constructor machine's UUID is returned.
        /// </summary>
        public Guid TargetUUID
        {
            get
            {
                if (_logicalMachine != null)
                {
                    return _logicalMachine.Uuid;
                }
                if (_physicalMachine != null)
                {
                    return _physicalMachine.Uuid;
                }
                return Machine.Uuid;
            }
        }
        /// <summary>
        /// Uses the same order of preference as TargetUUID.
        /// </summary>
        public Machine TargetMachine
        {
            get
            {
                if (_logicalMachine != null)
                {
                    return _logicalMachine;
                }
                if (_physicalMachine != null)
                {
                    return _physicalMachine;
                }
                return Machine;
            }
        }
        public MachineSettings Settings { get { return _settings; } }
        public IPAddress IP { get { return _ip; } }
        /// <summary>
        /// Null leaves the transport's own command timeout in place; a value is copied onto the
        /// transport that connect creates.
        /// </summary>
        public int? CommandTimeout { get; set; }
        //----------------------------------------------------
        public OutBandConnector(Machine machine)
            : base(machine)
        {
            RetryFlags = RetryType.None;
            ConnectorProcFlags = ConnectorProcType.None;
            NotifyMessage = null;
            TraceException = null;
            CommandTimeout = null;
        }
        /// <summary>
        /// Loads the stored RMCP account and protocol for the out-of-band connection type.
        /// getAddress must follow Set because it reads the account that Set has just loaded.
        /// </summary>
        public void Initialize()
        {
            if (_ipmi != null)
            {
                return;
            }
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName());
            }
            getMachineInfo();
            Set(ConnectType.OOB, AccountProtocolType.RMCP);
            getAddress();
            if (IsTrace)
            {
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(Machine));
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(Account));
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(Protocol));
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(_settings));
            }
        }
        /// <summary>
        /// Same sequence as Initialize(), but uses the account and protocol records the caller
        /// passes in.
        /// </summary>
        public void Initialize(MachineAccount account, Protocol protocol)
        {
            if (_ipmi != null)
            {
                return;
            }
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName());
            }
            getMachineInfo();
            Set(account, protocol);
            getAddress();
            if (IsTrace)
            {
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(Machine));
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(Account));
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(Protocol));
                PimProviderLog.TraceDetail(Owner, PimUtility.ObjectToString(_settings));
            }
        }
        /// <summary>
        /// Host names and FQDNs are resolved through DNS, and the first returned address is used.
        /// Address strings are parsed directly. Any other HostnameType leaves _ip unchanged.
        /// </summary>
        private void getAddress()
        {
            switch (Account.HostnameType)
            {
                case HostnameType.HostName:
                case HostnameType.FQDN:
                    _ip = Dns.GetHostAddresses(Account.Hostname)[0];
                    break;
                case HostnameType.IPStr:
                case HostnameType.IPBin:
                    _ip = IPAddress.Parse(Account.Hostname);
                    break;
            }
        }
        /// <summary>
        /// Fills both machine fields: one is the constructor's machine and the other is read from
        /// the store. Settings always come from the physical machine's identifier, and connect can
        /// take the manufacturer and product IDs from them.
        /// </summary>
        private void getMachineInfo()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine dMachine = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                ConfigurationManagement.Dao.MachineSettings dMachineSettings = transaction.GetDao<ConfigurationManagement.Dao.MachineSettings>();
                if (IsLogical)
                {
                    _logicalMachine = Machine;
                    _physicalMachine = dMachine.ReadPhysical(Machine);
                }
                else
                {
                    _logicalMachine = dMachine.ReadLogical(Machine);
                    _physicalMachine = Machine;
                }
                _settings = dMachineSettings.ReadByMachineId(_physicalMachine.Identifier);
            }
        }
        /// <summary>
        /// Tries RmcpPingRetry + 1 times in all. For example, with a retry count of 2 the ping is
        /// sent up to three times, and the third failure is rethrown. Any exception other than
        /// PimIpmiClientException propagates on the first attempt.
        /// </summary>
        public void Ping()
        {
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName(), "<----", string.Format("Retry[{0}]; Timeout[{1}]", EnvironmentData.RmcpPingRetry, EnvironmentData.RmcpPingTimeout));
            }
            if (IsTrace)
            {
                PimProviderLog.TraceInfo(Owner, string.Format("ping.... {0}", _ip));
            }
            for (int i = 0; i <= EnvironmentData.RmcpPingRetry; i++)
            {
                try
                {
                    RmcpClientControl.DoRmcpPing(_ip, EnvironmentData.RmcpPingTimeout);
                    break;
                }
                catch (PimIpmiClientException e)
                {
                    if (i == EnvironmentData.RmcpPingRetry)
                    {
                        throw;
                    }
                    //再接続
                    PimProviderLog.Trace(Owner, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), OperationName, TargetName, "<<<< ping retry"), e);
                }
            }
        }
        /// <summary>
        /// Retries only when the session retry flag is set, and only for the SessionError cause;
        /// any other RMCP cause is rethrown at once. For example, with SessionRetry 3 there are up
        /// to four attempts, with a wait of SessionRetryInterval between them. A successful connect
        /// records CheckOK as the stored status.
        /// </summary>
        public void Connect()
        {
            int loopResult = IsSessionRetry ? EnvironmentData.SessionRetry : 0;
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName(), "<----", string.Format("Retry[{0}]; Interval[{1}]", loopResult, EnvironmentData.SessionRetryInterval));
            }
            for (int i = 0; i <= loopResult; i++)
            {
                try
                {
                    connect();
                    break;
                }
                catch (PimRmcpClientException e)
                {
                    if (i == loopResult || e.ErrorCause != ErrorCause.SessionError)
                    {
                        throw;
                    }

                    //再接続
                    PimProviderLog.Trace(Owner, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), OperationName, TargetName, "<<<< session retry"), e);
                    System.Threading.Thread.Sleep(EnvironmentData.SessionRetryInterval);
                }
            }
            TryUpdate(ConnectionStatus.CheckOK);
        }
        /// <summary>
        /// The client is built only when none exists; later calls reuse it and just open a new
        /// session.
        /// </summary>
        private void connect()
        {
            if (_ipmi == null)
            {
                if (IsTrace)
                {
                    PimProviderLog.TraceInfo(Owner, string.Format("Host: {0}", Account.Hostname));
                    PimProviderLog.TraceInfo(Owner, string.Format("User: {0}", Account.UserName));
                }
                RmcpClientControl transport = new RmcpClientControl(_ip, Account.UserName, Encoding.Decode(Account.Password));
                if (CommandTimeout != null)
                {
                    transport.CommandTimeout = CommandTimeout.Value;
                }
                DeviceIdInfo deviceInfo = null;
                // With UseDeviceInfo set, the factory receives the device identity. It is taken
                // from the stored settings when they exist and otherwise read from the controller
                // over a short-lived session. Without the flag, deviceInfo stays null.
                if (UseDeviceInfo)
                {
                    if (_settings != null)
                    {
                        deviceInfo = new DeviceIdInfo();
                        deviceInfo.ManufacturerId = new ParamConverter(_settings.ManufacturerId);
                        deviceInfo.ProductId = _settings.ProductId;
                    }
                    else
                    {
                        // This temporary client only fetches the device ID. Its session is closed
                        // in finally whether or not the read succeeded, and a failure is logged
                        // and rethrown before _ipmi is assigned.
                        IIpmiClient ipmi = null;
                        try
                        {
                            ipmi = ClientFactory.GetIpmiClient(transport, null);
                            ipmi.Rmcp.OpenRmcpSession();
                            deviceInfo = ipmi.App.GetDeviceId();
                        }
                        catch (global::System.Exception)
                        {
                            PimProviderLog.Trace(Owner, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), OperationName, TargetName, "<<<< Failed GetDeviceId"));
                            throw;
                        }
                        finally
                        {
                            if (ipmi != null && ipmi.Rmcp.IsSessionOpened)
                            {
                                ipmi.Rmcp.CloseRmcpSession();
                            }
                        }
                    }
                }
                _ipmi = ClientFactory.GetIpmiClient(transport, deviceInfo);
            }
            _ipmi.Rmcp.OpenRmcpSession();
        }
        /// <summary>
        /// Close failures are logged and swallowed, so Execute can call this from its finally block
        /// without replacing an exception already in flight. If the close throws, _ipmi is not
        /// cleared.
        /// </summary>
        public void Disconnect()
        {
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName());
            }
            try
            {
                if (_ipmi != null && _ipmi.Rmcp.IsSessionOpened)
                {
                    _ipmi.Rmcp.CloseRmcpSession();
                }
                _ipmi = null;
            }
            catch (global::System.Exception e)
            {
                //Close失敗
                PimProviderLog.TraceError(Owner, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), OperationName, TargetName, "<<<< Failed Disconnect"), e);
            }
        }
        /// <summary>
        /// Returns without checking when the target UUID is empty or when DoMachineMatching is off.
        /// </summary>
        public void MachineMatching()
        {
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName());
            }
            if (IsTrace)
            {
                PimProviderLog.TraceInfo(Owner, string.Format("MachineUuid: {0}", (TargetUUID)));
            }
            if (TargetUUID == Guid.Empty)
            {
                return;
            }
            if (EnvironmentData.DoMachineMatching == false)
            {
                return;
            }
            byte[] data = Ipmi.App.GetSystemGuid();
            if (IsTrace)
            {
                PimProviderLog.TraceInfo(Owner, string.Format("System Guid: {0}", BitConverter.ToString(data)));
            }
            // The reversed copy feeds only the trace output; the comparison below receives the
            // bytes exactly as read.
            byte[] reverse = new byte[data.Length];
            global::System.Array.Copy(data, reverse, data.Length);
            global::System.Array.Reverse(reverse);
            if (IsTrace)
            {
                PimProviderLog.TraceInfo(Owner, string.Format("Reverse LSB: {0}", new Guid(BitConverter.ToString(reverse).Replace("-", ""))));
            }
            // On a mismatch, the stored status becomes UuidError and the NotifyMessage callback is
            // raised if one is set. The operation then stops with an OperationException.
            if (PimUtility.IsMatchByUUID(TargetUUID, data) == false)
            {
                TryUpdate(ConnectionStatus.UuidError);
                if (NotifyMessage != null)
                {
                    NotifyMessage(EventHistoryLevel.Auto, Properties.Resources.ErrorInvalidStateOutBand, new object[] { TargetName });
                }
                throw new OperationException(string.Format(Properties.Resources.ErrorInvalidStateOutBand, TargetName));
            }
        }
        /// <summary>
        /// Initialize and Ping run once, outside the retry loop. Connect, machine matching and the
        /// action run inside it, and only RMCP errors with the Network cause are retried, and only
        /// when the command retry flag is set. For example, with CommandRetry 2 the sequence runs
        /// up to three times. Before each retry the open session is closed, so a Connect step
        /// starts from a fresh session.
        /// </summary>
        public void Execute(ExecuteType type, Action act)
        {
            int loopResult = IsCommandRetry ? EnvironmentData.CommandRetry : 0;
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName(), "<----", string.Format("Retry[{0}]", loopResult));
            }
            //------------------------------------
            //オブジェクト作成とping
            if ((type & ExecuteType.Initialize) == ExecuteType.Initialize)
            {
                Initialize();
            }
            if ((type & ExecuteType.Ping) == ExecuteType.Ping)
            {
                Ping();
            }
            try
            {
                for (int i = 0; i <= loopResult; i++)
                {
                    try
                    {
                        if ((type & ExecuteType.Connect) == ExecuteType.Connect)
                        {
                            Connect();
                        }
                        if ((type & ExecuteType.MachineMatching) == ExecuteType.MachineMatching)
                        {
                            MachineMatching();
                        }
                        if (IsTrace)
                        {
                            PimProviderLog.TraceMethod(Owner, string.Format("{0}.Action", Owner));
                        }
                        act();
                        break;
                    }
                    catch (PimRmcpClientException e)
                    {
                        if (i == loopResult || e.ErrorCause != ErrorCause.Network)
                        {
                            throw;
                        }

                        //CloseSessionを実行しSessionリストから削除する
                        if (Ipmi != null && Ipmi.Rmcp.IsSessionOpened)
                        {
                            Ipmi.Rmcp.CloseRmcpSession();
                        }

                        //再接続
                        PimProviderLog.Trace(Owner, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), OperationName, TargetName, "<<<< command retry"), e);
                    }
                }
            }
            finally
            {
                // Runs after success and after any exception, but only when the Disconnect flag is
                // set; otherwise the session stays open for the caller.
                if ((type & ExecuteType.Disconnect) == ExecuteType.Disconnect)
                {
                    //大域脱出時にCloseできた場合、非抑制時のCloseは生存中Session存在エラーにならない
                    Disconnect();
                }
            }
        }
        /// <summary>
        /// Only PimIpmiClientException and its subtypes are translated; anything else is returned
        /// unchanged. This overload uses Logging.Auto, the target name as the first argument and an
        /// empty second argument.
        /// </summary>
        public Exception ParseException(string methodName, Exception e)
        {
            if (e is PimIpmiClientException)
            {
                return ParseException(Logging.Auto, methodName, (PimIpmiClientException)e, TargetName, "");
            }
            return e;
        }
        /// <summary>
        /// Applies the same type filter as the overload above, but passes through the caller's
        /// logging mode and arguments.
        /// </summary>
        public Exception ParseException(Logging logging, string methodName, Exception e, string arg1, string arg2)
        {
            if (e is PimIpmiClientException)
            {
                return ParseException(logging, methodName, (PimIpmiClientException)e, arg1, arg2);
            }
            return e;
        }
        /// <summary>
        /// Builds a provider exception whose message resource is chosen by exception type and code.
        /// arg1 goes into the message, and arg2 goes only into the trace line. level always stays
        /// Auto. logging is raised from Auto to Both for the account completion code and for
        /// certification failures. Some RMCP causes also update the stored status.
        /// </summary>
        public Exception ParseException(Logging logging, string methodName, PimIpmiClientException e, string arg1, string arg2)
        {
            string message;
            object[] args;
            Exception retVal;

            EventHistoryLevel level = EventHistoryLevel.Auto;
            if (e is PimIpmiCmpCodeException)
            {
                PimIpmiCmpCodeException ec = (PimIpmiCmpCodeException)e;
                // Completion codes are grouped into busy, account, not-supported and
                // general-failure messages. Each message shows the code as two hex digits, so 0xC0
                // appears as C0.
                switch (ec.CompletionCode)
                {
                    case 0xC0:
                    case 0xC3:
                    case 0xC5:
                    case 0xCE:
                    case 0xD0:
                    case 0xD1:
                    case 0xD2:
                        message = Properties.Resources.ErrorCompCodeBusy;
                        args = new object[] { OperationName, arg1, ec.CompletionCode.ToString("X2") };
                        retVal = new OperationException(string.Format(message, args), ec);
                        break;
                    case 0xD4:
                        if (logging == Logging.Auto)
                        {
                            logging = Logging.Both;
                        }
                        message = Properties.Resources.ErrorCompCodeAccount;
                        args = new object[] { OperationName, arg1, ec.CompletionCode.ToString("X2") };
                        retVal = new OperationException(string.Format(message, args), ec);
                        break;
                    case 0xD5:
                        message = Properties.Resources.ErrorNotSupportOperationWithCode;
                        args = new object[] { OperationName, arg1, ec.CompletionCode.ToString("X2") };
                        // This code produces a NotSupportedException instead of an
                        // OperationException, so callers can tell this case apart by the exception
                        // type.
                        retVal = new System.NotSupportedException(string.Format(message, args), ec);
                        break;
                    case 0x81:
                        // For the two SEL operations, recognised by comparing Owner with their
                        // type names, a separate message is used whose arguments leave out
                        // OperationName.
                        if (Owner.Equals(typeof(GetSELInformation).Name) || Owner.Equals(typeof(ClearSELRecord).Name))
                        {
                            message = Properties.Resources.ErrorSELInterrupt;
                            args = new object[] { arg1, ec.CompletionCode.ToString("X2") };
                        }
                        else
                        {
                            message = Properties.Resources.ErrorOperationFailedWithCode;
                            args = new object[] { OperationName, arg1, ec.CompletionCode.ToString("X2") };
                        }
                        retVal = new OperationException(string.Format(message, args), ec);
                        break;
                    case 0xC1:
                    case 0xC2:
                    case 0xC4:
                    case 0xC6:
                    case 0xC8:
                    case 0xC9:
                    case 0xCA:
                    case 0xCB:
                    case 0xCC:
                    case 0xCD:
                    case 0xCF:
                    case 0xD3:
                    case 0xD6:
                    case 0xFF:
                    // The codes listed here and any code not listed above share the
                    // general-failure message.
                    default:
                        message = Properties.Resources.ErrorOperationFailedWithCode;
                        args = new object[] { OperationName, arg1, ec.CompletionCode.ToString("X2") };
                        retVal = new OperationException(string.Format(message, args), ec);
                        break;
                }
            }
            else if (e is PimRmcpClientException)
            {
                PimRmcpClientException er = (PimRmcpClientException)e;
                // Network and session errors both mark the connection Unconected, and
                // certification errors mark it CertError; other causes leave the stored status
                // unchanged.
                if (er.ErrorCause == ErrorCause.Network)
                {
                    message = Properties.Resources.ErrorConnectFailedOutBandWithCode;
                    args = new object[] { arg1, er.RmcpErrorCode };
                    retVal = new ConnectionException(string.Format(message, args), er);
                    TryUpdate(ConnectionStatus.Unconected);
                }
                else if (er.ErrorCause == ErrorCause.Certification)
                {
                    if (logging == Logging.Auto)
                    {
                        logging = Logging.Both;
                    }
                    message = Properties.Resources.ErrorCertificateFailedOutBandWithCode;
                    args = new object[] { arg1, er.RmcpErrorCode };
                    retVal = new CertificationException(string.Format(message, args), er);
                    TryUpdate(ConnectionStatus.CertError);
                }
                else if (er.ErrorCause == ErrorCause.SessionError)
                {
                    message = Properties.Resources.ErrorSessionFailedOutBandWithCode;
                    args = new object[] { OperationName, arg1, er.RmcpErrorCode };
                    retVal = new ConnectionException(string.Format(message, args), er);
                    TryUpdate(ConnectionStatus.Unconected);
                }
                else
                {
                    message = Properties.Resources.ErrorOperationFailedWithCode;
                    args = new object[] { OperationName, arg1, er.RmcpErrorCode };
                    retVal = new OperationException(string.Format(message, args), er);
                }
            }
            else
            {
                message = Properties.Resources.ErrorOperationFailed;
                args = new object[] { OperationName, arg1 };
                retVal = new OperationException(string.Format(message, args), e);
            }

            // The error is traced before the callback runs. The exception is returned rather than
            // thrown, so the caller decides whether to throw it.
            PimProviderLog.TraceError(Owner, string.Format(Properties.Resources.TraceError, methodName, OperationName, arg1, arg2));
            if (TraceException != null)
            {
                TraceException(logging, level, retVal, message, args);
            }
            return retVal;
        }
    }
}
