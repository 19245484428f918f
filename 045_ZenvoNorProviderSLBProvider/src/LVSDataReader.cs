/*
 * Turns text captured from the load balancer into model objects: ipvsadm -Ln listings become a
 * LoadBalancerTable of virtual servers with their real servers, and ip addr listings become alias
 * address entries. Input is read line by line from a StringReader. ReadConsole skips ahead to a
 * marker line, then ReadVirtualServerData and ReadRealServerData take turns on the same reader and
 * pass the current line between them through a ref parameter. Field positions come from the two
 * index classes, and lines whose first field is not TCP, UDP or -> are skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// LVS制御の各種情報のInfo読み取りクラス
    /// </summary>
    public static class LVSDataReader
    {
        #region ParameterIndex

        /// <summary>
        /// VS(仮想サーバ)向けパラメータ解析箇所
        /// </summary>
        static class VS_ParameterIndex
        {
            /// <summary>
            /// プロトコル
            /// </summary>
            public const int Protocol = 0;

            /// <summary>
            /// IPアドレス:ポート番号
            /// </summary>
            public const int IpPort = 1;

            /// <summary>
            /// スケジューリング方式
            /// </summary>
            public const int ScheduleType = 2;

            /// <summary>
            /// 永続化時間
            /// </summary>
            public const int PersisTentTime = 4;

            /// <summary>
            /// ネットマスク
            /// </summary>
            public const int NetMask = 6;
        }

        /// <summary>
        /// RS(実サーバ)向けパラメータ解析箇所
        /// </summary>
        static class RS_ParameterIndex
        {
            /// <summary>
            /// 実サーバ行の識別子
            /// </summary>
            public const int HostSetting = 0;

            /// <summary>
            /// IPアドレス:ポート番号
            /// </summary>
            public const int IpPort = 1;

            /// <summary>
            /// 転送種別
            /// </summary>
            public const int ForwardType = 2;

            /// <summary>
            /// 重み
            /// </summary>
            public const int StaticWeight = 3;
        }
        #endregion

        /// <summary>
        /// 現コンソールを取得する
        /// </summary>
        public static LoadBalancerTable ReadConsole(StringReader reader)
        {
            // A null reader raises ArgumentException here, whereas ReadIfconfig returns an empty
            // table instead.
            if (reader == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole));
            }

            LoadBalancerTable lbTable = new LoadBalancerTable();

            //仮想サーバ一覧取得
            string output;
            // Every line before the first one containing the Resources.IPVirtualServer text is
            // discarded. That line is kept as SystemInfo, and parsing resumes on the line after
            // it.
            while (((output = reader.ReadLine()) != null))
            {
                if (output.Contains(Resources.IPVirtualServer))
                {
                    lbTable.SystemInfo = output;
                    break;
                }
            }
            // If no marker line was found, the loop above has already read the reader to its end,
            // so there would be nothing left to parse.
            if (lbTable.SystemInfo != string.Empty)
            {
                //行単位で解析
                lbTable.VsList = ReadVirtualServerData(reader);
            }
            return (lbTable);
        }

        // 仮想サーバ情報読み込み
        static List<VirtualServer> ReadVirtualServerData(StringReader reader)
        {
            List<VirtualServer> vsList = new List<VirtualServer>();
            string output = string.Empty;
            // The first clause reuses a line already in hand. When ReadRealServerData stops,
            // output holds the next TCP or UDP line it read, and that line must be parsed here
            // rather than lost to another ReadLine. On entry output is empty, so the first line is
            // read normally. After the last real server, output is null and ReadLine ends the
            // loop.
            while ((output != null && (output.Contains("TCP") || output.Contains("UDP"))) ||
                    ((output = reader.ReadLine()) != null))
            {
                string[] parameter = Utility.SplitConsole(output);
                if (parameter[VS_ParameterIndex.Protocol] == "TCP" ||
                    parameter[VS_ParameterIndex.Protocol] == "UDP")
                {
                    VirtualServer vs = new VirtualServer();
                    // VS向けの設定を変換
                    vs.Ip = IPAddress.Parse(parameter[VS_ParameterIndex.IpPort].Split(':')[0]);
                    vs.Name = vs.Ip.ToString();
                    vs.Port = parameter[VS_ParameterIndex.IpPort].Split(':')[1];
                    vs.PortType = PortConfigType.RANGE;
                    vs.Protocol = Utility.ToProtocolParameter(parameter[VS_ParameterIndex.Protocol]);
                    vs.Type = Utility.ToScheduler(parameter[VS_ParameterIndex.ScheduleType]);
                    // A line with fewer than five fields carries no persistence, so the time is 0.
                    vs.PersistentTime = parameter.Length >= 5 ? int.Parse(parameter[VS_ParameterIndex.PersisTentTime]) : 0;
                    // The persistence type follows the time. A time of 0 gives NONE. With a mask
                    // field, the type is Utility.ToSessionType of that mask. With a time but no
                    // mask field, it is SCH_IP, the same case LVSController writes as -M
                    // 255.255.255.255.
                    vs.PersistentType = vs.PersistentTime != 0 ? (parameter.Length >= 7 ? Utility.ToSessionType(IPAddress.Parse(parameter[VS_ParameterIndex.NetMask])) : SessionType.SCH_IP) : SessionType.NONE;
                    if (vs.PersistentType != SessionType.NONE)
                    {
                        vs.Netmask = parameter.Length >= 7 ? IPAddress.Parse(parameter[VS_ParameterIndex.NetMask]) : IPAddress.Broadcast;
                    }
                    // output is passed by ref so that the virtual-server line which ends the
                    // real-server scan comes back to the loop above.
                    vs.RsList = ReadRealServerData(reader, ref output);
                    // The forwarding method appears per real server in the listing. The virtual
                    // server takes the first real server's method, so a service with no real
                    // servers gets ForwardType.None.
                    vs.ForwardType = vs.RsList.Count > 0 ? Utility.ToForwardType(vs.RsList[0].OptionInfo) : ForwardType.None;
                    vsList.Add(vs);
                }
            }
            return vsList;

        }

        static List<RealServer> ReadRealServerData(StringReader reader, ref string output)
        {
            List<RealServer> rsList = new List<RealServer>();
            // output is non-null on entry. Each ReadLine overwrites it, and at end of input it
            // becomes null, which the caller sees through ref.
            while (output != null && (output = reader.ReadLine()) != null)
            {
                string[] parameter = Utility.SplitConsole(output);
                // The VS index is used here because the protocol name and the -> marker both sit
                // at position 0.
                if (parameter[VS_ParameterIndex.Protocol] == "TCP" ||
                    parameter[VS_ParameterIndex.Protocol] == "UDP")
                {
                    // 次の仮想サーバ行で終了
                    break;
                }
                else if (parameter[VS_ParameterIndex.Protocol] == "->")
                {
                    RealServer rs = new RealServer();
                    // RS向けの設定を変換
                    rs.Ip = IPAddress.Parse(parameter[RS_ParameterIndex.IpPort].Split(':')[0]);
                    rs.Name = rs.Ip.ToString();
                    rs.Port = parameter[RS_ParameterIndex.IpPort].Split(':')[1];
                    rs.Weight = int.Parse(parameter[RS_ParameterIndex.StaticWeight]);
                    rs.OptionInfo = parameter[RS_ParameterIndex.ForwardType];
                    rsList.Add(rs);
                }
            }
            return rsList;
        }


        #region public function

        /// <summary>
        /// ネットワーク情報を読み込む
        /// </summary>
        public static IfconfigTable ReadIfconfig(StringReader reader)
        {
            IfconfigTable table = new IfconfigTable();
            // A null reader yields an empty table rather than an exception.
            if (reader == null)
            {
                return (table);
            }

            //エイリアス一覧取得
            table.AliasList = GetIfconfigAlias(reader);

            return (table);
        }

        // エイリアスIP一覧取得
        static List<AliasData> GetIfconfigAlias(StringReader reader)
        {
            List<AliasData> aliasList = new List<AliasData>();

            string output = string.Empty;
            while ((output = reader.ReadLine()) != null)
            {
                // inet6 lines are dropped first because they also contain the text inet.
                if (output.Contains("inet6"))
                {
                    continue;
                }
                else if (!output.Contains("inet"))
                {
                    continue;
                }
                //行単位で解析
                string[] parameter = SplitConfig(output);
                AliasData alias = new AliasData();
                IPAddress ip = IPAddress.None;
                // An entry is added only when both the address and the prefix parse; otherwise the
                // line is skipped without error.
                if (IPAddress.TryParse(parameter[1], out ip))
                {
                    alias.SettingIpAddress = ip;
                    int prefix = 0;
                    if (int.TryParse(parameter[2], out prefix))
                    {
                        alias.NetMaskPrefix = prefix;
                        IPAddress brd = IPAddress.None;
                        // The broadcast is optional. Without brd at index 3, BroadcastAddress is
                        // not set here.
                        if (parameter[3] == "brd" && IPAddress.TryParse(parameter[4], out brd))
                            alias.BroadcastAddress = brd;
                        // The alias name is always the last field, whatever comes before it.
                        alias.AliasName = parameter[parameter.GetUpperBound(0)];
                        aliasList.Add(alias);
                    }
                }

            }
            return (aliasList);
        }

        /// <summary>
        /// 空白文字群でコンフィグ文字列を分離する
        /// </summary>
        static string[] SplitConfig(string baseString)
        {
            char[] separator = new char[] { ' ', '/', '\t' };
            return baseString.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion
    }
}
