/*
 * Builds IPMI-over-LAN request datagrams for IPMI 1.5 or 2.0 sessions, sends them through the
 * inherited client, and checks each reply before handing it back. The length-checked properties
 * store session state either in local arrays or in plusSessionInfo, and that object is shared by
 * reference with every Ipmi20LanPacket that SelectIpmiVer creates. A command call flows through
 * one of four paths: it fills an IpmiLanMessage, then goes to _CreateIpmiLanPacket or
 * _OemCreateIpmiLanPacket, then _CommandExecution, then VerifyMessage, which returns the raw reply
 * and the verified message. SOL traffic follows a similar path through _CreateSOLPacket and
 * VerifySOLMessage, with an acknowledgement sent back for each data packet received. Both send
 * paths advance the session sequence number in a finally block, so every attempt uses up a number,
 * whether it succeeds or fails.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using ZenvoNor.OutOfBand.Properties;

namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// CommandExecutionFunction
    /// </summary>
    internal class IpmiCommandBase : IpmiClient
    {
        /// <summary>
        /// protocol
        /// </summary>
        internal enum ProtocolType
        {
            /// <summary>
            /// IPMI1.5
            /// </summary>
            IPMI15,

            /// <summary>
            /// IPMI2.0
            /// </summary>
            IPMI20,
        }
        /// <summary>
        /// Decides which header layout, password buffer and verification branch are used. Password
        /// and SessionID also branch on it, so set it before them. IPMI15 is the first enum member,
        /// so a new instance starts as IPMI15.
        /// </summary>
        public ProtocolType protocol;
        /// <summary>
        /// channelNumber
        /// </summary>
        public byte channelNumber;

        /// <summary>
        /// SessionInfo data fieldのかたまりを保管しておく
        /// </summary>
        protected RMCPplusSessionInfo plusSessionInfo = new RMCPplusSessionInfo();
        /// <summary>
        /// RemoteConsoleSessionID
        /// </summary>
        public byte[] rmtSessionID 
        { 
            // Returns the stored array itself, not a copy, so changing its bytes changes the
            // session state that VerifyMessage compares against.
            get { return plusSessionInfo.rmtConsoleSID; }            
            set 
            {
                // The try also covers a null value: value.Length then throws
                // NullReferenceException, and the general catch below turns that into an
                // IpmiDetailException with detail code 125.
                try
                {
                    // The remote console session ID must be exactly 4 bytes, because VerifyMessage
                    // compares it byte for byte with the 4-byte session ID field of each IPMI 2.0
                    // reply.
                    if (value.Length != 4)
                    {
                        Logging.Write(Logging.Loglevel.Error, "Invalid remote Session ID length");
                        throw new IpmiDetailException("Invalid remote Session ID length", 125);
                    }
                    plusSessionInfo.rmtConsoleSID = value;
                }
                catch (IpmiDetailException e)
                {
                    // The length error raised just above is passed on as it is, so the general
                    // catch below does not wrap it a second time.
                    throw e;
                }
                catch (Exception e)
                {
                	// Reached mainly when value is null, since the length test then throws before
                	// any comparison takes place.
                	Logging.Write(Logging.Loglevel.Error, "Invalid remote Session ID ");
                    throw new IpmiDetailException("Invalid remote Session ID ", 125, e);
                }
            }
        }
        /// <summary>
        /// sessionID
        /// </summary>
        protected byte[] sessionID = new byte[4];
        /// <summary>
        /// sessionSeqNo
        /// </summary>
        protected byte[] sessionSeqNo = new byte[4];
        /// <summary>
        /// InternalSeqNo(message tag 1)
        /// </summary>
        protected byte[] interSeqNo = new byte[4];
        /// <summary>
        /// authType
        /// </summary>
        protected byte[] authType = new byte[1];
        /// <summary>
        /// rqSeqNo
        /// </summary>
        private int rqSeqNo;
        /// <summary>
        /// NeedsKg
        /// </summary>
        public bool NeedsKg
        {
            // Stored only on the shared plusSessionInfo object. No method here reads it, but
            // Ipmi20LanPacket instances receive that same object.
            get { return plusSessionInfo.needKg; }
            set { plusSessionInfo.needKg = value; }
        }
        /// <summary>
        /// Kg
        /// </summary>
        public byte[] Kg
        {
            get { return plusSessionInfo.Kg; }
            set
            {
                try
                {
                    // Kg must be exactly 20 bytes. A null value throws on .Length and is turned
                    // into detail code 125 by the general catch.
                    if (value.Length != 20)
                    {
                        string message = String.Format("Invalid Kg length.\n Invalid length = {0}", value.Length);
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw new IpmiDetailException("Invalid Kg length", 125);
                    }
                    // Stored by reference in plusSessionInfo, so packet objects built later see
                    // this array through the shared session info.
                    plusSessionInfo.Kg = value;
                }
                catch (IpmiDetailException de)
                {
                    throw de;
                }
                catch (Exception e)
                {
                    string message = String.Format("Invalid Kg length.\n Invalid value");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Kg ", 125, e);
                }
            }
        }
        /// <summary>
        /// K1
        /// </summary>
        public byte[] K1
        {
            get { return plusSessionInfo.K1; }
            set
            {
                try
                {
                    // K1 must be exactly 20 bytes. VerifyMessage and VerifySOLMessage use it as
                    // the key for HmacSha1_96Decode when they check the 12-byte integrity code on
                    // a reply.
                    if (value.Length != 20)
                    {
                        string message = String.Format("Invalid K1 length.\n Invalid length = {0}", value.Length);
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw new IpmiDetailException("Invalid K1 length", 125);
                    }
                    plusSessionInfo.K1 = value;
                }
                catch (IpmiDetailException de)
                {
                    // The length error is let through unchanged, and only unexpected failures such
                    // as a null value are wrapped below.
                    throw de;
                }
                catch (Exception e)
                {
                    string message = String.Format("Invalid K1 length.\n Invalid value");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid K1 ", 125, e);
                }
            }
        }
        /// <summary>
        /// ManagementGUID
        /// </summary>
        public byte[] ManagementGUID
        {
            get { return plusSessionInfo.mngGUID; }
            set 
            {
                string message = "";
                // Unlike the Kg and K1 setters, this one tests for null directly instead of
                // relying on a caught NullReferenceException. Both routes still end in detail code
                // 125.
                if (value != null)
                {
                    // The management GUID must be exactly 16 bytes. The error message includes the
                    // rejected bytes so the log shows what was passed.
                    if (value.Length != 16)
                    {
                        message = String.Format("Invalid GUID length.\n Invalid value = {0}", Utility.BytesToString(value));
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw new IpmiDetailException("Invalid Management GUID length", 125);
                    }
                    plusSessionInfo.mngGUID = value;
                }
                else
                {
                    message = String.Format("Invalid GUID length");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Management GUID length", 125);
                }
            }
        }
        /// <summary>
        /// Role
        /// </summary>
        public byte[] Role
        {
            get { return plusSessionInfo.role; }
            set
            {
                string message = "";
                if (value != null)
                {
                    // The role is a single byte held in a one-element array. Any other length, or
                    // null, is rejected with detail code 125.
                    if (value.Length != 1)
                    {
                        message = String.Format("Invalid ROLE length.\n Invalid value = {0}", Utility.BytesToString(value));
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw new IpmiDetailException("Invalid ROLE length", 125);
                    }
                    plusSessionInfo.role = value;
                }
                else
                {
                    message = String.Format("Invalid ROLE length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid ROLE length", 125);
                }
            }
        }
        /// <summary>
        /// PayloadAuthenticated
        /// </summary>
        public bool PayloadAuthenticated
        {
            // When true, outgoing payload types get bit 0x40, and any reply whose payload type
            // lacks 0x40 is rejected with detail code 7.
            get { return plusSessionInfo.payloadAuthenticated; }
            set { plusSessionInfo.payloadAuthenticated = value; }

        }
        /// <summary>
        /// PayloadEncrypted
        /// </summary>
        public bool PayloadEncrypted
        {
            // When true, outgoing payload types get bit 0x80. Decryption of a reply is driven by
            // the 0x80 bit in the reply itself, not by this flag.
            get { return plusSessionInfo.payloadEncypted; }
            set { plusSessionInfo.payloadEncypted = value; }
        }

        /// <summary>
        /// K2
        /// </summary>
        public byte[] K2
        {
            get { return plusSessionInfo.K2; }
            set
            {
                // Null is tested first so that the length check below can read value.Length
                // without risk.
                if(value == null)
                {
                    string message = String.Format("Invalid K2 length.\n Invalid value");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid K2 ", 125);
                }
                else if (value.Length != 16)
                {
                    string message = String.Format("Invalid K2 length.\n Invalid length = {0}", value.Length);
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid K2 length", 125);
                }
                plusSessionInfo.K2 = value;
            }
        }
        /// <summary>
        /// IntegrityType
        /// </summary>
        public byte[] IntegrityType
        {
            get { return plusSessionInfo.integrityType; }
            set 
            {
                if (value == null)
                {
                    string message = String.Format("Invalid IntegrityType");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid IntegrityType length", 125);
                }
                // The integrity type is one byte. It is stored for the shared session info and is
                // not read by the verification code here.
                if (value.Length != 1)
                {
                    string message = String.Format("Invalid IntegrityType length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid IntegrityType length", 125);
                }
                plusSessionInfo.integrityType = value;
            }
        }
        /// <summary>
        /// ConfidenceType
        /// </summary>
        public byte[] ConfidenceType
        {
            get { return plusSessionInfo.confidenceType; }
            set
            {
                if (value == null)
                {
                    string message = String.Format("Invalid ConfidenceType");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid ConfidenceType length", 125);
                }
                // The confidentiality type is one byte. The verifiers accept only 0x01 when a
                // reply is encrypted and reject any other value with detail code 8.
                if (value.Length != 1)
                {
                    string message = String.Format("Invalid ConfidenceType length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid ConfidenceType length", 125);
                }
                plusSessionInfo.confidenceType = value;
            }
        }
        /// <summary>
        /// Password(16 byte array storage class)
        /// </summary>
        protected byte[] passwd = new byte[16];
        /// <summary>
        /// Password(20 byte array storage class)
        /// </summary>
        protected byte[] passwd20 = new byte[20];
        /// <summary>
        /// Password
        /// </summary>
        public byte[] Password
        {
            get 
            {
                // Returns the buffer that matches the current protocol: 16 bytes for IPMI15 and 20
                // bytes otherwise. If protocol changes after a password is set, this returns the
                // other buffer, which may still be all zeros.
                if (protocol == ProtocolType.IPMI15)
                {
                    return passwd;
                }
                else
                {
                    return passwd20;
                }
            }
            set 
            {
                // A null password is rejected, but an empty array is accepted and leaves an
                // all-zero buffer.
                if (value == null)
                {
                    string message = String.Format("Invalid Password length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Password length", 125);
                }
                if (protocol == ProtocolType.IPMI15)
                {
                    // Shorter passwords are accepted and zero-padded. For example, a 5-byte
                    // password fills bytes 0–4, and bytes 5–15 stay zero.
                    if (value.Length > 16)
                    {
                        string message = String.Format("Invalid Password length.\n Invalid length = {0}", value.Length);
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw new IpmiDetailException("Invalid Password length", 125);
                    }
                    // A fresh array is allocated on each set, so a previously returned Password
                    // array is never changed and no old bytes survive past the new length.
                    passwd = new byte[16];
                    Array.Copy(value, passwd, value.Length);
                }
                else
                {
                    // IPMI 2.0 passwords may be up to 20 bytes and are zero-padded into passwd20
                    // the same way as the 16-byte case.
                    if (value.Length > 20)
                    {
                        string message = String.Format("Invalid Password length.\n Invalid length = {0}", value.Length);
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw new IpmiDetailException("Invalid Password length", 125);
                    }
                    passwd20 = new byte[20];
                    Array.Copy(value, passwd20, value.Length);
                }
            }
        }

        /// <summary>
        /// AuthorizeCode
        /// </summary>
        protected byte[] authCode;
        /// <summary>
        /// User name
        /// </summary>
        protected byte[] user;
        /// <summary>
        /// AuthCode length
        /// </summary>
        protected readonly int AuthCodeLength = 16;

        /// <summary>
        /// User_len
        /// </summary>
        public byte[] User_len
        {
            get
            {
                // Returns the user name length as one byte. BitConverter.GetBytes gives the int in
                // machine byte order, and on little-endian hosts result[0] is the low byte. The
                // User setter caps length at 16, so the value fits. Example: a 6-byte name gives
                // {0x06}.
                if (User != null)
                {
                    byte[] result = BitConverter.GetBytes(User.Length);
                    byte[] len = { result[0] };
                    return len;
                }
                else
                {
                    // With no user name set, the length is reported as a single zero byte.
                    byte[] len = new Byte[1];
                    return len;
                }
            }
        }

        /// <summary>
        /// Session Integirity Key (up to 20 byte array storage class)
        /// </summary>
        public byte[] SessionIntegirityKey
        {
            get { return plusSessionInfo.SIK; }
            set
            {
                // Null is rejected with detail code 125 before the length test.
                if (value == null)
                {
                    string message = String.Format("Invalid SIK length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid SIK length", 125);
                }

                // The SIK may be up to 20 bytes, and shorter keys are allowed. Unlike Password, it
                // is stored by reference as given, without padding.
                if (value.Length > 20)
                {
                    string message = String.Format("Invalid SIK length.\n Invalid length = {0}", value.Length);
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid SIK length", 125);
                }

                plusSessionInfo.SIK = value;
            }
        }

        /// <summary>
        /// User
        /// </summary>
        public byte[] User
        {
            get
            {
                return user;
            }
            set 
            {
                // Null is allowed and clears the name, after which User_len reports 0.
                if (value == null)
                {
                    user = null;
                    return;
                }
                // Up to 16 bytes are allowed, stored as given without padding. The error log
                // prints the rejected bytes.
                if (value.Length > 16)
                {
                    string message = String.Format("Invalid User length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid UserName length", 125);
                }
                user = value;
            }
        }
        /// <summary>
        /// SessionID
        /// </summary>
        public byte[] SessionID
        {
            get
            {
                return sessionID;
            }
            set 
            {
                if (value == null)
                {
                    string message = String.Format("Invalid SessionID length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid SessionID length", 125);
                }
                // Session IDs are always exactly 4 bytes in both protocol versions.
                if (value.Length != 4)
                {
                    string message = String.Format("Invalid SessionID length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid SessionID length", 125);
                }
                // In IPMI 1.5 only sessionID is updated, and plusSessionInfo.mngConsoleSID is left
                // as it was.
                if (protocol == ProtocolType.IPMI15)
                {
                    sessionID =value;
                }
                if (protocol == ProtocolType.IPMI20)
                {
                    // In IPMI 2.0 the value becomes the managed console session ID, and sessionID
                    // points at the same array. Because the array is shared, changing one in place
                    // changes both. The packet builders test mngConsoleSID to decide whether the
                    // sequence number starts at 1.
                    plusSessionInfo.mngConsoleSID = value;
                    sessionID = plusSessionInfo.mngConsoleSID;
                }
            }
        }

        /// <summary>
        /// SessionSeqNo
        /// </summary>
        public byte[] SessionSeqNo
        {
            get
            {
                return sessionSeqNo;
            }
            set 
            {
                if (value == null)
                {
                    string message = String.Format("Invalid Session seqNo length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Session SeqNo length", 125);
                }
                // Exactly 4 bytes are required. The finally blocks in _CommandExecution and
                // _CreateSOLPacket rely on this when they read the value with
                // BitConverter.ToInt32.
                if (value.Length != 4) 
                {
                    string message = String.Format("Invalid Session seqNo length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Session SeqNo length", 125);
                }
                // Stored by reference. The increment code writes a new array through this setter,
                // so the array already written into a built packet is not changed.
                sessionSeqNo = value;
            }
        }
        /// <summary>
        /// InternalSeqNo
        /// </summary>
        public byte[] InterSeqNo
        {
            get
            {
                return interSeqNo;
            }
            set
            {
                if (value == null)
                {
                    string message = String.Format("Invalid Session interSeqNo length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid internal SeqNo length", 125);
                }
                // Internal sequence numbers are 4 bytes. The value is only stored and returned
                // here.
                if (value.Length != 4)
                {
                    string message = String.Format("Invalid Internal Seq No length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Internal seq No length", 125);
                }
                interSeqNo = value;
            }
        }
        /// <summary>
        /// AuthorizeCode
        /// </summary>
        public byte[] AuthCode
        {
            get
            {
                return authCode;
            }
            set 
            {
                if (value == null)
                {
                    string message = String.Format("Invalid AuthConde .");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid Authcode length", 125);
                }
                // The auth code must be 16 bytes. CreateAndSetAuthCode2LanPacket writes the
                // authCode field directly and does not go through this check.
                if (value.Length != 16)
                {
                    string message = String.Format("Invalid AuthCode length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid AuthCode length", 125);
                }
                authCode = value;
            }
        }
        /// <summary>
        /// authType
        /// </summary>
        public byte[] AuthType
        {
            get
            {
                return authType;
            }
            set
            {
                if (value == null)
                {
                    string message = String.Format("Invalid AuthType .");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid AuthType length", 125);
                }
                // A single byte. Value 0x00 means no per-packet auth code is added. 0x02 makes
                // CreateAndSetAuthCode2LanPacket compute an MD5 code, 0x04 copies the password,
                // and any other value fails there.
                if (value.Length != 1)
                {
                    string message = String.Format("Invalid AuthType length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid AuthType length", 125);
                }
                authType = value;
            }
        }
        /// <summary>
        /// ResieveTimeout
        /// </summary>
        public int ReceiveTimeout
        {
            get
            {
                // receiveTimeout is not declared in this class, so it is the inherited client's
                // field.
                return receiveTimeout;
            }
            set
            {
                // Negative values are rejected with detail code 125, and zero is accepted and
                // passed to the client unchanged.
                if (value < 0)
                {
                    string message = String.Format("Invalid ReceiveTimeout.\n Invalid value = {0}", value);
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid ReceiveTimeout ", 125);
                }
                receiveTimeout = value;
            }
        }
        /// <summary>
        /// BMCSessionSequenceNumber
        /// </summary>
        protected byte[] bmcSessionSeqNo = new byte[4];
        /// <summary>
        /// BMCSessionSequenceNumber
        /// </summary>
        public byte[] BMCSessionSequenceNumber
        {
            get
            {
                return bmcSessionSeqNo;
            }
            set
            {
                if (value == null)
                {
                    string message = String.Format("Invalid BMC Session seqNo length.");
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid BMC Session SeqNo length", 125);
                }
                // The BMC session sequence number is 4 bytes. It is only stored and returned by
                // this class.
                if (value.Length != 4)
                {
                    string message = String.Format("Invalid BMC Session seqNo length.\n Invalid value = {0}", Utility.BytesToString(value));
                    Logging.Write(Logging.Loglevel.Error, message);
                    throw new IpmiDetailException("Invalid BMC Session SeqNo length", 125);
                }
                bmcSessionSeqNo = value;
            }
        }

        /// <summary>
        /// Request network-function values. Each is even, and in IPMI a reply uses the next odd
        /// value. The CreateIpmiLanPacket overloads take netFn as a plain byte, so these constants
        /// are for callers to cast.
        /// </summary>
        internal enum NetworkFunctionCode
        :byte
        {
            CHASSIS = 0x00,
            BRIDGE = 0x02,
            SENSOR = 0x04,
            APP = 0x06,
            FW = 0x08,
            STRAGE = 0x0A,
            TRANS = 0x0C,
            GROUPEX = 0x2C,
            OEM = 0x2E,
            CSOEM = 0x30
        }

        /// <summary>
        /// Standard IPMI completion codes. In a reply returned by VerifyMessage the code sits at
        /// index 6, right after the command byte at index 5. No method here interprets it, so
        /// callers must test it themselves.
        /// </summary>
        internal enum CompletionCode
        :byte
        {
            SUCCESS = 0x00,
            BUSY = 0xC0,
            INVALID = 0xC1,
            LUNINVALID = 0xC2,
            TIMEOUT = 0xC3,
            OUTOFSPACE = 0xC4,
            INVRESERVID = 0xC5,
            TRUNCATE = 0xC6,
            INVREQLENGH = 0xC7,
            REQLENEXEED = 0xC8, 
            OUTOFRANGE = 0xC9,
            CANNOTRETURN = 0xCA,
            NOTPRESENT = 0xCB,
            INVREQDATAFLD = 0xCC,
            ILLEGALRECORD = 0xCD,
            NOTRESPOND = 0xCE,
            CANNOTDUPLICATE = 0xCF,
            SDRUPDATE = 0xD0,
            FWUPDATE = 0xD1,
            BMCITITIAL = 0xD2,
            DESTUNAVAL = 0xD3,
            INSUFFICEENTLEV = 0xD4,
            NOTSUPPORT = 0xD5,
            SUBFUCNOTSUPPORT = 0xD6,
            UNSPECIFIEDERR = 0xff
        }
        /// <summary>
        /// Starts at 0x01. _SendSOLMessage takes its sequence number from the caller, not from this
        /// field.
        /// </summary>
        protected byte solPacketSequenceNumber = 0x01;

        #region precess

        // <summary>
        /// ctor
        /// </summary>
        public IpmiCommandBase(int lPort, string rHost, int rPort)
            : base(lPort, rHost, rPort)
        {
        }
        /// <summary>
        /// ctor
        /// </summary>
        public IpmiCommandBase(int lPort, string rHost, int rPort, int timeout)
            : base(lPort, rHost, rPort, timeout)
        {
        }
        /// <summary>
        /// CommandExecution（except nefFn@rsAddr）
        /// </summary>
        public ArrayList CommandExecution(byte cmd, byte[] data)
        {
            // Only the command and data are set. netFn and rsAddr keep whatever IpmiLanMessage
            // starts with.
            byte[] aPacket = CreateIpmiLanPacket(cmd, data);
            return _CommandExecution(aPacket, cmd);
        }
        /// <summary>
        /// CommandExecution（except rsAddr）
        /// </summary>
        public ArrayList CommandExecution(byte cmd, byte[] data, byte netFn)
        {
            // netFn is given explicitly, and rsAddr keeps the IpmiLanMessage default.
            byte[] aPacket = CreateIpmiLanPacket(cmd, data, netFn);
            return _CommandExecution(aPacket, cmd);
        }
        /// <summary>
        /// CommandExecution
        /// </summary>
        public ArrayList CommandExecution(byte cmd, byte[] data, byte netFn, byte rsAddr)
        {
            // All addressing fields are given, so the packet does not depend on IpmiLanMessage
            // defaults.
            byte[] aPacket = CreateIpmiLanPacket(cmd, data, netFn, rsAddr);
            return _CommandExecution(aPacket, cmd);
        }
        /// <summary>
        /// CommandExecution
        /// </summary>
        public ArrayList CommandExecution(IpmiLanMessage payload)
        {
            byte[] aPacket = CreateIpmiLanPacket(payload);
            // The command to check in the reply is read from the message object, so it always
            // matches the byte that was packed.
            return _CommandExecution(aPacket, payload.cmd[0]);
        }
        /// <summary>
        /// _CommandExecution
        /// </summary>
        private ArrayList _CommandExecution(byte[] ipmiLanPacket, byte cmd)
        {
            // Both start as null so the catch blocks can log how far the exchange got.
            // Utility.BytesToString receives null when the failure came before the reply arrived.
            byte[] receiveMessage = null;
            byte[] retMessage = null;
            
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter _CommandExecution() method.");
                // Sends the finished datagram and returns the first datagram received in reply.
                receiveMessage = ipmiSendPacket(ipmiLanPacket);
                // Datagrams whose byte 5 has low nibble 1 are discarded and the next one is read.
                // In the IPMI 2.0 layout byte 5 is the payload type, and 1 is the type
                // _CreateSOLPacket uses, so SOL traffic that arrives before the command reply is
                // skipped.
                while ((receiveMessage[5] & 0xf) == 1)
                {
                    // recieve receipt
                    receiveMessage = ReceivePacket();
                }
                // Checks the auth format, session ID, integrity, checksums and command byte, and
                // returns the bare IPMI message. Any failure throws.
                retMessage = VerifyMessage(receiveMessage, cmd);
                Logging.Write(Logging.Loglevel.Debug, "_CommandExecution retMessage = " + Utility.BytesToString(retMessage));
                // Element 0 is the raw datagram and element 1 is the verified IPMI message.
                // Callers must cast both back to byte[].
                return new ArrayList() { receiveMessage, retMessage };
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Mainly raised by Array.Copy when a reply is shorter than its length fields
                // claim. It becomes an IpmiAnalyzeMessageException with detail code 3.
                IpmiDetailException detail = new IpmiDetailException("OutOfRange", 3, e);
                String message = "receive Error";
                // When no reply was received, the generic "receive Error" text is kept. Otherwise
                // the raw bytes go into the log.
                if (receiveMessage != null)
                {
                    message = String.Format("Session Seq No Array Copy Failed: receive Byte= {0}", Utility.BytesToString(receiveMessage));
                }
                Logging.Write(Logging.Loglevel.Error, message);
                throw new IpmiAnalyzeMessageException(message, detail);
            }
            catch (IpmiDetailException de)
            {
                // Detail exceptions from sending or verifying are logged with the sent packet,
                // then wrapped as IpmiSystemException.
                Logging.Write(Logging.Loglevel.Debug, "Catch DetailException in CommandException");

                Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveMessage));
                Logging.Write(Logging.Loglevel.Error, "retMessage = " + Utility.BytesToString(retMessage));
                throw new IpmiSystemException(de);
            }
            catch (IpmiInnerException e)
            {
                // Exceptions of the IpmiInnerException family are logged, then rethrown without
                // wrapping.
                Logging.Write(Logging.Loglevel.Debug, "Catch InnerException in CommandException");

                Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveMessage));
                Logging.Write(Logging.Loglevel.Error, "retMessage = " + Utility.BytesToString(retMessage));
                throw e;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped as an IpmiSystemException carrying detail code 2,
                // with the original kept as the inner exception.
                Logging.Write(Logging.Loglevel.Debug, "Catch Fatal Error in CommandException");

                IpmiDetailException detail = new IpmiDetailException("Fatal Error Occured", 2, e);

                Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveMessage));
                Logging.Write(Logging.Loglevel.Error, "retMessage = " + Utility.BytesToString(retMessage));
                throw new IpmiSystemException(detail);
            }
            finally
            {
                /////////////////////////////////////////////
                //SessionSeqNo seqense number update
                /////////////////////////////////////////////
                try
                {
                    // Runs on every exit, including failures, so each call consumes one sequence
                    // number. Example: bytes {0x05,0,0,0} read as 5 on little-endian hosts become
                    // 6, written as {0x06,0,0,0}. int.MaxValue wraps to 1, so zero and negative
                    // values are skipped.
                    int seqNo = BitConverter.ToInt32(SessionSeqNo, 0);
                    if (seqNo == int.MaxValue)
                    {
                        seqNo = 0x00000001;
                    }
                    else
                    {
                        seqNo++;
                    }
                    // Writes through the property, which puts a fresh 4-byte array in place
                    // instead of changing the old one.
                    SessionSeqNo = BitConverter.GetBytes(seqNo);
                }
                catch (IpmiDetailException de)
                {
                    // An exception thrown inside finally replaces any exception the try block was
                    // already throwing, so the caller sees this one instead.
                    Logging.Write(Logging.Loglevel.Debug, "Catch DetailException in CommandException");

                    Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveMessage));
                    Logging.Write(Logging.Loglevel.Error, "retMessage = " + Utility.BytesToString(retMessage));
                    throw new IpmiSystemException(de);
                }
                catch (Exception e)
                {
                    Logging.Write(Logging.Loglevel.Debug, "Catch Fatal Error in CommandException");

                    IpmiDetailException detail = new IpmiDetailException("Fatal Error Occured", 2, e);

                    Logging.Write(Logging.Loglevel.Error, "SendPacket = " + Utility.BytesToString(ipmiLanPacket));
                    Logging.Write(Logging.Loglevel.Error, "receiveMessage = " + Utility.BytesToString(receiveMessage));
                    Logging.Write(Logging.Loglevel.Error, "retMessage = " + Utility.BytesToString(retMessage));
                    throw new IpmiSystemException(detail);
                }
            }
        }

        /// <summary>
        /// OemCommandExecution（except nefFn@rsAddr）
        /// </summary>
        public ArrayList OemCommandExecution(byte cmd, byte[] data, byte[] OemIANA, byte[] OemPayloadID)
        {
            // OEM variants build through _OemCreateIpmiLanPacket, which adds the IANA and OEM
            // payload ID under payload type 0x02, and then share the same send-and-verify path.
            byte[] aPacket = OemCreateIpmiLanPacket(cmd, data, OemIANA, OemPayloadID);
            return _CommandExecution(aPacket, cmd);
        }
        /// <summary>
        /// OemCommandExecution（except rsAddr）
        /// </summary>
        public ArrayList OemCommandExecution(byte cmd, byte[] data, byte netFn, byte[] OemIANA, byte[] OemPayloadID)
        {
            // netFn is given explicitly, and rsAddr keeps the IpmiLanMessage default.
            byte[] aPacket = OemCreateIpmiLanPacket(cmd, data, netFn, OemIANA, OemPayloadID);
            return _CommandExecution(aPacket, cmd);
        }
        /// <summary>
        /// OemCommandExecution
        /// </summary>
        public ArrayList OemCommandExecution(byte cmd, byte[] data, byte netFn, byte rsAddr, byte[] OemIANA, byte[] OemPayloadID)
        {
            byte[] aPacket = OemCreateIpmiLanPacket(cmd, data, netFn, rsAddr, OemIANA, OemPayloadID);
            return _CommandExecution(aPacket, cmd);
        }
        /// <summary>
        /// OemCommandExecution
        /// </summary>
        public ArrayList OemCommandExecution(IpmiLanMessage payload, byte[] OemIANA, byte[] OemPayloadID)
        {
            byte[] aPacket = OemCreateIpmiLanPacket(payload, OemIANA, OemPayloadID);
            // As with the plain overload, the expected reply command comes from the message object
            // itself.
            return _CommandExecution(aPacket, payload.cmd[0]);
        }

        /// <summary>
        /// CreateIpmiLanPacket（except nefFn@rsAddr）
        /// </summary>
        public byte[] CreateIpmiLanPacket(byte cmd, byte[] data)
        {
            try
            {
                // A fresh message object per call. Only cmd and data are filled in before rqSeq is
                // stamped in _CreateIpmiLanPacket.
                IpmiLanMessage  payload = new IpmiLanMessage();
                payload.data = data;
                // Writes into the message's existing one-element cmd array instead of replacing
                // it.
                payload.cmd[0] = cmd;
                return _CreateIpmiLanPacket(payload);
            }
            catch (IpmiCreateMessageException e)
            {
                // Creation errors from _CreateIpmiLanPacket pass through, so there is only one
                // layer of IpmiCreateMessageException.
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure becomes an IpmiCreateMessageException with detail code 2.
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }
        /// <summary>
        /// CreateIpmiLanPacket（except rsAddr）
        /// </summary>
        public byte[] CreateIpmiLanPacket(byte cmd, byte[] data, byte netFn)
        {
            try
            {
                IpmiLanMessage  payload = new IpmiLanMessage();
                payload.netFn[0] = netFn;
                payload.cmd[0] = cmd;
                payload.data = data;
                return _CreateIpmiLanPacket(payload);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }
        /// <summary>
        /// CreateIpmiLanPacket
        /// </summary>
        public byte[] CreateIpmiLanPacket(byte cmd, byte[] data, byte netFn, byte rsAddr)
        {
            try
            {
                IpmiLanMessage payload = new IpmiLanMessage();
                payload.netFn[0] = netFn;
                payload.cmd[0] = cmd;
                payload.data = data;
                // rsAddr is written the same way, into the message's existing one-element array.
                payload.rsAddr[0] = rsAddr;
                return _CreateIpmiLanPacket(payload);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }
        /// <summary>
        /// CreateIpmiLanPacket
        /// </summary>
        public byte[] CreateIpmiLanPacket(IpmiLanMessage payload)
        {
            try
            {
                // Only wraps unexpected exceptions. The caller's message object is modified,
                // because its rqSeq byte is overwritten.
                return _CreateIpmiLanPacket(payload);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }

        /// <summary>
        /// OemCreateIpmiLanPacket（except nefFn@rsAddr）
        /// </summary>
        public byte[] OemCreateIpmiLanPacket(byte cmd, byte[] data, byte[] OemIANA, byte[] OemPayloadID)
        {
            try
            {
                IpmiLanMessage payload = new IpmiLanMessage();
                payload.cmd[0] = cmd;
                payload.data = data;
                // Same message setup as CreateIpmiLanPacket, but the IANA and OEM payload ID are
                // passed on for the OEM header.
                return _OemCreateIpmiLanPacket(payload, OemIANA, OemPayloadID);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }
        /// <summary>
        /// OemCreateIpmiLanPacket（except rsAddr）
        /// </summary>
        public byte[] OemCreateIpmiLanPacket(byte cmd, byte[] data, byte netFn, byte[] OemIANA, byte[] OemPayloadID)
        {
            try
            {
                IpmiLanMessage payload = new IpmiLanMessage();
                payload.netFn[0] = netFn;
                payload.cmd[0] = cmd;
                payload.data = data;
                return _OemCreateIpmiLanPacket(payload, OemIANA, OemPayloadID);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }
        /// <summary>
        /// OemCreateIpmiLanPacket
        /// </summary>
        public byte[] OemCreateIpmiLanPacket(byte cmd, byte[] data, byte netFn, byte rsAddr, byte[] OemIANA, byte[] OemPayloadID)
        {
            try
            {
                IpmiLanMessage payload = new IpmiLanMessage();
                payload.netFn[0] = netFn;
                payload.cmd[0] = cmd;
                payload.data = data;
                payload.rsAddr[0] = rsAddr;
                return _OemCreateIpmiLanPacket(payload, OemIANA, OemPayloadID);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }
        /// <summary>
        /// CreateIpmiLanPacket
        /// </summary>
        public byte[] OemCreateIpmiLanPacket(IpmiLanMessage payload, byte[] OemIANA, byte[] OemPayloadID)
        {
            try
            {
                // The caller's message object gets its rqSeq byte overwritten here as well.
                return _OemCreateIpmiLanPacket(payload, OemIANA, OemPayloadID);
            }
            catch (IpmiCreateMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                IpmiDetailException detail = new IpmiDetailException("Fatal Error catched in CreateIpmiLanPacket", 2, e);
                Logging.Write(Logging.Loglevel.Error, "Fatal Error catched in CreateIpmiLanPacket");
                throw new IpmiCreateMessageException(detail);
            }
        }

        /// <summary>
        /// sendSOLMessage
        /// </summary>
        public byte _SendSOLMessage(byte[] message, byte seqnum)
        {
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter _SendSOLMessage() method");
                // Sends one SOL data packet using the caller's sequence number, an ack number of 0
                // and an accepted-character count of 0. No reply is read here.
                SOLSendPacket(_CreateSOLPacket(seqnum, 0x00, 0, message));
                // Returns the sequence number unchanged so the caller can match it to the
                // acknowledgement that comes back later.
                return seqnum;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// PeekMessage
        /// </summary>
        public bool _PeekMessage()
        {
            // Delegates straight to the client's PeekPacket without reading or verifying anything.
            return PeekPacket();
        }
        /// <summary>
        /// _ReceiveSOLPacket
        /// </summary>
        public byte[] _ReceiveSOLMessage()
        {
            byte[] ret_msg = null;
            byte[] rece_msg = null;
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Enter _ReceiveSOLMessage() method");
                // Reads the next datagram without sending anything first.
                rece_msg = ReceivePacket();
                // VerifySOLMessage returns null for IPMI 2.0 payloads whose type bit 0 is clear.
                // That case is reported to the caller as an empty array.
                ret_msg = VerifySOLMessage(rece_msg);
                if (ret_msg == null)
                {
                    return new byte[0];
                }

                //Acknowledge
                if (ret_msg[0] != 0x00)
                {
                    // Byte 0 of a SOL payload is its packet sequence number, and a nonzero value
                    // means it carries data that must be acknowledged. The count excludes the 4
                    // header bytes, so a 14-byte payload acknowledges 10 characters.
                    SOLSendPacket(_CreateAckSOLPacket(ret_msg[0], (byte)(ret_msg.Length - 4)));
                }

                System.Collections.Generic.List<Byte> list = new System.Collections.Generic.List<byte>();
                // The returned copy still starts with the 4-byte SOL header: sequence, ack
                // sequence, accepted count, and status.
                list.AddRange(ret_msg);
                return list.ToArray();
            }
            catch (Exception ex)
            {
                // The stack trace goes to the console, then the exception is rethrown unchanged.
                System.Console.Out.WriteLine(ex.StackTrace);
                throw;
            }
        }
        /// <summary>
        /// Create SOL AcknowledgePacket
        /// </summary>
        private byte[] _CreateAckSOLPacket(byte packetAckSeqNum, byte acceptedCharCount)
        {
            // Sequence number 0 marks an ack-only packet with no character data. The acknowledged
            // sequence and count are filled from the received payload.
            return _CreateSOLPacket(0, packetAckSeqNum, acceptedCharCount, new byte[0]);
        }
    /// <summary>
    /// Create SOL Packet
    /// </summary>
    private byte[] _CreateSOLPacket(byte packetSeqNum, byte packetAckSeqNum, byte acceptedCharCount, byte[] message)
    {
        string err;

        // SOL is only built for IPMI 2.0. This throw comes before the try, so on this path the
        // finally block does not run and the sequence number is not advanced.
        if (protocol != ProtocolType.IPMI20)
        {
            err = "This version of IPMI does not support SOL.";
            Logging.Write(Logging.Loglevel.Error, err);

            throw new IpmiCreateMessageException(new IpmiDetailException("", 0));
        }

        try
        {
            var list = new System.Collections.Generic.List<Byte>();
            // Only the low 4 bits of the sequence number are kept. For example, 0x12 is sent as
            // 0x02, and 16 becomes 0, which is the ack-only value.
            list.Add((byte)(packetSeqNum & 0xF));
            list.Add(packetAckSeqNum);
            list.Add(acceptedCharCount);
            //operation status
            list.Add(0x00);
            list.AddRange(message);

            // Passing null gives a packet with no preset auth code. Under IPMI 2.0 it shares
            // plusSessionInfo.
            IpmiLanPacket packet = SelectIpmiVer(null);
            packet.Ipmi20SessionID = sessionID;

            byte[] ary_zero = new Byte[4];
            // Once a managed console session ID is set, an all-zero sequence number is replaced by
            // {0x01,0,0,0}, so the first in-session packet carries 1.
            if (!ByteArryEquals(plusSessionInfo.mngConsoleSID, ary_zero) && ByteArryEquals(sessionSeqNo, ary_zero))
            {
                var bx = new Byte[4];
                bx[0] = 0x01;
                sessionSeqNo = bx;
            }
            packet.SessionSeqNo = sessionSeqNo;
            // 0x06 marks the IPMI 2.0 session format. The verifiers require the low three bits of
            // a reply's auth type byte to equal it.
            packet.AuthType[0] = 0x06;
            // Payload type 0x01 is used for SOL, with 0x40 added when authenticated and 0x80 when
            // encrypted. For example, both flags give 0xC1.
            packet.PayloadType[0] = 0x01;
            if (plusSessionInfo.payloadAuthenticated)
            {
                packet.PayloadType[0] = (byte)(packet.PayloadType[0] | 0x040);
            }
            if (plusSessionInfo.payloadEncypted)
            {
                packet.PayloadType[0] = (byte)(packet.PayloadType[0] | 0x080);
            }
            byte[] copyPacket = packet.CreateSendBytes(list.ToArray());
            // An auth code is spliced in only when the auth type byte is nonzero and a session ID
            // has been set.
            if ((authType[0] != 0x00) && !ByteArryEquals(sessionID, new Byte[4]))
            {
                return CreateAndSetAuthCode2LanPacket(copyPacket);
            }
            return copyPacket;
        }
        catch (IpmiDetailException de)
        {
            Logging.Write(Logging.Loglevel.Error, "_CreateSOLPacket catch IpmiDetailException");
            throw new IpmiCreateMessageException(de);
        }
        catch (IpmiInnerException e)
        {
            throw e;
        }
        catch (Exception e)
        {
            Logging.Write(Logging.Loglevel.Error, "_CreateSOLPacket Fatal Error occured");
            throw new IpmiCreateMessageException(new IpmiDetailException("Fatal Error", 2, e));
        }
        finally
        {
            /////////////////////////////////////////////
            //SessionSeqNo seqense number update
            /////////////////////////////////////////////
            try
            {
                // The same increment as in _CommandExecution. SOL packets and commands share one
                // counter, so each SOL data or ack packet also consumes a number.
                int seqNo = BitConverter.ToInt32(SessionSeqNo, 0);
                if (seqNo == int.MaxValue)
                {
                    seqNo = 0x00000001;
                }
                else
                {
                    seqNo++;
                }
                SessionSeqNo = BitConverter.GetBytes(seqNo);
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Debug, "Catch DetailException in _CreateSOLPacket");
                // An exception thrown here replaces any exception already leaving the try block.
                throw new IpmiSystemException(de);
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Debug, "Catch Fatal Error in _CreateSOLPacket");

                IpmiDetailException detail = new IpmiDetailException("Fatal Error Occured", 2, e);
                throw new IpmiSystemException(detail);
            }
        }
    }
        /// <summary>
        /// CreateIpmiLanPacket
        /// </summary>
        private byte[] _CreateIpmiLanPacket(IpmiLanMessage payload)
        {
            try
            {
                ////////////////////////////////
                //rqSeqNo change byte
                ////////////////////////////////
                byte[] byte_rqSeqNo = new byte[4];
                // rqSeqNo is between 0 and 63, so its low byte holds the whole value.
                byte_rqSeqNo = BitConverter.GetBytes(rqSeqNo);
                // Shifting left by 2 puts the sequence in the upper six bits and leaves the LUN
                // bits zero. For example, 5 becomes 0x14 and 63 becomes 0xFC.
                payload.rqSeq[0] = (byte)(byte_rqSeqNo[0] << 2);

                // Serializes the message after rqSeq is stamped, so the stamped sequence is part
                // of the bytes that are sent.
                byte[] message = payload.CreateMessaseBytes();

                IpmiLanPacket packet = SelectIpmiVer(null);
                if (protocol == ProtocolType.IPMI15)
                {
                    // With no session ID yet, the auth type is forced to 0, so no auth code is
                    // added below either.
                    if (ByteArryEquals(sessionID, new byte[4]))
                    {
                        packet.AuthType[0] = 0x00;
                    }
                    else
                    {
                        // The packet shares the authType array by reference instead of copying it.
                        packet.AuthType = authType;
                    }
                    packet.Ipmi15SessionID = sessionID;
                    packet.SessionSeqNo = sessionSeqNo;
                }
                else
                {
                    packet.Ipmi20SessionID = SessionID;

                    byte[] ary_zero = new Byte[4];
                    // Same first-in-session rule as the SOL path: a zero sequence becomes 1 once
                    // the managed console session ID is nonzero.
                    if (!ByteArryEquals(plusSessionInfo.mngConsoleSID, ary_zero) && ByteArryEquals(sessionSeqNo, ary_zero))
                    {
                        var bx = new Byte[4];
                        bx[0] = 0x01;
                        sessionSeqNo = bx;
                        packet.SessionSeqNo = sessionSeqNo;
                    }
                    else
                    {
                        packet.SessionSeqNo = sessionSeqNo;
                    }
                    packet.AuthType[0] = 0x06;
                    // Type 0x00 is used for ordinary IPMI messages, and the flag bits 0x40 and
                    // 0x80 are added the same way as for SOL.
                    packet.PayloadType[0] = 0x00;
                    if (plusSessionInfo.payloadAuthenticated)
                    {
                        packet.PayloadType[0] = (byte)(packet.PayloadType[0] | 0x040);
                    }
                    if (plusSessionInfo.payloadEncypted)
                    {
                        packet.PayloadType[0] = (byte)(packet.PayloadType[0] | 0x080);
                    }
                }
                
                byte[] copyPacket = packet.CreateSendBytes(message);

                // Advances after serialization, so this packet keeps the number it was stamped
                // with. The counter starts at 0 and then cycles 1..63, then back to 1, so 0 is
                // only used by the very first request.
                if (rqSeqNo == 63)
                {
                    rqSeqNo = 1;
                }
                else
                {
                    rqSeqNo++;
                }

                // The auth code step runs after the counter moves, so a failure there still
                // consumes a request sequence number.
                if (authType[0] != 0x00)
                {
                    if (!ByteArryEquals(sessionID, new Byte[4]))
                    {
                        return (CreateAndSetAuthCode2LanPacket(copyPacket));
                    }
                }
                return copyPacket;
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Debug, "_CreateIpmiLanPacket catch IpmiDetailException");
                throw new IpmiCreateMessageException(de);
            }
            catch (IpmiInnerException e)
            {
                // Inner exceptions pass through without another creation wrapper.
                throw e;
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "_CreateIpmiLanPacket Fatal Error occured");
                IpmiDetailException detail = new IpmiDetailException("Fatal error", 2, e);
                throw new IpmiCreateMessageException(detail);
            }

        }

        /// <summary>
        /// OemCreateIpmiLanPacket
        /// </summary>
        private byte[] _OemCreateIpmiLanPacket(IpmiLanMessage payload, byte[] OemIANA, byte[] OemPayloadID)
        {
            try
            {
                ////////////////////////////////
                //rqSeqNo change byte
                ////////////////////////////////
                byte[] byte_rqSeqNo = new byte[4];
                byte_rqSeqNo = BitConverter.GetBytes(rqSeqNo);
                // Same six-bit request sequence stamping as _CreateIpmiLanPacket, and it shares
                // the same counter.
                payload.rqSeq[0] = (byte)(byte_rqSeqNo[0] << 2);

                byte[] message = payload.CreateMessaseBytes();

                IpmiLanPacket packet = SelectIpmiVer(null);
                if (protocol == ProtocolType.IPMI15)
                {
                    // Under IPMI 1.5 the OEM IANA and payload ID are not applied, so the packet
                    // matches a plain IPMI 1.5 request.
                    packet.AuthType = (byte[])authType.Clone();
                    packet.Ipmi15SessionID = sessionID;
                    packet.SessionSeqNo = sessionSeqNo; 
                    // With no session ID the cloned auth type is set to 0. Otherwise the shared
                    // authType array is used.
                    if (ByteArryEquals(sessionID, new Byte[4]))
                    {
                        packet.AuthType[0] = 0x00;
                    }
                    else
                    {
                        packet.AuthType = authType;
                    }
                }
                else
                {
                    packet.Ipmi20SessionID = SessionID;

                    byte[] ary_zero = new Byte[4];
                    if (!ByteArryEquals(plusSessionInfo.mngConsoleSID, ary_zero) && ByteArryEquals(sessionSeqNo, ary_zero))
                    {
                        var bx = new Byte[4];
                        bx[0] = 0x01;
                        sessionSeqNo = bx;
                        packet.SessionSeqNo = bx;
                    }
                    else
                    {
                        packet.SessionSeqNo = sessionSeqNo;
                    }
                    packet.AuthType[0] = 0x06;
                    // Only IPMI 2.0 packets carry the OEM IANA and payload ID.
                    packet.OemIANA = OemIANA;
                    packet.OEMpayloadID = OemPayloadID;
                    // 0x02 is the OEM payload type. On replies with this type, the verifiers read
                    // the session ID at offset 0x0D instead of 0x06.
                    packet.PayloadType[0] = 0x02;
                    if (plusSessionInfo.payloadAuthenticated)
                    {
                        packet.PayloadType[0] = (byte)(packet.PayloadType[0] | 0x040);
                    }
                    if (plusSessionInfo.payloadEncypted)
                    {
                        packet.PayloadType[0] = (byte)(packet.PayloadType[0] | 0x080);
                    }
                }
                
                byte[] copyPacket = packet.CreateSendBytes(message);

                // The same 1..63 cycle as the non-OEM builder. Both advance one shared rqSeqNo.
                if (rqSeqNo == 63)
                {
                    rqSeqNo = 1;
                }
                else
                {
                    rqSeqNo++;
                }

                if (authType[0] != 0x00)
                {
                    if (!ByteArryEquals(sessionID, new Byte[4]))
                    {
                        return (CreateAndSetAuthCode2LanPacket(copyPacket));
                    }
                }
                return copyPacket;
            }
            catch (IpmiDetailException de)
            {
                Logging.Write(Logging.Loglevel.Debug, "_CreateIpmiLanPacket catch IpmiDetailException");
                throw new IpmiCreateMessageException(de);
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "_CreateIpmiLanPacket Fatal Error occured");
                IpmiDetailException detail = new IpmiDetailException("Fatal error", 2, e);
                throw new IpmiCreateMessageException(detail);
            }
        }


        /// <summary>
        /// Byte array comparison
        /// </summary>
        /// <param name="source1"></param>
        /// <param name="source2"></param>
        /// <returns>true:Equal false:Non-equivalent</returns>
        private bool ByteArryEquals(byte[] source1, byte[] source2)
        {
            // Arrays of different lengths are never equal. A null argument throws
            // NullReferenceException here instead of returning false.
            if (source1.Length != source2.Length)
            {
                return false;
            }
            for (int i = 0; i < source1.Length; i++)
            {
                // Stops at the first differing byte. The time taken therefore depends on where the
                // arrays differ.
                if (source1[i] != source2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Closing Session
        /// </summary>
        public void SessionClose()
        {
            try
            {
                // Any exception from Close is swallowed, so closing never throws and a repeat call
                // is harmless here.
                Close();
            }
            catch (Exception) { }
        }

        #endregion 

        #region utility

        internal static int RmcpSendRetryTime
        {
            get
            {
                // Read from application settings each time it is used, so a changed setting takes
                // effect on the next send.
                return Settings.Default.RmcpSendRetryTime;
            }
        }

        private static int OpenSessionTimeout
        {
            get
            {
                // The setting is in seconds and is converted to milliseconds. For example, 5
                // becomes 5000.
                return Settings.Default.OpenSessionTimeout * 1000;
            }
        }

        private static int CommandTimeout
        {
            get
            {
                // Also in seconds converted to milliseconds. It is applied after a successful
                // out-of-session exchange.
                return Settings.Default.CommandTimeout * 1000;
            }
        }

        internal byte[] OutOfSessionIpmiSendPacket(byte[] ipmiLanPacket)
        {
            byte[] receiveMessage = null;

            // Makes RmcpSendRetryTime + 1 attempts. For example, a setting of 2 tries with retry =
            // 0, 1 and 2.
            for (int retry = 0; retry <= RmcpSendRetryTime; retry++)
            {
                try
                {
                    // The longer open-session timeout applies only to this exchange. On success
                    // the command timeout is set again before returning.
                    SetSocketReceiveTimeout(OpenSessionTimeout);
                    receiveMessage = ipmiSendPacket(ipmiLanPacket);
                    SetSocketReceiveTimeout(CommandTimeout);
                    return receiveMessage;
                }
                catch (IpmiException ex)
                {
                    // On the last attempt any IpmiException is logged and rethrown, whatever its
                    // error code.
                    if (retry == RmcpSendRetryTime)
                    {
                        string message = string.Format(
                            "OutOfSessionIpmiSendPacket failed. ErrorCode: {0}, retry count: {1}"
                            , ex.ErrorCode, retry);
                        Logging.Write(Logging.Loglevel.Error, message);
                        throw;
                    }
                    else if (ex.ErrorCode%10000 == 3001)
                    {
                        // Only error codes whose last four digits are 3001 are retried, for
                        // example 3001 or 13001. Any other code is rethrown at once.
                        string message = string.Format(
                            "OutOfSessionIpmiSendPacket failed and retry. ErrorCode: {0}, retry count: {1}"
                            , ex.ErrorCode, retry);
                        Logging.Write(Logging.Loglevel.Warning, message);
                        continue;
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // Reached only if the loop never runs, which happens when the retry setting is
            // negative. The loop body otherwise always returns or throws.
            string returnError = "Unreachable path in OutOfSessionIpmiSendPacket method.";
            Logging.Write(Logging.Loglevel.Error, returnError);
            throw new IpmiSystemException(new IpmiDetailException(returnError, 2));
        }

        /// <summary>
        /// ipmiSendPacket
        /// </summary>
        public byte[] ipmiSendPacket(byte[] ipmiLanPacket)
        {
            try
            {
                // Delegates to the client's SendPacket, which sends and returns the reply
                // datagram.
                return SendPacket(ipmiLanPacket);
            }
            catch (IpmiDetailException detail) 
            {
                Logging.Write(Logging.Loglevel.Debug, "ipmiSendPacket catch IpmiDetailException");
                // Detail exceptions from the socket layer become IpmiSocketException.
                throw new IpmiSocketException("SendPacket Error", detail);
            }
            catch (IpmiInnerException)
            {
                throw;
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "ipmiSendPacket catch Fatal Error ");
                // Unexpected failures become IpmiSocketException with detail code 2.
                IpmiDetailException detail = new IpmiDetailException("Fatal error", 2, e);
                throw new IpmiSocketException("Fatal Error", detail);
            }
        }

        /// <summary>
        /// IPMI1.5or2.0select
        /// </summary>
        public IpmiLanPacket SelectIpmiVer(byte[] authCode)
        {
            IpmiLanPacket packet = null;
            try
            {
                if (protocol == ProtocolType.IPMI15)
                {
                    // authCode is passed to the packet constructor. Callers here always pass null,
                    // so no code is preset.
                    if (authCode == null)
                    {
                        packet = new Ipmi15LanPacket(null, null);
                    }
                    else
                    {
                        packet = new Ipmi15LanPacket(authCode, null);
                    }
                }
                else
                {
                    if (authCode == null)
                    {
                        // IPMI 2.0 packets receive plusSessionInfo by reference, so keys and flags
                        // set later on this object are visible to them.
                        packet = new Ipmi20LanPacket(null, plusSessionInfo);
                    }
                    else
                    {
                        packet = new Ipmi20LanPacket(authCode, plusSessionInfo);
                    }
                }
                return packet;
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "SelectIpmiVer catch Fatal Error ");
                throw new IpmiDetailException("Fatal error", 2, e);
            }
        }

        /// <summary>
        /// Parses a SOL reply the same way VerifyMessage parses a command reply. It returns null
        /// for IPMI 2.0 payloads whose type bit 0 is clear, and it skips the checksum and command
        /// checks because SOL data has no IPMI message header.
        /// </summary>
        public byte[] VerifySOLMessage(byte[] message)
        {
            int startIndex = 0;
            byte[] retMessage = null;
            Logging.Write(Logging.Loglevel.Debug, "Verify Message() : protocol " + Enum.GetName(typeof(ProtocolType), protocol));

            //IPMI1.5
            if (protocol == ProtocolType.IPMI15)
            {
                try
                {
                    // Auth type 0 means there is no 16-byte auth code, so the length byte is at 13
                    // and the message starts at 14. For example, a length byte of 7 copies bytes
                    // 14–20.
                    if (message[4] == 0x00)
                    {
                        byte flag;

                        // The byte read here is not used afterward. On a datagram shorter than 21
                        // bytes it throws, and the SystemException catch below turns that into
                        // detail code 3.
                        flag = message[14 + 6];
                        startIndex = 14;
                        int length = message[startIndex - 1];
                        retMessage = new byte[length];
                        Array.Copy(message, startIndex, retMessage, 0, retMessage.Length);
                        Logging.Write(Logging.Loglevel.Debug, "Verify Message response : " + Utility.BytesToString(retMessage));
                    }
                    else
                    {
                        byte flag;
                        flag = message[14 + AuthCodeLength + 6];
                        // With an auth code present, the offsets move by 16: the length byte is at
                        // 29 and the message starts at 30.
                        startIndex = 14 + AuthCodeLength;
                        int length = message[startIndex - 1];
                        retMessage = new byte[length];
                        Array.Copy(message, startIndex, retMessage, 0, retMessage.Length);

                        byte[] msgAuth = new byte[16];
                        byte[] tmpAuth = new byte[16];

                        // For auth type 0x02 the expected code is CalcMD5 over the password, the
                        // session ID (bytes 9–12), the message and the sequence (bytes 5–8). It is
                        // compared with the 16 bytes at 13.
                        if (message[4] == 0x02)
                        {
                            byte[] bSessionID = new byte[4];
                            byte[] bSessionSeq = new byte[4];
                            Encryptions enc = new Encryptions();

                            Array.Copy(message, 0x05, bSessionSeq, 0, bSessionSeq.Length);
                            Array.Copy(message, 0x09, bSessionID, 0, bSessionID.Length);
                            Array.Copy(message, 0x0D, msgAuth, 0, authCode.Length);
                            tmpAuth = enc.CalcMD5(passwd, bSessionID, retMessage, bSessionSeq);
                        }
                        else if (message[4] == 0x04)
                        {
                            // For auth type 0x04 the code must equal the 16-byte zero-padded
                            // password buffer.
                            Array.Copy(message, 0x0D, msgAuth, 0, authCode.Length);
                            Array.Copy(passwd, 0, tmpAuth, 0, passwd.Length);
                        }
                        else
                        {
                            // Any other IPMI 1.5 auth type is rejected with detail code 9.
                            string eMSG = String.Format("Verify Message Not Support Auth Algorithm.");
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException detail2 = new IpmiDetailException("VerifyMessage IPMI1.5 Array Copy failed", 9);
                            throw new IpmiAnalyzeMessageException(eMSG, detail2);
                        }
                        // All 16 bytes are compared, and the first mismatch raises detail code 53.
                        for (int i = 0; i < tmpAuth.Length; i++)
                        {
                            if ((tmpAuth[i] != msgAuth[i]))
                            {
                                string eMSG = String.Format("Verify Message auth code Error.");
                                Logging.Write(Logging.Loglevel.Error, eMSG);
                                IpmiDetailException detail2 = new IpmiDetailException("VerifyMessage IPMI1.5 Array Copy failed", 53);
                                throw new IpmiAnalyzeMessageException(eMSG, detail2);
                            }
                        }
                    }
                }
                catch (IpmiAnalyzeMessageException)
                {
                    throw;
                }
                catch (System.SystemException e)
                {
                    // Out-of-range reads and copies on a short datagram become an
                    // IpmiAnalyzeMessageException with detail code 3.
                    Logging.Write(Logging.Loglevel.Error, "VerifyMessage IPMI1.5 Array Copy failed");
                    IpmiDetailException detail = new IpmiDetailException("VerifyMessage IPMI1.5 Array Copy failed", 3, e);
                    throw new IpmiAnalyzeMessageException(detail);
                }
            }
            //IPMI20
            else
            {
                // IPMI 2.0 offsets: the auth type is at 4, the payload type at 5, and the session
                // ID at 6. For OEM replies the session ID moves to 0x0D.
                int indexAuthType = 0x04;
                int indexPayload = 0x05;
                int indexSID = 0x06;
                int plLength = 0;

                //Authentication format check
                if ((byte)(message[indexAuthType] & 0x07) != 0x06)
                {
                    // Only the low three bits of the auth type byte are compared with 0x06. Any
                    // other value is rejected with detail code 2.
                    string strMsg = String.Format("AuthCode Error received  = {0:x}", (byte)(message[indexAuthType] & 0x07));
                    Logging.Write(Logging.Loglevel.Error, strMsg);
                    IpmiDetailException exException = new IpmiDetailException(strMsg, 2);
                    throw new IpmiAnalyzeMessageException(exException);
                }

                //OEM Payload format @Session ID
                if ((byte)(message[indexPayload] & 0x3F) == 0x02)
                {
                    // Bits 0x40 and 0x80 are masked off with 0x3F, so an authenticated or
                    // encrypted OEM reply still gets the 0x0D offset.
                    indexSID = 0x0D;
                }
                //ID SEssion check
                byte[] bSID = new byte[4];
                // A zero session ID is accepted without comparison. Any nonzero ID must equal
                // rmtConsoleSID or the reply is rejected with detail code 6.
                Array.Copy(message, indexSID, bSID, 0, bSID.Length);
                if (BitConverter.ToInt32(bSID, 0) != 0)
                {
                    if (!(ByteArryEquals(bSID, plusSessionInfo.rmtConsoleSID)))
                    {
                        string strMsg = String.Format("Invalid SID received value  = {0}", Utility.BytesToString(bSID));
                        Logging.Write(Logging.Loglevel.Error, strMsg);
                        IpmiDetailException exException = new IpmiDetailException(strMsg, 6);
                        throw new IpmiAnalyzeMessageException(exException);
                    }
                }

                // The payload starts 10 bytes after the session ID: 4 bytes of ID, 4 of sequence
                // and 2 of length. The length is read from the 2 bytes before it as a 16-bit value
                // in machine order. For example, 0x20,0x00 gives 32 on little-endian hosts.
                int plHeadIndex = indexSID + 10;

                //PayloadType to read length
                plLength = BitConverter.ToChar(message, (plHeadIndex - 2));

                //Decrypt check
                Encryptions enc = new Encryptions();

                // Payloads with type bit 0 clear are not treated as SOL data. Null is returned
                // before any decryption or integrity check.
                if ((byte)(message[indexPayload] & 0x01) != 0x01)
                {
                    return null;
                }
                else
                {
                    //payload decrypt
                    if ((byte)(message[indexPayload] & 0x80) == 0x80)
                    {
                        // Only confidentiality type 0x01 is decrypted. The first 16 payload bytes
                        // are the IV, and the rest are decrypted with K2 and then unpadded. For
                        // example, plLength 48 gives a 16-byte IV and 32 bytes of ciphertext.
                        if (plusSessionInfo.confidenceType[0] == 0x01)
                        {
                            try
                            {
                                byte[] plIV = new byte[AuthCodeLength];

                                // A payload shorter than 16 bytes gives a negative array size. The
                                // OverflowException that follows is a SystemException, so it is
                                // reported as detail code 52.
                                byte[] encpPL = new byte[plLength-plIV.Length];
                                Array.Copy(message, plHeadIndex, plIV, 0, plIV.Length);
                                Array.Copy(message, (plHeadIndex + plIV.Length), encpPL, 0, encpPL.Length);
                                byte[] decpPL = enc.AES_CBC_128Decryption(plusSessionInfo.K2, plIV, encpPL);
                                retMessage = enc.Unpad(decpPL);
                            }
                            catch (IpmiDetailException e)
                            {
                                string eMSG = String.Format("Verify Message Decryption Error");
                                Logging.Write(Logging.Loglevel.Error, eMSG);
                                throw new IpmiAnalyzeMessageException(eMSG, e);
                            }
                            catch (SystemException)
                            {
                                string eMSG = String.Format("Verify Message Decryption Error. Message = {0}", Utility.BytesToString(message));
                                Logging.Write(Logging.Loglevel.Error, eMSG);
                                IpmiDetailException e = new IpmiDetailException(eMSG, 52);
                                throw new IpmiAnalyzeMessageException(e);
                            }
                        }
                        else
                        {
                            // An encrypted reply under any other confidentiality type is rejected
                            // with detail code 8.
                            string eMSG = String.Format("Confidence Type not supported");
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException e = new IpmiDetailException(eMSG, 8);
                            throw new IpmiAnalyzeMessageException(e);
                        }
                    }
                    else
                    {
                        try
                        {
                            // An unencrypted payload is copied as is. A datagram shorter than its
                            // length field claims is rejected with detail code 3.
                            retMessage = new byte[plLength];
                            Array.Copy(message, plHeadIndex, retMessage, 0, retMessage.Length);
                        }
                        catch (Exception)
                        {
                            string eMSG = String.Format("Verify Message Payload Copy Error Received Message = {0}", Utility.BytesToString(message));
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException e = new IpmiDetailException(eMSG, 3);
                            throw new IpmiAnalyzeMessageException(e);
                        }
                    }
                    // When the session requires authentication, a reply without the 0x40 bit is
                    // refused even if it is otherwise well formed.
                    if (plusSessionInfo.payloadAuthenticated && (byte)(message[indexPayload] & 0x40) != 0x40)
                    {
                        string eMSG = String.Format("Verify Message Not Authorized Received Message = {0}", Utility.BytesToString(message));
                        Logging.Write(Logging.Loglevel.Error, eMSG);
                        IpmiDetailException e = new IpmiDetailException(eMSG, 7);
                        throw new IpmiAnalyzeMessageException(e);
                    }
                    //payload auth check
                    if ((byte)(message[indexPayload] & 0x40) == 0x40)
                    {
                        byte[] auth = null;
                        byte[] calcData = null;
                        try
                        {
                            // The integrity check covers everything from byte 4 up to the last 12
                            // bytes, which hold the HMAC-SHA1-96 code. For example, a 60-byte
                            // datagram checks bytes 4–47 against bytes 48–59.
                            calcData = new byte[message.Length - 4 - 12];
                            Array.Copy(message, 0x04, calcData, 0, calcData.Length);
                            auth = new byte[12];
                            Array.Copy(message, message.Length - 12, auth, 0, auth.Length);
                        }
                        catch (Exception ex)
                        {
                            string eMSG = String.Format("Verify Message Payload Auth Out of range. Received Message = {0}", Utility.BytesToString(message));
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException e = new IpmiDetailException(eMSG, 3, ex);
                            throw new IpmiAnalyzeMessageException(e);
                        }
                        // A code that does not match under K1 is rejected with detail code 7, the
                        // same code used for missing authentication.
                        if (!(enc.HmacSha1_96Decode(plusSessionInfo.K1, auth, calcData)))
                        {
                            string eMSG = String.Format("Verify Message Not Authorized Received Message = {0}", Utility.BytesToString(message));
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException e = new IpmiDetailException(eMSG, 7);
                            throw new IpmiAnalyzeMessageException(e);
                        }
                    }
                }
            }
            return retMessage;
        }

        /// <summary>
        /// Verifies a command reply. The parsing is the same as VerifySOLMessage, but every IPMI
        /// 2.0 payload type is processed, and the checksum and command checks run on the extracted
        /// message.
        /// </summary>
        public byte[] VerifyMessage(byte[] message, byte cmd)
        {
            ////////////////////////////////////////
            //Check
            ///////////////////////////////////////
            int startIndex = 0;
            byte[] retMessage = null;
            Logging.Write(Logging.Loglevel.Debug, "Verify Message() : protocol " + Enum.GetName(typeof(ProtocolType), protocol));

            //IPMI1.5
            if (protocol == ProtocolType.IPMI15)
            {
                try
                {
                    // The IPMI 1.5 unauthenticated layout is handled as in VerifySOLMessage: the
                    // length byte is at 13 and the message is copied from 14.
                    if (message[4] == 0x00)
                    {
                        byte flag;
                            flag = message[14 + 6];
                            startIndex = 14;
                            int length = message[startIndex - 1];
                            retMessage = new byte[length];
                            Array.Copy(message, startIndex, retMessage, 0, retMessage.Length);
                            Logging.Write(Logging.Loglevel.Debug, "Verify Message response : " + Utility.BytesToString(retMessage));
                    }
                    else
                    {
                        byte flag;
                            flag = message[14 + AuthCodeLength + 6];
                            startIndex = 14 + AuthCodeLength;
                            int length = message[startIndex - 1];
                            retMessage = new byte[length];
                            Array.Copy(message, startIndex, retMessage, 0, retMessage.Length);

                        byte[] msgAuth = new byte[16];
                        byte[] tmpAuth = new byte[16];

                        // The same MD5 and straight-password checks as the SOL verifier, with
                        // detail code 9 for an unknown type and 53 for a mismatch.
                        if (message[4] == 0x02)
                        {
                            byte[] bSessionID = new byte[4];
                            byte[] bSessionSeq = new byte[4];
                            Encryptions enc = new Encryptions();

                            Array.Copy(message, 0x05, bSessionSeq, 0, bSessionSeq.Length);
                            Array.Copy(message, 0x09, bSessionID, 0, bSessionID.Length);
                            Array.Copy(message, 0x0D, msgAuth, 0, authCode.Length);
                            tmpAuth = enc.CalcMD5(passwd, bSessionID, retMessage, bSessionSeq);
                        }
                        else if (message[4] == 0x04)
                        {
                            Array.Copy(message, 0x0D, msgAuth, 0, authCode.Length);
                            Array.Copy(passwd, 0, tmpAuth, 0, passwd.Length);
                        }
                        else
                        {
                            string eMSG = String.Format("Verify Message Not Support Auth Algorithm.");
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException detail2 = new IpmiDetailException("VerifyMessage IPMI1.5 Array Copy failed", 9);
                            throw new IpmiAnalyzeMessageException(eMSG, detail2);
                        }
                        for (int i = 0; i < tmpAuth.Length; i++)
                        {
                            if ((tmpAuth[i] != msgAuth[i]))
                            {
                                string eMSG = String.Format("Verify Message auth code Error.");
                                Logging.Write(Logging.Loglevel.Error, eMSG);
                                IpmiDetailException detail2 = new IpmiDetailException("VerifyMessage IPMI1.5 Array Copy failed", 53);
                                throw new IpmiAnalyzeMessageException(eMSG, detail2);
                            }
                        }
                    }
                }
                catch (IpmiAnalyzeMessageException)
                {
                    throw;
                }
                catch (System.SystemException e)
                {
                    Logging.Write(Logging.Loglevel.Error, "VerifyMessage IPMI1.5 Array Copy failed");
                    IpmiDetailException detail = new IpmiDetailException("VerifyMessage IPMI1.5 Array Copy failed", 3, e);
                    throw new IpmiAnalyzeMessageException(detail);
                }
            }
            //IPMI20
            else
            {
                int indexAuthType = 0x04;
                int indexPayload = 0x05;
                int indexSID = 0x06;
                int plLength = 0;

                //Authentication format check
                if ((byte)(message[indexAuthType] & 0x07) != 0x06)
                {
                    string strMsg = String.Format("AuthCode Error received  = {0:x}", (byte)(message[indexAuthType] & 0x07));
                    Logging.Write(Logging.Loglevel.Error, strMsg);
                    IpmiDetailException exException = new IpmiDetailException(strMsg, 2);
                    throw new IpmiAnalyzeMessageException(exException);
                }

                //OEM Payload format @Session ID
                if ((byte)(message[indexPayload] & 0x3F) == 0x02)
                {
                    indexSID = 0x0D;
                }
                //ID SEssion check
                byte[] bSID = new byte[4];
                Array.Copy(message, indexSID, bSID, 0, bSID.Length);
                if (BitConverter.ToInt32(bSID,0) != 0)
                {
                    if (!( ByteArryEquals (bSID, plusSessionInfo.rmtConsoleSID)))
                    {
                        string strMsg = String.Format("Invalid SID received value  = {0}",Utility.BytesToString( bSID));
                        Logging.Write(Logging.Loglevel.Error, strMsg);
                        IpmiDetailException exException = new IpmiDetailException(strMsg, 6);
                        throw new IpmiAnalyzeMessageException(exException);
                    }
                }

                // The payload position and 16-bit length are derived the same way as in the SOL
                // verifier.
                int plHeadIndex = indexSID + 10;
                
                //PayloadType to read length
               plLength = BitConverter.ToChar( message,( plHeadIndex - 2 ));
 
                //Decrypt check
                Encryptions enc = new Encryptions();

                // Unlike the SOL verifier there is no payload-type bit 0 gate, so every reply is
                // decrypted or copied here.
                if ((byte)(message[indexPayload] & 0x80) == 0x80)
                {
                    if (plusSessionInfo.confidenceType[0] == 0x01)
                    {
                        try
                        {
                            byte[] plIV = new byte[AuthCodeLength];

                            byte[] encpPL = new byte[plLength-plIV.Length];
                            Array.Copy(message, plHeadIndex, plIV, 0, plIV.Length);
                            Array.Copy(message, (plHeadIndex + plIV.Length), encpPL, 0, encpPL.Length);
                            byte[] decpPL = enc.AES_CBC_128Decryption(plusSessionInfo.K2, plIV, encpPL);
                            retMessage = enc.Unpad(decpPL);
                        }
                        catch (IpmiDetailException e)
                        {
                            string eMSG = String.Format("Verify Message Decryption Error");
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            throw new IpmiAnalyzeMessageException(eMSG, e);
                        }
                        catch (SystemException)
                        {
                            string eMSG = String.Format("Verify Message Decryption Error. Message = {0}", Utility.BytesToString(message));
                            Logging.Write(Logging.Loglevel.Error, eMSG);
                            IpmiDetailException e = new IpmiDetailException(eMSG, 52);
                            throw new IpmiAnalyzeMessageException(e);
                        }
                    }
                    else
                    {
                        string eMSG = String.Format("Confidence Type not supported");
                        Logging.Write(Logging.Loglevel.Error, eMSG);
                        IpmiDetailException e = new IpmiDetailException(eMSG, 8);
                        throw new IpmiAnalyzeMessageException(e);
                    }
                }
                else
                {
                    try
                    {
                        retMessage = new byte[plLength];
                        Array.Copy(message, plHeadIndex, retMessage, 0, retMessage.Length);
                    }
                    catch (Exception)
                    {
                        string eMSG = String.Format("Verify Message Payload Copy Error Received Message = {0}", Utility.BytesToString(message));
                        Logging.Write(Logging.Loglevel.Error, eMSG);
                        IpmiDetailException e = new IpmiDetailException(eMSG, 3);
                        throw new IpmiAnalyzeMessageException(e);
                    }
                }
                // Authentication and integrity checks run exactly as in the SOL verifier, using K1
                // and the trailing 12 bytes.
                if (plusSessionInfo.payloadAuthenticated && (byte)(message[indexPayload] & 0x40) != 0x40)
                {
                    string eMSG = String.Format("Verify Message Not Authorized Received Message = {0}", Utility.BytesToString(message));
                    Logging.Write(Logging.Loglevel.Error, eMSG);
                    IpmiDetailException e = new IpmiDetailException(eMSG, 7);
                    throw new IpmiAnalyzeMessageException(e);
                }
                 //payload auth check
                if ((byte)(message[indexPayload] & 0x40) == 0x40)
                {
                    byte[] auth = null;
                    byte[] calcData = null;
                    try
                    {
                        calcData = new byte[message.Length - 4 - 12];
                        Array.Copy(message, 0x04, calcData, 0, calcData.Length);
                        auth = new byte[12];
                        Array.Copy(message, message.Length - 12, auth, 0, auth.Length);
                    }
                    catch (Exception ex)
                    {
                        string eMSG = String.Format("Verify Message Payload Auth Out of range. Received Message = {0}", Utility.BytesToString(message));
                        Logging.Write(Logging.Loglevel.Error, eMSG);
                        IpmiDetailException e = new IpmiDetailException(eMSG, 3, ex);
                        throw new IpmiAnalyzeMessageException(e);
                    }
                    if (!(enc.HmacSha1_96Decode(plusSessionInfo.K1, auth, calcData)))
                    {
                        string eMSG = String.Format("Verify Message Not Authorized Received Message = {0}", Utility.BytesToString(message));
                        Logging.Write(Logging.Loglevel.Error, eMSG);
                        IpmiDetailException e = new IpmiDetailException(eMSG, 7);
                        throw new IpmiAnalyzeMessageException(e);
                    }
                }
                // A message shorter than 6 bytes is rejected here with detail code 3, before the
                // checksum and command checks.
                if (retMessage.Length >= 6)
                {
                    byte flag = retMessage[6];
                }
                else
                {
                    string eMSG = String.Format("Verify Message Out of range. Received Message = {0}", Utility.BytesToString(message));
                    Logging.Write(Logging.Loglevel.Error, eMSG);
                    IpmiDetailException e = new IpmiDetailException(eMSG, 3);
                    throw new IpmiAnalyzeMessageException(e);
                }
            }
            //CheckSum check
            if (!Checksum(retMessage,0x00))
            {
                // A failed checksum on the extracted message is reported with detail code 4, and
                // the whole raw datagram is logged.
                string  eMSG = String.Format("Verify Message Check Sum Error. Received Message = {0}", Utility.BytesToString(message));
                Logging.Write(Logging.Loglevel.Error, eMSG);
                IpmiDetailException e = new IpmiDetailException(eMSG, 4);
                throw new IpmiAnalyzeMessageException(e);
            }
            Logging.Write(Logging.Loglevel.Debug, "Checksum OK");
            //command check
            if (cmd != retMessage[0x05])
            {
                // The reply's command byte at index 5 must equal the request's command, otherwise
                // detail code 2 is raised.
                string eMSG = String.Format("Verify Message Return command name Error. Received cmd = {0:x}", retMessage[0x05]);
                Logging.Write(Logging.Loglevel.Error, eMSG);
                IpmiDetailException e = new IpmiDetailException(eMSG, 2);
                throw new IpmiAnalyzeMessageException(e);
            }
            Logging.Write(Logging.Loglevel.Debug, "Response Data Command Value OK");

            // The whole IPMI message is returned, including addresses, checksums and the
            // completion code at index 6.
            return retMessage;
        }
        /// <summary>
        /// CheckSum
        /// </summary>
        private bool Checksum(byte[] message, int startIndex)
        {
            try
            {
                // At least the three bytes covered by the first checksum must be present. Anything
                // shorter fails the check.
                if (startIndex + 3 > message.Length)
                {
                    Logging.Write(Logging.Loglevel.Error, "CheckSum Out of range");
                    //x:substandard length
                    return false;
                }

                int calcVar = 0x00;
                int x = 0x00;
                //CheckSum1
                for (x = 0; x <= 2; x++)
                {
                    // The first checksum covers bytes 0–2, and their sum must be a multiple of
                    // 256. For example, 0x81 + 0x1C + 0x63 = 0x100 passes.
                    calcVar = calcVar + message[startIndex + x];
                }
                //modulus arithmetic
                if ((calcVar % 0x100) != 0)
                {
                    return false;
                }

                //CheckSum2
                calcVar = 0x00;
                // x continues from 3, so the second sum runs from byte 3 through the final
                // checksum byte. For example, 0x20, 0x04, 0x01, 0x00 and then 0xDB add up to 0x100
                // and pass.
                for (; x <= (message.Length - startIndex - 1); x++)
                {
                    calcVar = calcVar + message[startIndex + x];
                }
                //modulus arithmetic
                if ((calcVar % 0x100) != 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception during summing is reported as a failed checksum, not thrown.
                return false;
            }
        }
        /// <summary>
        /// Setting AuthCode
        /// </summary>
        public byte[] CreateAndSetAuthCode2LanPacket(byte[] ipmiLanPacket)
        {
            try
            {
                Logging.Write(Logging.Loglevel.Debug, "Entering CreateAndSetAuthCode2LanPacket()");
                Logging.Write(Logging.Loglevel.Debug, "ipmiLanPakcet = " + Utility.BytesToString(ipmiLanPacket));
                int length = 0;
                Encryptions enc = new Encryptions();
                // Expects the packet without an auth code, with the message length at byte 13 and
                // the message starting at 14.
                length = ipmiLanPacket[13];
                byte[] message = new Byte[length];
                Array.Copy(ipmiLanPacket, 14, message, 0, message.Length);

                if (this.AuthType[0] == 0x02)
                {
                    // The MD5 code is computed from the protocol-specific password buffer, the
                    // session ID, the message and the current session sequence number, before the
                    // finally block advances it.
                    this.authCode = enc.CalcMD5(this.Password, this.SessionID, message, this.SessionSeqNo);
                    Logging.Write(Logging.Loglevel.Debug, "authCode(return value : enc.CalcMD5()) = " + Utility.BytesToString(authCode));
                }
                else if (this.AuthType[0] == 0x04)
                {
                    // For password authentication the code is the 16-byte zero-padded passwd
                    // buffer, independent of protocol.
                    this.authCode = new byte[16];
                    Logging.Write(Logging.Loglevel.Debug, "authCode(auth code value : password) = " + Utility.BytesToString(authCode));
                    Array.Copy(passwd, 0, authCode, 0, passwd.Length);
                }
                else
                {
                    // Any other auth type fails with detail code 9, wrapped as an
                    // IpmiActivateSessionException.
                    Logging.Write(Logging.Loglevel.Error, String.Format("Activate Session : CreateAndSetAuthCode2LanPacket() :not support Auth type Exception. {0:X}h", this.AuthType[0]));
                    IpmiDetailException detail2 = new IpmiDetailException("Activate Session: not support Auth type Exception. ", 9);
                    throw new IpmiActivateSessionException(detail2);
                }

                // The auth code is spliced in after byte 12. Bytes 0–12 are kept, the code fills
                // 13–28, and the original bytes from 13 onward move 16 places. For example, a
                // 30-byte input becomes 46 bytes, with the old byte 13 now at 29.
                byte[] SendPacket= new Byte[ipmiLanPacket.Length + authCode.Length];
                Array.Copy(ipmiLanPacket, 0, SendPacket, 0, 13);
                Array.Copy(authCode, 0, SendPacket, 13, authCode.Length);
                Array.Copy(ipmiLanPacket, 13, SendPacket, 29, ipmiLanPacket.Length - 13);

                return SendPacket;
            }
            catch (System.ArgumentOutOfRangeException ae)
            {
                Logging.Write(Logging.Loglevel.Error, " CreateAndSetAuthCode2LanPacket() : array out of range exception.");
                // Copy ranges that do not fit the packet become an IpmiActivateSessionException
                // with detail code 125.
                IpmiDetailException detail1 = new IpmiDetailException("Activate Session: array out of range exception", 125, ae);
                throw new IpmiActivateSessionException(detail1);
            }
            catch (System.ArgumentException e)
            {
                Logging.Write(Logging.Loglevel.Error, "Activate Session : CreateAndSetAuthCode2LanPacket(): password parameter error");
                // Other argument errors are reported as a password parameter problem, also with
                // detail code 125.
                IpmiDetailException detail2 = new IpmiDetailException("Activate Session: password parameter error", 125, e);
                throw new IpmiActivateSessionException(detail2);
            }
            catch (IpmiDetailException e)
            {
                Logging.Write(Logging.Loglevel.Error, "Activate Session : IpmiDetailException Occured. CalcMD5 Error.");
                // Detail exceptions, such as those from CalcMD5, are logged and passed on
                // unwrapped.
                throw e;
            }
            catch (IpmiActivateSessionException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "Activate Session : internal error occured.");
                // Anything else is wrapped as an IpmiActivateSessionException with detail code 2.
                IpmiDetailException detail = new IpmiDetailException("Activate Session: internal error occured", 2, e);
                throw new IpmiActivateSessionException(detail);
            }
        }
        #endregion
    }
}
