/*
 * Runs the client side of IPMI LAN session setup and teardown against a management controller,
 * with every request sent and every reply received through one shared IpmiCommandBase. It serves
 * two handshakes: GetChannelAuthentication, GetSessionChallenge, ActivateSession and
 * SetSessionPrivilegeLevel for the IPMI 1.5 style, and OpenSession followed by RAKPMessage (which
 * calls RAKPMessage3) for RMCP+. Each step builds a byte payload, wraps and sends it, and reads
 * the reply at fixed offsets. It then writes channel number, Kg need, session ID, sequence numbers
 * and keys back into the shared object for later steps. Failures are logged and rewrapped in a
 * step-specific exception type, except in CloseSession, which logs and drops them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using EnumAuthType = ZenvoNor.OutOfBand.Rmcp.Ipmi15Request.AuthType;

namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// This Class Include server Connect commands
    /// 
    /// </summary>
    class IpmiConnectCommands
    {
        /// <summary>
        /// Shared connection state and transport for every command here. Methods read values
        /// earlier steps left on it (channel number, auth type, user, password, Kg, sequence
        /// numbers) and write their own results back. Calling the steps out of order therefore
        /// sends whatever defaults or stale values it holds.
        /// </summary>
        private IpmiCommandBase ipmiCommandBase;

        /// <summary>
        /// Keeps the passed object itself rather than a snapshot, so state written by these
        /// commands is visible to every other holder of the same IpmiCommandBase, and the reverse.
        /// </summary>
        public IpmiConnectCommands(IpmiCommandBase comBase)
        {
            this.ipmiCommandBase = comBase;
        }

        /// <summary>
        /// Smit CloseSession option to IPMI server
        /// </summary>
        /// <returns></returns>
        public void CloseSession()
        {
            // Teardown is best effort. A zero session ID means no session was activated, or one
            // was already closed, so nothing is sent. Either way the finally block still resets
            // local state.
            try
            {
                // Send only when the session is not already closed
                if (BitConverter.ToInt32(ipmiCommandBase.SessionID, 0) != 0)
                {
                    // The close request's data is the current four-byte session ID. The assignment
                    // below replaces the fresh array with the value from ipmiCommandBase.
                    byte[] payload = new byte[4];
                    payload = ipmiCommandBase.SessionID;

                    // Built with CreateIpmiLanPacket, the same in-session framing used by
                    // GetSessionChallenge, ActivateSession and SetSessionPrivilegeLevel.
                    byte[] ipmiLanPacket = ipmiCommandBase.CreateIpmiLanPacket((byte)IPMI_CMD.CLOSE_SESSION, payload);

                    // Uses the in-session sender, unlike the RMCP+ handshake and capability
                    // queries, which use OutOfSessionIpmiSendPacket.
                    byte[] receiveBytes = ipmiCommandBase.ipmiSendPacket(ipmiLanPacket);
                    // A null result from VerifyMessage counts as a failed close. It is only
                    // logged: no exception is raised, so the session is still reset below.
                    if (ipmiCommandBase.VerifyMessage(receiveBytes, (byte)IPMI_CMD.CLOSE_SESSION) == null)
                    {
                        Logging.Write(Logging.Loglevel.Error, "Close Session Command Failed");
                    }
                }

                // This success line is written whenever no exception occurred. That includes a
                // zero session ID with nothing sent, and a close whose reply failed verification.
                Logging.Write(Logging.Loglevel.Info, "IpmiConnectCommands.CloseSession() Success.");
            }
            catch (Exception e)
            {
                // Exceptions are logged with their full text and not rethrown, so callers of
                // CloseSession never see a failure.
                Logging.Write(Logging.Loglevel.Error, "IpmiConnectCommands.CloseSession() : " + e.ToString());
            }
            finally
            {
                // SessionClose runs on every path: after a sent close, after a skipped one, and
                // after an exception.
                ipmiCommandBase.SessionClose();
            }
        }

        /// <summary>
        /// Negotiate session capabilities with the MC to find out what the MC can support
        /// the request given by the remote console
        /// </summary>
        /// <returns></returns>
        public OpenSessionInfo OpenSession()
        {
            // One hundred bytes filled from the system random generator below. If generation
            // fails, OpenSession stops before anything is built or sent.
            byte[] tag = new byte[100];
            IpmiLanPacket messageVer = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            // Stays null until the reply parses. It is returned only after all three algorithm
            // checks accept what the controller chose.
            OpenSessionInfo openInfo = null;
            String astr = null;
            //==============================================
            // Open Session request Message.
            // 1. Message tag
            // 2. Privilege levrl
            // 3. Auth alogolithm bits & authentication payload length
            // 4. Integrity algorithm bits integrity algorithm payload length
            // 5. Confidentiality Algorithm bits & Confidentitlity Algorithm payload length
            // 6. Console SessionID
            //================================================
            try
            {
                // A CryptographicException is turned into an IpmiCreateMessageException. The outer
                // handlers then make sure whatever leaves OpenSession is an
                // IpmiOpenSessionException.
                var rand = new System.Security.Cryptography.RNGCryptoServiceProvider();
                try
                {
                    rand.GetBytes(tag);
                }
                catch (CryptographicException se)
                {
                    Logging.Write(Logging.Loglevel.Error, "OpenSession: random number genelation Error");
                    IpmiDetailException rde = new IpmiDetailException("OpenSession: random number genelation Error", IpmiDetailException.System_Error, se);
                    throw new IpmiCreateMessageException(rde);
                }

                // open session STirng
                byte[] consoleSessionID = new byte[4];

                // One zero byte opens the request. The reply's tag at offset 0 is not compared
                // against it.
                byte[] messageTag = new byte[1];

                // Sent in the byte right after the tag as the requested privilege level. The value
                // is fixed and does not come from the caller.
                byte[] privilegeLevel = new byte[]{0x04};
                // Two zero bytes keep the four-byte field that follows aligned at offsets 4 to 7
                // of the request.
                byte[] paddingCode = new byte[2];
                // Of these four bytes, only the last carries data: the channel number that
                // GetChannelAuthentication stored on ipmiCommandBase. If that call has not run,
                // whatever default the shared object holds is sent.
                byte[] maximumPrivilegeLevel = new byte[4];
                maximumPrivilegeLevel[3] = ipmiCommandBase.channelNumber;
                
                // Each of the three eight-byte proposal records has the same shape. Byte 0 is the
                // record kind (0, 1 and 2 here), byte 3 is 0x08 and byte 4 is 0x01. The reply
                // checks further down decide which algorithms are actually accepted.
                byte[] authAlgorithm = new byte[8];
                authAlgorithm[3] = 0x08;
                authAlgorithm[4] = 0x01;

                // Integrity and confidentiality proposals, laid out like the authentication record
                // above. Only the leading kind byte differs.
                byte[] integrityAlgorithm = {0x01, 0x00, 0x00, 0x08, 0x01, 0x00, 0x00, 0x00};
                byte[] confAlgorithm = { 0x02,0x00,0x00,0x08,0x01,0x00,0x00,0x00 };

                // ArrayList concatenates the pieces as boxed bytes, and the loop below unboxes
                // them into a plain array. The request totals 1 + 1 + 2 + 4 + 8 + 8 + 8 = 32
                // bytes, in this exact order.
                ArrayList data1 = new ArrayList();
                data1.AddRange(messageTag);
                data1.AddRange(privilegeLevel);
                data1.AddRange(paddingCode);
                data1.AddRange(maximumPrivilegeLevel);
                data1.AddRange(authAlgorithm);
                data1.AddRange(integrityAlgorithm);
                data1.AddRange(confAlgorithm);
                byte[] data = new byte[data1.Count];
                for (int i = 0; i < data1.Count; i++)
                {
                    data[i] = (byte)data1[i];
                }

                try
                {
                    // SelectIpmiVer gives the packet builder whose header fields are set next. If
                    // it fails, that is reported as a message-creation error, not a socket error.
                    messageVer = ipmiCommandBase.SelectIpmiVer(null);
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "OpenSession: SelectIpmiver failed.");
                    throw new IpmiCreateMessageException(de);
                }

                // The header sequence number and, above, the console session ID are both four zero
                // bytes, because this message goes out before any session exists.
                byte[] messageSequenceNo = new byte[4]; 

                // OpenSession, RAKPMessage and RAKPMessage3 all set the same header values: auth
                // type byte 0x06, zero session ID and zero sequence number. Only the payload type
                // differs between them.
                messageVer.AuthType[0] = 0x06;
                messageVer.Ipmi20SessionID = consoleSessionID;
                messageVer.SessionSeqNo = messageSequenceNo;
                // The payload type marks the body as an open session request. The controller's
                // reply is then read with the open-session layout described below.
                messageVer.PayloadType[0] = EXT_PAYLOAD_TYPE.OPEN_SESSION_REQUEST;
                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "messageVer.CreateSendBytes(data): " + Utility.BytesToString(data));
                    // CreateSendBytes wraps the 32-byte body in the header configured above. On
                    // failure, the body is logged so the exact request can be rebuilt.
                    ipmiLanPacket = messageVer.CreateSendBytes(data);
                    
                    Logging.Write(Logging.Loglevel.Debug, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "OpenSession: CreateSendByte failed.");
                    Logging.Write(Logging.Loglevel.Error, "messageVer.CreateSendBytes(data): " + Utility.BytesToString(data));
                    throw new IpmiCreateMessageException(de);
                }

                try
                {
                    // Sent without session framing, since no session keys exist yet. A transport
                    // failure becomes an IpmiSocketException, which the outer handler wraps again.
                    receiveBytes = ipmiCommandBase.OutOfSessionIpmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "OpenSession: OutOfSessionIpmiSendPacket failed.");
                    Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                    throw new IpmiSocketException(de);
                }

                try
                {
                    int payloadLength;
                    byte[] temp;
                    // Get OpenSession Message
                    /* Message format
                     * [0]   message tag
                     * [1]   completion code
                     * [2]   Remote Console session ID
                     * [6]   Seve Management Session ID
                     * [10]  Category
                     * [12]  Category
                     * [14]  Category
                     * [16]  Open Session Response(Authentication Payload)
                     * [24]  Open Session Response(Integrity Payload)
                     * [32]  Open Session Response(Confidentiality Payload)
                    */
                    payloadLength = receiveBytes[14] + (receiveBytes[15] << 8);
                    // The body length is a little-endian 16-bit value at offsets 14 and 15 of the
                    // raw reply, and the body starts at offset 16. For example, [14]=0x24 and
                    // [15]=0x00 give 36 bytes copied from offsets 16 to 51. A reply shorter than
                    // that makes Array.Copy throw, which the general handler below reports as a
                    // parse error.
                    temp = new byte[payloadLength];
                    Array.Copy(receiveBytes, 16, temp, 0, payloadLength);
                    Logging.Write(Logging.Loglevel.Debug, "payloadlength = " + payloadLength.ToString());
                    Logging.Write(Logging.Loglevel.Debug, "temp = " + Utility.BytesToString(temp));

                    try
                    {
                        // OpenSessionInfo parses the body into authentication, integrity and
                        // confidentiality records and the management session ID. Its
                        // IpmiDetailException is rewrapped while keeping the original error code.
                        openInfo = new OpenSessionInfo(temp);

                    }
                    catch (IpmiDetailException e)
                    {
                        string str = "OpenSession: " + e.Message;
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiOpenSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException(str, e.ErrorCode)));

                    }

                    // Authentication algorithm check
                    if (openInfo.authinfo.authAlgo != AuthenticationPayloadInfo.authAlgorithm.RAKP_HMAC_SHA1)
                    {
                        // Only RAKP-HMAC-SHA1 authentication is accepted. Each of the three
                        // algorithm checks raises a distinct detail code (9 here, 8 for
                        // confidentiality, 10 for integrity), so callers can tell which one was
                        // rejected.
                        astr = "OpenSession: receive message Algorithm not supported.";
                        Logging.Write(Logging.Loglevel.Error, astr);
                        IpmiDetailException de = new IpmiDetailException(astr, 9);
                        throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(de));
                    }
                    // Confidentiality algorithm Check
                    if (openInfo.confiinfo.confiAlgo != ConfidentialityPayloadInfo.confidentialityAlgorithm.AES_CBC_128)
                    {
                        // Only AES-CBC-128 confidentiality is accepted. Its 16-byte key matches
                        // the length K2 is cut to in RAKPMessage.
                        astr = "OpenSession: receive message Algorithm not supported.";
                        Logging.Write(Logging.Loglevel.Error, astr);
                        IpmiDetailException e = new IpmiDetailException(astr, 8);
                        throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(e));
                    }
                    // Integrity algorithm check
                    if (openInfo.inteinfo.inteAlgo != IntegrityPayloadInfo.integrityAlgorithm.RAKP_HMAC_SHA1_96)
                    {
                        // Only HMAC-SHA1-96 integrity is accepted. Its check value is what
                        // RAKPMessage verifies against the RAKP4 reply.
                        astr = "OpenSession: receive message Algorithm not supported.";
                        Logging.Write(Logging.Loglevel.Error, astr);
                        IpmiDetailException e = new IpmiDetailException(astr, 10);
                        throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(e));
                    }
                    // Set Encryption Flag
                    if (openInfo.confiinfo.confiAlgo != 0)
                    {
                        // Encryption is only ever switched on here, never off. A value left on
                        // ipmiCommandBase from an earlier session stays if this branch is not
                        // taken.
                        ipmiCommandBase.PayloadEncrypted = true;
                    }

                    // The chosen algorithm numbers are stored as single bytes on the shared
                    // object, so later packet handling can apply the agreed confidentiality and
                    // integrity.
                    ipmiCommandBase.ConfidenceType[0] = (byte)openInfo.confiinfo.confiAlgo;
                    ipmiCommandBase.IntegrityType[0] = (byte)openInfo.inteinfo.inteAlgo;

                    // The caller passes this object to RAKPMessage, which needs its management
                    // session ID and remote session ID.
                    return openInfo;

                }
                catch (IpmiOpenSessionException ie)
                {
                    // Exceptions raised by the checks above already carry their detail. This
                    // handler only adds the sent and received packets to the log before passing
                    // them on.
                    Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                    throw ie;
                }
                catch (Exception e)
                {
                    // Any other failure while slicing or parsing, such as an index past the end of
                    // a short reply, becomes a generic parse error with code System_Error.
                    astr = "OpenSession: receive message parse error.";
                    Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                    IpmiDetailException de = new IpmiDetailException(astr, IpmiDetailException.System_Error, e);
                    throw new IpmiOpenSessionException(new IpmiAnalyzeMessageException(de));
                }

            }
            catch (IpmiOpenSessionException ie)
            {
                // Already the right type, so it is passed on without another layer of wrapping.
                throw ie;
            }
            catch (IpmiDetailException de)
            {
                // A loose IpmiDetailException reaching this point is treated as a message-creation
                // problem.
                Logging.Write(Logging.Loglevel.Debug, "OpenSession: catch DetailException");
                throw new IpmiOpenSessionException(new IpmiCreateMessageException(de));
            }
            catch (IpmiInnerException ie)
            {
                // Inner exceptions created by the earlier steps (create, socket, analyze) end up
                // here and get one IpmiOpenSessionException around them.
                Logging.Write(Logging.Loglevel.Debug, "OpenSession: catch InnerException");
                throw new IpmiOpenSessionException(ie);
            }
            catch (Exception e)
            {
                // Anything unexpected is reported as a system error, with the original attached as
                // the inner cause.
                Logging.Write(Logging.Loglevel.Error, "OpenSession: System Error");
                IpmiDetailException de = new IpmiDetailException("OpenSession: System Error", IpmiDetailException.System_Error, e);
                throw new IpmiOpenSessionException(new IpmiSystemException(de));
            }
        }

        /// <summary>
        /// Exchange of session keys using the Channel Password and Kg (if it exists) with the MC.
        /// Viable options for the keys are obtained from a separate query. Also, as part of the process,
        /// the MC also authenticates the remote console (RC).
        /// </summary>
        /// <param name="ossinfo">OpenSessionInfo</param>
        /// <param name="user_name">strings put the service processor.</param>
        /// <param name="passwd">strings for the password put the service processor.</param>
        /// <param name="kg">Array of bytes (16) that forms part of the calculation of the session key.</param>
        /// <returns></returns>
        public byte[] RAKPMessage(OpenSessionInfo ossinfo, string user_name, string passwd, byte[] kg)
        {
            // ここから送信データ保存
            byte[] consoleRandom = new byte[16];
            IpmiLanPacket messageVer = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            RAKPMessage2 rakp2 = null;
            RAKPMessage4 rakp4 = null;
            byte[] payloadBytes = null;

            // Four zero bytes used as the header session ID for RAKP message 1, matching the
            // pre-session header used by OpenSession.
            byte[] nowParameters = new byte[4];
            byte[] messageTag = new byte[1];
            // The role byte is set to 0x14 below. The same byte must be used in RAKP1, in the
            // RAKP2 check input, in the SIK, in RAKP3's auth code and in ipmiCommandBase.Role, or
            // the two sides' HMACs will not match.
            byte[] role = new byte[1];

            byte[] reservedHeader = new byte[3];

            // The controller's session ID, returned by OpenSession. It is sent back in RAKP1 and
            // RAKP3 and becomes ipmiCommandBase.SessionID when the handshake succeeds.
            byte[] mngSessionID = ossinfo.mngSessionID;
            byte[] reserveded = new byte[2];
            // Holds the user name length byte. It stays zero when ipmiCommandBase has no user, in
            // which case no name bytes follow it anywhere.
            byte[] user_len = new byte[1];
            byte[] user = null;

            //RMCP+ Open Session RequestMessageへ足すためのByte列の準備
            role[0] = 0x14;

            // These fixed inputs, twenty bytes of 0x01 and twenty bytes of 0x02, are each HMAC'd
            // under the session integrity key further down to derive K1 and K2.
            byte[] k1 = new byte[] { 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 
                0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01 };
            byte[] k2 = new byte[] { 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 
                0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02, 0x02 };
            byte[] k1Enc = null;
            byte[] k2Enc = null;
        
            try
            {
                // Every failure inside this try ends as an IpmiOpenSessionException. The handlers
                // at the end wrap inner exceptions and fatal errors, and pass existing
                // IpmiOpenSessionException instances through.
                Logging.Write(Logging.Loglevel.Debug, "Entering RAKPMessage()");

                Logging.Write(Logging.Loglevel.Debug, "user_name = " + user_name);

                // console random numberの生成
                try
                {
                    // Sixteen fresh random bytes are this console's contribution to the exchange.
                    // They feed RAKP1, the RAKP2 check input, the SIK and the RAKP4 check input,
                    // so the same array must be used throughout.
                    var rand = new System.Security.Cryptography.RNGCryptoServiceProvider();
                    rand.GetBytes(consoleRandom);
                }
                catch (CryptographicException se)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage: random number genelation Error");
                    IpmiDetailException de = new IpmiDetailException("RAKPMessage: random number genelation Error", IpmiDetailException.System_Error, se);
                    throw new IpmiOpenSessionException(de);
                }

                try
                {
                    // A null user name leaves any user bytes already on ipmiCommandBase in place.
                    // Encoding.ASCII turns characters outside ASCII into '?' rather than failing.
                    if (user_name != null)
                    {
                        ipmiCommandBase.User = System.Text.Encoding.ASCII.GetBytes(user_name);
                    }
                }
                catch (ArgumentException pe)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage: user parameter error");
                    IpmiDetailException de = new IpmiDetailException("RAKPMessage: user parameter error", IpmiDetailException.Input_Null_Error,pe);
                    throw new IpmiOpenSessionException(de);
                }

                try
                {
                    string temppsd = "******";
                    if (passwd != null)
                    {
                        // The password bytes are kept on the shared object because RAKPMessage3
                        // keys RAKP3's auth code with them. A null passwd leaves the earlier value
                        // in use.
                        ipmiCommandBase.Password = System.Text.Encoding.ASCII.GetBytes(passwd);
                        for (int i = 0; i < passwd.Length; i++)
                        {
                            temppsd += "*";
                        }
                    }
                }
                catch (ArgumentException pe)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage: password parameter error");
                    IpmiDetailException de = new IpmiDetailException("RAKPMessage: password parameter error", IpmiDetailException.System_Error, pe);
                    throw new IpmiOpenSessionException(de);
                }

                if (kg != null)
                {
                    // Kg is replaced only when one is supplied. Whether it is used at all is
                    // decided by NeedsKg, which GetChannelAuthentication sets.
                    ipmiCommandBase.Kg = kg;
                }

                // 事前に、ユーザー名の長さを取得しておく。
                if (ipmiCommandBase.User != null)
                {
                    // The name and its length are captured once here, so RAKP1 and the SIK inputs
                    // use the same bytes. The length comes from User_len, not from the array
                    // length.
                    user = ipmiCommandBase.User;
                    user_len[0] = ipmiCommandBase.User_len[0];
                }

                // RAKP1 body: tag(1), reserved(3), management session ID(4), console random(16),
                // role(1), reserved(2), name length(1), then the name. That is 28 bytes before the
                // name; a five-character name gives 33.
                ArrayList data1 = new ArrayList();
                data1.AddRange(messageTag);
                data1.AddRange(reservedHeader);
                data1.AddRange(mngSessionID);
                data1.AddRange(consoleRandom);
                data1.AddRange(role);
                data1.AddRange(reserveded);
                data1.AddRange(user_len);
                if (user != null) { data1.AddRange(user); }

                byte[] data = new byte[data1.Count];

                for (int i = 0; i < data1.Count; i++)
                {
                    data[i] = (byte)data1[i];
                }

                try
                {
                    // Header setup mirrors OpenSession, with RAKP_MESSAGE_1 as the payload type.
                    // Any failure carries an RAKPMessage-specific message.
                    messageVer = ipmiCommandBase.SelectIpmiVer(null);
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage: SelectIpmiver failed.");
                    throw new IpmiOpenSessionException("RAKPMessage: SelectIpmiver failed.", new IpmiCreateMessageException(de));
                }

                byte[] messageSequenceNo = new byte[4];

                messageVer.AuthType[0] = 0x06;
                messageVer.Ipmi20SessionID = nowParameters;
                messageVer.SessionSeqNo = messageSequenceNo;
                messageVer.PayloadType[0] = EXT_PAYLOAD_TYPE.RAKP_MESSAGE_1;
                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "messageVer.CreateSendBytes(data) : data = " + Utility.BytesToString(data));
                    ipmiLanPacket = messageVer.CreateSendBytes(data);
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage: CreateSendByte failed.");
                    Logging.Write(Logging.Loglevel.Error, "messageVer.CreateSendBytes(): data = " + Utility.BytesToString(data));
                    throw new IpmiOpenSessionException("RAKPMessage: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }

                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "ipmiSendPacket(ipmiLanPacket) : ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                    // Still out of session: no key exists until the SIK is built from the RAKP2
                    // reply.
                    receiveBytes = ipmiCommandBase.OutOfSessionIpmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage: OutOfSessionIpmiSendPacket failed.");
                    Logging.Write(Logging.Loglevel.Error, "SendPacket : " + Utility.BytesToString(ipmiLanPacket));
                    throw new IpmiOpenSessionException("RAKPMessage: ipmiSendPacket failed.", new IpmiSocketException(de));
                }

                try
                {
                    int payloadLength;
                    /* Message format
                     * [0]   message tag
                     * [1]   completion code
                     * [2]   Remote Console session ID
                     * [6]   Managemente Session Random Number
                     * [10]  Management Controller GUID
                     * [16]  Key Eachange Authentication Code     
                    */
                    
                    //Get rakp2 message
                    payloadLength = receiveBytes[14] + (receiveBytes[15] << 8);
                    // Same length field and body offset as the open-session reply. Here the body
                    // is kept in payloadBytes, because it is also the method's return value.
                    Logging.Write(Logging.Loglevel.Debug, "payloadlength = " + payloadLength);
                    payloadBytes = new byte[payloadLength];
                    Array.Copy(receiveBytes, 16, payloadBytes, 0, payloadLength);

                    try
                    {
                        // The status byte at offset 1 of the body is checked before parsing. A
                        // nonzero value ends the handshake with code RMCP_PLUS_MODE_ERR plus that
                        // status, carried through unchanged.
                        CheckRmcpPlusStatusCode((RMCPplusMessageStatus)payloadBytes[1]);
                    }
                    catch (IpmiDetailException e)
                    {
                        string str = "RAKPMessage RAKP2: " + e.Message;
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiOpenSessionException(new IpmiAnalyzeMessageException(new IpmiDetailException(str, e.ErrorCode)));

                    }

                    // RAKPMessage2 supplies the remote console session ID, the controller's random
                    // number, its GUID and the auth code used below.
                    rakp2 = new RAKPMessage2(payloadBytes);
                }
                catch (IpmiOpenSessionException)
                {
                    // A bare throw passes the status-code failure on with its stack intact, after
                    // logging both packets.
                    Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                    throw;
                }
                catch (Exception e)
                {
                    // A too-short reply or other parse failure is reported with the underlying
                    // message embedded, under System_Error.
                    string str = string.Format("RAKPMessage RAKP2: receive message parse error. [{0}]", e.Message);
                    Logging.Write(Logging.Loglevel.Error, str);
                    Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                    IpmiDetailException de = new IpmiDetailException(str, IpmiDetailException.System_Error, e);
                    throw new IpmiOpenSessionException(new IpmiAnalyzeMessageException(de));
                }

                // SIK用の文字列の生成
                ArrayList data2 = new ArrayList();
                // Input for checking RAKP2's auth code: remote console session ID, management
                // session ID, console random, controller random, GUID, role, name length, name.
                // The order must match what the controller hashed.
                data2.AddRange(rakp2.rmtConsoleSID);
                data2.AddRange(ossinfo.mngSessionID);
                data2.AddRange(consoleRandom);
                data2.AddRange(rakp2.mngRandom);
                data2.AddRange(rakp2.mngGUID);
                data2.AddRange(role);
                data2.AddRange(user_len);
                if (user != null) { data2.AddRange(user); }

                byte[] data4 = new byte[data2.Count];
                for (int i = 0; i < data2.Count; i++)
                {
                    data4[i] = (byte)data2[i];
                }

                //ここで鍵の生成
                // Kgが存在する場合は、そのKgを、存在しない場合はpasswordを利用する
                byte[] ipmiPassword = null;
                // The SIK key is Kg when GetChannelAuthentication found the channel's Kg status
                // DISABLE and set NeedsKg; otherwise it is the password bytes.
                if (ipmiCommandBase.NeedsKg)
                {
                    ipmiPassword = ipmiCommandBase.Kg;
                }
                else
                {
                    ipmiPassword = ipmiCommandBase.Password;
                }

                // One Encryptions instance performs every HMAC step of this handshake.
                Encryptions encryptions = new Encryptions();

                // ここで、rakp2でのAuth_codeの値とパラメータから新規に作ったAuth_codeの値を比較する。
                if (!encryptions.HmacSha1Decode(ipmiCommandBase.Password, rakp2.authCode, data4))
                {
                    // Raised when HmacSha1Decode returns false for rakp2.authCode over data4,
                    // keyed with the Password bytes. That check runs before any key is derived or
                    // RAKP3 is sent.
                    string astr = "RAKPmessage, RAKP2: HamcSha1decodeError";
                    Logging.Write(Logging.Loglevel.Error, astr);
                    throw new IpmiOpenSessionException(new IpmiAnalyzeMessageException(new IpmiDetailException(astr, IpmiDetailException.HMAC_Decode_System_Error)));
                }

                //SIKの生成
                try
                {
                    // The session integrity key is stored on ipmiCommandBase immediately, because
                    // K1, K2 and the RAKP4 check below all read it from there. It must therefore
                    // exist before those steps.
                    ipmiCommandBase.SessionIntegirityKey = encryptions.CreateSIK(ipmiPassword, consoleRandom, rakp2.mngRandom, role, user_len, user);
                }
                catch (IpmiDetailException se)
                {
                    string astr = "RAKPmessage, RAKP2: SIK Create Error";
                    Logging.Write(Logging.Loglevel.Error, astr);
                    throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(se));
                }
                //k1の生成
                try
                {
                    // K1 keeps the full HMAC output of the twenty 0x01 bytes under the SIK.
                    k1Enc = encryptions.HmacSha1Enecode(ipmiCommandBase.SessionIntegirityKey, k1);
                }
                catch (IpmiDetailException se)
                {
                    string astr = "RAKPmessage, RAKP2: K1 Create Error";
                    Logging.Write(Logging.Loglevel.Error, astr);
                    throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(se));
                }
                //k2の生成
                try
                {
                    // K2 keeps only the first 16 bytes of the HMAC of the twenty 0x02 bytes, which
                    // is the AES-128 key length required by the confidentiality check in
                    // OpenSession. A result shorter than 16 bytes makes Array.Copy throw, which
                    // the final handler reports as fatal.
                    byte[] res = encryptions.HmacSha1Enecode(ipmiCommandBase.SessionIntegirityKey, k2);
                    k2Enc = new byte[16];
                    Array.Copy(res, 0, k2Enc, 0, k2Enc.Length);
                }
                catch (IpmiDetailException se)
                {
                    string astr = "RAKPmessage, RAKP2: K2 Create Error";
                    Logging.Write(Logging.Loglevel.Error, astr);
                    throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(se));
                }


                try
                {
                    // RAKPMessage3 sends RAKP3 and returns the parsed RAKP4. Its
                    // IpmiOpenSessionException failures pass through the outer handler unchanged,
                    // while inner exceptions get a RAKP3 label here.
                    rakp4 = RAKPMessage3(rakp2, ossinfo, role);
                }
                catch (IpmiInnerException se)
                {
                    string astr = "RAKPmessage, RAKP3: RAKP3 Error";
                    Logging.Write(Logging.Loglevel.Error, astr);
                    throw new IpmiOpenSessionException(astr, se);
                }

                // 送られてきた結果のチェック
                ArrayList data5 = new ArrayList();
                // RAKP4 check input: console random, management session ID and controller GUID, 16
                // + 4 + GUID bytes. It is verified with the truncated HMAC under the SIK.
                data5.AddRange(consoleRandom);
                data5.AddRange(ossinfo.mngSessionID);
                data5.AddRange(rakp2.mngGUID);
                byte[] data6 = new byte[data5.Count];
                for (int i = 0; i < data5.Count; i++)
                {
                    data6[i] = (byte)data5[i];
                }
                // The RAKP4 integrity value must match before any session identity is committed.
                // On a mismatch, the state updates below never happen.
                if (!encryptions.HmacSha1_96Decode(ipmiCommandBase.SessionIntegirityKey, rakp4.integrityCheck, data6))
                {
                    string astr = "RAKPmessage, RAKP4: HamcSha1_96decode Error";
                    Logging.Write(Logging.Loglevel.Error, astr);
                    throw new IpmiOpenSessionException(astr, new IpmiAnalyzeMessageException(new IpmiDetailException(astr, IpmiDetailException.HMAC_Decode_System_Error)));
                }

                // IpmiCommamBaseの情報の更新
                ipmiCommandBase.rmtSessionID = rakp2.rmtConsoleSID;
                // Session identity, role, GUID and both derived keys are written only after every
                // check has passed. User, password, Kg, the SIK and PayloadAuthenticated were
                // already set earlier and stay set if a later step fails.
                ipmiCommandBase.SessionID = ossinfo.mngSessionID;
                ipmiCommandBase.Role = role;
                ipmiCommandBase.ManagementGUID = rakp2.mngGUID;
                ipmiCommandBase.K1 = k1Enc;
                ipmiCommandBase.K2 = k2Enc;

                // Returns the raw RAKP2 body, including its status byte and the controller's
                // values, not the RAKP4 reply.
                return payloadBytes;
            }
            catch (IpmiInnerException ie)
            {
                // Inner exceptions that reach here unwrapped get one IpmiOpenSessionException
                // layer, with their message appended.
                string astr = "RAKPMessage: IpmiInnerException : ipmiSendPacket failed. " + ie.Message;
                Logging.Write(Logging.Loglevel.Error, astr);
                throw new IpmiOpenSessionException(astr, ie);
            }
            catch (IpmiOpenSessionException ie)
            {
                // Step failures above already carry their context and are passed on as they are.
                throw ie;
            }
            catch (Exception e)
            {
                // Anything else, such as a failed Array.Copy, is logged with its full text and
                // reported as a system error.
                string astr = "RAKPmessage: Fatal Error  " + e.ToString();
                Logging.Write(Logging.Loglevel.Error, astr);
                throw new IpmiOpenSessionException(astr, new IpmiSystemException(new IpmiDetailException(astr, IpmiDetailException.System_Error, e)));
            }
        }

        /// <summary>
        /// Create Message RAKP Message
        /// </summary>
        /// <param name="rakp2">RAKPMessage2</param>
        /// <param name="ossinfo">OpenSessionInfo</param>
        /// <param name="role">role of user</param>
        /// <returns>RAKPMessage4</returns>
        private RAKPMessage4 RAKPMessage3(RAKPMessage2 rakp2, OpenSessionInfo ossinfo, byte[] role)
        {
            // RAKP3 body pieces: a zero tag, a zero status, two reserved bytes and the management
            // session ID, followed by the auth code computed below.
            byte[] messageTag = new byte[1];
            byte[] status = new byte[1];
            byte[] reserved = new byte[2];
            byte[] mngSessionID = ossinfo.mngSessionID;
            byte[] authCode = null;
            IpmiLanPacket messageVer = null;
            // Four zero bytes for the header session ID, as in the other RMCP+ handshake messages.
            byte[] consoleSessionID = new byte[4];
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            RAKPMessage4 retRakp4 = null;
            byte[] payloadBytes = null;
            int payloadLength;

            status[0] = 0x00;

            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Entering RAKPMessage3");

                // Auth code input: controller random, the remote session ID from OpenSessionInfo,
                // role, then the name length and name taken straight from ipmiCommandBase. These
                // were stored by RAKPMessage before this call.
                ArrayList data1 = new ArrayList();
                data1.AddRange(rakp2.mngRandom);
                data1.AddRange(ossinfo.rmtSessionID);
                data1.AddRange(role);
                data1.AddRange(ipmiCommandBase.User_len);
                if (ipmiCommandBase.User != null)
                {
                    data1.AddRange(ipmiCommandBase.User);
                }

                byte[] inauthCode = new byte[data1.Count];
                for (int i = 0; i < data1.Count; i++)
                {
                    inauthCode[i] = (byte)data1[i];
                }
                Logging.Write(Logging.Loglevel.Debug, "InauthCode = " + Utility.BytesToString(inauthCode));

                // Aith_codeの暗号
                Encryptions tempEncrypt = new Encryptions();

                try
                {
                    // The auth code is keyed with the password bytes on ipmiCommandBase, not with
                    // Kg. Failure to compute it becomes a system error inside
                    // IpmiOpenSessionException.
                    authCode = tempEncrypt.HmacSha1Enecode(ipmiCommandBase.Password, inauthCode);
                    Logging.Write(Logging.Loglevel.Debug, "authCode = " + Utility.BytesToString(authCode));
                }
                catch (IpmiDetailException se)
                {
                    throw new IpmiOpenSessionException(new IpmiSystemException("RAKP4: Encode Error", se));
                }
                // The RAKP3 body is 8 header bytes plus the auth code, for example 28 bytes with a
                // 20-byte code.
                ArrayList data2 = new ArrayList();
                data2.AddRange(messageTag);
                data2.AddRange(status);
                data2.AddRange(reserved);
                data2.AddRange(mngSessionID);
                data2.AddRange(authCode);

                byte[] data = new byte[data2.Count];
                for (int i = 0; i < data2.Count; i++)
                {
                    data[i] = (byte)data2[i];
                }
                try
                {
                    messageVer = ipmiCommandBase.SelectIpmiVer(null);
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage3: SelectIpmiver failed.");
                    throw new IpmiOpenSessionException("RAKPMessage3: SelectIpmiver failed.", new IpmiCreateMessageException(de));
                }

                byte[] messageSequenceNo = new byte[4];

                // Same header values as OpenSession and RAKP1, with RAKP_MESSAGE_3 as the payload
                // type.
                messageVer.AuthType[0] = 0x06;
                messageVer.Ipmi20SessionID = consoleSessionID;
                messageVer.SessionSeqNo = messageSequenceNo;
                messageVer.PayloadType[0] = EXT_PAYLOAD_TYPE.RAKP_MESSAGE_3;
                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "messageVer.CreateSendBytes() : data = " + Utility.BytesToString(data));
                    ipmiLanPacket = messageVer.CreateSendBytes(data);
                    Logging.Write(Logging.Loglevel.Debug, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage3: CreateSendByte failed.");
                    Logging.Write(Logging.Loglevel.Error, "messageVer.CreateSendBytes() data = " + Utility.BytesToString(data));
                    throw new IpmiOpenSessionException("RAKPMessage3: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }

                try
                {
                    // The last out-of-session exchange of the handshake. Its reply carries RAKP4.
                    receiveBytes = ipmiCommandBase.OutOfSessionIpmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "RAKPMessage3: OutOfSessionIpmiSendPacket failed.");
                    Logging.Write(Logging.Loglevel.Error, "SendPacket : " + Utility.BytesToString(ipmiLanPacket));
                    throw new IpmiOpenSessionException("RAKPMessage3: ipmiSendPacket failed.", new IpmiSocketException(de));
                }
                /* Message format
                * [0]  message tag
                * [1]  completion code
                * [2]  Remote Console session ID
                * [6]  Open Receive Aith code
                */
                // Get rakp4 message
                payloadLength = receiveBytes[14] + (receiveBytes[15] << 8);
                // Length and body offset as in the earlier RMCP+ replies. This step has no
                // dedicated parse handler, so a short reply surfaces through the fatal-error
                // handler below.
                Logging.Write(Logging.Loglevel.Debug, "payloadlength = " + payloadLength.ToString());
                payloadBytes = new byte[payloadLength];
                Array.Copy(receiveBytes, 16, payloadBytes, 0, payloadLength);

                // Unlike the RAKP2 step, the body is parsed first and its status is checked
                // afterwards.
                RAKPMessage4 rakp4 = new RAKPMessage4(payloadBytes);

                try
                {
                    // A nonzero RAKP4 status goes through the shared status mapper, and its error
                    // code is kept in the rethrown exception.
                    CheckRmcpPlusStatusCode(rakp4.status);
                }
                catch (IpmiDetailException e)
                {
                    string str = "RAKPMessage RAKP4: " + e.Message;
                    Logging.Write(Logging.Loglevel.Error, str);
                    Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                    throw new IpmiOpenSessionException(new IpmiAnalyzeMessageException(new IpmiDetailException(str, e.ErrorCode)));

                }
                // The flag is set as soon as RAKP4 reports success, before RAKPMessage verifies
                // the RAKP4 integrity value. A later check failure leaves it true.
                ipmiCommandBase.PayloadAuthenticated = true;

                retRakp4 = rakp4;

            }
            catch (IpmiInnerException ie)
            {
                // Logged here and rethrown unchanged. RAKPMessage's handler around this call
                // labels it as a RAKP3 error.
                string astr = "RAKPMessage3: IpmiInnerException : ipmiSendPacket failed. " + ie.Message;
                Logging.Write(Logging.Loglevel.Error, astr);
                throw ie;
            }
            catch (IpmiOpenSessionException ie)
            {
                // Already wrapped with step detail, so it passes through.
                throw ie;
            }
            catch (Exception e)
            {
                // Unexpected failures, including a short RAKP4 reply, are reported as system
                // errors with the full exception text.
                string astr = "RAKPmessage3: Fatal Error " + e.ToString();
                Logging.Write(Logging.Loglevel.Error, astr);
                throw new IpmiOpenSessionException(astr, new IpmiSystemException(new IpmiDetailException(astr, IpmiDetailException.System_Error, e)));
            }

            // Reached only when RAKP4's status was zero. The caller still has to verify the
            // integrity check.
            return retRakp4;
        }

        /// <summary>
        /// Get the authentication capabilities of the remote IPMI server.
        /// </summary>
        /// <returns>ChannelAuthInfo</returns>
        public ChannelAuthInfo GetChannelAuthentication()
        {
            //==============================================
            // GetChannelAuthentication Request Message.
            // RequestIPMIVersion n/a
            // Channel Number 0x0e(Present Channel)
            // Requested Privilege levrl
            //================================================
            byte[] data = { 0x8e, 04 };

            // The request built above has two bytes. The first is 0x80 | 0x0e = 0x8e, combining a
            // version bit with the present-channel number. The second is the requested privilege
            // level, 0x04.
            byte[] payload = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter Get Channel Authentication() method.");
                try
                {
                    // Capability queries are framed with CreateIpmiLanPacket but sent out of
                    // session, since they come before any session setup.
                    ipmiLanPacket = ipmiCommandBase.CreateIpmiLanPacket((byte)IPMI_CMD.GET_CHANNEL_AUTH_CAP, data);
                    Logging.Write(Logging.Loglevel.Debug, "ipmiCommandBase.CreateIpmiLanPacket: ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: CreateSendByte failed.");
                    throw new IpmiChannelAuthException("GetChannelAuth: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }
                try
                {
                    receiveBytes = ipmiCommandBase.OutOfSessionIpmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: OutOfSessionIpmiSendPacket failed.");
                    throw new IpmiChannelAuthException("GetChannelAuth: ipmiSendPacket failed.", new IpmiSocketException(de));
                }
                try
                {
                    // VerifyMessage returns the reply with its header still in front, which is why
                    // the completion code is read at offset 6 and the data from offset 7.
                    payload = ipmiCommandBase.VerifyMessage(receiveBytes, (byte)IPMI_CMD.GET_CHANNEL_AUTH_CAP);
                    Logging.Write(Logging.Loglevel.Debug, "payload = " + Utility.BytesToString(payload));
                }
                catch (IpmiAnalyzeMessageException e)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: VerifyMessage() Error");
                    throw new IpmiChannelAuthException("GetChannelAuth: ipmiSendPacket failed.", e);
                }

                /***********check the response**********/
                /*[0-5]RMCP Header
                 *[6] Completion Code
                 *[7] Channel number
                 *[8] ipmi operatoin support(2) | authentiactTypesupport
                 *[9] account
                 *[10] k-gstatus account
                 *
                */
                if (payload[6] != 0x00)
                {
                    // Any nonzero completion code ends the query with CHANNEL_AUTH_ERR. The raw
                    // code appears only in the message text.
                    string str = string.Format("GetChannelAuth: Completion code error Code = {0:x}", (int)payload[6]);
                    Logging.Write(Logging.Loglevel.Error, str);
                    throw new IpmiChannelAuthException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.CHANNEL_AUTH_ERR)));
                }

                // The response data runs from offset 7 up to, but not including, the final byte.
                // For a 16-byte payload this copies offsets 7 to 14, which is 8 bytes. A payload
                // under 8 bytes gives a negative size, and the resulting exception is reported by
                // the system-error handler.
                byte[] temp = new byte[payload.Length - 7 - 1];
                Array.Copy(payload, 7, temp, 0, temp.Length);
                // channel authentication Information.
                ChannelAuthInfo chaInfo = new ChannelAuthInfo(temp);

                //  Set IPMI2.0 E-flag
                if (chaInfo.supportIPMI20Conn == 0x00)
                {
                    // Switches the shared protocol to IPMI 2.0 when the parsed flag is zero.
                    // Nothing here sets it back, so any other value keeps the protocol already
                    // selected.
                    ipmiCommandBase.protocol = IpmiCommandBase.ProtocolType.IPMI20;
                }

                // Stored for OpenSession, which places this number in the last byte of its
                // request.
                ipmiCommandBase.channelNumber = chaInfo.channelNumber;

                if (chaInfo.KGdefault == ChannelAuthInfo.status.DISABLE)
                {
                    // NeedsKg decides later whether RAKPMessage builds the SIK from Kg or from the
                    // password.
                    ipmiCommandBase.NeedsKg = true;
                }
                else
                {
                    ipmiCommandBase.NeedsKg = false;
                }

                Logging.Write(Logging.Loglevel.Debug, string.Format("Channel Number = {0:X}", chaInfo.channelNumber));

                return chaInfo;
            }
            catch (IpmiChannelAuthException ie)
            {
                // Failures already typed for this query are logged with both packets. Either
                // packet may still be null if the failure came before it was built.
                Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                throw ie;
            }
            catch (IpmiDetailException de)
            {
                // A stray IpmiDetailException is reported as a system error for this query.
                Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: catch Detail Exception");
                throw new IpmiChannelAuthException("GetChannelAuth: catch Detail Exception", new IpmiSystemException(de));
            }
            catch (IpmiInnerException ie)
            {
                // Inner exceptions from earlier steps get one IpmiChannelAuthException around
                // them.
                Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: catch inner Exception");
                throw new IpmiChannelAuthException("GetChannelAuth: catch inner Exception", ie);
            }
            catch (Exception e)
            {
                // Only the log keeps the original exception's text. The thrown wrapper carries
                // just the System_Error code.
                Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: catch system Exception " + e.ToString());
                throw new IpmiChannelAuthException("GetChannelAuth: catch system Exception", new IpmiSystemException(new IpmiDetailException(IpmiDetailException.System_Error)));
            }
        }

        /// <summary>
        /// Get the authentication capabilities of the remote IPMI server.
        /// </summary>
        /// <param name="version">RequestIPMIVersion</param>
        /// <returns>ChannelAuthInfo</returns>
        public ChannelAuthInfo GetChannelAuthentication(RequestIPMIVersion version)
        {
            //==============================================
            // GetChannelAuthentication Request Message.
            // RequestIPMIVersion
            // Channel Number 0x0e(Present Channel)
            // Requested Privilege levrl
            //================================================
            byte v1v2Supported = (byte)version;
            // The caller's version byte is ORed with the present-channel number 0x0e. A version
            // value of 0x80 would reproduce the 0x8e sent by the parameterless form.
            byte[] data = { (byte)(v1v2Supported | 0x0e), 04 };

            byte[] payload = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter Get Channel Authentication() method.");
                try
                {
                    // From here on, the logic matches the parameterless overload. The extra debug
                    // line below logs the data slice before it is parsed.
                    ipmiLanPacket = ipmiCommandBase.CreateIpmiLanPacket((byte)IPMI_CMD.GET_CHANNEL_AUTH_CAP, data);
                    Logging.Write(Logging.Loglevel.Debug, "ipmiCommandBase.CreateIpmiLanPacket: ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: CreateSendByte failed.");
                    throw new IpmiChannelAuthException("GetChannelAuth: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }

                try
                {
                    receiveBytes = ipmiCommandBase.OutOfSessionIpmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: OutOfSessionIpmiSendPacket failed.");
                    throw new IpmiChannelAuthException("GetChannelAuth: ipmiSendPacket failed.", new IpmiSocketException(de));
                }

                try
                {
                    // VerifyMessage failures are relabelled as channel-auth failures, keeping the
                    // analyze exception as the inner cause.
                    payload = ipmiCommandBase.VerifyMessage(receiveBytes, (byte)IPMI_CMD.GET_CHANNEL_AUTH_CAP);
                    Logging.Write(Logging.Loglevel.Debug, "payload = " + Utility.BytesToString(payload));
                }
                catch (IpmiAnalyzeMessageException e)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: VerifyMessage() Error");
                    throw new IpmiChannelAuthException("GetChannelAuth: ipmiSendPacket failed.", e);
                }

                /***********check the response**********/
                if (payload[6] != 0x00)
                {
                    string str = string.Format("GetChannelAuth: Completion code error Code = {0:x}", (int)payload[6]);
                    Logging.Write(Logging.Loglevel.Error, str);
                    throw new IpmiChannelAuthException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.CHANNEL_AUTH_ERR)));
                }

                // Same slice as the other overload: offsets 7 to Length - 2, with the final byte
                // dropped.
                byte[] temp = new byte[payload.Length - 7 - 1];
                Array.Copy(payload, 7, temp, 0, temp.Length);

                Logging.Write(Logging.Loglevel.Debug, "ChannelAuthInfo parameter : temp = " + Utility.BytesToString(temp));
                // channel authentication Information.
                ChannelAuthInfo chaInfo = new ChannelAuthInfo(temp);

                //  Set IPMI2.0 E-flag
                if (chaInfo.supportIPMI20Conn == 0x00)
                {
                    // The same shared-state updates as the other overload follow: protocol flag,
                    // channel number and NeedsKg. A retry from GetSessionChallenge therefore
                    // overwrites what the first query stored.
                    ipmiCommandBase.protocol = IpmiCommandBase.ProtocolType.IPMI20;
                }

                ipmiCommandBase.channelNumber = chaInfo.channelNumber;

                if (chaInfo.KGdefault == ChannelAuthInfo.status.DISABLE)
                {
                    // A DISABLE Kg status selects Kg as the SIK key in RAKPMessage. Any other
                    // status selects the password.
                    ipmiCommandBase.NeedsKg = true;
                }
                else
                {
                    ipmiCommandBase.NeedsKg = false;
                }

                return chaInfo;
            }
            catch (IpmiChannelAuthException ie)
            {
                // Packets are logged before the already-typed exception is passed on.
                Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                throw ie;
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: catch Detail Exception");
                throw new IpmiChannelAuthException("GetChannelAuth: catch Detail Exception", new IpmiSystemException(de));
            }
            catch (IpmiInnerException ie)
            {
                Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: catch inner Exception");
                throw new IpmiChannelAuthException("GetChannelAuth: catch inner Exception", ie);
            }
            catch (Exception e)
            {
                // As in the other overload, the thrown wrapper keeps only the System_Error code,
                // not the original exception.
                Logging.Write(Logging.Loglevel.Error, "GetChannelAuth: catch system Exception " + e.ToString());
                throw new IpmiChannelAuthException("GetChannelAuth: catch system Exception", new IpmiSystemException(new IpmiDetailException(IpmiDetailException.System_Error)));
            }
        }

        /// <summary>
        /// Performs the initial communcation with the remote IPMI server, including authentication.
        /// </summary>
        /// <param name="user_name">the username (User id) of the remote IPMI server</param>
        /// <param name="passwd">the password credential</param>
        /// <param name="authinfo">Authentication information of the remote IPMI server</param>
        /// <returns>SessionChallangeInfo</returns>
        public SessionChallangeInfo GetSessionChallenge(string user_name, string passwd, ChannelAuthInfo authinfo)
        {
            //==============================================
            // GetSessionChallenge Request Message.
            // Authentication Type
            // User Name (16 bytes)
            //================================================

            // get session challenge
            byte[] data = new byte[17];
            // The request data is 17 bytes: the auth type at offset 0, then the user name
            // zero-padded to 16 bytes at offsets 1 to 16.
            byte[] payload = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter Get Session Challenge() method.");

                try
                {
                    // GetConnAuthType picks the auth type from the capability data. If it raises
                    // IpmiAnalyzeMessageException, the capabilities are queried again with the
                    // IPMI 1.5 version value and the choice is retried once.
                    ipmiCommandBase.AuthType[0] = authinfo.GetConnAuthType();
                }
                catch (IpmiAnalyzeMessageException)
                {
                    string astr = "Auth Type(MD5 or StraightPassword or NONE) is not support. Retry GetChanneklAuth(1.5)";
                    Logging.Write(Logging.Loglevel.Warning, astr);

                    try
                    {
                        // The retry replaces the local authinfo and also rewrites the protocol
                        // flag, channel number and NeedsKg on the shared object.
                        authinfo = GetChannelAuthentication(RequestIPMIVersion.IPMI_15);
                        ipmiCommandBase.AuthType[0] = authinfo.GetConnAuthType();
                    }
                    catch (IpmiAnalyzeMessageException ex)
                    {
                        astr = "Not support Auth Algorithm MD5 or StraightPassword or NONE. RmcpClient Terminated.";
                        Logging.Write(Logging.Loglevel.Error, astr);
                        // A second refusal from GetConnAuthType ends the connection attempt as a
                        // session challenge failure.
                        throw new IpmiSessionChallengeException(astr, ex);
                    }
                    catch (IpmiChannelAuthException)
                    {
                        astr = "GetSessionChallenge() : Failed GetChannelAuthentication(IPMI_1.5). RmcpClient Terminated.";
                        Logging.Write(Logging.Loglevel.Error, astr);
                        // A failed retry query propagates as IpmiChannelAuthException. The outer
                        // handler list has a clause that passes that type on untouched.
                        throw;
                    }
                }

                // Enum.GetName returns null for a byte with no matching AuthType member, in which
                // case the log line just ends after the equals sign.
                string str = "Connect Auth Type = " + System.Enum.GetName(typeof(EnumAuthType), ipmiCommandBase.AuthType[0]);
                Logging.Write(Logging.Loglevel.Debug, str);

                // User is reset to a fixed 16-byte, zero-filled array. Example: "admin" fills
                // bytes 0 to 4 and leaves 11 zeros. A name longer than 16 ASCII bytes makes
                // Array.Copy throw, which ends up as a system exception.
                ipmiCommandBase.User = new byte[16];

                string temppsd = "";

                if (user_name != null)
                {
                    Array.Copy(System.Text.Encoding.ASCII.GetBytes(user_name), 0, ipmiCommandBase.User, 0, System.Text.Encoding.ASCII.GetBytes(user_name).Length);
                }

                if (passwd != null)
                {
                    // The password bytes are stored for the later authenticated steps. A null
                    // passwd keeps the previous bytes.
                    ipmiCommandBase.Password = System.Text.Encoding.ASCII.GetBytes(passwd);

                    for (int i = 0; i < passwd.Length; i++)
                    {
                        temppsd += "*";
                    }
                }

                Logging.Write(Logging.Loglevel.Debug, "username = " + user_name);

                // 送信するパラメータ
                Array.Copy(ipmiCommandBase.User, 0, data, 1, ipmiCommandBase.User.Length);
                // The auth type chosen above goes in byte 0, ahead of the 16 name bytes copied in
                // at offset 1.
                data[0] = ipmiCommandBase.AuthType[0];

                IpmiLanMessage request = new IpmiLanMessage();
                request.cmd[0] = (byte)IPMI_CMD.GET_SESSION_CHALLENGE;
                request.data = data;

                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "CreateIpmiLanPacket data = " + Utility.BytesToString(data));
                    // Only the command code and the 17 data bytes go into the packet. The session
                    // fields come from ipmiCommandBase.
                    ipmiLanPacket = ipmiCommandBase.CreateIpmiLanPacket((byte)IPMI_CMD.GET_SESSION_CHALLENGE, data);
                    Logging.Write(Logging.Loglevel.Debug, "CreateIpmiLanPacket ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));

                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetSessionChallenge: CreateSendByte failed.");
                    throw new IpmiSessionChallengeException("GetSessionChallenge: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }
                try
                {
                    // Sent with the in-session sender, the same one ActivateSession and
                    // SetSessionPrivilegeLevel use.
                    receiveBytes = ipmiCommandBase.ipmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetSessionChallenge: ipmiSendPacket failed.");
                    throw new IpmiSessionChallengeException("GetSessionChallenge: ipmiSendPacket failed.", new IpmiSocketException(de));
                }

                try
                {
                    // VerifyMessage checks the reply against this command and returns the payload
                    // read at the fixed offsets below.
                    payload = ipmiCommandBase.VerifyMessage(receiveBytes, (byte)IPMI_CMD.GET_SESSION_CHALLENGE);
                    Logging.Write(Logging.Loglevel.Debug, "payloaddata = " + Utility.BytesToString(payload));
                }
                catch (IpmiAnalyzeMessageException e)
                {
                    Logging.Write(Logging.Loglevel.Error, "GetSessionChallenge: VerifyMessage() Error");
                    throw new IpmiSessionChallengeException("GetSessionChallenge: ipmiSendPacket failed.", e);
                }

                /***********check the response**********/
                if (payload[6] != 0x00)
                {
                    // Completion code 0x81 maps to AUTHENTICATION_NO_USER_ERR and 0x82 to
                    // NO_USER_NAME_ERR. Every other nonzero code maps to CHANNEL_AUTH_ERR.
                    if (payload[6] == 0x81)
                    {
                        str = string.Format("GetSessionChallenge: Invalid User name. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiSessionChallengeException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.AUTHENTICATION_NO_USER_ERR)));
                    }
                    else if (payload[6] == 0x82)
                    {
                        str = string.Format("GetSessionChallenge: Null User name not support. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiSessionChallengeException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.NO_USER_NAME_ERR)));
                    }
                    else
                    {
                        str = string.Format("GetSessionChallenge: Completion code error Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiSessionChallengeException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.CHANNEL_AUTH_ERR)));
                    }
                }

                // The reply carries a four-byte temporary session ID at offsets 7 to 10, copied
                // into ipmiCommandBase.SessionID in place, and a 16-byte challenge at offsets 11
                // to 26. The payload must reach offset 26 and SessionID must already hold at least
                // four bytes, or Array.Copy throws.
                byte[] temp2 = new byte[16];
                Array.Copy(payload, 7, ipmiCommandBase.SessionID, 0, 4);
                Array.Copy(payload, 11, temp2, 0, 16);

                // The 16 challenge bytes are what ActivateSession expects as its challengeCode.
                return new SessionChallangeInfo(ipmiCommandBase.SessionID, temp2);
            }
            catch (IpmiSessionChallengeException ie)
            {
                // Already-typed failures are logged with both packets and passed on.
                Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                throw ie;
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Error, "GetSessionChallenge: catch Detail Exception");
                throw new IpmiSessionChallengeException("GetSessionChallenge: catch Detail Exception", new IpmiSystemException(de));
            }
            catch (IpmiInnerException ie)
            {
                Logging.Write(Logging.Loglevel.Error, "GetSessionChallenge: catch inner Exception");
                throw new IpmiSessionChallengeException("GetSessionChallenge: catch inner Exception", ie);
            }
            catch (IpmiChannelAuthException)
            {
                // Channel-auth failures from the IPMI 1.5 retry keep their own type instead of
                // being wrapped as a session challenge error.
                throw;
            }
            catch (Exception e)
            {
                // As elsewhere, the thrown wrapper holds only the System_Error code, and the log
                // holds the original text.
                Logging.Write(Logging.Loglevel.Error, "GetSessionChallenge: catch system Exception  " + e.ToString());
                throw new IpmiSessionChallengeException("GetSessionChallenge: catch system Exception", new IpmiSystemException(new IpmiDetailException(IpmiDetailException.System_Error)));
            }
        }

        /// <summary>
        /// Activate the session
        /// </summary>
        /// <param name="challengeCode">challenge code was given by GetSessionChallenge method.</param>
        /// <param name="seqNo">the initial inbound seqno that the RC will use</param>
        /// <returns>ActiveSessionInfo</returns>
        public ActiveSessionInfo ActivateSession(byte[] challengeCode, int seqNo)
        {
            //==============================================
            // Activeate session Message.
            // Authentication Type
            // Maximum privilege level
            // Challenge string
            // Initial outbound sequence number
            //================================================
            byte[] data = new byte[22];
            // Request layout: auth type at offset 0, privilege at 1, the challenge at offsets 2 to
            // 17, and four sequence bytes at 18 to 21, for 22 bytes in all. The auth type is the
            // one GetSessionChallenge stored.
            data[0] = ipmiCommandBase.AuthType[0];
            data[1] = EXT_PRIVILEGE_LEVEL_CODE.OPERATOR;

            byte[] payload = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter Activate Session() method.");

                // The challenge is copied at offset 2. One longer than 20 bytes would run past the
                // end of the 22-byte array and make Array.Copy throw.
                Array.Copy(challengeCode, 0, data, 2, challengeCode.Length);
                Logging.Write(Logging.Loglevel.Debug, "data = " + Utility.BytesToString(data));

                byte[] seqNoString = BitConverter.GetBytes(seqNo);
                byte[] inseqNo = new byte[] { 0x00, 0x00, 0x00, 0xc8 };
                // The last four bytes, at offsets 18 to 21, are filled from the fixed inseqNo
                // array.
                Array.Copy(inseqNo, 0, data, 18, inseqNo.Length);

                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "CreateIpmiLanPacket data = " + Utility.BytesToString(data));
                    // Framed with the session ID and auth type that GetSessionChallenge left on
                    // ipmiCommandBase.
                    ipmiLanPacket = ipmiCommandBase.CreateIpmiLanPacket((byte)IPMI_CMD.ACTIVATE_SESSION, data);
                    Logging.Write(Logging.Loglevel.Debug, "ipmiLanPacket data = " + Utility.BytesToString(ipmiLanPacket));

                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "ActiveSessionInfo: CreateSendByte failed.");
                    throw new IpmiActivateSessionException("ActiveSessionInfo: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }

                try
                {
                    // Uses the in-session sender, as GetSessionChallenge does.
                    receiveBytes = ipmiCommandBase.ipmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "ActiveSessionInfo: ipmiSendPacket failed.");
                    throw new IpmiActivateSessionException("ActiveSessionInfo: ipmiSendPacket failed.", new IpmiSocketException(de));
                }

                try
                {
                    // Verification failures become activate-session errors, keeping the analyze
                    // exception as the cause.
                    payload = ipmiCommandBase.VerifyMessage(receiveBytes, (byte)IPMI_CMD.ACTIVATE_SESSION);
                    Logging.Write(Logging.Loglevel.Debug, "payload = " + Utility.BytesToString(payload));
                }
                catch (IpmiAnalyzeMessageException e)
                {
                    Logging.Write(Logging.Loglevel.Error, "ActiveSessionInfo: VerifyMessage() Error");
                    throw new IpmiActivateSessionException("ActiveSessionInfo: ipmiSendPacket failed.", e);
                }

                /***********check the response**********/
                if (payload[6] != 0x00)
                {
                    // Completion codes 0x81 to 0x85 all raise DUPLICATE_SESSION_ERR, differing
                    // only in their message text. Any other nonzero code raises CHANNEL_AUTH_ERR.
                    if (payload[6] == 0x81)
                    {
                        string str = string.Format("IpmiActivateSession: Invalid User name. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiActivateSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.DUPLICATE_SESSION_ERR)));
                    }
                    else if (payload[6] == 0x82)
                    {
                        string str = string.Format("IpmiActivateSession: Null User name not support. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiActivateSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.DUPLICATE_SESSION_ERR)));
                    }
                    else if (payload[6] == 0x83)
                    {
                        string str = string.Format("IpmiActivateSession: Null User name not support. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiActivateSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.DUPLICATE_SESSION_ERR)));
                    }
                    else if (payload[6] == 0x84)
                    {
                        string str = string.Format("IpmiActivateSession: Null User name not support. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiActivateSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.DUPLICATE_SESSION_ERR)));
                    }
                    else if (payload[6] == 0x85)
                    {
                        string str = string.Format("IpmiActivateSession: Null User name not support. Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiActivateSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.DUPLICATE_SESSION_ERR)));
                    }
                    else
                    {
                        string str = string.Format("IpmiActivateSession: Completion code error Code = {0:x}", (int)payload[6]);
                        Logging.Write(Logging.Loglevel.Error, str);
                        throw new IpmiActivateSessionException(str, new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.CHANNEL_AUTH_ERR)));
                    }
                }

                // Set Activate Session
                ActiveSessionInfo result = new ActiveSessionInfo();
                // Payload offsets 8 to 11 hold the activated session ID, 12 to 15 the initial
                // inbound sequence number, and 16 the maximum privilege level. ActiveSessionInfo's
                // arrays must already exist, because Array.Copy writes into them.
                Array.Copy(payload, 8, result.sessionID, 0, 4);
                Array.Copy(payload, 12, result.interSeqNo, 0, 4);
                result.maxprivilegelevel = payload[16];

                // session Seq
                Array.Copy(receiveBytes, 5, result.sessionSecNo, 0, 4);

                // From here on, the session ID from the activation reply replaces the temporary
                // one from the challenge step for every later packet.
                ipmiCommandBase.SessionID = result.sessionID;
                ipmiCommandBase.InterSeqNo = result.interSeqNo;


                // The sequence number is read with BitConverter in machine byte order. Zero means
                // the controller gave no starting value, so only the low byte of the current
                // SessionSeqNo is bumped. For example, {0,0,0,0} becomes {1,0,0,0}, which reads as
                // 1.
                int checknum = BitConverter.ToInt32(result.interSeqNo, 0);
                if (checknum == 0)
                {
                    // this timing Session Seq is "0"
                    ipmiCommandBase.SessionSeqNo[0]++;
                }
                else
                {
                    // Otherwise the controller's starting value becomes the outbound session
                    // sequence number.
                    ipmiCommandBase.SessionSeqNo = result.interSeqNo;
                }

                Logging.Write(Logging.Loglevel.Debug, "SessionID = " + Utility.BytesToString(result.sessionID));
                Logging.Write(Logging.Loglevel.Debug, "InterSeqNo = " + Utility.BytesToString(ipmiCommandBase.SessionSeqNo));
                // The result also carries the raw sequence bytes taken from offset 5 of the
                // unparsed reply.
                return result;
            }
            catch (IpmiActivateSessionException ie)
            {
                // Already-typed failures are logged with both packets and passed on.
                Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                throw ie;
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Error, "IpmiActivateSession: catch Detail Exception");
                throw new IpmiActivateSessionException("IpmiActivateSession: catch Detail Exception", new IpmiSystemException(de));
            }
            catch (IpmiInnerException ie)
            {
                Logging.Write(Logging.Loglevel.Error, "IpmiActivateSession: catch inner Exception");
                throw new IpmiActivateSessionException("IpmiActivateSession: catch inner Exception", ie);
            }
            catch (Exception e)
            {
                // The original exception appears only in the log. The thrown wrapper carries just
                // the System_Error code.
                Logging.Write(Logging.Loglevel.Error, "IpmiActivateSession: catch system Exception " + e.ToString());
                throw new IpmiActivateSessionException("IpmiActivateSession: catch system Exception", new IpmiSystemException(new IpmiDetailException(IpmiDetailException.System_Error)));
            }
        }

        /// <summary>
        /// Set privilege level
        /// </summary>
        /// <returns>privilege level</returns>
        public byte SetSessionPrivilegeLevel()
        {
            // Passes 0x00 as the requested level. The returned byte is whatever level the
            // controller reports in its reply.
            return SetSessionPrivilegeLevel(0x00);
        }

        /// <summary>
        /// Set privilege level
        /// </summary>
        /// <param name="reqLevel">specify privilege level</param>
        /// <returns>privilege level</returns>
        public byte SetSessionPrivilegeLevel(byte reqLevel)
        {
            // The request data is the single requested-level byte.
            byte[] data = new byte[] { reqLevel };
            byte[] payload = null;
            byte[] ipmiLanPacket = null;
            byte[] receiveBytes = null;

            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter Set Session Privilege Lebel(reqLebel) method.");
                try
                {
                    Logging.Write(Logging.Loglevel.Debug, "ipmiCommandBase.CreateIpmiLanPacket = " + Utility.BytesToString(data));
                    // Framed as an in-session command, using the session ID and sequence number
                    // from ActivateSession.
                    ipmiLanPacket = ipmiCommandBase.CreateIpmiLanPacket((byte)IPMI_CMD.SET_SESSION_PRIVILEGE_LEVEL, data);
                    Logging.Write(Logging.Loglevel.Debug, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "SetSessionPrivilegeLevel: CreateSendByte failed.");
                    throw new IpmiSessionPrivilegeLevelException("SetSessionPrivilegeLevel: CreateSendByte failed.", new IpmiCreateMessageException(de));
                }

                try
                {
                    receiveBytes = ipmiCommandBase.ipmiSendPacket(ipmiLanPacket);
                    Logging.Write(Logging.Loglevel.Debug, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                }
                catch (IpmiDetailException de)
                {
                    Logging.Write(Logging.Loglevel.Error, "SetSessionPrivilegeLevel: ipmiSendPacket failed.");
                    throw new IpmiSessionPrivilegeLevelException("SetSessionPrivilegeLevel: ipmiSendPacket failed.", new IpmiSocketException(de));
                }

                try
                {
                    // A VerifyMessage failure becomes a privilege-level error, keeping the analyze
                    // exception as the cause.
                    payload = ipmiCommandBase.VerifyMessage(receiveBytes, (byte)IPMI_CMD.SET_SESSION_PRIVILEGE_LEVEL);
                    Logging.Write(Logging.Loglevel.Debug, "payload = " + Utility.BytesToString(payload));
                }
                catch (IpmiAnalyzeMessageException e)
                {
                    Logging.Write(Logging.Loglevel.Error, "SetSessionPrivilegeLevel: VerifyMessage() Error");
                    throw new IpmiSessionPrivilegeLevelException("SetSessionPrivilegeLevel: ipmiSendPacket failed.", e);
                }

                Logging.Write(Logging.Loglevel.Debug, "ipmiCommandBase.SessionSeqNo = " + Utility.BytesToString(ipmiCommandBase.SessionSeqNo));
                Logging.Write(Logging.Loglevel.Debug, string.Format("SetSessionPrivilegeLevel Completion Code = {0:X}", payload[6]));
                // A nonzero completion code raises CHANNEL_AUTH_ERR, with the code written in hex
                // in the message.
                if (payload[6] != 0x00)
                {
                    Logging.Write(Logging.Loglevel.Error, string.Format("SetSessionPrivilegeLevel: Completion Code = {0:X}", payload[6]));
                    throw new IpmiSessionPrivilegeLevelException(
                        string.Format("SetSessionPrivilegeLevel: Completion Code = {0:X}", payload[6]),
                        new IpmiAnalyzeMessageException(new IpmiDetailException((int)IPMI_LAN_MESSAGE_CODE.CHANNEL_AUTH_ERR))
                        );
                    }
                    
                // The level the controller now reports is at offset 7, right after the completion
                // code.
                byte currentPrivilegeLevel = payload[7];

                Logging.Write(Logging.Loglevel.Debug, string.Format("currentPrivilegeLevel = {0:X2}", currentPrivilegeLevel));

                return currentPrivilegeLevel;

            }
            catch (IpmiSessionPrivilegeLevelException ie)
            {
                // Packets are logged before the already-typed exception is passed on.
                Logging.Write(Logging.Loglevel.Error, "ipmiLanPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveBytes = " + Utility.BytesToString(receiveBytes));
                throw ie;
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Error, "SetSessionPrivilegeLevel: catch Detail Exception");
                throw new IpmiSessionPrivilegeLevelException("SetSessionPrivilegeLevel: catch Detail Exception", new IpmiSystemException(de));
            }
            catch (IpmiInnerException ie)
            {
                Logging.Write(Logging.Loglevel.Error, "SetSessionPrivilegeLevel: catch inner Exception");
                throw new IpmiSessionPrivilegeLevelException("SetSessionPrivilegeLevel: catch inner Exception", ie);
            }
            catch (Exception e)
            {
                // Only the log keeps the original exception's text. The thrown wrapper carries
                // System_Error.
                Logging.Write(Logging.Loglevel.Error, "SetSessionPrivilegeLevel: catch system Exception " + e.ToString());
                throw new IpmiSessionPrivilegeLevelException("SetSessionPrivilegeLevel: catch system Exception", new IpmiSystemException(new IpmiDetailException(IpmiDetailException.System_Error)));
            }
            finally
            {
                try
                {
                    // Runs on every exit, success or failure, so each attempt advances the
                    // outbound sequence number. The value is read in machine byte order;
                    // int.MaxValue wraps to 1, so 0 is never produced by the wrap. For example,
                    // {5,0,0,0} becomes {6,0,0,0}, and {0xFF,0xFF,0xFF,0x7F} becomes {1,0,0,0}.
                    int newSessionSeqNo = BitConverter.ToInt32(ipmiCommandBase.SessionSeqNo, 0);
                    if (newSessionSeqNo == int.MaxValue)
                    {
                        newSessionSeqNo = 1;
                    }
                    else
                    {
                        newSessionSeqNo++;
                    }
                    ipmiCommandBase.SessionSeqNo = BitConverter.GetBytes(newSessionSeqNo);
                }
                catch (IpmiDetailException de)
                {
                    // An exception thrown from this finally block replaces any exception already
                    // leaving the method, so the caller then sees an IpmiSystemException instead.
                    Logging.Write(Logging.Loglevel.Debug, "Catch DetailException in SetSessionPrivilegeLevel");
                    Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveBytes));
                    throw new IpmiSystemException(de);
                }
                catch (Exception e)
                {
                    // Any other failure while advancing the number, such as SessionSeqNo holding
                    // fewer than four bytes, is also reported as a system error.
                    Logging.Write(Logging.Loglevel.Debug, "Catch Fatal Error in SetSessionPrivilegeLevel");
                    IpmiDetailException de = new IpmiDetailException("Fatal Error Occured", IpmiDetailException.System_Error, e);
                    Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveBytes));
                    throw new IpmiSystemException(de);
                }
            }
        }

        /// <summary>
        /// Converts a nonzero RMCP+ status byte into an IpmiDetailException whose code is
        /// RMCP_PLUS_MODE_ERR plus the status. Example: status 0x12 gives RMCP_PLUS_MODE_ERR + 18.
        /// Both RAKP replies pass through here, and their callers copy ErrorCode into their own
        /// exceptions.
        /// </summary>
        internal static void CheckRmcpPlusStatusCode(RMCPplusMessageStatus rmcpStatusCode)
        {
            // The literal 0 compares directly against the enum, so any zero status returns with
            // only a debug line.
            if (rmcpStatusCode == 0x00)
            {
                Logging.Write(Logging.Loglevel.Debug, "No error in RmcpPlusMessageStatusCode");
                return;
            }

            // Each listed status gets its own text, which ends up in the exception message.
            string aStr = "";
            switch (rmcpStatusCode)
            {
                case RMCPplusMessageStatus.INSUFFICIENT_RESOURCE:
                    aStr = "Insufficient resources to create a session.";
                    break;
                case RMCPplusMessageStatus.INVALID_SESSION_ID:
                    aStr = "Invalid Session ID.";
                    break;
                case RMCPplusMessageStatus.INVALID_PAYLOAD_TYPE:
                    aStr = "Invalid Payload type.";
                    break;
                case RMCPplusMessageStatus.INVALID_AUTH_ALOGORITHM:
                    aStr = "Invalid authentication algorithm.";
                    break;
                case RMCPplusMessageStatus.INVALID_INTEGRITY_ALGORITHM:
                    aStr = "Invalid Integrity algorithm";
                    break;
                case RMCPplusMessageStatus.NO_MATCHING_AUTH_PAYLOAD:
                    aStr = "No matching authentication payload.";
                    break;
                case RMCPplusMessageStatus.NO_MATCHING_INTEGRITY_PAYLOAD:
                    aStr = "No matching integrity payload.";
                    break;
                case RMCPplusMessageStatus.INACTIVE_SESSION_ID:
                    aStr = "Inactive Session ID";
                    break;
                case RMCPplusMessageStatus.INVALID_ROLE:
                    aStr = "Invalid role.";
                    break;
                case RMCPplusMessageStatus.UNAUTH_LEVEL:
                    aStr = "Unauthorized role or privilege level requested.";
                    break;
                case RMCPplusMessageStatus.INSUFFICIENT_RESOURCE_IN_ROLE:
                    aStr = "Insufficient resources to create a session at the requested role.";
                    break;
                case RMCPplusMessageStatus.INVALID_NAME_LENGTH:
                    aStr = "Invalid name length.";
                    break;
                case RMCPplusMessageStatus.UNAUTH_NAME:
                    aStr = "Unauthorized name.";
                    break;
                case RMCPplusMessageStatus.UNAUTH_GUID:
                    aStr = "Unauthorized GUID.";
                    break;
                case RMCPplusMessageStatus.INVALID_INTEGRITY_CHECK_VALUE:
                    aStr = "Invalid integrity check value.";
                    break;
                case RMCPplusMessageStatus.INVALID_CONFIDENTIALITY_ALGORITHM:
                    aStr = "Invalid confidentiality algorithm.";
                    break;
                case RMCPplusMessageStatus.NO_CIPHER_SUITE_MATCH:
                    aStr = "No Cipher Suite match with proposed security algorithms.";
                    break;
                case RMCPplusMessageStatus.ILLEGAL_PARAM:
                    aStr = "Illegal or unrecognized parameter.";
                    break;
                // Every status not listed, including values past the last named one, shares this
                // text. Only the hex code appended below tells them apart.
                default:
                    aStr = "Reserved for future definition.";
                    break;
            }
            // The raw byte is appended in hex, so the exact status survives even for unnamed
            // codes.
            aStr += string.Format(" Rmcp Message Status Error Code = {0:X}.", (byte)rmcpStatusCode);

            // The status value is added to the base code, which keeps each RMCP+ status distinct
            // in ErrorCode.
            throw new IpmiDetailException(aStr, IpmiDetailException.RMCP_PLUS_MODE_ERR + (byte)rmcpStatusCode);
        }
    }
}
