/*
 * Builds the host profile for a scenario, server group, server definition or stored custom
 * profile. ValidateParameter rejects any other element type. InvokeImpl returns a blank profile
 * for an empty ID; otherwise it dispatches on the type to a private reader inside one transaction,
 * then lets ProfileUtility.UpdateHostProfileInfo apply the source type and ID to the result. When
 * no stored profile is found, each reader creates a new profile whose OsCustomSetting records the
 * source; the first three readers throw ArgumentException when the owning record itself is
 * missing.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ホストプロファイル取得オペレーションコントラクト
    /// </summary>
#pragma warning disable 618
    internal class GetHostProfile : OperationContract<CustomProfile>
#pragma warning restore 618
    {
        /// <summary>
        /// Set once in the constructor; the type chooses the reader and, together with the ID, is
        /// passed to UpdateHostProfileInfo.
        /// </summary>
        private ElementType sourceType;
        private Guid sourceTargetId;

        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }


        /// <summary>
        /// ホストプロファイル取得オペレーションコントラクトを初期化。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="targetId"></param>
        public GetHostProfile(ElementType type, Guid targetId)
        {
            this.sourceType = type;
            this.sourceTargetId = targetId;
        }
        /// <summary>
        /// Validate the parameter.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Allows exactly the four types handled by the switch; any other value, for example
            // ElementType.Machine, throws with the type inserted into the message.
            if (this.sourceType != ElementType.ServerDefinition && this.sourceType != ElementType.ServerGroup &&
                this.sourceType != ElementType.Scenario && this.sourceType != ElementType.CustomProfile)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, this.sourceType));
            }
        }

        /// <summary>
        /// ホストプロファイル取得オペレーションコントラクトの実行処理。
        /// ホストプロファイルを取得して返します。
        /// </summary>
        /// <returns></returns>
        protected override CustomProfile InvokeImpl()
        {
            CustomProfile customProfile = new CustomProfile();
            // An empty ID returns before any transaction opens, so the profile gets no source
            // information applied.
            if (this.sourceTargetId == Guid.Empty)
            {
                return customProfile;
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                switch (this.sourceType)
                {
                    case ElementType.Scenario:
                        customProfile = this.GetHostProfileByScenarioId(transaction, this.sourceTargetId);
                        break;
                    case ElementType.ServerGroup:
                        customProfile = this.GetHostProfileByServerGroupId(transaction, this.sourceTargetId);
                        break;
                    case ElementType.ServerDefinition:
                        customProfile = this.GetHostProfileByHostId(transaction, this.sourceTargetId);
                        break;
                    case ElementType.CustomProfile:
                        customProfile = this.GetHostProfileByCustomProfileId(transaction, this.sourceTargetId);
                        break;
                    default:
                        // Only reached for a type that ValidateParameter rejects; the blank
                        // profile then skips the source update.
                        return customProfile;
                }

                //ホスト環境設定情報にソース情報の設定
                customProfile = ProfileUtility.UpdateHostProfileInfo(transaction, customProfile, this.sourceType, this.sourceTargetId);
            }

            return customProfile;
        }

        /// <summary>
        /// シナリオのプロファイル取得
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="scenarioId">シナリオID</param>
        /// <returns>シナリオからのプロファイル</returns>
        private CustomProfile GetHostProfileByScenarioId(Transaction session, Guid scenarioId)
        {
            // This initial instance is replaced by the DAO result, so only the fallback branch
            // below builds a fresh profile.
            CustomProfile customProfile = new CustomProfile();
            Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
            Dao.CustomProfile profileDao = session.GetDao<Dao.CustomProfile>();
            Model.Scenario scenario = scenarioDao.Read(scenarioId);
            // A missing scenario raises the software-not-found message rather than the generic
            // not-found one used elsewhere.
            if (scenario == null)
            {
                throw new ArgumentException(
                    string.Format(
                    Culture,
                    Resource.ArgumentExceptionMessageSoftwareNotFound));
            }
            customProfile = profileDao.GetCustomProfile(scenario);
            // No stored profile: the fallback takes the scenario's name and marks the source as
            // Scenario.
            if (customProfile == null)
            {
                customProfile = new CustomProfile();
                customProfile.OsCustomSetting = new Model.OsCustomSetting();
                customProfile.OsCustomSetting.SourceName = scenario.Name;
                customProfile.OsCustomSetting.Source = ProfileSource.Scenario;
            }

            return customProfile;
        }

        /// <summary>
        /// サーバーグループのプロファイル取得
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="groupId">サーバーグループID</param>
        /// <returns>サーバーグループからのプロファイル</returns>
        private CustomProfile GetHostProfileByServerGroupId(Transaction session, Guid groupId)
        {
            CustomProfile customProfile = new CustomProfile();
            Dao.CustomProfile profileDao = session.GetDao<Dao.CustomProfile>();
            Dao.ServerGroup serverGroupDao = session.GetDao<Dao.ServerGroup>();

            ServerGroup serverGroup = serverGroupDao.Read(groupId);
            // An unknown group ID throws with "ServerGroup" in the not-found message.
            if (serverGroup == null)
            {
                throw new ArgumentException(
                    string.Format(
                    Culture,
                    Resource.ArgumentExceptionMessageSpecifyNotFound,
                    "ServerGroup"));
            }
            customProfile = profileDao.GetCustomProfile(serverGroup);
            if (customProfile == null)
            {
                customProfile = new CustomProfile();
                customProfile.OsCustomSetting = new Model.OsCustomSetting();
                customProfile.OsCustomSetting.SourceName = serverGroup.Name;
                // ModelGroup maps to ServerGroup, and Folder, Pool and ClusterModelGroup map to
                // Folder. Any other group type leaves Source at the new OsCustomSetting's default.
                if (serverGroup.Type == ServerGroupType.ModelGroup)
                {
                    customProfile.OsCustomSetting.Source = ProfileSource.ServerGroup;
                }
                else if (serverGroup.Type == ServerGroupType.Folder || serverGroup.Type == ServerGroupType.Pool
                    || serverGroup.Type == ServerGroupType.ClusterModelGroup)
                {
                    customProfile.OsCustomSetting.Source = ProfileSource.Folder;
                }
            }

            return customProfile;
        }

        /// <summary>
        /// ホスト定義情報のプロファイル取得
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="hostId">ホスト定義情報ID</param>
        /// <returns>ホスト定義情報からのプロファイル</returns>
        private CustomProfile GetHostProfileByHostId(Transaction session, Guid hostId)
        {
            CustomProfile customProfile = new CustomProfile();
            Dao.CustomProfile profileDao = session.GetDao<Dao.CustomProfile>();

            Dao.ServerDefinition serverDefinitionDao = session.GetDao<Dao.ServerDefinition>();
            session.GetDao<Dao.ServerGroup>();
            ServerDefinition definition = serverDefinitionDao.Read(hostId);
            if (definition == null)
            {
                throw new ArgumentException(
                    string.Format(
                    Culture,
                    Resource.ArgumentExceptionMessageServerDefinitionNotFound));
            }
            // A server definition's fallback is labelled with its host name and the Host source.
            customProfile = profileDao.GetCustomProfile(definition);
            if (customProfile == null)
            {
                customProfile = new CustomProfile();
                customProfile.OsCustomSetting = new Model.OsCustomSetting();
                customProfile.OsCustomSetting.SourceName = definition.HostName;
                customProfile.OsCustomSetting.Source = ProfileSource.Host;
            }
            return customProfile;
        }

        /// <summary>
        /// CustomProfileから取得したホストプロファイル
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="customProfileId">CustomProfileから取得したホストプロファイルのID</param>
        /// <returns>CustomProfileのホストプロファイル</returns>
        private CustomProfile GetHostProfileByCustomProfileId(Transaction session, Guid customProfileId)
        {
            CustomProfile customProfile = null;
            Dao.CustomProfile profileDao = session.GetDao<Dao.CustomProfile>();
            // Looked up with Find and no not-found exception: an unknown ID yields a new profile
            // with Source set to Profile and no SourceName.
            customProfile = profileDao.Find(customProfileId);
            if (customProfile == null)
            {
                customProfile = new CustomProfile();
                customProfile.OsCustomSetting = new Model.OsCustomSetting();
                customProfile.OsCustomSetting.Source = ProfileSource.Profile;
            }

            // Applied to found and fallback profiles alike, before InvokeImpl's own source update.
            ProfileUtility.SetProfileSource(customProfile, ProfileSource.Profile);
            return customProfile;
        }
    }
}
