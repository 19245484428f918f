/*
 * Builds the host profile for a server definition, combined with an optional model server group.
 * Within one transaction it resolves the group, using a newly constructed ServerGroup when the
 * model ID is empty, and reads the definition. It then asks the profile DAO for the profile of
 * that pair, or creates one named after the host. Last, it tags the result with a source type and
 * ID chosen by whether a model was given.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// サーバ定義情報ホストプロファイル取得オペレーションコントラクト
    /// </summary>
#pragma warning disable 618
    internal class GetHostProfileByModel : OperationContract<CustomProfile>
#pragma warning restore 618
    {
        private Guid sourceHostId;
        private Guid sourceModelId;
        /// <summary>
        /// sourceType and sourceTargetId are not constructor inputs; they are filled during each
        /// invocation just before the source update.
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
        /// <param name="hostId"></param>
        /// <param name="modelId"></param>
        public GetHostProfileByModel(Guid hostId, Guid modelId)
        {

            this.sourceHostId = hostId;
            this.sourceModelId = modelId;

        }

        /// <summary>
        /// ホストプロファイル取得オペレーションコントラクトの実行処理。
        /// ホストプロファイルを取得して返します。
        /// </summary>
        /// <returns></returns>
        protected override CustomProfile InvokeImpl()
        {
            return this.GetHostProfileByHostAndModel();
        }

        /// <summary>
        /// サーバ定義情報のプロファイル取得
        /// </summary>       
        /// <returns>サーバ定義情報からのプロファイル</returns>
        private CustomProfile GetHostProfileByHostAndModel()
        {
            CustomProfile customProfile = new CustomProfile();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.CustomProfile profileDao = transaction.GetDao<Dao.CustomProfile>();
                Dao.ServerGroup serverGroupDao = transaction.GetDao<Dao.ServerGroup>();
                Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();

                ServerGroup serverGroup = null;

                // Guid.Empty means no model, so a newly constructed ServerGroup is passed to the
                // combined lookup instead of one read from the database.
                if (this.sourceModelId == Guid.Empty)
                {
                    serverGroup = new ServerGroup();
                }
                else
                {
                    serverGroup = serverGroupDao.Read(this.sourceModelId);
                }

                // Only reached for a non-empty model ID whose group is not found, since the empty
                // case already holds an object.
                if (serverGroup == null)
                {
                    throw new ArgumentException(
                        string.Format(
                        Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "ServerGroup"));
                }

                // The host is required in both cases; an unknown host ID throws with
                // "ServerDefinition" in the message.
                ServerDefinition definition = serverDefinitionDao.Read(this.sourceHostId);
                if (definition == null)
                {
                    throw new ArgumentException(
                        string.Format(
                        Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "ServerDefinition"));
                }
                customProfile = profileDao.GetCustomProfile(definition, serverGroup);
                if (customProfile == null)
                {
                    customProfile = new CustomProfile();
                    customProfile.OsCustomSetting = new Model.OsCustomSetting();
                    customProfile.OsCustomSetting.SourceName = definition.HostName;
                    customProfile.OsCustomSetting.Source = ProfileSource.Host;
                }

                // Example: hostId H with modelId Guid.Empty gives ServerDefinition and H, while
                // modelId M gives ServerGroup and M, even though the profile itself was looked up
                // for the pair.
                if (this.sourceModelId == Guid.Empty)
                {
                    this.sourceType = ElementType.ServerDefinition;
                    this.sourceTargetId = this.sourceHostId;
                }
                else
                {
                    this.sourceType = ElementType.ServerGroup;
                    this.sourceTargetId = this.sourceModelId;
                }

                //ホスト環境設定情報にソース情報の設定
                customProfile = ProfileUtility.UpdateHostProfileInfo(transaction, customProfile, this.sourceType, this.sourceTargetId);
            }

            return customProfile;
        }
    }
}
