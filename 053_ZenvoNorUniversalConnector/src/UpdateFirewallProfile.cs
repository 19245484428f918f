/*
 * Updates an existing firewall profile in the configuration database. ValidateParameter loads the
 * profile from ParameterList into the firewallProfile field and checks its name with
 * Utility.StringChecke. InvokeImpl reads that field, so validation must run first. InvokeImpl
 * refuses a name held by another stored profile and normalizes the addresses of every
 * packet-filtering entry in place. It then calls Update in its own committed transaction and logs
 * the edit.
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
    /// ファイアウォールプロファイルを更新するクラス。
    /// </summary>
    internal class UpdateFirewallProfile : OperationContract<object>
    {
        #region -- 定数 --

        private const string KEY_FIREWALLPROFILE = "firewallProfile";

        #endregion

        #region -- フィールド --

        private FirewallProfile firewallProfile = null;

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

        public UpdateFirewallProfile(FirewallProfile firewallProfile)
        {
            ParameterList[KEY_FIREWALLPROFILE] = firewallProfile;
        }

        #endregion

        #region -- メソッド --

        protected override void ValidateParameter()
        {
            GetParameter();

            if (!Utility.StringChecke(Utility.StringCheckType.ProfileName,
                firewallProfile.Name))
            {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong, string.IsNullOrEmpty(firewallProfile.Name) ? "Name" : firewallProfile.Name));
            }
        }

        private void GetParameter()
        {
            // A missing entry and a value of another type both end up null here and are rejected.
            firewallProfile = ParameterList[KEY_FIREWALLPROFILE] as FirewallProfile;
            if (firewallProfile == null)
            {
                throw new ArgumentException(string.Format(
                    Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, KEY_FIREWALLPROFILE));
            }
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールプロファイルを更新する処理。
        /// </summary>
        /// <returns>なし</returns>
        protected override object InvokeImpl()
        {
            // 同一プロファイル名のチェック
            if (IsSameProfileName())
            {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, firewallProfile.Name));
            }

            // Source and destination addresses are replaced by their
            // NetworkUtility.AdjustIpAddress form before Update stores the profile.
            foreach (PacketFilteringProfile profile in firewallProfile.PacketFilteringProfiles)
            {
                profile.SourceIpAddress = NetworkUtility.AdjustIpAddress(profile.SourceIpAddress);
                profile.DestinationIpAddress = NetworkUtility.AdjustIpAddress(profile.DestinationIpAddress);
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();
                firewallProfileDao.Update(firewallProfile);

                // Commit follows Update inside the block, so an exception from Update skips it.
                transaction.Commit();
            }

            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetFirewallProfile,
                    firewallProfile.Name,
                    Resource.ActionEdit)
                );

            return null;
        }

        private bool IsSameProfileName()
        {
            List<FirewallProfile> profiles = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();
                // Every stored profile is listed, and the name match runs after the transaction is
                // disposed.
                profiles = new List<FirewallProfile>(firewallProfileDao.Enumerate());
            }
            return profiles.FindAll(delegate(FirewallProfile profile)
            {
                // The profile's own record is excluded by Identifier, so keeping its current name
                // passes, while renaming profile A to the name of profile B fails. Names are
                // compared exactly and case-sensitively.
                return (firewallProfile.Identifier != profile.Identifier) && (profile.Name == firewallProfile.Name);
            }).Count > 0;
        }

        #endregion

        #endregion
    }
}
