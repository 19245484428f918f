/*
 * Sends IPMI requests to a remote management controller over RMCP and returns the raw response
 * bytes. The static DoRMCPCommand first validates its arguments and binds an IpmiCommands
 * connection to the first usable local port in a range. It then asks for channel authentication
 * (IPMI 2.0 first, 1.5 as fallback), opens a session by RAKP or by challenge and activation,
 * raises the privilege level if needed, sends one command and closes the session; DoSessionLess
 * skips the session, and DoRmcpPing only probes the host. An instance keeps one connection in
 * iCommand: the constructor fixes the local port range, OpenRMCPSession opens the session,
 * RMCPCommand can then run repeatedly, and CloseRMCPSession ends it, these three serialized on one
 * lock object. Validation failures and wrapped errors surface as IPMI exception types carrying a
 * numeric detail code.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace ZenvoNor.OutOfBand.Rmcp
{
  /// <summary>
  /// interface class for using from vbscript
  /// </summary>
  public class RmcpClient
  {
        /// <summary>default remote port number</summary>
        public const int DEFAULT_REMOTEPORT = 623;

        /// <summary>remote port number</summary>
        private int remotePort = DEFAULT_REMOTEPORT;
        /// <summary>
        /// Base local port for the instance's port search; the constructor overwrites it, and
        /// OpenRMCPSession tries deflocalPort through deflocalPort + maxPort inclusive. The static
        /// methods declare locals of the same name and work only on those.
        /// </summary>
        private int deflocalPort = 2002;
        /// <summary>
        /// Number of extra local ports after deflocalPort to try, so the default 10 gives 11
        /// candidates, 2002 to 2012. The constructor sets it to 0 when the base port is 0, leaving
        /// a single attempt.
        /// </summary>
        private int maxPort = 10;

        /// <summary>
        /// LUN bits OR-ed into the low two bits of the shifted netFn byte; with zero the request
        /// byte is simply netFn shifted left by two.
        /// </summary>
        private static byte defaultLunField = 0x00;

        /// <summary>
        /// Last response returned by RMCPCommand, written while lockObj is held.
        /// </summary>
        private byte[] retval;
        /// <summary>
        /// Connection owned by the instance between OpenRMCPSession and CloseRMCPSession. It can
        /// stay non-null with isSessionEstablished false after a failed RMCPCommand; the next
        /// OpenRMCPSession releases its socket before binding a new one.
        /// </summary>
        private IpmiCommands iCommand = null;
        /// <summary>
        /// Set only after OpenRMCPSession finishes the whole handshake; cleared by any failure in
        /// RMCPCommand and by CloseRMCPSession. RMCPCommand refuses to run while it is false, and
        /// OpenRMCPSession refuses while it is true.
        /// </summary>
        private bool isSessionEstablished = false;

        /// <summary>
        /// Shared monitor for OpenRMCPSession, RMCPCommand and CloseRMCPSession, so a command
        /// cannot interleave with opening or closing the session on the same instance. The SOL
        /// methods and PeekMessage do not take it.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Internal read-only view of isSessionEstablished; it reads the field without taking
        /// lockObj.
        /// </summary>
        internal bool IsSessionEstablished
        {
            get { return isSessionEstablished; }
        }

        /// <summary>
        /// Optional timeout passed to the IpmiCommands constructor only by OpenRMCPSession; when
        /// null the constructor overload without a timeout is used. The static entry points do not
        /// read it.
        /// </summary>
        internal int? CommandTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Network function codes in their unshifted form. Each value is even and below 0x40, so
        /// each passes the netFn check in parameterCheck and commandParameterCheck before being
        /// shifted left by two.
        /// </summary>
        internal enum netFunction : byte
        {
            CHASSIS = 0x00,
            BRIDGE = 0x02,
            SENSOR_EVENT = 0x04,
            APP = 0x06,
            FIRMWARE = 0x08,
            STORAGE = 0x0a,
            TRANSPORT = 0x0c,
            RESERVED = 0x0E,
        }

        /// <summary>send ipmi command once via RMCP</summary>
        /// <param name="remoteHost">remote host address</param>
        /// <param name="rPort">remote Port Number</param>
        /// <param name="llocalPort">local port number</param>
        /// <param name="maxPortRange">port number range</param>
        /// <param name="netFn">netFn</param>
        /// <param name="cmd">command</param>
        /// <param name="data">data component of ipmi</param>
        /// <param name="user">user name</param>
        /// <param name="passwd">password</param>
        /// <param name="bmckey">kg value</param>
        /// <param name="rsv1">reserved1</param>
        /// <param name="rsv2">reserved2</param>
        /// <returns>Response data</returns>
        public static byte[] DoRMCPCommand(string remoteHost, int rPort, int llocalPort, int maxPortRange, byte netFn, byte cmd, byte[] data, string user, string passwd, byte[] bmckey, byte[] rsv1, byte[] rsv2)
        {
            // The password and key are left out of this log entry; only host, port, netFn, cmd,
            // user and data are written.
            Logging.Write(Logging.Loglevel.Info, String.Format("IPMIClientMain start OK: remoteHost = {0} rPort = {1} netfn = {2:X2} cmd = {3:X2} user = {4} data={5}",
                remoteHost, rPort, netFn, cmd, user, Utility.BytesToString(data)));

            try
            {
                // A local port of 0 collapses the range to one attempt, so the search loop below
                // tries port 0 alone instead of 0 through maxPortRange.
                if (llocalPort == 0)
                {
                    maxPortRange = 0;
                }

                //arbitrary parameter check
                parameterCheck(remoteHost, rPort, llocalPort, maxPortRange, netFn);
                // Null user, password or key pass this check; only non-null values are bounded.
                // The IPMI 1.5 branch below applies a tighter 16-character password limit once the
                // connection type is known.
                arbitraryValueCheck(data, user, passwd, bmckey);

            }
            catch (IpmiInitializeException iie)
            {
                Logging.Write(Logging.Loglevel.Error, "Parameter Check Error. " + iie.ErrorCode);
                // Validation errors are logged and rethrown unchanged, before any socket is bound,
                // so nothing needs releasing here.
                throw ;
            }

            // iCommand and retval here, like the port values below, are locals that shadow the
            // instance fields of the same names.
            IpmiCommands iCommand = null;
            byte[] retval = null;


            int remotePort = rPort;
            int deflocalPort = llocalPort;
            int maxPort = maxPortRange;

            //create inner class at open port.
            for (int i = deflocalPort; i <= deflocalPort + maxPort; i++)
            {
                // Tries each local port from deflocalPort to deflocalPort + maxPort inclusive and
                // stops at the first IpmiCommands that constructs. An IpmiSocketException moves on
                // to the next port, while an IpmiPingException is rethrown without trying further
                // ports. For example, llocalPort 2002 and maxPortRange 3 try 2002, 2003, 2004 and
                // 2005.
                try
                {
                    iCommand = new IpmiCommands(i, remoteHost, remotePort);
                }
                catch (IpmiSocketException)
                {
                    //continue
                    continue;
                }
                catch (IpmiPingException ipe)
                {
                    Logging.Write(Logging.Loglevel.Error, "IpmiPingException: ErrorCode =" + ipe.ErrorCode);
                    throw;
                }
                // Reached only when the constructor returned; leaving the loop keeps this
                // connection in iCommand.
                break; //success
            }
            //all ports are busy.
            if (iCommand == null)
            {
                // iCommand is still null only when every port raised IpmiSocketException, or when
                // the range was empty because maxPortRange was negative. Detail code 120 is
                // wrapped in a socket exception and then in IpmiInitializeException.
                string errMsg = "iCommand is null. Localport already used.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                IpmiDetailException iDetailException = new IpmiDetailException(errMsg, 120);
                IpmiSocketException ise = new IpmiSocketException(iDetailException);

                throw new IpmiInitializeException(ise);
            }

            // The outer try exists so that the finally block calls CloseSession whether the
            // handshake or the command succeeded or threw.
            try
            {
                try
                {

                    //get auth info
                    ChannelAuthInfo authInfo = null;

                    // The IPMI 2.0 request is tried first; only the single error code tested below
                    // triggers a second request with IPMI 1.5, and any other
                    // IpmiChannelAuthException propagates.
                    try
                    {
                        Logging.Write(Logging.Loglevel.Info, "Entering GetChannelAuthenticaiton(IPMI_VER20)");
                        authInfo = iCommand.IpmiConn.GetChannelAuthentication(RequestIPMIVersion.IPMI_VER20);
                    }
                    catch (IpmiChannelAuthException iException)
                    {
                        // This code is the only one that leads to the 1.5 request; that request
                        // runs inside the catch block, so an error from it goes to the handlers of
                        // the enclosing try.
                        if (iException.ErrorCode == 10106502)
                        {//completioncode is not 00H ==70C06 , channel ==7
                            string message = string.Format("GetChannelAuthentication(IPMI_VER20) Completion Code Exception Occured. Error Code = {0}. Try GetChannelAuthenticatoin(IPMI_VER15).", iException.ErrorCode);
                            Logging.Write(Logging.Loglevel.Warning, message);
                            authInfo = iCommand.IpmiConn.GetChannelAuthentication(RequestIPMIVersion.IPMI_VER15);
                        }
                        else
                        {//other error
                            string message = string.Format("GetChannelAuthentication() IpmiChannelAuthExceptionOccured.Error Code = {0}", iException.ErrorCode);
                            Logging.Write(Logging.Loglevel.Error, message);
                            // Rethrown as is; the enclosing handlers then either pass it on or
                            // wrap it as a system error, depending on its type.
                            throw;
                        }
                    }


                    //session create
                    if (authInfo.supportIPMI20Conn == 0x00)
                    {
                        // A supportIPMI20Conn value of zero selects the RAKP handshake:
                        // OpenSession, then RAKPMessage with user, password and key, then a
                        // privilege request. Any other value selects the challenge and activation
                        // handshake in the else branch.
                        Logging.Write(Logging.Loglevel.Info, "IPMI Ver2.0 Supported. Entering OpenSession()");
                        // The returned session info is consumed by RAKPMessage and supplies the
                        // maxPrivilegeLevel used in the comparison below.
                        OpenSessionInfo ssInfo = iCommand.IpmiConn.OpenSession();

                        Logging.Write(Logging.Loglevel.Debug, "Entering RAKPMessage()");
                        iCommand.IpmiConn.RAKPMessage(ssInfo, user, passwd, bmckey);
                        // The first call uses the default privilege argument; its granted level is
                        // compared with the maximum the session reported, and only on a mismatch
                        // is ADMIN requested explicitly. The second result is logged and the
                        // handshake continues with whatever level was granted.
                        byte grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel();
                        Logging.Write(Logging.Loglevel.Info, string.Format("currentPrivilegeLevel = {0:X}", grantedlevel));
                        if (grantedlevel != ssInfo.maxPrivilegeLevel)
                        {
                            Logging.Write(Logging.Loglevel.Warning, string.Format("Current PrivilegeLevel( = {0} ) is not maxprivilegeLevel( = {1} ).Call SetSessionPrivilegeLevel(0x04) ", grantedlevel, ssInfo.maxPrivilegeLevel));
                            grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel((byte)PrivilegeLevel.ADMIN);
                            Logging.Write(Logging.Loglevel.Info, string.Format("Change PrivilegeLevel = {0:X2}", grantedlevel));
                        }
                    }
                    else
                    {
                        //check user name & password
                        if (passwd != null && passwd.Length > 16)
                        {
                            // Runs only on the IPMI 1.5 path: a password of 17 to 20 characters
                            // passes arbitraryValueCheck but fails here with code 125. Because
                            // this sits inside the outer try, the socket is already bound and the
                            // finally block still calls CloseSession.
                            string errMsg = "Password lenght is out of range. Ipmi v1.5, Password length is max 16 bytes.";
                            Logging.Write(Logging.Loglevel.Error, errMsg);
                            throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
                        }

                        Logging.Write(Logging.Loglevel.Info, string.Format("Entering GetSessionChallenge( {0} )", user));
                        // The challenge code returned here is the input to ActivateSession, so
                        // these two calls must stay in this order.
                        SessionChallangeInfo sInfo = iCommand.IpmiConn.GetSessionChallenge(user, passwd, authInfo);
                        Logging.Write(Logging.Loglevel.Info, "Entering ActivateSession()");
                        ActiveSessionInfo aInfo = iCommand.IpmiConn.ActivateSession(sInfo.challengeCode, 0x01);

                        Logging.Write(Logging.Loglevel.Info, string.Format("Entering SetSessionPrivilegeLevel()"));
                        byte grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel();
                        Logging.Write(Logging.Loglevel.Info, string.Format("currentPrivilegeLevel = {0:X}", grantedlevel));

                        // Same mismatch rule as the 2.0 path, but compared against the maximum
                        // returned by ActivateSession.
                        if (grantedlevel != aInfo.maxprivilegelevel)
                        {
                            Logging.Write(Logging.Loglevel.Warning, string.Format("Current PrivilegeLevel( ={0} ) is not maxprivilegeLevel. (={1}) Call SetSessionPrivilegeLevel(0x04) ", grantedlevel, aInfo.maxprivilegelevel));
                            grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel((byte)PrivilegeLevel.ADMIN);
                            Logging.Write(Logging.Loglevel.Info, string.Format("Change PrivilegeLevel = {0:X2}", grantedlevel));
                        }
                    }

                    Logging.Write(Logging.Loglevel.Info, "Session Create OK");

                }
                catch (IpmiInitializeException iie)
                {
                    // IpmiInitializeException, such as the 1.5 password length error above, passes
                    // through with its own code; everything else is wrapped below.
                    Logging.Write(Logging.Loglevel.Error, "IpmiInitializeException : " + iie.ErrorCode + " " + iie.Message);
                    throw;
                }
                catch (Exception e)
                {
                    // Any other failure is wrapped as an IpmiSystemException with detail code 2
                    // and the original exception passed along, then raised as
                    // IpmiInitializeException, so callers see handshake errors under one outer
                    // type.
                    string errMsg = e.ToString();
                    Logging.Write(Logging.Loglevel.Error, "DllMain() : Sessoin Create Exception " + errMsg);
                    IpmiDetailException newException = new IpmiDetailException(errMsg, 2, e);
                    throw new IpmiInitializeException(new IpmiSystemException(newException));
                }

                try
                {
                    // netFn passed the check as an even value up to 0x3E, so shifting left by two
                    // fits in a byte: APP 0x06 becomes 0x18, and with LUN 0 the request byte is
                    // 0x18. The largest accepted value, 0x3E, becomes 0xF8.
                    byte newNetFn = (byte)((netFn << 2) | defaultLunField);
                    Logging.Write(Logging.Loglevel.Info, String.Format("Entering DoIPMICommand({0:X},{1:X},{2})", newNetFn, cmd, Utility.BytesToString(data)));
                    // The response goes to the local retval, which is returned only after the
                    // finally block has run.
                    retval = iCommand.DoIPMICommand(newNetFn, cmd, data);
                    Logging.Write(Logging.Loglevel.Info, String.Format("Return Value: " + Utility.BytesToString(retval)));
                }
                catch (IpmiInnerException iie)
                {
                    // Errors raised inside the command layer are re-raised as
                    // IpmiExecCommandException, so callers can tell a failed command from a failed
                    // handshake by the outer type.
                    Logging.Write(Logging.Loglevel.Error, "IpmiExecCommandException Throw : " + iie.ErrorCode + " " + iie.Message);
                    throw new IpmiExecCommandException(iie);
                }
                catch (Exception e)
                {
                    string errMsg = e.ToString();
                    IpmiDetailException newException = new IpmiDetailException(errMsg, 2, e);
                    // Other failures close the session here before being wrapped as a system error
                    // with detail code 2.
                    iCommand.IpmiConn.CloseSession();
                    throw new IpmiExecCommandException(new IpmiSystemException(newException));
                }
            }
            finally
            {
                //session close
                Logging.Write(Logging.Loglevel.Info, "Execute CloseSession() : DoRMCPCommand finally block.");
                // Runs after success and after every exception thrown once iCommand exists.
                // Validation and port search errors happen before this try and skip it.
                iCommand.IpmiConn.CloseSession();
                Logging.Write(Logging.Loglevel.Info, "Terminate IpmiClientMain.DoRMCPCommand().");
            }
            // Reached only when the command returned without an exception; the value is whatever
            // DoIPMICommand produced.
            return retval;
        }

        /// <summary>send ipmi command once via RMCP</summary>
        /// <param name="remoteHost">remote host address</param>
        /// <param name="llocalPort">local port number</param>
        /// <param name="maxPortRange">port number range</param>
        /// <param name="netFn">netFn</param>
        /// <param name="cmd">command</param>
        /// <param name="data">data component of ipmi</param>
        /// <param name="user">user name</param>
        /// <param name="passwd">password</param>
        /// <param name="bmckey">kg value</param>
        /// <param name="rsv1">reserved1</param>
        /// <param name="rsv2">reserved2</param>
        /// <returns>Response data</returns>
        public static byte[] DoRMCPCommand(string remoteHost, int llocalPort, int maxPortRange, byte netFn, byte cmd, byte[] data, string user, string passwd, byte[] bmckey, byte[] rsv1, byte[] rsv2)
        {
            // Same as the full overload with the remote port fixed at DEFAULT_REMOTEPORT, 623.
            return DoRMCPCommand(remoteHost, DEFAULT_REMOTEPORT, llocalPort, maxPortRange, netFn, cmd, data, user, passwd, bmckey, rsv1, rsv2);
        }

        /// <summary>send ipmi command once without establishing IPMI session</summary>
        /// <param name="remoteHost">remote host address</param>
        /// <param name="llocalPort">local port number</param>
        /// <param name="maxPortRange">port number range</param>
        /// <param name="netFn">netFn</param>
        /// <param name="cmd">command</param>
        /// <param name="data">data component of ipmi</param>
        /// <param name="rsv1">reserved1</param>
        /// <param name="rsv2">reserved2</param>
        /// <returns>Response data</returns>
        public static byte[] DoSessionLess(string remoteHost, int llocalPort, int maxPortRange, byte netFn, byte cmd, byte[] data, byte[] rsv1, byte[] rsv2)
        {
            // Same as the full DoSessionLess overload with the remote port fixed at 623.
            return DoSessionLess(remoteHost, DEFAULT_REMOTEPORT, llocalPort, maxPortRange, netFn, cmd, data, rsv1, rsv2);
        }

        /// <summary>send ipmi command once without establishing IPMI session</summary>
        /// <param name="remoteHost">remote host address</param>
        /// <param name="rPort">remote port number</param>
        /// <param name="llocalPort">local port number</param>
        /// <param name="maxPortRange">port number range</param>
        /// <param name="netFn">netFn</param>
        /// <param name="cmd">command</param>
        /// <param name="data">data component of ipmi</param>
        /// <param name="rsv1">reserved1</param>
        /// <param name="rsv2">reserved2</param>
        /// <returns>Response data</returns>
        public static byte[] DoSessionLess(string remoteHost, int rPort, int llocalPort, int maxPortRange, byte netFn, byte cmd, byte[] data, byte[] rsv1, byte[] rsv2)
        {
            // Sends one command without authentication: the same validation and port search as
            // DoRMCPCommand, then DoIPMICommand directly, with the socket released in the finally
            // block instead of a session close.
            IpmiCommands iCommand = null;
            byte[] retval = null;

            Logging.Write(Logging.Loglevel.Info, String.Format("RMCPClient.DoSessionLess start OK: remoteHost = {0} rPort = {1} netfn = {2:X2} cmd = {3:X2} data={4}",
                remoteHost, rPort, netFn, cmd, Utility.BytesToString(data)));

            try
            {
                // As in DoRMCPCommand, local port 0 means one attempt only.
                if (llocalPort == 0)
                {
                    maxPortRange = 0;
                }

                //arbitrary parameter check
                parameterCheck(remoteHost, rPort, llocalPort, maxPortRange, netFn);
                // Only the data length is checked; the null user, password and key skip their
                // checks.
                arbitraryValueCheck(data, null, null, null);

            }
            catch (IpmiInitializeException iie)
            {
                Logging.Write(Logging.Loglevel.Error, "Parameter Check Error. " + iie.ErrorCode);
                throw;
            }

            int remotePort = rPort;
            int deflocalPort = llocalPort;
            int maxPort = maxPortRange;

            //create inner class at open port.
            for (int i = deflocalPort; i <= deflocalPort + maxPort; i++)
            {
                // Same port search as DoRMCPCommand: socket errors try the next port, a ping error
                // ends the search.
                try
                {
                    iCommand = new IpmiCommands(i, remoteHost, remotePort);
                }
                catch (IpmiSocketException)
                {
                    //continue
                    continue;
                }
                catch (IpmiPingException ipe)
                {
                    Logging.Write(Logging.Loglevel.Error, "IpmiPingException: ErrorCode =" + ipe.ErrorCode);
                    throw;
                }
                break; //success
            }
            //all ports are busy.
            if (iCommand == null)
            {
                // Reached when no port in the range could be bound, or the range was empty; detail
                // code 120 matches the other port errors.
                string errMsg = "localport already used.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                IpmiDetailException iDetailException = new IpmiDetailException(errMsg, 120);
                IpmiSocketException ise = new IpmiSocketException(iDetailException);
                throw new IpmiInitializeException(ise);
            }

            try
            {
                // Same shift as the session path, so 0x06 becomes 0x18 with LUN 0.
                byte newNetFn = (byte)((netFn << 2) | defaultLunField);
                Logging.Write(Logging.Loglevel.Info, "Entering DoSessionlessCommand()");
                retval = iCommand.DoIPMICommand(newNetFn, cmd, data);
                Logging.Write(Logging.Loglevel.Info, String.Format("Return Value: " + Utility.BytesToString(retval)));
                // Returning from inside the try still runs the finally block before the caller
                // gets the bytes.
                return retval;
            }
            catch (IpmiInnerException iie)
            {
                // Command-layer errors are re-raised as IpmiExecCommandException after the socket
                // is released.
                Logging.Write(Logging.Loglevel.Error, "IpmiExecCommandException Throw : " + iie.ErrorCode + " " + iie.Message);
                iCommand.SocketRelease();
                throw new IpmiExecCommandException(iie);
            }
            catch (IpmiException e)
            {
                // Other IPMI exceptions pass through with their original type and code; the
                // finally block still releases the socket.
                Logging.Write(Logging.Loglevel.Error, "IpmiException Throw : " + e.ErrorCode + " " + e.Message);
                throw ;
            }
            catch (Exception e)
            {
                // Unexpected errors are wrapped as a system error with detail code 2 inside
                // IpmiExecCommandException.
                string errMsg = e.ToString();
                Logging.Write(Logging.Loglevel.Error, "Exception Throw : " + errMsg);
                IpmiDetailException newException = new IpmiDetailException(errMsg, 2, e);
                iCommand.SocketRelease();
                throw new IpmiExecCommandException(new IpmiSystemException(newException));
            }
            finally
            {
                //session close
                Logging.Write(Logging.Loglevel.Info, "Execute CloseSession() : DoRMCPCommand finally block.");
                // Runs on every exit once the socket was bound, including the successful return.
                iCommand.SocketRelease();
                Logging.Write(Logging.Loglevel.Info, "Terminate DoSessionless Client");
            }
        }


        ///  check parameter
        ///  only for Dosesslesscommand() and DoRMCPCommand
        private static void parameterCheck(string remoteHost, int remotePort, int llocalPort, int maxPortRange, byte netFn)
        {

            // remotehost format & lenght check
            if (remoteHost == null || remoteHost.Length == 0)
            {
                // Checks run in a fixed order and the first failure throws IpmiInitializeException
                // around IpmiInvalidParameterException: empty host 122, unparsable host 125, local
                // port outside 0 to 65535 120, port range overflow 121, netFn 123, remote port
                // outside 1 to 65535 120. A null or empty host stops here.
                string errMsg = "Host name is Empty.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 122)));
            }
            // remoteHost is non-null and non-empty at this point. IPAddress.Parse accepts only
            // literal IPv4 or IPv6 addresses, so a host name is rejected with code 125 rather than
            // resolved.
            if (remoteHost != null)
            {
                try
                {
                    System.Net.IPAddress.Parse(remoteHost);
                }
                catch (System.FormatException)
                {
                    string errMsg = "Remote Host Address is Format Error.";
                    Logging.Write(Logging.Loglevel.Error, errMsg);
                    throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
                }
                catch (System.Exception)
                {
                    // Any other parse failure is reported with detail code 2.
                    string errMsg = "Exception Occured.";
                    Logging.Write(Logging.Loglevel.Error, errMsg);
                    throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 2)));
                }
            }

            //localport parameter 
            if (llocalPort < 0 || llocalPort > 65535)
            {
                // Port 0 is allowed here; the callers treat it as a single attempt.
                string errMsg = "local port out of range";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 120)));
            }
            // Example: llocalPort 65530 with range 10 gives 65540 and is rejected with code 121,
            // while 65530 with range 5 passes. A negative range is not rejected here; the port
            // loop then has no iterations and ends in the port-in-use error.
            if (maxPortRange + llocalPort > 65535)
            {
                string errMsg = "localport + maxPortRange out of range";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 121)));
            }
            //netfn
            if ((netFn & 0x01) == 0x01 || (netFn & 0xc0) > 0)
            {
                // Rejects an odd value or any value with either of the top two bits set, so
                // accepted values are the even numbers 0x00 to 0x3E; 0x07 and 0x40 both fail. This
                // keeps the later shift by two within a byte.
                string errMsg = "not supported netfn code.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 123)));
            }
            //port number
            if (remotePort < 1 || remotePort > 65535)
            {
                // The remote port is checked last, so a bad port is reported only after host,
                // local port and netFn are valid.
                string errMsg = "remote port out of range";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 120)));
            }
        }

        /// <summary>
        /// arbitrary parameter validation check
        /// </summary>
        ///  only for Dosesslesscommand() and DoRMCPCommand
        private static void arbitraryValueCheck(byte[] data, string user, string passwd, byte[] kg)
        {
            //user name lenght
            if (user != null && user.Length > 16)
            {
                // Lengths are string character counts; the user limit is 16 and a null user skips
                // the check.
                string errMsg = "User name lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
            }

            //password lenght
            if (passwd != null && passwd.Length > 20)
            {
                // The password limit here is 20 characters; the IPMI 1.5 handshake later narrows
                // it to 16.
                string errMsg = "Password lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
            }

            //self - data length check
            if (data != null && data.Length > 248)
            {
                // Request data may be null or up to 248 bytes; 249 bytes fails with code 124.
                string errMsg = "Data lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 124)));
            }

            //bmckey length check
            if (kg != null && kg.Length != 20)
            {
                // The key must be exactly 20 bytes when given; null skips the check, and any other
                // length, shorter or longer, fails with code 124.
                string errMsg = "Bmckey lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 124)));
            }
        }


        /// <summary>create ipmisession</summary>
        /// <param name="remoteHost">IPADDRESS of the host to be connected</param>
        /// <param name="user">user name</param>
        /// <param name="passwd">password of the user</param>
        /// <param name="kg">Kg value</param>
        /// <returns>if not error return 0</returns>
        public int OpenRMCPSession(string remoteHost, string user, string passwd, byte[] kg)
        {
            // Uses DEFAULT_REMOTEPORT, 623, as the remote port.
            return OpenRMCPSession(remoteHost, DEFAULT_REMOTEPORT, user, passwd, kg);
        }


        /// <summary>create ipmi session</summary>
        /// <param name="remoteHost">IPADDRESS of the host to be connected</param>
        /// <param name="rPort">remote port number</param>
        /// <param name="user">user name</param>
        /// <param name="passwd">password of the user</param>
        /// <param name="kg">Kg value</param>
        /// <returns>if not error return 0</returns>
        public int OpenRMCPSession(string remoteHost, int rPort, string user, string passwd, byte[] kg)
        {
            // The whole open runs under lockObj, so a concurrent RMCPCommand or CloseRMCPSession
            // on this instance waits until the handshake has finished or failed.
            lock (lockObj)
            {
                Logging.Write(Logging.Loglevel.Info, String.Format("IpmiClientOBJ.OpenRMCPSession({0},{1},{2}) : ", remoteHost, rPort, user));

                try
                {
                    // A second open on an established session fails with code 102 instead of
                    // replacing the connection; CloseRMCPSession must run first.
                    if (isSessionEstablished == true)
                    {
                        string errMsg = "OpenRMCPSession() : already session opened.";
                        Logging.Write(Logging.Loglevel.Error,errMsg);
                        IpmiDetailException iDetailException = new IpmiDetailException(errMsg, 102);
                        throw new IpmiInitializeException(new IpmiInvalidOperationException(iDetailException));
                    }
                    //last process is abnormal
                    if (iCommand != null)
                    {
                        // A connection left over without an established session, for example after
                        // a failed RMCPCommand, has its socket released and is dropped before the
                        // new search.
                        iCommand.SocketRelease(); //close - socket
                        iCommand = null;
                    }

                    //arbitrary parameter validation check
                    openParameterCheck(remoteHost, rPort, user, passwd, kg);
                }
                catch (IpmiInitializeException)
                {
                    // Errors raised above propagate unchanged; an established session is left
                    // untouched because the check for it comes before the release.
                    throw;
                }
                //============create port == inner rmcpData container class=============
                int deflocalPort;
                // The search starts from the base port set by the constructor, and the remote port
                // is stored in the field for this session. For example, RmcpClient(2002, 10) tries
                // 2002 through 2012 inclusive.
                int port = deflocalPort = this.deflocalPort;
                remotePort = rPort;

                //create inner class at open port.
                for (; port <= deflocalPort + maxPort; port++)
                {
                    try
                    {
                        // With CommandTimeout set, the timeout overload is used; otherwise the
                        // overload without it.
                        if (CommandTimeout.HasValue)
                        {
                            iCommand = new IpmiCommands(port, remoteHost, remotePort, CommandTimeout.Value);
                        }
                        else
                        {
                            iCommand = new IpmiCommands(port, remoteHost, remotePort);
                        }
                        // The break is inside the try, so it runs only if the constructor
                        // returned; a socket error falls through to the next port.
                        break;
                    }
                    catch (IpmiSocketException)
                    {
                        //continue
                    }
                    catch (IpmiPingException ipe)
                    {
                        // A ping failure ends the search at once, with iCommand still null because
                        // the constructor threw.
                        Logging.Write(Logging.Loglevel.Error, "IpmiPingException: ErrorCode = " + ipe.ErrorCode);
                        throw ;
                    }
                }
                //all ports are busy.
                if (iCommand == null)
                {
                    // Every port in the range failed with a socket error, or the range was empty.
                    string errMsg = "localport already used.";
                    Logging.Write(Logging.Loglevel.Error,errMsg);
                    IpmiDetailException iDetailException = new IpmiDetailException(errMsg, 120);
                    throw new IpmiInitializeException(new IpmiSocketException(iDetailException));
                }

                // From here on a socket is held, so both handlers release it and reset iCommand
                // before rethrowing; the instance returns to its closed state and can be opened
                // again.
                try
                {
                    //get auth info
                    ChannelAuthInfo authInfo = null;

                    try
                    {
                        Logging.Write(Logging.Loglevel.Info, "Entering GetChannelAuthenticaiton(IPMI_VER20)");
                        authInfo = iCommand.IpmiConn.GetChannelAuthentication(RequestIPMIVersion.IPMI_VER20);
                    }
                    catch (IpmiChannelAuthException iException)
                    {
                        // Same 2.0 then 1.5 fallback as DoRMCPCommand; only this error code
                        // switches to the 1.5 request.
                        if (iException.ErrorCode == 10106502)
                        {//completioncode is not 00H ==70C06 , channel ==7
                            string message = string.Format("GetChannelAuthentication(IPMI_VER20) Completion Code Exception Occured. Error Code = {0}. Try GetChannelAuthenticatoin(IPMI_VER15).", iException.ErrorCode);
                            Logging.Write(Logging.Loglevel.Warning, message);
                            authInfo = iCommand.IpmiConn.GetChannelAuthentication(RequestIPMIVersion.IPMI_VER15);
                        }
                        else
                        {//other error
                            string message = string.Format("GetChannelAuthentication() IpmiChannelAuthExceptionOccured.Error Code = {0}", iException.ErrorCode);
                            Logging.Write(Logging.Loglevel.Error, message);
                            throw;
                        }
                    }

                    //session create
                    if (authInfo.supportIPMI20Conn == 0x00)
                    {
                        // Same RAKP sequence as the static path, with kg as the key.
                        Logging.Write(Logging.Loglevel.Info, "IPMI Ver2.0 Supported. Entering OpenSession()");
                        OpenSessionInfo ssInfo = iCommand.IpmiConn.OpenSession();
                        iCommand.IpmiConn.RAKPMessage(ssInfo, user, passwd, kg);
                        // Default privilege first; ADMIN is requested only when the granted level
                        // differs from the session's reported maximum.
                        byte grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel();
                        Logging.Write(Logging.Loglevel.Info, string.Format("currentPrivilegeLevel = {0:X}", grantedlevel));
                        if (grantedlevel != ssInfo.maxPrivilegeLevel)
                        {
                            Logging.Write(Logging.Loglevel.Info, string.Format("Current PrivilegeLevel( ={0} ) is not maxprivilegeLevel( ={1} ).Call SetSessionPrivilegeLevel(0x04) ", grantedlevel, ssInfo.maxPrivilegeLevel));
                            grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel((byte)PrivilegeLevel.ADMIN);
                            Logging.Write(Logging.Loglevel.Info, string.Format("Change PrivilegeLevel = {0:X2}", grantedlevel));
                        }
                    }
                    else
                    {
                        //check user name & password
                        if (passwd != null && passwd.Length > 16)
                        {
                            // The stricter 16-character 1.5 password limit applies here too; being
                            // an IpmiInitializeException, it reaches the handler that releases the
                            // socket.
                            string errMsg = "Password lenght is out of range. Ipmi v1.5, Password length is max 16 bytes.";
                            Logging.Write(Logging.Loglevel.Error, errMsg);
                            throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
                        }

                        Logging.Write(Logging.Loglevel.Info, string.Format("Entering GetSessionChallenge( {0} ,authInfo)", user));
                        // Challenge first, then activation with the returned challenge code.
                        SessionChallangeInfo sInfo = iCommand.IpmiConn.GetSessionChallenge(user, passwd, authInfo);
                        Logging.Write(Logging.Loglevel.Info, string.Format("Entering ActivateSession()"));
                        ActiveSessionInfo aInfo = iCommand.IpmiConn.ActivateSession(sInfo.challengeCode, 0x01);
                        Logging.Write(Logging.Loglevel.Info, string.Format("Entering SetSessionPrivilegeLevel()"));
                        byte grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel();
                        Logging.Write(Logging.Loglevel.Info, string.Format("currentPrivilegeLevel = {0:X}", grantedlevel));
                        if (grantedlevel != aInfo.maxprivilegelevel)
                        {
                            Logging.Write(Logging.Loglevel.Info, string.Format("Current PrivilegeLevel( ={0} ) is not maxprivilegeLevel. (={1})Call SetSessionPrivilegeLevel(0x04) ", grantedlevel, aInfo.maxprivilegelevel));
                            grantedlevel = iCommand.IpmiConn.SetSessionPrivilegeLevel((byte)PrivilegeLevel.ADMIN);
                            Logging.Write(Logging.Loglevel.Info, string.Format("Change PrivilegeLevel = {0:X2}", grantedlevel));
                        }
                    }
                }
                catch (IpmiInitializeException iie)
                {
                    // The socket is released and the field cleared so a later OpenRMCPSession
                    // starts from scratch; isSessionEstablished stays false.
                    iCommand.SocketRelease();
                    iCommand = null;
                    Logging.Write(Logging.Loglevel.Error, "IpmiInitializeException: " + iie.ErrorCode + "  " + iie.Message);
                    throw;
                }
                catch (Exception e)
                {
                    // Same cleanup for unexpected errors, which are then wrapped with detail code
                    // 2.
                    iCommand.SocketRelease();
                    iCommand = null;
                    string errMsg = e.ToString();
                    Logging.Write(Logging.Loglevel.Error,errMsg);
                    IpmiDetailException newException = new IpmiDetailException(errMsg, 2, e);
                    throw new IpmiInitializeException(new IpmiSystemException(newException));
                }

                // Set only after every step above succeeded, which is what RMCPCommand checks.
                isSessionEstablished = true;
                Logging.Write(Logging.Loglevel.Info, "Session Create OK");

                // The return value is 0 on success; failures arrive as exceptions, not as other
                // return codes.
                return 0; //NOT_ERROR
            }
        }

        /// <summary>do rmcp ipmi command</summary>
        /// <param name="netFn">netFn</param>
        /// <param name="cmd">command</param>
        /// <param name="data">data component</param>
        /// <param name="rsv1">reserved 1 </param>
        /// <param name="rsv2">reserved 2</param>
        /// <returns></returns>
        public byte[] RMCPCommand(byte netFn, byte cmd, byte[] data, byte[] rsv1, byte[] rsv2)
        {
            // Takes the same lock as OpenRMCPSession and CloseRMCPSession, so commands on one
            // instance run one at a time and never during a handshake or close.
            object thisObj = lockObj;

            lock (thisObj)
            {

                try
                {
                    Logging.Write(Logging.Loglevel.Info, String.Format("Call RMCPCommand({0:X2},{1:X2},{2})", netFn, cmd, Utility.BytesToString(data)));

                    // Code 100 when no session is open. This and the parameter checks run inside
                    // the try, so their exceptions also reach the handlers below.
                    if (isSessionEstablished == false)
                    {
                        string errMsg = "not open session.";
                        Logging.Write(Logging.Loglevel.Error, "Call RMCPCommand() Error, Not open session");
                        IpmiDetailException iDetailException = new IpmiDetailException(errMsg, 100);
                        throw new IpmiInitializeException(new IpmiInvalidOperationException(iDetailException));
                    }
                    // Unlike the static checks, a bad netFn or data length here raises
                    // IpmiExecCommandException rather than IpmiInitializeException.
                    commandParameterCheck(netFn, data);

                    // STORAGE 0x0A shifted left by two gives 0x28, OR-ed with LUN 0.
                    byte newNetFn = (byte)((netFn << 2) | defaultLunField);
                    Logging.Write(Logging.Loglevel.Info, String.Format("Entering DoIPMICommand({0:X},{1:X},{2})", newNetFn, cmd, Utility.BytesToString(data)));
                    retval = iCommand.DoIPMICommand(newNetFn, cmd, data);
                    Logging.Write(Logging.Loglevel.Info, String.Format("Return Value: " + Utility.BytesToString(retval)));

                    // The response is also kept in the retval field.
                    return retval;

                }
                catch (IpmiInnerException iie)
                {
                    // Every handler clears isSessionEstablished, so after any failure, including a
                    // rejected argument, the caller must reopen with OpenRMCPSession; iCommand is
                    // kept, and that next open releases its socket.
                    isSessionEstablished = false;
                    Logging.Write(Logging.Loglevel.Error, "IpmiExecCommandException Throw : " + iie.ErrorCode + "  " + iie.Message);
                    throw new IpmiExecCommandException(iie);
                }
                catch (IpmiException e)
                {
                    // IPMI exceptions keep their original type and code.
                    isSessionEstablished = false;
                    Logging.Write(Logging.Loglevel.Error, "IpmiException : " + e.ErrorCode);
                    throw;
                }
                catch (Exception e)
                {
                    // Unexpected errors close the remote session before being wrapped with detail
                    // code 2.
                    isSessionEstablished = false;
                    string errMsg = e.ToString();
                    Logging.Write(Logging.Loglevel.Error, "Exception : " + errMsg);
                    IpmiDetailException newException = new IpmiDetailException(errMsg, 2, e);
                    iCommand.IpmiConn.CloseSession();
                    throw new IpmiExecCommandException(new IpmiSystemException(newException));
                }
            }
        }

        /// <summary>close ipmisession</summary>
        /// <returns>if not error  return 0</returns>
        public int CloseRMCPSession()
        {
            // With no connection it does nothing and still returns 0, so repeated calls are
            // harmless. With one, the remote session is closed and the instance returns to the
            // state OpenRMCPSession expects.
            object thisObj = lockObj;
            lock (thisObj)
            {
                if (iCommand != null)
                {
                    Logging.Write(Logging.Loglevel.Info, "Call CloseRMCPSession()");
                    // Called even when isSessionEstablished is already false after a failed
                    // command, so a connection kept after such a failure is closed here too.
                    iCommand.IpmiConn.CloseSession();
                    iCommand = null;
                    isSessionEstablished = false;
                    Logging.Write(Logging.Loglevel.Info, "Exit CloseRMCPSession()");
                }
                return 0; //NOT_ERROR
            }
        }

        /// <summary>
        /// arbitrary parameter validation check
        /// for OpenRMCPSession Method
        /// </summary>
        private void openParameterCheck(string remoteHost, int remotePort, string user, string passwd, byte[] kg)
        {
            //remotehost format & lenght check
            if (remoteHost == null || remoteHost.Length == 0)
            {
                // Same host rules as parameterCheck, followed by user, password, key and remote
                // port limits. netFn and data are checked per command by commandParameterCheck,
                // and the local port range by the constructor.
                string errMsg = "Host name is Empty.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 122)));
            }
            if (remoteHost != null)
            {
                try
                {
                    // Only literal IP addresses pass; a host name fails with code 125.
                    System.Net.IPAddress.Parse(remoteHost);
                }
                catch (System.FormatException)
                {
                    string errMsg = "Remote Host Address is Format Error.";
                    Logging.Write(Logging.Loglevel.Error, errMsg);
                    throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
                }
                catch (System.Exception)
                {
                    string errMsg = "Exception Occured.";
                    Logging.Write(Logging.Loglevel.Error, errMsg);
                    throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 2)));
                }
            }

            //user name lenght
            if (user != null && user.Length > 16)
            {
                string errMsg = "User name lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
            }

            //password lenght
            if (passwd != null && passwd.Length > 20)
            {
                // The limit here is 20 characters; the 1.5 handshake narrows it to 16 later.
                string errMsg = "Password lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 125)));
            }

            //bmckey length check
            if (kg != null && kg.Length != 20)
            {
                // Must be exactly 20 bytes when not null.
                string errMsg = "Bmckey lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 124)));
            }

            //port number
            if (remotePort < 1 || remotePort > 65535)
            {
                // Checked after the credentials, so the first failing check decides the reported
                // code.
                string errMsg = "remote port out of range";
                Logging.Write(Logging.Loglevel.Error,errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 120)));
            }
        }

        /// <summary>
        /// arbitrary parameter validation check
        /// for RMCPCommand() Method
        /// </summary>
        private void commandParameterCheck(byte netFn, byte[] data)
        {
            //netfn
            if ((netFn & 0x01) == 0x01 || (netFn & 0xc0) > 0)
            {
                // Same netFn rule as parameterCheck: even values 0x00 to 0x3E pass, so the shift
                // in RMCPCommand stays within a byte.
                string errMsg = "not supported netfn code.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiExecCommandException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 123)));
            }

            //self - data length check
            if (data != null && data.Length > 248)
            {
                // 248 bytes is the largest data accepted; longer arrays fail with code 124.
                string errMsg = "Data lenght is out of range.";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiExecCommandException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 124)));
            }

        }

        /// <summary>ipmi instance</summary>
        /// <param name="basePort">local port number</param>
        /// <param name="portRange">port number range</param>
        public RmcpClient(int basePort, int portRange)
        {
            // Example: RmcpClient(2002, 10) keeps 2002 and 10, so opens try ports 2002 to 2012;
            // RmcpClient(0, 10) passes the checks but keeps a range of 0, so only port 0 is tried.
            // Negative ranges and ranges that run past 65535 are rejected with code 121.
            if (basePort < 0 || basePort > 65535)
            {
                string errMsg = "local port out of range";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 120)));
            }
            else
            {
                // Assigned before the range checks; a later throw abandons the whole object
                // anyway.
                deflocalPort = basePort;
            }
            if (portRange < 0)
            {
                string errMsg = "maxPortRange out of range";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException(errMsg, 121)));
            }
            if ((portRange + basePort) > 65535)
            {
                string errMsg = "localport + maxPortRange out of range";
                Logging.Write(Logging.Loglevel.Error, errMsg);
                throw new IpmiInitializeException(new IpmiInvalidParameterException(new IpmiDetailException("localport + maxPortRange out of range", 121)));
            }

            if (basePort == 0)
            {
                // Port 0 gets one attempt whatever range was passed, matching the static entry
                // points.
                maxPort = 0; //dynamic
            }
            else
            {
                maxPort = portRange;
            }

        }

        /// <summary>send rmcp ping</summary>
        /// <param name="remoteHost">remote host address</param>
        /// <param name="localPort">local port number</param>
        /// <param name="maxPortRange">port number range</param>
        /// <param name="rcvTimeout">receive timeout</param>
        /// <param name="rPort">remote port number</param>
        /// <returns>result of rmcp ping</returns>
        public static bool DoRmcpPing(string remoteHost, int localPort, int maxPortRange, int rcvTimeout, int rPort)
        {

            // Probes the host by constructing an IpmiClient on the first usable local port, with
            // the last argument true, and closing it at once. It returns true on the first port
            // where construction succeeds; every other outcome is an exception, so false is never
            // returned.
            try
            {
                if (localPort == 0)
                {
                    maxPortRange = 0;
                }

                // netFn 0x00 always passes the netFn check, so only host and port arguments are
                // validated.
                parameterCheck(remoteHost, rPort, localPort, maxPortRange, 0x00);

            }
            catch (IpmiInitializeException iie)
            {
                Logging.Write(Logging.Loglevel.Error, "Parameter Check Error. " + iie.ErrorCode);
                throw;
            }

            int deflocalPort = localPort;

            IpmiClient client;
            //create inner class at open port.
            for (; localPort <= deflocalPort + maxPortRange; localPort++)
            {
                try
                {
                    // The receive timeout is handed to IpmiClient, and the client is closed before
                    // returning.
                    client = new IpmiClient(localPort, remoteHost, rPort, rcvTimeout, true);
                    client.Close();
                    return true;
                }
                catch (IpmiSocketException)
                {
                    //continue
                }
                catch (IpmiPingException ipe)
                {
                    // A ping failure is rethrown without trying further ports, so a failed probe
                    // reaches the caller as this exception rather than as false.
                    Logging.Write(Logging.Loglevel.Error, "IpmiPingException: ErrorCode = " + ipe.ErrorCode);
                    throw ;
                }

            }
            //all ports are busy.
            string errMsg = "localport already used.";
            // Reached only when every local port raised a socket error or the range was empty.
            Logging.Write(Logging.Loglevel.Error,errMsg);
            IpmiDetailException iDetailException = new IpmiDetailException(errMsg, 120);
            throw new IpmiInitializeException(new IpmiSocketException(iDetailException));
        }

        /// <summary>send rmcp ping</summary>
        /// <param name="remoteHost">remote host address</param>
        /// <param name="localPort">local port number</param>
        /// <param name="maxPortRange">port number range</param>
        /// <param name="rcvTimeout">receive timeout</param>
        /// <returns>result of rmcp ping</returns>
        public static bool DoRmcpPing(string remoteHost, int localPort, int maxPortRange, int rcvTimeout)
        {
            // Uses the default remote port 623.
            return DoRmcpPing(remoteHost, localPort, maxPortRange, rcvTimeout, DEFAULT_REMOTEPORT);
        }

        /// <summary>send SOL message</summary>
        /// <param name="message">message</param>
        /// <param name="seqnum">message sequence number</param>
        /// <returns>ack sequence number</returns>
        public byte SendSOLMessage(byte[] message, byte seqnum)
        {
            // Runs on the instance connection without taking lockObj or checking
            // isSessionEstablished; iCommand must be non-null, meaning OpenRMCPSession created it
            // and CloseRMCPSession has not yet cleared it, or a NullReferenceException follows.
            return iCommand.SendSOLMessage(message, seqnum);
        }

        /// <summary>receive SOL message</summary>
        /// <returns>SOL message</returns>
        public byte[] ReceiveSOLMessage()
        {
            // Same preconditions as SendSOLMessage; the returned bytes come straight from the
            // connection.
            return iCommand.ReceiveSOLMessage();
        }

        /// <summary>peek receive buffer</summary>
        /// <returns>if receiveBuffer != null then true else false</returns>
        public bool PeekMessage()
        {
            // Same preconditions; the answer comes from the connection's own receive buffer.
            return iCommand.PeekMessage();
        }
    }
}
