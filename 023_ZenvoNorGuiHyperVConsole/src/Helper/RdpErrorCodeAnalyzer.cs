/*
 * Turns an RDP disconnect reason, logon error or fatal error into a user message and two flags.
 * Each constructor stores one code and sets the matching Is flag. Analyze then dispatches on that
 * flag and fills Message, CriticalError and NoError. Nothing is computed until Analyze is called,
 * so until then Message is null and both flags are false. Messages that name the server use the
 * DisplayAddress of the arguments passed in.
 */
using System;

using ZenvoNor.Gui.HyperVConsole.Models;

namespace ZenvoNor.Gui.HyperVConsole.Helper
{
    using ZenvoNor.Gui.HyperVConsole.Properties;

    // Reference: Remote Desktop Connection ActiveX v1.0
    //
    // Analysis of error codes
    //   http://social.technet.microsoft.com/wiki/contents/articles/columbus/21149.rdc-analysis-of-error-codes.aspx
    //
    class RdpErrorCodeAnalyzer
    {
        HyperVConsoleArguments Arguments { get; set; }

        string VMServer
        {
            get { return Arguments.DisplayAddress; }
        }

        string VM
        {
            get { return Arguments.MachineName; }
        }

        // Data Model
        public RdpDisconnectReason DisconnectReason { get; private set; }
        public RdpFatalError FatalError { get; private set; }
        public RdpLogonError LogOnError { get; private set; }

        /// <summary>
        /// Each constructor sets exactly one of these, and Analyze tests them in this order.
        /// </summary>
        bool IsDisconnectReason { get; set; }
        bool IsFatalError { get; set; }
        bool IsLogOnError { get; set; }


        // Analyze Result
        public string Message { get; private set; }
        public bool CriticalError { get; private set; }
        public bool NoError { get; private set; }

        /// <summary>
        /// Callers pick the overload by the type of the code; the arguments supply the server name
        /// used in messages.
        /// </summary>
        public RdpErrorCodeAnalyzer(HyperVConsoleArguments args, RdpDisconnectReason discReason)
        {
            Arguments = args;
            DisconnectReason = discReason;
            IsDisconnectReason = true;
        }

        public RdpErrorCodeAnalyzer(HyperVConsoleArguments args, RdpLogonError logOnError)
        {
            Arguments = args;
            LogOnError = logOnError;
            IsLogOnError = true;
        }

        public RdpErrorCodeAnalyzer(HyperVConsoleArguments args, RdpFatalError fatalError)
        {
            Arguments = args;
            FatalError = fatalError;
            IsFatalError = true;
        }

        public void Analyze()
        {
            if (IsDisconnectReason)
            {
                AnalyzeDisconnectReason();
            }
            else if (IsLogOnError)
            {
                AnalyzeLogOnError();
            }
            else if (IsFatalError)
            {
                AnalyzeFatalError();
            }
            else
            {
                throw new ArgumentException("Unknown error code");
            }
        }

        void AnalyzeDisconnectReason()
        {
            // Normal disconnects set NoError and leave Message null; NoError is the only result
            // set for them.
            if (DisconnectReason == RdpDisconnectReason.disconnectReasonLocalNotError ||
                DisconnectReason == RdpDisconnectReason.disconnectReasonRemoteByUser ||
                DisconnectReason == RdpDisconnectReason.disconnectReasonByServer)
            {
                NoError = true;
            }
            else
                if (DisconnectReason == RdpDisconnectReason.disconnectReasonOutOfMemory ||
                    DisconnectReason == RdpDisconnectReason.disconnectReasonOutOfMemory2 ||
                    DisconnectReason == RdpDisconnectReason.disconnectReasonOutOfMemory3)
                {
                    // The out-of-memory variants give a fixed message with no server name. They
                    // are marked critical, as the SSL_ reasons below are.
                    Message = Resources.Msg_Error_OutOfMemory;
                    CriticalError = true;
                }
                else
                    if (DisconnectReason == RdpDisconnectReason.disconnectReasonDNSLookupFailed ||
                        DisconnectReason == RdpDisconnectReason.disconnectReasonDNSLookupFailed2 ||
                        DisconnectReason == RdpDisconnectReason.disconnectReasonHostNotFound ||
                        DisconnectReason == RdpDisconnectReason.disconnectReasonGetHostByNameFailed)
                    {
                        // This message comes from the shared Gui resources rather than this
                        // project's Resources and takes the server and the reason's description;
                        // name lookup failures are not marked critical.
                        Message = string.Format(Gui.Properties.Resources.Msg_Error_ResolveError,
                            VMServer, DisconnectReason.ToDescription());
                    }
                    else
                        if (DisconnectReason == RdpDisconnectReason.disconnectReasonAtClientWinsockFDCLOSE ||
                            DisconnectReason == RdpDisconnectReason.disconnectReasonConnectionTimedOut ||
                            DisconnectReason == RdpDisconnectReason.disconnectReasonSocketConnectFailed)
                        {
                            // Socket close, timeout and connect failure share one non-critical
                            // message that names only the server.
                            Message = string.Format(Resources.Msg_Error_ConnectionError,
                                VMServer);
                        }
                        else
                            if (DisconnectReason.ToString().StartsWith("SSL_"))
                            {
                                Message = string.Format(Resources.Msg_Error_CertificationError,
                                    VMServer, DisconnectReason.ToDescription());
                                CriticalError = true;
                            }
                            else
                            {
                                // Any other reason, including values not listed above, gets a
                                // non-critical network message with its description.
                                Message = string.Format(Resources.Msg_Error_NetworkError,
                                    DisconnectReason.ToDescription());
                            }
        }

        void AnalyzeLogOnError()
        {
            // Every logon error is reported as critical, with the certification message and the
            // error's description.
            Message = string.Format(Resources.Msg_Error_CertificationError,
                VMServer, LogOnError.ToDescription());
            CriticalError = true;
        }

        void AnalyzeFatalError()
        {
            // Fatal errors are always critical; only OutOfMemoryError gets its own message.
            if (FatalError == RdpFatalError.OutOfMemoryError)
            {
                Message = Resources.Msg_Error_OutOfMemory;
            }
            else
            {
                Message = Resources.Msg_Error_FatalError;
            }
            CriticalError = true;
        }
    }
}
