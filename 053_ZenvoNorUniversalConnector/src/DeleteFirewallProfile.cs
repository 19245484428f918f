/*
 * Deletes firewall profiles given by identifier. The constructor stores the ids and prepares an
 * empty list. GetParameter reads each id in a transaction and keeps only the profiles that exist,
 * skipping unknown ids without error. InvokeImpl then opens one transaction, runs CheckUsing
 * before each Delete, collects the deleted names and commits once at the end, so Commit is reached
 * only if every profile passes the check. The combined names go into a single history entry.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ファイアウォールプロファイルの特定のプロファイルを削除するクラス。
    /// </summary>
    internal class DeleteFirewallProfile : OperationContract<object>
    {
        #region -- 定数 --

        private const string KEY_FIREWALLPROFILE = "firewallProfileIds";

        #endregion

        #region -- フィールド --

        private List<FirewallProfile> firewallProfiles;

        #endregion

        #region -- プロパティ --

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.OperationAndUtility;
            }
        }

        protected sealed override bool UseEvent
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region -- 構築／破棄 --

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="firewallProfileIds">ファイアウォールプロファイルID</param>
        public DeleteFirewallProfile(IEnumerable<Guid> firewallProfileIds)
        {
            ParameterList[KEY_FIREWALLPROFILE] = firewallProfileIds;
            // GetParameter appends to this list, so it must start empty.
            firewallProfiles = new List<FirewallProfile>();
        }

        #endregion

        #region -- メソッド --

        private void GetParameter()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();

                // The stored value is cast back to IEnumerable<Guid>. A duplicate id adds the same
                // profile to the list once per occurrence.
                foreach (Guid firewallProfileId in (IEnumerable<Guid>)ParameterList[KEY_FIREWALLPROFILE])
                {
                    FirewallProfile profile = firewallProfileDao.Read(firewallProfileId);
                    if (profile != null)
                    {
                        firewallProfiles.Add(profile);
                    }
                }
            }
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールプロファイルの情報を削除する処理。
        /// </summary>
        /// <returns>なし</returns>
        protected override object InvokeImpl()
        {
            List<string> targets = new List<string>();

            // パラメータ取得処理
            GetParameter();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();

                foreach (FirewallProfile profile in firewallProfiles)
                {
                    CheckUsing(transaction, profile);
                    firewallProfileDao.Delete(profile);
                    // Names are gathered in deletion order and joined by ActionLog.GetTargets for
                    // the log entry.
                    targets.Add(profile.Name);
                }

                // With no surviving ids the loop does nothing, but Commit and the log still run,
                // naming no targets.
                transaction.Commit();
            }

            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetFirewallProfile,
                    ActionLog.GetTargets(targets),
                    Resource.ActionDelete)
                );

            return null;
        }

        private void CheckUsing(Transaction session, FirewallProfile profile)
        {
            Dao.FirewallSetting firewallSettingDao = session.GetDao<Dao.FirewallSetting>();
            List<FirewallSetting> firewallSettings = new List<FirewallSetting>(
                firewallSettingDao.Enumerate(profile));

            // A profile that no setting references can be deleted at once.
            if (firewallSettings.Count <= 0)
            {
                return;
            }

            foreach (FirewallSetting firewallSetting in firewallSettings)
            {
                // Only enabled settings block deletion, and only when their network still exists.
                // A disabled setting, or an enabled one whose network read returns null, lets the
                // profile be deleted.
                if (firewallSetting.EnableFlag)
                {
                    Dao.Network networkDao = session.GetDao<Dao.Network>();
                    Network network = networkDao.Read(firewallSetting.NetworkId);
                    if (network != null)
                    {
                        // ネットワーク名
                        throw new ArgumentException(string.Format(Culture, Resource.ExecuteExceptionCannotDeleteByUsed, network.Name, profile.Name));
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
