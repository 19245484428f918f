/*
 * Defines the in-memory models for load balancer settings and the conversion from parsed
 * configuration data into them. LBData, LBGroup and LBNode hold raw strings and numbers, while
 * LoadBalancerTable, VirtualServer and RealServer hold typed values. CovertToLoadBalancerTable
 * checks the file format version, turns each LBGroup into a VirtualServer, and turns each of its
 * LBNode entries into a RealServer in the same order. Utility maps text codes to enums, ports and
 * URLs. IfconfigTable and AliasData hold virtual IP aliases. Constructors give list properties an
 * empty, non-null list so conversion can append to them directly.
 */
namespace ZenvoNor.Provider.SLBProvider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// SLBモデルのベースクラス
    /// </summary>
    public class SLBModelBase
    {
        /// <summary>
        /// 名称を取得、設定する
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// IPアドレスを取得、設定する
        /// </summary>
        public System.Net.IPAddress Ip { get; set; }
        /// <summary>
        /// ポートを取得、設定する
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// SLBモデルのベースクラスデフォルトコンストラクタ
        /// </summary>
        public SLBModelBase()
        {
            //初期化
            Name = string.Empty;
            // IPAddress.None marks an unset address. Utility.CheckParameter(SLBModelBase) rejects
            // a model that still holds it.
            Ip = IPAddress.None;
            // The default "0" passes Utility.CheckParameter because it is non-empty. For a
            // RealServer, "0" is also the marker CovertToLoadBalancerTable replaces with the
            // virtual server's port.
            Port = "0";
        }
    }

    /// <summary>
    /// ロードバランサテーブルのモデルクラス
    /// </summary>
    public class LoadBalancerTable
    {
        /// <summary>
        /// システム情報を取得、設定する
        /// </summary>
        public string SystemInfo { get; set; }
        /// <summary>
        /// 仮想サーバ情報リストを取得する
        /// </summary>
        public List<VirtualServer> VsList { get; set; }

        /// <summary>
        /// ロードバランサテーブルのモデルクラスデフォルトコンストラクタ
        /// </summary>
        public LoadBalancerTable()
        {
            // 初期化
            SystemInfo = string.Empty;
            // VsList starts empty and is filled in LBGroup order by CovertToLoadBalancerTable.
            VsList = new List<VirtualServer>();
        }
    }

    /// <summary>   
    /// Virtual Server Settingsのモデルクラス
    /// </summary>
    public class VirtualServer : SLBModelBase
    {
        /// <summary>
        /// ポート設定を取得、設定する
        /// </summary>
        public PortConfigType PortType { get; set; }

        /// <summary>
        /// プロトコルを取得、設定する
        /// </summary>
        public ProtocolType Protocol { get; set; }

        /// <summary>
        /// ロードバランシング方式を取得、設定する
        /// </summary>
        public LoadBalanceType Type { get; set; }

        /// <summary>
        /// RSの負荷状態による実サーバ選択処理を取得、設定する
        /// </summary>
        public bool UseCpuLoad { get; set; }

        /// <summary>
        /// 連続割当を取得、設定する
        /// </summary>
        public SessionType PersistentType { get; set; }

        /// <summary>
        /// 持続時間(秒)を取得、設定する
        /// </summary>
        public int PersistentTime { get; set; }

        /// <summary>
        /// 実サーバの自動登録を取得、設定する
        /// </summary>
        public bool AutomaticDiscover { get; set; }

        /// <summary>
        /// ヘルスチェック用ポートを取得、設定する
        /// </summary>
        public int HealthCheckPort { get; set; }

        /// <summary>
        /// 最大接続数を取得、設定する
        /// </summary>
        public int MaxConnectionCount { get; set; }

        /// <summary>
        /// 転送方式を取得、設定する
        /// </summary>
        public ForwardType ForwardType { get; set; }

        /// <summary>
        /// クッキー有効時間(秒)を取得、設定する
        /// </summary>
        public int CookieTimeout { get; set; }

        /// <summary>
        /// ネットマスクを取得、設定する
        /// </summary>
        public System.Net.IPAddress Netmask { get; set; }

	    /// <summary>
	    /// Real Servers Settingsリストを取得する
	    /// </summary>
	    public List<RealServer> RsList { get; set; }

        /// <summary>
        /// Virtual Server Settingsのモデルクラスデフォルトコンストラクタ
        /// </summary>
        public VirtualServer()
        {
            //初期化
            PortType = PortConfigType.None;
            Protocol = ProtocolType.None;
            Type = LoadBalanceType.None;
            UseCpuLoad = false;
            PersistentType = SessionType.None;
            PersistentTime = 0;
            AutomaticDiscover = false;
            HealthCheckPort = 0;
            ForwardType = ForwardType.None;
            MaxConnectionCount = 0;
            CookieTimeout = 0;
            // Netmask stays null unless set later. Utility.ToSessionType(IPAddress) maps a null
            // netmask to SessionType.Single.
            Netmask = null;
            // RsList starts empty, so CovertToLoadBalancerTable can add real servers straight
            // after creating the virtual server.
            RsList = new List<RealServer>();
        }

        /// <summary>
        /// 本オブジェクトを文字列に変換し返却する
        /// </summary>
        /// <returns>モデルデータを文字列化した結果</returns>
        public override string ToString()
        {
            // Produces a one-line summary. CookieTimeout, Netmask, PersistentTime and the real
            // servers themselves are left out; only their count is shown.
            return string.Format("VS Name=[{0}], IPAddress=[{1}], PortType=[{2}], Port=[{3}], Protocol=[{4}], LoadBalanceType=[{5}], SessionType=[{6}], ForwardType=[{7}] RealServer Count=[{8}]",
                Name, Ip, PortType, Port, Protocol, Type, PersistentType, ForwardType, RsList.Count);
        }
	}

    /// <summary>
    /// Real Server Settingsのモデルクラス
    /// </summary>
    public class RealServer : SLBModelBase
    {
        /// <summary>
        /// 負荷分散比を取得、設定する
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// 接続制御IPアドレス開始を取得、設定する
        /// </summary>
        public System.Net.IPAddress ClientIpAddressFrom { get; set; }

        /// <summary>
        /// 接続制御IPアドレス終了を取得、設定する
        /// </summary>
        public System.Net.IPAddress ClientIpAddressTo { get; set; }

        /// <summary>
        /// 接続制御URLを取得、設定する
        /// </summary>
        public System.Uri ClientUrl { get; set; }

        /// <summary>
        /// 接続制御端末タイプを取得、設定する
        /// </summary>
        public ClientContentType ClientType { get; set; }

        /// <summary>
        /// オプション情報を取得、設定する
        /// </summary>
       public string OptionInfo { get; set; }

        /// <summary>
        /// Real Server Settingsのモデルクラスデフォルトコンストラクタ
        /// </summary>
	    public RealServer()
        {
		    //初期化
            Weight = 0;
            // Client restrictions start as null or None. ConvertToRealServer fills only ClientUrl
            // and ClientType and leaves the address range unset.
            ClientIpAddressFrom = null;
            ClientIpAddressTo = null;
            ClientUrl = null;
            ClientType = ClientContentType.None;
            OptionInfo = string.Empty;
	    }

        /// <summary>
        /// 本オブジェクトを文字列に変換し返却する
        /// </summary>
        /// <returns>モデルデータを文字列化した結果</returns>
        public override string ToString()
        {
            // ClientSetting prints True when any client restriction is present: a start address, a
            // URL, or a terminal type other than None. ClientIpAddressTo is not checked.
            return string.Format("RS Name=[{0}], IPAddress=[{1}], Port=[{2}], Weight=[{3}], ClientSetting=[{4}]",
            Name, Ip, Port, Weight, ClientIpAddressFrom != null || ClientUrl != null || ClientType != ClientContentType.None);

        }

    }

    /// <summary>
    /// ifconfig情報のモデルクラス
    /// </summary>
    public class IfconfigTable
    {
        /// <summary>
        /// 仮想IPアドレスリストを取得する
        /// </summary>
        public List<AliasData> AliasList { get; set; }

        /// <summary>
        /// ifconfig情報のモデルクラスデフォルトコンストラクタ
        /// </summary>
        public IfconfigTable()
        {
            // AliasList starts empty and non-null, so callers can add alias entries without a null
            // check.
            AliasList = new List<AliasData>();
        }
    }

    /// <summary>
    /// ifconfig情報(仮想IPアドレス)のモデルクラス
    /// </summary>
    public class AliasData
    {
        /// <summary>
        /// エイリアス名（eth0:[0-9]）を取得、設定する
        /// </summary>
        public string AliasName { get; set; }

        /// <summary>
        /// 設定IPアドレスを取得、設定する
        /// </summary>
        public System.Net.IPAddress SettingIpAddress { get; set; }

        /// <summary>
        /// プレフィックス(ネットマスク)を取得、設定する
        /// </summary>
        public int NetMaskPrefix { get; set; }
        
        /// <summary>
        /// ブロードキャストアドレスを取得、設定する
        /// </summary>
        public System.Net.IPAddress BroadcastAddress { get; set; }

        /// <summary>
        /// ifconfig情報(仮想IPアドレス)のモデルクラスデフォルトコンストラクタ
        /// </summary>
        public AliasData()
        {
            AliasName = string.Empty;
            NetMaskPrefix = 0;
            // Both addresses default to IPAddress.None rather than null, so they can be compared
            // without a null check.
            BroadcastAddress = IPAddress.None;
            SettingIpAddress = IPAddress.None;
        }
    }

    /// <summary>
    /// ロードバランサ設定情報(XML)のモデルクラス
    /// </summary>
    public class LBData
    {
        /// <summary>
        /// Fileformatを取得、設定する
        /// </summary>
        public Fileformat Fileformat { get; set; }
        /// <summary>
        /// LBGroup情報リストを取得、設定する
        /// </summary>
        public List<LBGroup> LBGroup { get; set; }

        /// <summary>
        /// ロードバランサ設定情報を、ロードバランサテーブルのモデルクラスへ変換する。
        /// </summary>
        /// <returns>ロードバランサテーブルのモデルクラス</returns>
        public LoadBalancerTable CovertToLoadBalancerTable()
        {
            // double.Parse uses the current culture and throws FormatException on non-numeric
            // text. A version below 1, such as 0.9, is logged and rejected with
            // NotSupportedException, so no table is built.
            if (double.Parse(this.Fileformat.Version) < 1)
            {
                Logger.DebugLog(Utility.GetMethodName(), DLevel.ERROR,
                    string.Format(Resources.ErrorNotSupportFileFormat, this.Fileformat.Version));
                throw new NotSupportedException(Resources.ErrorCollectNotSupportVersion);
            }

            LoadBalancerTable banlancerTable = new LoadBalancerTable();
            // SystemInfo carries only the format version string, not any device data.
            banlancerTable.SystemInfo = this.Fileformat.Version;
            VirtualServer vs;
            // LBGroup and each group's LBNode must be non-null lists. An empty group list yields a
            // table with no virtual servers.
            foreach (LBGroup item in this.LBGroup)
            {
                // Each group gets a fresh VirtualServer, so its RsList is empty before the node
                // loop.
                vs = item.ConvertToVirtualServer();
                foreach (LBNode node in item.LBNode)
                {
                    RealServer rs = node.ConvertToRealServer();
                    // Port "0" means the node address had no ":port" part. The node then takes the
                    // first port of its virtual server: with a VS Port of "80,443" it becomes
                    // "80", and with "1000-2000" it becomes "1000".
                    if (rs.Port == "0")
                    {
                        rs.Port = Utility.SplitPortNo(vs.Port);
                    }

                    // RsList keeps the order of the group's LBNode list.
                    vs.RsList.Add(rs);
                }

                banlancerTable.VsList.Add(vs);
            }

            return banlancerTable;
        }
    }

    /// <summary>
    /// Fileformatのモデルクラス
    /// </summary>
    public class Fileformat
    {
        /// <summary>
        /// fileformat versionを取得、設定する
        /// </summary>
        public string Version { get; set; }
    }

    /// <summary>
    /// lbdataに格納される仮想サーバのより詳細な情報を格納するモデルクラス
    /// </summary>
    public class LBGroup
    {
        /// <summary>
        /// 仮想サーバ名を取得、設定する
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// プロトコルを取得、設定する
        /// </summary>
        public string Protocol { get; set; }

        /// <summary>
        /// 実サーバ自動登録を取得、設定する
        /// </summary>
        public int AutoNode { get; set; }

        /// <summary>
        ///  仮想サーバヘルスチェック用ポートを取得、設定する
        /// </summary>
        public int AutoHealthcheck { get; set; }

        /// <summary>
        /// 仮想IPアドレスを取得、設定する
        /// </summary>
        public string VirtualIpaddress { get; set; }

        /// <summary>
        /// ポート設定情報を取得、設定する
        /// </summary>
        public string PortType { get; set; }

        /// <summary>
        /// 特定区間ポート設定のポート番号情報を取得、設定する
        /// </summary>
        public string PortNum { get; set; }

        /// <summary>
        /// ロードバランシングスケジューラを取得、設定する
        /// </summary>
        public string Scheduler { get; set; }

        /// <summary>
        /// CPU負荷による偏重制御を有効禁止設定する
        /// </summary>
        public string Cpuweight { get; set; }

        /// <summary>
        /// 転送方式を取得、設定する
        /// </summary>
        public string TranslationType { get; set; }

        /// <summary>
        /// 持続時間(秒)を取得、設定する
        /// </summary>
        public int PersistenceTime { get; set; }

        /// <summary>
        /// 連続割当方法情報を取得、設定する
        /// </summary>
        public string PersistenceMethod { get; set; }

        /// <summary>
        /// クッキー有効時間(秒)を取得、設定する
        /// </summary>
        public string CookiePersistTime { get; set; }

        /// <summary>
        /// 最大接続数を取得、設定する
        /// </summary>
        public string MaxConnection { get; set; }

        /// <summary>
        /// 仮想サーバの稼動状態を取得、設定する
        /// </summary>
        public string GroupState { get; set; }

        /// <summary>
        /// 実サーバ情報リストを取得する
        /// </summary>
        public List<LBNode> LBNode { get; set; }

        /// <summary>
        /// 仮想サーバ情報をVirtual Server Settingsのモデルクラスへ変換する
        /// </summary>
        /// <returns>Virtual Server Settingsのモデルクラス</returns>
        public VirtualServer ConvertToVirtualServer()
        {
            // PortNum colons become commas, so "8080:8081" gives "8080,8081", while null or empty
            // stays as it is. Cpuweight "use" in any letter case enables UseCpuLoad. An AutoNode
            // of 1 enables automatic discovery. MaxConnection and CookiePersistTime of "-" become
            // 0, and other text goes through int.Parse. The other codes go through the Utility
            // mappers, where unknown text yields None. IPAddress.Parse throws on an invalid
            // VirtualIpaddress.
            return new VirtualServer()
            {
                Name = this.GroupName,
                Ip = IPAddress.Parse(this.VirtualIpaddress),
                Port = string.IsNullOrEmpty(this.PortNum) ? this.PortNum : this.PortNum.Replace(":", ","),
                PortType = Utility.ToPortType(this.PortType),
                Protocol = Utility.ToProtocolParameter(this.Protocol),
                Type = Utility.ToScheduler(this.Scheduler),
                UseCpuLoad = this.Cpuweight.ToLower() == "use",
                PersistentType = Utility.ToSessionType(this.PersistenceMethod),
                PersistentTime = this.PersistenceTime,
                AutomaticDiscover = this.AutoNode == 1,
                HealthCheckPort = this.AutoHealthcheck,
                MaxConnectionCount = this.MaxConnection != "-" ? int.Parse(this.MaxConnection) : 0,
                ForwardType = Utility.ToForwardType(this.TranslationType),
                CookieTimeout = this.CookiePersistTime != "-" ? int.Parse(this.CookiePersistTime) : 0,
                Netmask = null
            };
        }
    }

    /// <summary>
    /// lbdataに格納される実サーバのより詳細な情報を格納するモデルクラス
    /// </summary>
    public class LBNode
    {
        /// <summary>
        /// 実サーバ名を取得、設定する
        /// </summary>
        public string NodeName { get; set; }

        /// <summary>
        /// サーバのタイプを取得、設定する
        /// </summary>
        public string ServerType { get; set; }

        /// <summary>
        /// IPアドレスを取得、設定する
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// ヘルスチェック詳細設定を取得、設定する
        /// </summary>
        public string Healthcheck { get; set; }

        /// <summary>
        /// 負荷分散比を取得、設定する
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// 実サーバの稼動状態を取得、設定する
        /// </summary>
        public string NodeState { get; set; }

        /// <summary>
        /// 接続制御端末タイプを取得、設定する
        /// </summary>
        public string Clienttype { get; set; }

        /// <summary>
        /// 接続制御URLを取得、設定する
        /// </summary>
        public List<string> Url { get; set; }

        /// <summary>
        /// 実サーバ情報をReal Server Settingsのモデルクラスへ変換する
        /// </summary>
        /// <returns>Real Server Settingsのモデルクラス</returns>
        public RealServer ConvertToRealServer()
        {
            RealServer realServer = new RealServer();
            realServer.Name = this.NodeName;
            realServer.Ip = IPAddress.Parse(this.IpAddress.Split(':')[0]);
            // Without exactly one colon, the port is "0". CovertToLoadBalancerTable later replaces
            // it with the virtual server's first port.
            realServer.Port = this.IpAddress.Split(':').Length == 2 ? this.IpAddress.Split(':')[1] : "0";
            realServer.Weight = this.Weight;
            List<Uri> temp =Utility.ToUrl(this.Url);
            // Only the first valid URL survives. Entries that ToUrl cannot parse are dropped, and
            // if no entry is valid, ClientUrl stays null.
            realServer.ClientUrl = (temp.Count > 0) ? temp[0] : null;
            // An unrecognized or null terminal type maps to ClientContentType.None.
            realServer.ClientType = Utility.ToClientContentType(this.Clienttype);
            return realServer;
        }
    }
}
