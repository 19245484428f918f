/*
 * Re-applies the stored firewall configuration of one network by building one firewall-rule action
 * order and running it as a job, synchronously by default. InvokeImpl first loads the network into
 * a field, which GetActionOrder and its helpers read. The order gathers the network's first
 * firewall setting, the firewall device whose name matches it, and that setting's packet filtering
 * profiles. When address translation is on, it also takes the network's first IP address pool.
 * Profiles become numbered filtering rules and the pool becomes a pair of translation rules. In
 * synchronous mode any action failure is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ファイヤーウォールの設定をアップデートする
    /// </summary>
    internal class ReapplyFirewallSetting : JobOperation<string>
    {
        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            // Reapplying runs only with System authority.
            get { return UserAccountType.System; }
        }

        /// <summary>
        /// ネットワークID
        /// </summary>
        private const string KEY_NETWORK = "networkId";

        /// <summary>
        /// ネットワーク
        /// </summary>
        private Network network;

        #region コンストラクタ
        /// <summary>
        /// ネットワークのコンストラクタ
        /// </summary>
        /// <param name="networkId">ネットワークID</param>
        public ReapplyFirewallSetting(Guid networkId)
        {
            // The ID is kept in ParameterList and is resolved to a Network only in GetParameter.
            ParameterList[KEY_NETWORK] = networkId;
            // Synchronous by default, so GetResult inspects the finished action frames and
            // rethrows failures.
            IsSync = true;
        }
        #endregion

        #region パラメータの取得
        /// <summary>
        /// パラメータの取得
        /// </summary>
        private void GetParameter()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Network dao = session.GetDao<Dao.Network>();

                // The network is read in its own short transaction, and the null check runs after
                // the session is disposed.
                network = dao.Read((Guid)ParameterList[KEY_NETWORK]);
            }

            if (network == null)
            {
                // The network field must be set before GetActionOrder runs, since the firewall
                // setting, the pool lookup and the order description all read it.
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                    "network"));
            }
        }
        #endregion

        /// <summary>
        /// ActionOrderを取得します。
        /// </summary>
        /// <returns>ActionOrderの配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            NetworkDevice networkDevice = null;
            List<PacketFilteringProfile> profiles = null;
            IpAddressPool ipAddressPool = null;

            // The database reads share one transaction, and the rule lists are built after it
            // closes from entities already loaded.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                FirewallSetting firewallSetting = GetFirewallSetting(session);

                networkDevice = GetNetworkDevice(session, firewallSetting);
                // A setting whose FirewallName matches no firewall device stops the operation
                // before any order is built.
                if (networkDevice == null)
                {
                    // ファイヤーウォール機器が見つからない場合はエラー
                    throw new InvalidOperationException(String.Format(Culture, Resource.ExecuteExceptionNotFoundFirewall));
                }
                profiles = GetFilteringProfileList(session, firewallSetting);
                // The pool is looked up only when address translation is enabled; otherwise it
                // stays null and yields no translation rules.
                if (firewallSetting.AddressTranslationFlag)
                {
                    ipAddressPool = GetIpAddressPool(session);
                }
            }

            List<PacketFilteringRule> rules = ConstructPacketFilteringRule(profiles);
            // Opens a separate transaction of its own to read the pool's address ranges.
            List<AddressTranslationRule> adr = GetAddressTranslationRule(ipAddressPool);

            List<ActionOrder> actionOrderList = new List<ActionOrder>();
            // アドレス変換情報をもたせる
            ActionOrder actionOrder = ActionOrder.ConfigureFirewallRuleOrder(Guid.Empty, 0, networkDevice, network, rules.ToArray(),adr.ToArray());
            // Appends the network name in parentheses to the order's description, e.g. " (net1)"
            // for a network named net1.
            actionOrder.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", network.Name);
            actionOrderList.Add(actionOrder);

            return actionOrderList.ToArray();
        }

        /// <summary>
        /// ファイヤーウォール機器を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="setting">ファイヤーウォール設定</param>
        /// <returns>ファイアーウォール機器</returns>
        private NetworkDevice GetNetworkDevice(Transaction session, FirewallSetting setting)
        {    
            // ファイヤーウォールデバイスを絞込み
            // CMDBにセットされている名称と一致しているデバイスのみ取得
            Dao.NetworkDevice networkDeviceDao = session.GetDao<Dao.NetworkDevice>();
            // Lists every device of type Firewall and keeps the first whose Name equals the
            // setting's FirewallName, or null when none match.
            NetworkDevice networkDevice = new List<NetworkDevice>(networkDeviceDao.Enumerate(NetworkDeviceType.Firewall)).Find(cmdbDevice => setting.FirewallName == cmdbDevice.Name);

            return networkDevice;
        }

        /// <summary>
        /// ネットワークに紐付くファイヤーウォール設定を返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <returns>ファイヤーウォール設定</returns>
        private FirewallSetting GetFirewallSetting(Transaction session)
        {
            // ネットワークに紐付くファイヤーウォールの情報を抜き出す
            Dao.FirewallSetting dao = session.GetDao<Dao.FirewallSetting>();
            // If the network has several settings, only the first one enumerated is used.
            List<FirewallSetting> settings = new List<FirewallSetting>(dao.Enumerate(network));

            // ファイヤーウォールの情報があるかを確認
            if (settings.Count <= 0)
            {
                // ファイヤーウォールの情報が無ければ処理中断
                throw new InvalidOperationException(String.Format(Culture, Resource.ExecuteExceptionNotFoundFirewall));
            }

            return settings[0];
        }

        /// <summary>
        /// ファイヤーウォールに紐付くパケットフィルタリングプロファイルを返す
        /// </summary>
        /// <param name="session"></param>
        /// <param name="firewallSetting"></param>
        /// <returns>パケットフィルタリングプロファイルのリスト</returns>
        private List<PacketFilteringProfile> GetFilteringProfileList(Transaction session, FirewallSetting firewallSetting)
        {
            // パケットフィルタリングプロファイルの情報を抜き出す
            Dao.PacketFilteringProfile dao = session.GetDao<Dao.PacketFilteringProfile>();
            // The enumeration order of the profiles becomes the rule numbering order in
            // ConstructPacketFilteringRule.
            List<PacketFilteringProfile> profileList = new List<PacketFilteringProfile>(dao.Enumerate(firewallSetting));

            return profileList;
        }

        /// <summary>
        ///  アドレス変換設定に紐付くアドレスプールを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <returns>アドレスプールのリスト</returns>
        private IpAddressPool GetIpAddressPool(Transaction session)
        {
            // IPアドレスプール情報を抜き出す
            Dao.IpAddressPool dao = session.GetDao<Dao.IpAddressPool>();
            List<IpAddressPool> ipAddressPoolList = new List<IpAddressPool>(dao.Enumerate(network));
            // 見つからなった場合Nullを返す
            if (ipAddressPoolList.Count <= 0)
            {
                // Null here is not an error; it only means that no translation rules are produced.
                return null;
            }

            // 見つかった場合はリストの先頭の要素を返す
            return ipAddressPoolList[0];
        }

        /// <summary>
        /// アドレス変換ルール情報生成
        /// </summary>
        /// <param name="ipAddressPool">アドレスプール情報</param>
        /// <returns>アドレス変換ルール情報</returns>
        private List<AddressTranslationRule> GetAddressTranslationRule(IpAddressPool ipAddressPool)
        {
            if (ipAddressPool == null)
            {
                // IPアドレスプールが設定されていないときは、何もしない
                return new List<AddressTranslationRule>();
            }

            IpAddressRange addr = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The pool's ranges are searched for the first whose Type, bitwise-ANDed with
                // Wellknown, equals 1.
                Dao.IpAddressRange dao = session.GetDao<Dao.IpAddressRange>();

                // IpAddressPoolのIpAddressRange一覧のうち、Wellknownを持っているものを抽出
                addr = new List<IpAddressRange>(dao.Enumerate(ipAddressPool)).Find(new Predicate<IpAddressRange>((cmdbRange) => ((uint)cmdbRange.Type  &  (uint)IpAddressRangeType.Wellknown)==1));

                // Without such a range, or without either start address, no translation rules are
                // produced.
                if (addr == null || addr.StartAddress == null || addr.PublicStartAddress == null)
                {
                    return new List<AddressTranslationRule>();
                }

            }

            // アドレス変換ルール
            List<AddressTranslationRule> rules = new List<AddressTranslationRule>();
            // Two mirrored rules are built, numbered 1 and 2. Each side is the network address of
            // a start address under the pool's SubnetMask, then a slash, then GetMaskNumber's
            // value for that mask.
            int num = 0;
            AddressTranslationRule rule = new AddressTranslationRule();
            // Rule 1 maps the network of StartAddress, as the private side, to the network of
            // PublicStartAddress, as the public side.
            rule.Number = ++num;
            rule.PrivateIpAddress = string.Format("{0}/{1}", NetworkUtility.GetNetAddress(addr.StartAddress, ipAddressPool.SubnetMask), NetworkUtility.GetMaskNumber(ipAddressPool.SubnetMask));
            rule.PublicIpAddress = string.Format("{0}/{1}", NetworkUtility.GetNetAddress(addr.PublicStartAddress, ipAddressPool.SubnetMask), NetworkUtility.GetMaskNumber(ipAddressPool.SubnetMask));

            // ここで登録
            rules.Add(rule);

            // Rule 2 swaps the two sides of rule 1, with PublicStartAddress's network as private
            // and StartAddress's network as public.
            rule = new AddressTranslationRule();
            rule.Number = ++num;
            rule.PrivateIpAddress = string.Format("{0}/{1}", NetworkUtility.GetNetAddress(addr.PublicStartAddress, ipAddressPool.SubnetMask), NetworkUtility.GetMaskNumber(ipAddressPool.SubnetMask));
            rule.PublicIpAddress = string.Format("{0}/{1}", NetworkUtility.GetNetAddress(addr.StartAddress, ipAddressPool.SubnetMask), NetworkUtility.GetMaskNumber(ipAddressPool.SubnetMask));
            rules.Add(rule);

            return rules;
        }

        /// <summary>
        /// パケットフィルタリングルールの生成
        /// </summary>
        ///<param name="profiles">プロファイル</param>
        /// <returns>パケットフィルタリングルール</returns>
        private List<PacketFilteringRule> ConstructPacketFilteringRule(List<PacketFilteringProfile> profiles)
        {
            // Numbering starts at 1 and follows list order, e.g. three profiles give rules 1, 2
            // and 3; an empty list gives no rules.
            List<PacketFilteringRule> ruleList = new List<PacketFilteringRule>();
            int index = 0;

            profiles.ForEach(profile => 
            {
                // Every rule field is copied straight from its profile, with no checks.
                PacketFilteringRule rule = new PacketFilteringRule();
                rule.Number = ++index;
                rule.IpVersion = profile.IpVersion;
                rule.Protocol = profile.Protocol;
                rule.DestinationIpAddress = profile.DestinationIpAddress;
                rule.DestinationPort = profile.DestinationPort;
                rule.Handling = profile.Handling;
                rule.SourceIpAddress = profile.SourceIpAddress;
                rule.SourcePort = profile.SourcePort;
                ruleList.Add(rule);

            });

            return ruleList;
        }


        #region 呼び元が実装しなくてはならないMethod

        /// <summary>
        /// 引数で指定した処理を実行します。
        /// </summary>
        /// <returns>戻り値</returns>
        protected override string InvokeImpl()
        {
            //パラメータチェック
            GetParameter();

            //AccessContlを作成
            EventBase[] eventBase = new EventBase[] { this.EventData };
                      
            // 実行予定処理のActionOrderを生成
            ActionOrder[] actionOrders = GetActionOrder();

            // 実行予定処理がなかったら終了
            if (actionOrders == null || actionOrders.Length <= 0)
            {
                return null;
            }

            //Jobを生成
            Job job = new Job(eventBase, actionOrders);

            //情報ログ出力
            OutputInformationLog();

            //SJobの実行
            job.DoJob(IsSync);

            //デバッグログ出力
            if (Logging)
            {
                Logger.DebugLogging(DLevel.Information, "JobId : " + job.JobId);
            }

            return GetResult(job);
        }

        /// <summary>
        /// 実行結果をstringへ変換します。
        /// </summary>
        /// <param name="job">実行したジョブ</param>
        /// <returns>stringへ変換した実行結果</returns>
        protected override string GetResult(Job job)
        {
            // With IsSync set in the constructor, the frames are checked and the first recorded
            // exception is rethrown instead of the job ID being returned.
            if (IsSync)
            {
                for (int i = 0; i < job.GetActionFrame().Length; i++)
                {
                    Exception e = job.GetActionFrame()[i].HappenedException;
                    if (e != null)
                    {
                        throw e;
                    }
                }
            }
            // Reached in asynchronous mode, or when no frame recorded an exception.
            return job.JobId;
        }

        #endregion

    }
}
