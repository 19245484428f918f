/*
 * Toggles the firewall enable flag of one network and applies the matching change on the device.
 * The constructor stores the network id and sets IsSync. InvokeImpl loads the network, and
 * IsEnableFirewall then caches the network's first firewall setting. A disabled setting is
 * reapplied through ReapplyFirewallSetting. An enabled one gets a synchronous job whose order
 * carries empty packet-filtering and address-translation rule arrays. UpdateEnableFlag then flips
 * the cached flag and commits it, so unless an earlier step threw, the stored value ends opposite
 * to what was read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    /// <summary>
    /// ファイアウォールの情報を更新するクラス。(要ジョブコントロール)
    /// </summary>
    internal class UpdateFirewallSettingStatus : JobOperation<string>
    {
        /// <summary>
        /// リソースの操作権限を決めるプロパティ。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.OperationAndUtility; }
        }

        #region -- 定数 --

        private const string KEY_NETWORK = "networkId";

        #endregion

        #region -- フィールド --

        private Network network;
        private FirewallSetting firewallSetting;

        #endregion

        #region -- 構築／破棄 --

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="networkId">ネットワークID</param>
        public UpdateFirewallSettingStatus(Guid networkId)
        {
            // パラメータを設定します。
            ParameterList[KEY_NETWORK] = networkId;

            // IsSync makes GetResult inspect every action frame and rethrow, which keeps a failed
            // job from flipping the flag.
            IsSync = true;
        }

        #endregion

        #region -- メソッド --

        private void GetParameter()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Network networkDao = transaction.GetDao<Dao.Network>();

                // ネットワーク情報を取得する。
                network = networkDao.Read((Guid)ParameterList[KEY_NETWORK]);
            }

            // The check comes after the transaction is disposed, and a missing network stops the
            // request before any setting is read.
            if (network == null)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "network"));
            }
        }

        /// <summary>
        /// アクションの構築に使用するアクションオーダーの取得処理
        /// </summary>
        /// <returns>アクションの構築に使用するアクションオーダー</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            NetworkDevice device = GetNetworkDevice();
            // When no firewall device's name matches the setting, this is only logged, at
            // EventHistoryLevel.Nothing. The null return leads InvokeImpl to flip the flag without
            // running a job.
            if (device == null)
            {
                ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.Nothing,
                    string.Format(Culture, Resource.ExecuteExceptionNotFoundFirewall));
                return null;
            }

            List<ActionOrder> actOrders = new List<ActionOrder>();
            // Both rule arrays are empty, so the order carries no packet-filtering or
            // address-translation rules. The device argument comes from a second GetNetworkDevice
            // call.
            ActionOrder actOrder = ActionOrder.ConfigureFirewallRuleOrder(
                Guid.Empty,
                0,
                GetNetworkDevice(),
                network,
                new List<PacketFilteringRule>().ToArray(),
                new List<AddressTranslationRule>().ToArray());
            // The network name is appended to the order description; for example, a network named
            // Front adds " (Front)".
            actOrder.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", network.Name);

            actOrders.Add(actOrder);

            return actOrders.ToArray();
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールの情報を更新する処理。
        /// </summary>
        /// <returns>ジョブ要求ID</returns>
        protected override string InvokeImpl()
        {
            // パラメータ取得処理
            GetParameter();

            string result = String.Empty;

            // enable flag が無効（false）の場合は、ファイアウォールの設定を再適用する。
            if (!IsEnableFirewall())
            {
                // The disabled branch hands the work to ReapplyFirewallSetting, returns its result
                // and flips the flag to enabled after the call returns. An exception from Invoke
                // leaves the flag unchanged.
                ReapplyFirewallSetting reapply = new ReapplyFirewallSetting(network.Identifier);
                result = reapply.Invoke();

                UpdateEnableFlag();

                return result;
            }
            else
            {
                EventBase[] events = new EventBase[] { EventData };
                ActionOrder[] actOrders = GetActionOrder();

                // This branch is reached when no matching device was found. The flag is still
                // flipped, and null is returned without creating a job.
                if (actOrders == null || actOrders.Length <= 0)
                {
                    UpdateEnableFlag();
                    return null;
                }

                // ジョブを作成し、ジョブを実行
                Job job = new Job(events, actOrders);

                OutputInformationLog();

                job.DoJob(IsSync);

                if (Logging)
                {
                    Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
                }

                result = GetResult(job);

                // This runs only after GetResult returns, so an exception rethrown from a frame
                // leaves the stored flag as it was.
                UpdateEnableFlag();

                return result;
            }
        }

        /// <summary>
        /// 戻り値の取得
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>結果</returns>
        protected override string GetResult(Job job)
        {
            // 同期
            if (IsSync)
            {
                // Frames are scanned in order, and the first HappenedException found is rethrown
                // unchanged.
                for (int i = 0; i < job.GetActionFrame().Length; i++)
                {
                    // 例外が存在する場合
                    Exception he = job.GetActionFrame()[i].HappenedException;
                    if (he != null)
                    {
                        throw he;
                    }
                }
            }

            return job.JobId;
        }

        /// <summary>
        /// 更新対象のネットワークデバイス
        /// </summary>
        private NetworkDevice GetNetworkDevice()
        {
            NetworkDevice device = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallSetting firewallSettingDao = transaction.GetDao<Dao.FirewallSetting>();
                List<FirewallSetting> settings = new List<FirewallSetting>(
                    firewallSettingDao.Enumerate(network));
                // A network with no firewall settings raises InvalidOperationException here.
                if (settings.Count <= 0)
                {
                    throw new InvalidOperationException(string.Format(Culture, Resource.ExecuteExceptionNotFoundFirewall));
                }

                Dao.NetworkDevice networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();
                device = new List<NetworkDevice>(
                    networkDeviceDao.Enumerate(NetworkDeviceType.Firewall)).Find(delegate(NetworkDevice cmdbDevice)
                    {
                        // Only the first setting's FirewallName is matched, against the names of
                        // Firewall-type devices. Find returns the first device with that exact
                        // name, or null.
                        return settings[0].FirewallName == cmdbDevice.Name;
                    });
            }

            return device;
        }

        private bool IsEnableFirewall()
        {
            List<FirewallSetting> settings = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallSetting firewallSettingDao = transaction.GetDao<Dao.FirewallSetting>();
                settings = new List<FirewallSetting>(
                    firewallSettingDao.Enumerate(network));
            }
            if (settings.Count <= 0)
            {
                throw new InvalidOperationException(string.Format(Culture, Resource.ExecuteExceptionNotFoundFirewall));
            }

            // The first setting is cached for UpdateEnableFlag, which writes this same object
            // back.
            firewallSetting = settings[0];

            return settings[0].EnableFlag;
        }

        private void UpdateEnableFlag()
        {
            // This is null only when IsEnableFirewall never ran, and then nothing is written.
            if (firewallSetting == null)
            {
                return;
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The flag is inverted on the cached object, so a true read earlier is stored as
                // false, and the whole setting is written back with Update.
                firewallSetting.EnableFlag = !firewallSetting.EnableFlag;

                Dao.FirewallSetting firewallSettingDao = transaction.GetDao<Dao.FirewallSetting>();
                firewallSettingDao.Update(firewallSetting);

                transaction.Commit();
            }
        }

        #endregion

        #endregion
    }
}
