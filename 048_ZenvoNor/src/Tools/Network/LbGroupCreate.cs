/*
 * Turns the "lbgroup create" command line into a load-balancer group and sends it to the
 * provisioning proxy. ParseParams reads the fixed positional values and the options into the
 * single LbGroup model, rejecting bad input through ParameterCheckErrorString. Invoke then finds
 * the named load-balancer device and applies checks specific to that device kind, throwing
 * ArgumentException on a mismatch. It fills in default timing values and passes LbGroup with the
 * device identifier to CreateLoadBalancerGroup. All steps share LbGroup and LbName, so parsing
 * must run before Invoke.
 */
using System;
using System.Net;
using System.Globalization;
using ZenvoNor.Model;
using SystemProvisioning = ZenvoNor;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// These option strings are the same text as the OPTION_ constants below, and ParseParams looks
    /// each one up in OptionParamTable by that exact text, so renaming an option here means
    /// changing its constant too.
    /// </summary>
    [CommandConstants(MinParamNumber = 8,
            Options = new string[] { "-type",
                                     "-cpuweight",
                                     "-session",
                                     "-clientip",
                                     "-url",
                                     "-clienttype",
                                     "-cookie",
                                     "-netmask",
                                     "-forward",    //SLBだけ（Optional）
                                     "-realserver", //SLBだけ（Optional）
            })]
    [Command("lbgroup create",
        Help = "COMMANDLbGroupCreate",
        Description = "TargetLbGroupCreate")]
    class LbGroupCreate : CommandBase
    {
        // The one model object this command builds: the constructor seeds it, ParseParams fills
        // it, the Invoke checks may change ForwardType and the defaults step may set timing
        // fields, and then it is sent as is to CreateLoadBalancerGroup.
        private Model.LoadBalancerGroup LbGroup;

        // Positional values are read by index, not by name, so these names appear only as labels
        // inside error messages.
        private const string PARAM_LBNAME       = "LBName";
        private const string PARAM_LBGROUPNAME  = "LBGroupName";
        private const string PARAM_IPADDRESS    = "IPAddress";
        private const string PARAM_PROTOCOL     = "Protocol";
        private const string PARAM_PORTNUMBER   = "PortNumber";

        // Each constant is both the key into OptionParamTable and the label shown in error
        // messages for that option.
        private const string OPTION_TYPE        = "-type";
        private const string OPTION_CPUWEIGHT   = "-cpuweight";
        private const string OPTION_SESSION     = "-session";
        private const string OPTION_CLIENTIP    = "-clientip";
        private const string OPTION_URL         = "-url";
        private const string OPTION_CLIENTTYPE  = "-clienttype";
        private const string OPTION_COOKIE      = "-cookie";
        private const string OPTION_NETMASK     = "-netmask";
        private const string OPTION_FORWARD     = "-forward";
        private const string OPTION_REALSERVER  = "-realserver";

        // セッションの維持時間デフォルト値
        private const int DEFULT_PERSISTENTTIME = 300;

        // 同時接続数デフォルト値
        private const int DEFULT_CONNECTIONCOUNT = 100;

        // ポート設定デリミタ
        private readonly string[] DELIMITER_PORT = { ",", "-" };

        // Filled from the first positional value; GetLoadBalancer matches device names against it
        // ignoring case, and the not-found message shows it as typed.
        private string LbName = String.Empty;

        // The seeded values matter later: with no -session, SessionType stays NoSetting, so every
        // option that needs a particular session type is rejected; with no -type, RoundRobin makes
        // -cpuweight an error.
        public LbGroupCreate()
            : base()
        {
            LbGroup = new Model.LoadBalancerGroup();

            //初期値設定
            LbGroup.LoadBalanceType = LoadBalanceType.RoundRobin;
            LbGroup.SessionType = SessionType.NoSetting;
            // Mat is the value CheckIllegalParameterForPhysical keeps; any other forward type is
            // cleared there.
            LbGroup.ForwardType = ForwardType.Mat;
        }

        // Positional layout is [0] device name, [1] group name, [2] virtual IP, [3] protocol,
        // [4..] port tokens. Options are then checked in a fixed order, and the order matters:
        // -type must be read before the -cpuweight test, and -session before -clientip, -url,
        // -clienttype, -cookie, -netmask and -forward, because each of those compares against
        // LbGroup.SessionType. The first failure sets ParameterCheckErrorString and returns false.
        protected override bool ParseParams(string[] args)
        {
            // 必須パラメータチェック
            if (CommandParams.Length < 5)
            {
                // Five is the least this layout can read: name, group, address, protocol and at
                // least one port token.
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }           

            // LBデバイス名
            if (String.IsNullOrEmpty(CommandParams[0]))
            {
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotOmissible,
                    PARAM_LBNAME);
                return false;
            }
            // Only emptiness is checked here; whether a load balancer of this name exists is found
            // out later in Invoke.
            LbName = CommandParams[0];
            
            // LB設定名称
            if (String.IsNullOrEmpty(CommandParams[1]))
            {
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotOmissible,
                    PARAM_LBGROUPNAME);
                return false;
            }
            LbGroup.Name = CommandParams[1]; 
            // The virtual server is given the same name as the group; no separate value for it is
            // accepted.
            LbGroup.VirtualServerName = LbGroup.Name;
            
            // 負荷分散対象IPアドレス
            IPAddress virtualIpAddress;
            // IPAddress.TryParse accepts both IPv4 and IPv6 text, so either kind can become the
            // virtual address.
            if (!IPAddress.TryParse(CommandParams[2], out virtualIpAddress))
            {
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.InvalidValueError,
                    PARAM_IPADDRESS,
                    CommandParams[2]);
                return false;
            }
            LbGroup.VirtualIpAddress = virtualIpAddress;

            // プロトコル
            ProtocolType virtualProtocol;
            // Matched case-insensitively against ProtocolType member names, so "tcp" and "TCP"
            // both parse.
            if (!Enum.TryParse<ProtocolType>(CommandParams[3], true, out virtualProtocol))
            {
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.InvalidValueError,
                    PARAM_PROTOCOL,
                    CommandParams[3]);
                return false;
            }
            LbGroup.VirtualProtocol = virtualProtocol;

            // 負荷分散ポート
            for (int i = 4; i < CommandParams.Length; i++)
            {
                // Every token from index 4 on is joined with spaces removed and no separator
                // added, so the separators must be in the input: "80," and "443" give "80,443",
                // while "80" and "443" give "80443".
                LbGroup.VirtualPort += CommandParams[i].Replace(" ", "");
            }
            // Empty means every port token was empty or all spaces.
            if (String.IsNullOrEmpty(LbGroup.VirtualPort))
            {
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotOmissible,
                    PARAM_PORTNUMBER);
                return false;
            }
            //カンマとハイフンの両方で切り出しする
            foreach (string portNumber in LbGroup.VirtualPort.Split(DELIMITER_PORT, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splitting on both "," and "-" treats a list and a range alike, so "80,8080-8090"
                // yields 80, 8080 and 8090, each checked on its own. RemoveEmptyEntries lets
                // "80,,81" pass as 80 and 81.
                int portNum = 0;
                if (!int.TryParse(portNumber, out portNum))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.InvalidValueError,
                        PARAM_PORTNUMBER,
                        portNumber);
                    return false;
                }
                // Each value must be a real TCP/UDP port, 1 to 65535; "0" or "70000" fail here
                // even though they parse.
                if (portNum < 1 || portNum > 65535)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.InvalidValueError,
                        PARAM_PORTNUMBER,
                        portNum);
                    return false;
                }

                //実サーバポートのデフォルト値
                if (LbGroup.DefaultRealServerPort == 0)
                {
                    // Set only while it is still 0, so the first port in the text wins:
                    // "8080-8090,80" gives a default real-server port of 8080. A third -realserver
                    // value overrides it later.
                    LbGroup.DefaultRealServerPort = portNum;
                }
            }

            // -type
            if (OptionParamTable.ContainsKey(OPTION_TYPE))
            {
                // -type takes exactly one value; none and two or more are rejected with different
                // messages.
                if (OptionParamTable[OPTION_TYPE].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_TYPE);
                    return false;
                }
                else if (OptionParamTable[OPTION_TYPE].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore,
                        OPTION_TYPE);
                    return false;
                }

                // The value is a short code, not an enum name; see ConvertLbType for the accepted
                // codes.
                LoadBalanceType lbType = ConvertLbType(OptionParamTable[OPTION_TYPE][0]);
                if (lbType == LoadBalanceType.Unknown)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        OPTION_TYPE,
                        OptionParamTable[OPTION_TYPE][0]);
                    return false;
                }

                // Stays at the RoundRobin set in the constructor when -type is absent.
                LbGroup.LoadBalanceType = lbType;

                
            }

            // -cpuweight
            LbGroup.CpuLoadCapacity = OptionParamTable.ContainsKey(OPTION_CPUWEIGHT);

            // -typeの指定がCPUWEIGHT以外の場合、-cpuweight指定はエラー
            if ((LbGroup.LoadBalanceType != LoadBalanceType.Weight) && LbGroup.CpuLoadCapacity)
            {
                // -cpuweight is a flag: only its presence is stored and any values after it are
                // ignored. Because -type was read first, the flag is accepted only together with
                // "-type wrr"; without -type the default RoundRobin rejects it.
                ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotSpecifyWith2,
                    LbGroup.LoadBalanceType,
                    OPTION_CPUWEIGHT);
                return false;
            }

            // -session
            if (OptionParamTable.ContainsKey(OPTION_SESSION))
            {
                // Values are session type, then optional persistence seconds, then optional
                // maximum connection count; values past the third are not read.
                if (OptionParamTable[OPTION_SESSION].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_SESSION);
                    return false;
                }
                SessionType sessionType;
                // Case-insensitive match against SessionType member names.
                if (!Enum.TryParse<SessionType>(OptionParamTable[OPTION_SESSION][0], true, out sessionType))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        OPTION_SESSION,
                        OptionParamTable[OPTION_SESSION][0]);
                    return false;
                }
                LbGroup.SessionType = sessionType;

                // Example: "-session rangeip 600 50" sets PersistentTime to 600 and
                // MaxConnectionCount to 50; "-session singleip 60" fails the 120-second floor
                // below.
                if (OptionParamTable[OPTION_SESSION].Length >= 2)
                {
                    int persistentTime;
                    if (!Int32.TryParse(OptionParamTable[OPTION_SESSION][1], out persistentTime))
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_SESSION,
                            OptionParamTable[OPTION_SESSION][1]);
                        return false;
                    }
                    // The 120-second lower bound applies only to the two client-IP session types;
                    // for other types only the 86400-second (one day) upper bound below is checked
                    // here.
                    if ((LbGroup.SessionType == SessionType.SingleIp) || (LbGroup.SessionType == SessionType.RangeIp))
                    {
                        if (persistentTime < 120)
                        {
                            ParameterCheckErrorString = String.Format(
                                CultureInfo.CurrentCulture,
                                Resource.IllegalValueError,
                                OPTION_SESSION,
                                persistentTime);
                            return false;
                        }
                    }
                    // Applies to every session type.
                    if (persistentTime > 86400)
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_SESSION,
                            persistentTime);
                        return false;
                    }
                    LbGroup.PersistentTime = persistentTime;
                }

                // Only read when a persistence time was also given, since the count is the third
                // value.
                if (OptionParamTable[OPTION_SESSION].Length >= 3)
                {
                    int connectionCount;
                    if (!Int32.TryParse(OptionParamTable[OPTION_SESSION][2], out connectionCount))
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_SESSION,
                            OptionParamTable[OPTION_SESSION][2]);
                        return false;
                    }
                    // Accepted range is 1 to 8000 connections.
                    if (connectionCount < 1 || connectionCount > 8000)
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_SESSION,
                            connectionCount);
                        return false;
                    }
                    LbGroup.MaxConnectionCount = connectionCount;
                }
            }

            // -clientip
            if (OptionParamTable.ContainsKey(OPTION_CLIENTIP))
            {
                // Client address ranges only make sense with RangeIp session, which must already
                // have been set by -session.
                if (LbGroup.SessionType != SessionType.RangeIp)
                {
                    ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotSpecifyWith2,
                            LbGroup.SessionType,
                            OPTION_CLIENTIP);
                    return false;
                }

                // Needs a start and an end address; any third value is ignored.
                if (OptionParamTable[OPTION_CLIENTIP].Length < 2)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_CLIENTIP);
                    return false;
                }

                IPAddress fromIp;
                // The two addresses are parsed and stored one by one, so ClientIpAddressFrom is
                // already set if the second address then fails.
                if (!IPAddress.TryParse(OptionParamTable[OPTION_CLIENTIP][0], out fromIp))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        OPTION_CLIENTIP,
                        OptionParamTable[OPTION_CLIENTIP][0]);
                    return false;
                }
                LbGroup.ClientIpAddressFrom = fromIp;

                IPAddress toIp;
                // The order of the two addresses is taken as given.
                if (!IPAddress.TryParse(OptionParamTable[OPTION_CLIENTIP][1], out toIp))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        OPTION_CLIENTIP,
                        OptionParamTable[OPTION_CLIENTIP][1]);
                    return false;
                }
                LbGroup.ClientIpAddressTo = toIp;
            }

            // -url
            if (OptionParamTable.ContainsKey(OPTION_URL))
            {
                // Allowed only with the Url session type.
                if (LbGroup.SessionType != SessionType.Url)
                {
                    ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotSpecifyWith2,
                            LbGroup.SessionType,
                            OPTION_URL);
                    return false;
                }

                if (OptionParamTable[OPTION_URL].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_URL);
                    return false;
                }
                else if (OptionParamTable[OPTION_URL].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore,
                        OPTION_URL);
                    return false;
                }

                Uri uri;
                if (!Uri.TryCreate(OptionParamTable[OPTION_URL][0], UriKind.Absolute, out uri))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        OPTION_URL,
                        OptionParamTable[OPTION_URL][0]);
                    return false;
                }
                LbGroup.ClientUrl = uri;
            }

            // -clienttype
            if (OptionParamTable.ContainsKey(OPTION_CLIENTTYPE))
            {
                // Allowed only with the ClientType session type.
                if (LbGroup.SessionType != SessionType.ClientType)
                {
                    ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotSpecifyWith2,
                            LbGroup.SessionType,
                            OPTION_CLIENTTYPE);
                    return false;
                }

                if (OptionParamTable[OPTION_CLIENTTYPE].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_CLIENTTYPE);
                    return false;
                }
                else if (OptionParamTable[OPTION_CLIENTTYPE].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore,
                        OPTION_CLIENTTYPE);
                    return false;
                }

                ClientContentType type;
                // Case-insensitive match against ClientContentType member names; the result is
                // what ValidateLbGroupParameter later compares with Unknown.
                if (!Enum.TryParse<ClientContentType>(OptionParamTable[OPTION_CLIENTTYPE][0], true, out type))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        OPTION_CLIENTTYPE,
                        OptionParamTable[OPTION_CLIENTTYPE][0]);
                    return false;
                }
                LbGroup.ClientContentType = type;
            }

            // -cookie
            if (OptionParamTable.ContainsKey(OPTION_COOKIE))
            {
                // Allowed only with the Cookie session type, and takes exactly one value.
                if (LbGroup.SessionType != SessionType.Cookie)
                {
                    ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotSpecifyWith2,
                            LbGroup.SessionType,
                            OPTION_COOKIE);
                    return false;
                }

                if (OptionParamTable[OPTION_COOKIE].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_COOKIE);
                    return false;
                }
                else if (OptionParamTable[OPTION_COOKIE].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore,
                        OPTION_COOKIE);
                    return false;
                }

                int pt;
                // The one value has two meanings: an integer is a cookie lifetime in seconds,
                // anything else is a cookie name. "-cookie 600" sets CookiePersistentTime,
                // "-cookie SID" sets Cookie; only one of the two is ever set here.
                if (Int32.TryParse(OptionParamTable[OPTION_COOKIE][0], out pt))
                {
                    // DEFULT_PERSISTENTTIME doubles as the floor, so lifetimes run from 300 to
                    // 86400 seconds; "-cookie 100" is rejected.
                    if (pt < DEFULT_PERSISTENTTIME || pt > 86400)
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_SESSION,
                            pt);
                        return false;
                    }
                    LbGroup.CookiePersistentTime = pt;
                }
                else
                {
                    // A name is stored without further checks. The device checks later require a
                    // name on SLB and a lifetime on InterSec.
                    LbGroup.Cookie = OptionParamTable[OPTION_COOKIE][0];
                }
            }

            // -netmask
            if (OptionParamTable.ContainsKey(OPTION_NETMASK))
            {
                // Like -clientip, this belongs to RangeIp sessions; the LVS check later makes it
                // required for them.
                if (LbGroup.SessionType != SessionType.RangeIp)
                {
                    ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotSpecifyWith2,
                            LbGroup.SessionType,
                            OPTION_NETMASK);
                    return false;
                }

                if (OptionParamTable[OPTION_NETMASK].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_NETMASK);
                    return false;
                }
                else if (OptionParamTable[OPTION_NETMASK].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore,
                        OPTION_NETMASK);
                    return false;
                }

                IPAddress netmask;
                // Parsed as an address only; whether it forms a valid mask is not checked.
                if (!IPAddress.TryParse(OptionParamTable[OPTION_NETMASK][0], out netmask))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        OPTION_NETMASK,
                        OptionParamTable[OPTION_NETMASK][0]);
                    return false;
                }
                LbGroup.RangeNetMask = netmask;
            }

            // -forward
            if (OptionParamTable.ContainsKey(OPTION_FORWARD))
            {
                // Forwarding is refused with the three session types that look at request content
                // or cookies; NoSetting, the IP-based types, Ssl and Sticky allow it.
                if ((LbGroup.SessionType == SessionType.Cookie)
                    || (LbGroup.SessionType == SessionType.Url)
                    || (LbGroup.SessionType == SessionType.ClientType))
                {
                    ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotSpecifyWith2,
                            LbGroup.SessionType,
                            OPTION_FORWARD);
                    return false;
                }

                if (OptionParamTable[OPTION_FORWARD].Length < 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_FORWARD);
                    return false;
                }
                else if (OptionParamTable[OPTION_FORWARD].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecifiedTwoOrMore,
                        OPTION_FORWARD);
                    return false;
                }

                ForwardType forwardType;
                // Case-insensitive member-name match; on SLB devices anything except Mat is later
                // changed to None.
                if (!Enum.TryParse<ForwardType>(OptionParamTable[OPTION_FORWARD][0], true, out forwardType))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        OPTION_FORWARD,
                        OptionParamTable[OPTION_FORWARD][0]);
                    return false;
                }

                LbGroup.ForwardType = forwardType;
            }

            // -realserver
            if (OptionParamTable.ContainsKey(OPTION_REALSERVER))
            {
                // Values are segment address, netmask, optional port and optional capacity; the
                // first two are required.
                if (OptionParamTable[OPTION_REALSERVER].Length < 2)
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.OptionError,
                        OPTION_REALSERVER);
                    return false;
                }

                IPAddress segment;
                // Segment and netmask are stored as they parse, so Segment stays set if the
                // netmask then fails.
                if (!IPAddress.TryParse(OptionParamTable[OPTION_REALSERVER][0], out segment))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        OPTION_REALSERVER,
                        OptionParamTable[OPTION_REALSERVER][0]);
                    return false;
                }
                LbGroup.Segment = segment;

                IPAddress netmask;
                if (!IPAddress.TryParse(OptionParamTable[OPTION_REALSERVER][1], out netmask))
                {
                    ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        OPTION_REALSERVER,
                        OptionParamTable[OPTION_REALSERVER][1]);
                    return false;
                }
                LbGroup.NetMask = netmask;

                // A third value replaces the port taken from the virtual-port list.
                if (OptionParamTable[OPTION_REALSERVER].Length >= 3)
                {
                    int port;
                    if (!Int32.TryParse(OptionParamTable[OPTION_REALSERVER][2], out port))
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_REALSERVER,
                            OptionParamTable[OPTION_REALSERVER][2]);
                        return false;
                    }
                    if (port < 1 || port > 65535)
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.InvalidValueError,
                            OPTION_REALSERVER,
                            port);
                        return false;
                    }
                    // Same 1 to 65535 range as the virtual ports.
                    LbGroup.DefaultRealServerPort = port;
                }

                if (OptionParamTable[OPTION_REALSERVER].Length >= 4)
                {
                    int capacity;
                    // A fourth value, the capacity, is allowed only with "-type wrr"; with any
                    // other type it is reported as an illegal value even when it is a valid
                    // number.
                    if ((LbGroup.LoadBalanceType != LoadBalanceType.Weight)
                        || (!Int32.TryParse(OptionParamTable[OPTION_REALSERVER][3], out capacity)))
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.IllegalValueError,
                            OPTION_REALSERVER,
                            OptionParamTable[OPTION_REALSERVER][3]);
                        return false;
                    }
                    // Only the upper limit of 65000 is checked.
                    if (capacity > 65000)
                    {
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.InvalidValueError,
                            OPTION_REALSERVER,
                            capacity);
                        return false;
                    }
                    LbGroup.DefaultRealServerCapacity = capacity;
                }
            }

            // Reached only when every option passed; this last step checks that the chosen session
            // type got its required option.
            return ValidateLbGroupParameter();
        }

        protected override String Invoke()
        {
            // Order inside Invoke: find the device, run the device-specific checks, then apply
            // defaults, then create. Defaults come after the checks so the checks see only values
            // the user gave; for example, the SLB rule that PersistentTime must be 0 would
            // otherwise fail on a filled-in default. If any step throws, CompleteMessage is not
            // logged.
            Logger.StartMessage();

            // ロードバランサ情報取得
            SystemProvisioning.Model.NetworkDevice loadBalancer = GetLoadBalancer();

            // 指定した名前のロードバランサが見つからなかった場合、例外
            if (loadBalancer == null)
            {
                // A missing device is reported by exception here, not through
                // ParameterCheckErrorString, because parsing has already finished.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound3, LbName));
            }

            //不正なパラメータチェック
            CheckIllegalParameter(loadBalancer);

            //デフォルト値設定
            SetDefaultParameter(loadBalancer);

            //ロードバランサ設定
            Context.Instance.Proxy.CreateLoadBalancerGroup(LbGroup, loadBalancer.Identifier);

            Logger.CompleteMessage();
            // The command returns no text; success is shown only through the logger calls.
            return null;
        }

        private SystemProvisioning.Model.NetworkDevice GetLoadBalancer()
        {
            // Scans the device list from the proxy and returns the first load-balancer-type device
            // whose name matches LbName, ignoring case with current-culture rules. Devices of
            // other types with the same name are skipped, and null is returned when nothing
            // matches.
            SystemProvisioning.Model.NetworkDevice ret = null;
            foreach (Model.NetworkDevice device in Context.Instance.Proxy.EnumerateNetworkDevice())
            {
                if ((device.Type == NetworkDeviceType.LoadBalancer) &&
                    String.Equals(device.Name, LbName, StringComparison.CurrentCultureIgnoreCase))
                {
                    ret = device;
                    break;
                }
            }
            return ret;
        }

        private LoadBalanceType ConvertLbType(string lbType)
        {
            LoadBalanceType ret;
            // Maps the short codes (any case) rr, lc, wrr and res to RoundRobin, LeastConnection,
            // Weight and ResponseTime; for example "WRR" becomes Weight. Any other text gives
            // Unknown, which ParseParams turns into a TypeError. ToLower uses the current culture.
            switch (lbType.ToLower())
            {
                case "rr":
                    ret = LoadBalanceType.RoundRobin;
                    break;
                case "lc":
                    ret = LoadBalanceType.LeastConnection;
                    break;
                case "wrr" :
                    ret = LoadBalanceType.Weight;
                    break;
                case "res":
                    ret = LoadBalanceType.ResponseTime;
                    break;
                default:
                    ret = LoadBalanceType.Unknown;
                    break;
            }
            return ret;
        }

        // コマンドの指定値の組み合わせチェック
        private bool ValidateLbGroupParameter()
        {
            // Each of three session types needs its matching option: Cookie needs -cookie (a name
            // or a lifetime), ClientType needs -clienttype, Url needs -url. Other session types
            // need no extra option at this stage.
            switch (LbGroup.SessionType)
            {
                case SessionType.Cookie :
                    // Either form of -cookie satisfies this; the device-specific checks later
                    // decide which form is allowed.
                    if (String.IsNullOrEmpty(LbGroup.Cookie)
                        && LbGroup.CookiePersistentTime == 0)
                    {
                        //クッキー確立方式の場合、-cookieは必須
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotOmissible2,
                            SessionType.Cookie,
                            OPTION_COOKIE);
                        return false;
                    }
                    break;
                case SessionType.ClientType :
                    // Unknown is taken to mean -clienttype was never given.
                    if (LbGroup.ClientContentType == ClientContentType.Unknown)
                    {
                        //送信元機器の種類の場合、-clienttypeは必須
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotOmissible2,
                            SessionType.ClientType,
                            OPTION_CLIENTTYPE);
                        return false;
                    }
                    break;
                case SessionType.Url :
                    if (LbGroup.ClientUrl == null)
                    {
                        //URL方式の場合、-urlは必須
                        ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotOmissible2,
                            SessionType.Url,
                            OPTION_URL);
                        return false;
                    }
                    break;
                default :
                    break;
            }

            return true;
        }

        // LBデバイスの種別毎に指定値をチェック
        private void CheckIllegalParameter(SystemProvisioning.Model.NetworkDevice lb)
        {
            // The device's FunctionType flags choose one rule set. InterSec is tested first, so a
            // device carrying both the InterSec and LVS flags gets the InterSec rules. Anything
            // with neither flag gets the SLB rules. The chosen method throws ArgumentException on
            // the first rule broken.
            if ((lb.FunctionType & FunctionType.InterSecVmlb) == FunctionType.InterSecVmlb)
            {
                //InterSecの場合のチェック
                CheckIllegalParameterForInterSec();
            }
            else if ((lb.FunctionType & FunctionType.LinuxVirtualServer) == FunctionType.LinuxVirtualServer)
            {
                //Linux仮想サーバの場合のチェック
                CheckIllegalParameterForLvs();
            }
            else
            {
                //SLBの場合のチェック
                CheckIllegalParameterForPhysical();
            }
        }

        // InterSecの場合の指定値チェック
        // 値の存在・数値チェックは入力段階でチェックするのでそれ以外をチェック
        private void CheckIllegalParameterForInterSec()
        {
            // -session
            if (LbGroup.SessionType == SessionType.Sticky)
            {
                // Sticky sessions are refused on InterSec devices.
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.TypeError,
                    OPTION_SESSION,
                    LbGroup.SessionType));
            }

            // -cookieは数値（持続時間）で指定
            if (LbGroup.SessionType == SessionType.Cookie && LbGroup.CookiePersistentTime == 0)
            {
                // On InterSec the cookie must be given as a lifetime number; a cookie name alone
                // is rejected, and the name is shown in the message.
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.InvalidValueError,
                    OPTION_COOKIE,
                    LbGroup.Cookie));
            }
        }

        // LVSの場合の指定値チェック
        private void CheckIllegalParameterForLvs()
        {
            // LBポート
            int port;
            // LVS accepts one plain port number only: "80" passes, but "80,443" or "8080-8090"
            // fail, even though ParseParams accepted them.
            if (!Int32.TryParse(LbGroup.VirtualPort, out port))
            {
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.IllegalValueError,
                    PARAM_PORTNUMBER,
                    LbGroup.VirtualPort));
            }

            // -cpuweightは指定不可
            if (LbGroup.CpuLoadCapacity)
            {
                // Weighting by CPU load is not accepted on LVS even when "-type wrr" was given.
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotSpecify,
                    OPTION_CPUWEIGHT));
            }

            // -session
            if (LbGroup.SessionType != SessionType.NoSetting
                && LbGroup.SessionType != SessionType.SingleIp
                && LbGroup.SessionType != SessionType.RangeIp)
            {
                // Only no session, SingleIp or RangeIp are accepted on LVS.
                throw new ArgumentException(String.Format(
                   CultureInfo.CurrentCulture,
                   Resource.TypeError,
                   OPTION_SESSION,
                   LbGroup.SessionType));
            }
     
            // -netmask
            if ((LbGroup.SessionType == SessionType.RangeIp) && (LbGroup.RangeNetMask == null))
            {
                // For RangeIp on LVS, -netmask becomes required even though ParseParams treated it
                // as optional.
                throw new ArgumentException(String.Format(
                   CultureInfo.CurrentCulture,
                   Resource.OptionError,
                   OPTION_NETMASK));
            }
        }

        // SLBの場合の指定値チェック
        private void CheckIllegalParameterForPhysical()
        {
            // LBポート
            int port;
            // SLB also accepts one plain port number only; lists and ranges fail here.
            if (!Int32.TryParse(LbGroup.VirtualPort, out port))
            {
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.IllegalValueError,
                    PARAM_PORTNUMBER,
                    LbGroup.VirtualPort));
            }

            // -cpuweightは指定不可
            if (LbGroup.CpuLoadCapacity)
            {
                // CPU-load weighting is refused on SLB as well.
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotSpecify,
                    OPTION_CPUWEIGHT));
            }

            // セッション確立方式
            if (LbGroup.SessionType != SessionType.NoSetting
                && LbGroup.SessionType != SessionType.Cookie
                && LbGroup.SessionType != SessionType.Ssl
                && LbGroup.SessionType != SessionType.Sticky)
            {
                // SLB accepts no session, Cookie, Ssl or Sticky; the IP-based, Url and ClientType
                // types are refused.
                throw new ArgumentException(String.Format(
                   CultureInfo.CurrentCulture,
                   Resource.TypeError,
                   OPTION_SESSION,
                   LbGroup.SessionType));
            }


            // Nonzero means a persistence time came from a second -session value; SLB refuses any
            // such value. Defaults have not been applied yet, so only user input is seen.
            if (LbGroup.PersistentTime != 0)
            {
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.InvalidValueError,
                    "PersistentTime",
                    LbGroup.PersistentTime));
            }

            // -cookie
            if (LbGroup.SessionType == SessionType.Cookie && String.IsNullOrEmpty(LbGroup.Cookie))
            {
                // SLB needs the cookie as a name, the reverse of InterSec; a numeric -cookie
                // leaves Cookie empty and fails here.
                throw new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotOmissible,
                    "Cookie"));
            }

            // The only checker that changes LbGroup: on SLB any forward type other than Mat is
            // cleared to None rather than rejected, so "-forward" keeps effect only when it names
            // Mat.
            if (LbGroup.ForwardType != ForwardType.Mat)
            {
                LbGroup.ForwardType = ForwardType.None;
            }
        }

        // デフォルト値設定
        private void SetDefaultParameter(SystemProvisioning.Model.NetworkDevice lb)
        {
            // Exact equality, not a flag test: only a device whose FunctionType is just
            // LoadBalance gets no defaults; one with other flags added still gets them.
            if (lb.FunctionType == FunctionType.LoadBalance)
            {
                return;
            }

            // With any session type, a missing persistence time becomes 300 seconds; a value given
            // by the user is kept.
            if (LbGroup.SessionType != SessionType.NoSetting && LbGroup.PersistentTime == 0)
            {
                LbGroup.PersistentTime = DEFULT_PERSISTENTTIME;
            }
            // The connection-count default of 100 is applied only to the Cookie, Url and
            // ClientType session types, and only when no count was given.
            if (LbGroup.SessionType == SessionType.Cookie ||
                LbGroup.SessionType == SessionType.Url ||
                LbGroup.SessionType == SessionType.ClientType)
            {
                if (LbGroup.MaxConnectionCount == 0)
                {
                    LbGroup.MaxConnectionCount = DEFULT_CONNECTIONCOUNT;
                }
            }
        }
    }
}
