// Stand-in for the WinSNMP API (wsnmp32.dll) that 046's TrapWrapper calls. wsnmp32.dll can't be
// had here, so this managed replacement holds only the members TrapWrapper uses: a session that
// really receives SNMPv1/v2c trap datagrams on UDP (SnmpAPI.TrapPort: the "SnmpTrapPort" app
// setting, else 162), decodes them (BER) and, as WinSNMP's untranslated v2 mode does, hands each
// one to the session's callback as an SNMPv2 trap (an SNMPv1 trap converted as RFC 3584 3.1 says).
// Handles are numbers standing for objects kept here; strings and OIDs handed out through
// smiOCTETS/smiOID live in unmanaged memory until SnmpFreeDescriptor.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace ZenvoNor.Core
{
    public enum SNMPAPI_STATUS
    {
        SNMPAPI_FAILURE = 0,
        SNMPAPI_SUCCESS = 1,
        SNMPAPI_ALLOC_ERROR = 2,
        SNMPAPI_CONTEXT_INVALID = 3,
        SNMPAPI_ENTITY_INVALID = 5,
        SNMPAPI_INDEX_INVALID = 7,
        SNMPAPI_NOOP = 8,
        SNMPAPI_OID_INVALID = 9,
        SNMPAPI_OUTPUT_TRUNCATED = 11,
        SNMPAPI_PDU_INVALID = 12,
        SNMPAPI_SESSION_INVALID = 13,
        SNMPAPI_SYNTAX_INVALID = 14,
        SNMPAPI_VBL_INVALID = 15,
        SNMPAPI_NOT_INITIALIZED = 18,
        SNMPAPI_TL_NOT_AVAILABLE = 102,
        SNMPAPI_TL_IN_USE = 107,
    }

    public enum SNMPAPI_SYNTAX
    {
        SNMP_SYNTAX_INT = 0x02,
        SNMP_SYNTAX_BITS = 0x03,
        SNMP_SYNTAX_OCTETS = 0x04,
        SNMP_SYNTAX_NULL = 0x05,
        SNMP_SYNTAX_OID = 0x06,
        SNMP_SYNTAX_IPADDR = 0x40,
        SNMP_SYNTAX_CNTR32 = 0x41,
        SNMP_SYNTAX_GAUGE32 = 0x42,
        SNMP_SYNTAX_TIMETICKS = 0x43,
        SNMP_SYNTAX_OPAQUE = 0x44,
        SNMP_SYNTAX_NSAPADDR = 0x45,
        SNMP_SYNTAX_CNTR64 = 0x46,
        SNMP_SYNTAX_UINT32 = 0x47,
        SNMP_SYNTAX_NOSUCHOBJECT = 0x80,
        SNMP_SYNTAX_NOSUCHINSTANCE = 0x81,
        SNMP_SYNTAX_ENDOFMIBVIEW = 0x82,
    }

    public enum SNMPAPI_TRANSLATE
    {
        SNMPAPI_TRANSLATED = 0,
        SNMPAPI_UNTRANSLATED_V1 = 1,
        SNMPAPI_UNTRANSLATED_V2 = 2,
    }

    public enum SNMPAPI_RETRANSMIT
    {
        SNMPAPI_OFF = 0,
        SNMPAPI_ON = 1,
    }

    public enum SNMPAPI_REGISTER
    {
        SNMPAPI_OFF = 0,
        SNMPAPI_ON = 1,
    }

    /* The value part of smiVALUE (WinSNMP's smiVALUE.value union). */
    [StructLayout(LayoutKind.Explicit)]
    public struct SMIVUNION
    {
        [FieldOffset(0)]
        public int sNumber;
        [FieldOffset(0)]
        public uint uNumber;
        [FieldOffset(0)]
        public ulong hNumber;
        [FieldOffset(0)]
        public smiOCTETS str;
        [FieldOffset(0)]
        public smiOID oid;
    }

    public static class SnmpAPI
    {
        public const int SNMP_PDU_V1TRAP = 0xA4;
        public const int SNMP_PDU_V2TRAP = 0xA7;

        public delegate SNMPAPI_STATUS SnmpCallback(IntPtr hSession, IntPtr hWnd, uint wMsg, IntPtr wParam, IntPtr lParam, IntPtr lpClientData);

        private const string SYSUPTIME_0 = "1.3.6.1.2.1.1.3.0";
        private const string SNMPTRAPOID_0 = "1.3.6.1.6.3.1.1.4.1.0";
        private const string SNMPTRAPS = "1.3.6.1.6.3.1.1.5";
        private const string SNMPTRAPADDRESS_0 = "1.3.6.1.6.3.18.1.3.0";
        private const string SNMPTRAPENTERPRISE_0 = "1.3.6.1.6.3.1.1.4.3.0";

        private static readonly object sync = new object();
        private static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
        private static long nextHandle = 1;
        private static int startups;
        private static SNMPAPI_STATUS lastError = SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        private static SNMPAPI_TRANSLATE translateMode = SNMPAPI_TRANSLATE.SNMPAPI_TRANSLATED;
        private static SNMPAPI_RETRANSMIT retransmitMode = SNMPAPI_RETRANSMIT.SNMPAPI_ON;
        private static int trapPort = -1;

        /// <summary>
        /// UDP port the registered sessions receive traps on: the "SnmpTrapPort" app setting, else 162.
        /// </summary>
        public static int TrapPort
        {
            get
            {
                if (trapPort < 0)
                {
                    int port;
                    string setting = ConfigurationManager.AppSettings["SnmpTrapPort"];
                    trapPort = int.TryParse(setting, out port) ? port : 162;
                }
                return trapPort;
            }
            set { trapPort = value; }
        }

        private class Session
        {
            public SnmpCallback Callback;
            public IntPtr ClientData;
            public UdpClient Udp;
            public Thread Receiver;
            public readonly Queue<Message> Received = new Queue<Message>();
        }

        private class Message
        {
            public string Source;
            public string Destination;
            public byte[] Community;
            public Pdu Pdu;
        }

        private class Pdu
        {
            public int Type;
            public int RequestId;
            public int ErrorStatus;
            public int ErrorIndex;
            public List<VarBind> VarBinds = new List<VarBind>();
        }

        private class VarBind
        {
            public uint[] Name;
            public SNMPAPI_SYNTAX Syntax;
            public object Value;   // int, uint, ulong, byte[] or uint[] (OID); null for the null syntaxes

            public VarBind(uint[] name, SNMPAPI_SYNTAX syntax, object value)
            {
                this.Name = name;
                this.Syntax = syntax;
                this.Value = value;
            }
        }

        #region start, sessions
        public static SNMPAPI_STATUS SnmpStartupEx(out int nMajorVersion, out int nMinorVersion, out int nLevel, out int nTranslateMode, out int nRetransmitMode)
        {
            lock (sync)
            {
                startups++;
                nMajorVersion = 2;
                nMinorVersion = 0;
                nLevel = 2;
                nTranslateMode = (int)translateMode;
                nRetransmitMode = (int)retransmitMode;
                return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
            }
        }

        public static SNMPAPI_STATUS SnmpCleanupEx()
        {
            List<Session> open = new List<Session>();
            lock (sync)
            {
                if (startups == 0)
                {
                    return Fail(SNMPAPI_STATUS.SNMPAPI_NOT_INITIALIZED);
                }
                if (--startups > 0)
                {
                    return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
                }
                foreach (object o in handles.Values)
                {
                    if (o is Session) open.Add((Session)o);
                }
                handles.Clear();
            }
            foreach (Session s in open)
            {
                StopReceiving(s);
            }
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static SNMPAPI_STATUS SnmpSetTranslateMode(SNMPAPI_TRANSLATE nTranslateMode)
        {
            translateMode = nTranslateMode;
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static SNMPAPI_STATUS SnmpSetRetransmitMode(SNMPAPI_RETRANSMIT nRetransmitMode)
        {
            retransmitMode = nRetransmitMode;
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static IntPtr SnmpCreateSession(IntPtr hWnd, uint wMsg, SnmpCallback fCallBack, IntPtr lpClientData)
        {
            lock (sync)
            {
                if (startups == 0)
                {
                    Fail(SNMPAPI_STATUS.SNMPAPI_NOT_INITIALIZED);
                    return IntPtr.Zero;
                }
            }
            return NewHandle(new Session { Callback = fCallBack, ClientData = lpClientData });
        }

        public static SNMPAPI_STATUS SnmpClose(IntPtr session)
        {
            Session s = Take<Session>(session);
            if (s == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_SESSION_INVALID);
            }
            StopReceiving(s);
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        /// <summary>
        /// Switches the session's trap reception on or off. Only the "every trap" form (all
        /// filters zero) is served: the session then receives on UDP port TrapPort.
        /// </summary>
        public static SNMPAPI_STATUS SnmpRegister(IntPtr session, IntPtr hSrc, IntPtr hDst, IntPtr hContext, IntPtr notification, SNMPAPI_REGISTER state)
        {
            Session s = Get<Session>(session);
            if (s == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_SESSION_INVALID);
            }
            if (state == SNMPAPI_REGISTER.SNMPAPI_OFF)
            {
                StopReceiving(s);
                return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
            }
            if (s.Udp != null)
            {
                return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
            }
            try
            {
                s.Udp = new UdpClient(new IPEndPoint(IPAddress.Any, TrapPort));
            }
            catch (SocketException)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_TL_IN_USE);
            }
            s.Receiver = new Thread(() => Receive(session, s));
            s.Receiver.IsBackground = true;
            s.Receiver.Name = "WinSnmp trap receiver";
            s.Receiver.Start();
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static SNMPAPI_STATUS SnmpGetLastError(IntPtr session)
        {
            return lastError;
        }
        #endregion

        #region messages
        public static SNMPAPI_STATUS SnmpRecvMsg(IntPtr session, out IntPtr srcEntity, out IntPtr dstEntity, out IntPtr context, out IntPtr pdu)
        {
            srcEntity = dstEntity = context = pdu = IntPtr.Zero;
            Session s = Get<Session>(session);
            if (s == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_SESSION_INVALID);
            }
            Message m;
            lock (s.Received)
            {
                if (s.Received.Count == 0)
                {
                    return Fail(SNMPAPI_STATUS.SNMPAPI_NOOP);
                }
                m = s.Received.Dequeue();
            }
            srcEntity = NewHandle(m.Source);
            dstEntity = NewHandle(m.Destination);
            context = NewHandle(m.Community);
            pdu = NewHandle(m.Pdu);
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static SNMPAPI_STATUS SnmpGetPduData(IntPtr pdu, out int pduType, out int requestId, out int errorStatus, out int errorIndex, out IntPtr varbindList)
        {
            pduType = requestId = errorStatus = errorIndex = 0;
            varbindList = IntPtr.Zero;
            Pdu p = Get<Pdu>(pdu);
            if (p == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_PDU_INVALID);
            }
            pduType = p.Type;
            requestId = p.RequestId;
            errorStatus = p.ErrorStatus;
            errorIndex = p.ErrorIndex;
            // As in WinSNMP, each call hands out a new list that the caller frees.
            varbindList = NewHandle(new List<VarBind>(p.VarBinds));
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        /// <summary>Returns the entity's address text; SNMPAPI_FAILURE (0) on error.</summary>
        public static SNMPAPI_STATUS SnmpEntityToStr(IntPtr entity, uint size, IntPtr str)
        {
            string address = Get<string>(entity);
            if (address == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_ENTITY_INVALID);
            }
            return WriteAnsi(address, size, str) ? SNMPAPI_STATUS.SNMPAPI_SUCCESS : Fail(SNMPAPI_STATUS.SNMPAPI_OUTPUT_TRUNCATED);
        }

        /// <summary>Untranslated mode: the context is the community; its octets are newly allocated.</summary>
        public static SNMPAPI_STATUS SnmpContextToStr(IntPtr context, ref smiOCTETS octets)
        {
            byte[] community = Get<byte[]>(context);
            if (community == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_CONTEXT_INVALID);
            }
            octets = NewOctets(community);
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        /// <summary>Returns the number of bindings; 0 with SNMPAPI_NOOP as last error for an empty list.</summary>
        public static SNMPAPI_STATUS SnmpCountVbl(IntPtr vbl)
        {
            List<VarBind> list = Get<List<VarBind>>(vbl);
            if (list == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_VBL_INVALID);
            }
            if (list.Count == 0)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_NOOP);
            }
            return (SNMPAPI_STATUS)list.Count;
        }

        /// <summary>Copies binding 'index' (1-based) out; name and value own new descriptors.</summary>
        public static SNMPAPI_STATUS SnmpGetVb(IntPtr vbl, uint index, ref smiOID name, ref smiVALUE value)
        {
            List<VarBind> list = Get<List<VarBind>>(vbl);
            if (list == null)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_VBL_INVALID);
            }
            if (index < 1 || index > list.Count)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_INDEX_INVALID);
            }
            VarBind vb = list[(int)index - 1];
            name = NewOid(vb.Name);
            value = new smiVALUE();
            value.type = vb.Syntax;
            switch (vb.Syntax)
            {
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_INT:
                    value.val.sNumber = (int)vb.Value;
                    break;
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR32:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_GAUGE32:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_UINT32:
                    value.val.uNumber = (uint)vb.Value;
                    break;
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR64:
                    value.val.hNumber = (ulong)vb.Value;
                    break;
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID:
                    value.val.oid = NewOid((uint[])vb.Value);
                    break;
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_BITS:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_IPADDR:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_OPAQUE:
                case SNMPAPI_SYNTAX.SNMP_SYNTAX_NSAPADDR:
                    value.val.str = NewOctets((byte[])vb.Value);
                    break;
            }
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        /// <summary>Writes the dotted OID text; returns its length, 0 on error.</summary>
        public static SNMPAPI_STATUS SnmpOidToStr(ref smiOID oid, uint size, IntPtr str)
        {
            if (oid.len == 0 || oid.ptr == IntPtr.Zero)
            {
                return Fail(SNMPAPI_STATUS.SNMPAPI_OID_INVALID);
            }
            string text = OidText(ReadOid(oid));
            return WriteAnsi(text, size, str) ? (SNMPAPI_STATUS)text.Length : Fail(SNMPAPI_STATUS.SNMPAPI_OUTPUT_TRUNCATED);
        }

        public static SNMPAPI_STATUS SnmpFreeDescriptor(int syntax, ref smiOCTETS octets)
        {
            if (octets.ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(octets.ptr);
            }
            octets.ptr = IntPtr.Zero;
            octets.len = 0;
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static SNMPAPI_STATUS SnmpFreeDescriptor(int syntax, ref smiOID oid)
        {
            if (oid.ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(oid.ptr);
            }
            oid.ptr = IntPtr.Zero;
            oid.len = 0;
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        public static SNMPAPI_STATUS SnmpFreeEntity(IntPtr entity)
        {
            return Take<string>(entity) != null ? SNMPAPI_STATUS.SNMPAPI_SUCCESS : Fail(SNMPAPI_STATUS.SNMPAPI_ENTITY_INVALID);
        }

        public static SNMPAPI_STATUS SnmpFreeContext(IntPtr context)
        {
            return Take<byte[]>(context) != null ? SNMPAPI_STATUS.SNMPAPI_SUCCESS : Fail(SNMPAPI_STATUS.SNMPAPI_CONTEXT_INVALID);
        }

        public static SNMPAPI_STATUS SnmpFreePdu(IntPtr pdu)
        {
            return Take<Pdu>(pdu) != null ? SNMPAPI_STATUS.SNMPAPI_SUCCESS : Fail(SNMPAPI_STATUS.SNMPAPI_PDU_INVALID);
        }

        public static SNMPAPI_STATUS SnmpFreeVbl(IntPtr vbl)
        {
            return Take<List<VarBind>>(vbl) != null ? SNMPAPI_STATUS.SNMPAPI_SUCCESS : Fail(SNMPAPI_STATUS.SNMPAPI_VBL_INVALID);
        }
        #endregion

        #region receiving
        private static void Receive(IntPtr handle, Session s)
        {
            UdpClient udp = s.Udp;
            string destination = ((IPEndPoint)udp.Client.LocalEndPoint).Address.ToString();
            while (true)
            {
                byte[] datagram;
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    datagram = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Message m;
                try
                {
                    m = Decode(datagram);
                }
                catch (Exception)
                {
                    // A datagram that is no SNMP message is dropped, as WinSNMP drops it.
                    continue;
                }
                if (m == null)
                {
                    continue;
                }
                m.Source = from.Address.ToString();
                m.Destination = destination;
                lock (s.Received)
                {
                    s.Received.Enqueue(m);
                }
                s.Callback(handle, IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero, s.ClientData);
            }
        }

        private static void StopReceiving(Session s)
        {
            if (s.Udp != null)
            {
                s.Udp.Close();
                s.Udp = null;
            }
        }

        /// <summary>
        /// Decodes one SNMP message: SEQUENCE { version, community, PDU }. Only v1 (0) and v2c (1)
        /// are read; an SNMPv1 Trap-PDU is converted to an SNMPv2 trap (RFC 3584 3.1).
        /// </summary>
        private static Message Decode(byte[] data)
        {
            Ber msg = new Ber(data, 0, data.Length).Enter(0x30);
            int version = (int)msg.ReadInteger();
            if (version != 0 && version != 1)
            {
                return null;
            }
            byte[] community = msg.Read(0x04);
            int tag = msg.PeekTag();
            Ber body = msg.Enter(tag);
            Pdu pdu = new Pdu();
            if (tag == SNMP_PDU_V1TRAP)
            {
                uint[] enterprise = ParseOid(body.Read(0x06));
                byte[] agentAddress = body.Read(0x40);
                int generic = (int)body.ReadInteger();
                int specific = (int)body.ReadInteger();
                uint timeStamp = (uint)body.ReadUnsigned(0x43);
                pdu.Type = SNMP_PDU_V2TRAP;
                pdu.VarBinds.Add(new VarBind(ParseText(SYSUPTIME_0), SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS, timeStamp));
                uint[] trapOid;
                if (generic != 6)
                {
                    trapOid = Append(ParseText(SNMPTRAPS), (uint)(generic + 1));
                }
                else
                {
                    trapOid = Append(Append(enterprise, 0), (uint)specific);
                }
                pdu.VarBinds.Add(new VarBind(ParseText(SNMPTRAPOID_0), SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, trapOid));
                ReadVarBinds(body.Enter(0x30), pdu.VarBinds);
                pdu.VarBinds.Add(new VarBind(ParseText(SNMPTRAPADDRESS_0), SNMPAPI_SYNTAX.SNMP_SYNTAX_IPADDR, agentAddress));
                pdu.VarBinds.Add(new VarBind(ParseText(SNMPTRAPENTERPRISE_0), SNMPAPI_SYNTAX.SNMP_SYNTAX_OID, enterprise));
            }
            else
            {
                pdu.Type = tag;
                pdu.RequestId = (int)body.ReadInteger();
                pdu.ErrorStatus = (int)body.ReadInteger();
                pdu.ErrorIndex = (int)body.ReadInteger();
                ReadVarBinds(body.Enter(0x30), pdu.VarBinds);
            }
            return new Message { Community = community, Pdu = pdu };
        }

        private static void ReadVarBinds(Ber list, List<VarBind> into)
        {
            while (!list.AtEnd)
            {
                Ber vb = list.Enter(0x30);
                uint[] name = ParseOid(vb.Read(0x06));
                int tag = vb.PeekTag();
                SNMPAPI_SYNTAX syntax = (SNMPAPI_SYNTAX)tag;
                object value;
                switch (syntax)
                {
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_INT:
                        value = (int)vb.ReadInteger();
                        break;
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR32:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_GAUGE32:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_UINT32:
                        value = (uint)vb.ReadUnsigned(tag);
                        break;
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_CNTR64:
                        value = vb.ReadUnsigned(tag);
                        break;
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_OID:
                        value = ParseOid(vb.Read(tag));
                        break;
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_IPADDR:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_OPAQUE:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_NSAPADDR:
                        value = vb.Read(tag);
                        break;
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_NULL:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_NOSUCHOBJECT:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_NOSUCHINSTANCE:
                    case SNMPAPI_SYNTAX.SNMP_SYNTAX_ENDOFMIBVIEW:
                        vb.Read(tag);
                        value = null;
                        break;
                    default:
                        throw new FormatException("unknown syntax 0x" + tag.ToString("X2"));
                }
                into.Add(new VarBind(name, syntax, value));
            }
        }

        /// <summary>A reader over one BER-encoded region.</summary>
        private class Ber
        {
            private readonly byte[] data;
            private int pos;
            private readonly int end;

            public Ber(byte[] data, int offset, int end)
            {
                this.data = data;
                this.pos = offset;
                this.end = end;
            }

            public bool AtEnd
            {
                get { return this.pos >= this.end; }
            }

            public int PeekTag()
            {
                if (this.pos >= this.end) throw new FormatException("truncated");
                return this.data[this.pos];
            }

            /// <summary>Reads one element of the given tag; returns its contents.</summary>
            public byte[] Read(int tag)
            {
                int start, length;
                this.Next(tag, out start, out length);
                byte[] contents = new byte[length];
                Array.Copy(this.data, start, contents, 0, length);
                return contents;
            }

            /// <summary>Reads one constructed element of the given tag; returns a reader over its contents.</summary>
            public Ber Enter(int tag)
            {
                int start, length;
                this.Next(tag, out start, out length);
                return new Ber(this.data, start, start + length);
            }

            public long ReadInteger()
            {
                byte[] c = this.Read(0x02);
                if (c.Length == 0 || c.Length > 8) throw new FormatException("bad INTEGER");
                long v = (c[0] & 0x80) != 0 ? -1 : 0;
                foreach (byte b in c) v = (v << 8) | b;
                return v;
            }

            public ulong ReadUnsigned(int tag)
            {
                byte[] c = this.Read(tag);
                if (c.Length == 0 || c.Length > 9) throw new FormatException("bad unsigned");
                ulong v = 0;
                foreach (byte b in c) v = (v << 8) | b;
                return v;
            }

            private void Next(int tag, out int start, out int length)
            {
                if (this.PeekTag() != tag) throw new FormatException("expected tag 0x" + tag.ToString("X2"));
                this.pos++;
                if (this.pos >= this.end) throw new FormatException("truncated");
                int first = this.data[this.pos++];
                if (first < 0x80)
                {
                    length = first;
                }
                else
                {
                    int n = first & 0x7F;
                    if (n == 0 || n > 4) throw new FormatException("bad length");
                    length = 0;
                    for (int i = 0; i < n; i++)
                    {
                        if (this.pos >= this.end) throw new FormatException("truncated");
                        length = (length << 8) | this.data[this.pos++];
                    }
                }
                if (length < 0 || this.pos + length > this.end) throw new FormatException("truncated");
                start = this.pos;
                this.pos += length;
            }
        }
        #endregion

        #region helpers
        private static uint[] ParseOid(byte[] c)
        {
            List<uint> arcs = new List<uint>();
            ulong v = 0;
            for (int i = 0; i < c.Length; i++)
            {
                v = (v << 7) | (uint)(c[i] & 0x7F);
                if ((c[i] & 0x80) != 0) continue;
                if (arcs.Count == 0)
                {
                    uint x = v < 40 ? 0u : (v < 80 ? 1u : 2u);
                    arcs.Add(x);
                    arcs.Add((uint)(v - 40 * x));
                }
                else
                {
                    arcs.Add((uint)v);
                }
                v = 0;
            }
            if (arcs.Count == 0) throw new FormatException("empty OID");
            return arcs.ToArray();
        }

        private static uint[] ParseText(string oid)
        {
            return Array.ConvertAll(oid.Split('.'), uint.Parse);
        }

        private static string OidText(uint[] oid)
        {
            return string.Join(".", Array.ConvertAll(oid, a => a.ToString()));
        }

        private static uint[] Append(uint[] oid, uint arc)
        {
            uint[] r = new uint[oid.Length + 1];
            oid.CopyTo(r, 0);
            r[oid.Length] = arc;
            return r;
        }

        private static smiOID NewOid(uint[] arcs)
        {
            smiOID oid = new smiOID();
            oid.len = (uint)arcs.Length;
            oid.ptr = Marshal.AllocHGlobal(arcs.Length * 4);
            Marshal.Copy(Array.ConvertAll(arcs, a => (int)a), 0, oid.ptr, arcs.Length);
            return oid;
        }

        private static uint[] ReadOid(smiOID oid)
        {
            int[] arcs = new int[oid.len];
            Marshal.Copy(oid.ptr, arcs, 0, arcs.Length);
            return Array.ConvertAll(arcs, a => (uint)a);
        }

        private static smiOCTETS NewOctets(byte[] bytes)
        {
            smiOCTETS octets = new smiOCTETS();
            octets.len = (uint)bytes.Length;
            if (bytes.Length > 0)
            {
                octets.ptr = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, octets.ptr, bytes.Length);
            }
            return octets;
        }

        private static bool WriteAnsi(string text, uint size, IntPtr buffer)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
            if (bytes.Length + 1 > size)
            {
                return false;
            }
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            Marshal.WriteByte(buffer, bytes.Length, 0);
            return true;
        }

        private static SNMPAPI_STATUS Fail(SNMPAPI_STATUS error)
        {
            lastError = error;
            return SNMPAPI_STATUS.SNMPAPI_FAILURE;
        }

        private static IntPtr NewHandle(object o)
        {
            lock (sync)
            {
                long h = nextHandle++;
                handles[h] = o;
                return new IntPtr(h);
            }
        }

        private static T Get<T>(IntPtr handle) where T : class
        {
            lock (sync)
            {
                object o;
                return handles.TryGetValue(handle.ToInt64(), out o) ? o as T : null;
            }
        }

        private static T Take<T>(IntPtr handle) where T : class
        {
            lock (sync)
            {
                object o;
                if (!handles.TryGetValue(handle.ToInt64(), out o) || !(o is T))
                {
                    return null;
                }
                handles.Remove(handle.ToInt64());
                return (T)o;
            }
        }
        #endregion
    }
}
