/*
 * Registers a new firewall profile in the configuration database. ValidateParameter loads the
 * profile from ParameterList into the firewallProfile field and checks its name with
 * Utility.StringChecke. InvokeImpl reads that field, so it depends on validation having run first.
 * InvokeImpl then rejects a name already used by any stored profile and normalizes the source and
 * destination addresses of every packet-filtering entry. Finally it creates the profile in its own
 * committed transaction and logs the registration.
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
    /// ファイアウォールプロファイルを登録するクラス。
    /// </summary>
    internal class CreateFirewallProfile : OperationContract<object>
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

        public CreateFirewallProfile(FirewallProfile firewallProfile)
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
                // A null or empty name is shown in the message as the literal Name, since there is
                // no value to print.
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong, string.IsNullOrEmpty(firewallProfile.Name) ? "Name" : firewallProfile.Name));
            }
        }

        private void GetParameter()
        {
            // A missing entry and a value of another type both become null here and are rejected.
            firewallProfile = ParameterList[KEY_FIREWALLPROFILE] as FirewallProfile;
            if (firewallProfile == null)
            {
                throw new ArgumentException(string.Format(
                    Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, KEY_FIREWALLPROFILE));
            }
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールプロファイルを登録する処理。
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

            // Addresses are rewritten in place through NetworkUtility.AdjustIpAddress, so the
            // adjusted values are what Create stores.
            foreach (PacketFilteringProfile profile in firewallProfile.PacketFilteringProfiles)
            {
                profile.SourceIpAddress = NetworkUtility.AdjustIpAddress(profile.SourceIpAddress);
                profile.DestinationIpAddress = NetworkUtility.AdjustIpAddress(profile.DestinationIpAddress);
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();
                firewallProfileDao.Create(firewallProfile);

                // Commit is the last step inside the block, so an exception from Create skips it.
                transaction.Commit();
            }

            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetFirewallProfile, 
                    firewallProfile.Name,
                    Resource.ActionRegister)
                );

            return null;
        }

        private bool IsSameProfileName()
        {
            // All stored profiles are copied into a list inside a transaction that is disposed
            // without Commit; the name match runs after it closes.
            List<FirewallProfile> profiles = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();
                profiles = new List<FirewallProfile>(firewallProfileDao.Enumerate());
            }
            return profiles.FindAll(delegate(FirewallProfile profile)
            {
                // The comparison uses string ==, which is exact and case-sensitive: an existing
                // profile named Web blocks Web but not web.
                return (profile.Name == firewallProfile.Name);
            }).Count > 0; 
        }

        #endregion

        #endregion
    }
}
