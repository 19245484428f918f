/*
 * Operation, limited to site operator authority, that creates a resource pool, makes it owned by a
 * general server group and assigns it. The constructor stores the group ID and the pool in
 * ParameterList and keeps the resource group ID in a field. ValidateParameter copies the pool into
 * a field and checks its name. InvokeImpl then checks the group, its VM server child, existing
 * assignments and name clashes, and creates and assigns the pool in one transaction. That work
 * runs under a process-wide lock, and the result maps the created pool to the server group
 * returned by the assignment.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// リソースプール作成処理
    /// </summary>
    internal class CreateResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
    {
        #region プロパティ

        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SiteOperator; }
        }

        /// <summary>
        /// EventLogの使用
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 定数定義
        /// <summary>
        /// 管理グループパラメータキー
        /// </summary>
        private const string groupIdParamKey = "groupId";

        /// <summary>
        /// リソースプールパラメータキー
        /// </summary>
        private const string resourcePoolCompoundParamKey = "resourcePoolCompound";

        /// <summary>
        /// Set by ValidateParameter and read by InvokeImpl, so InvokeImpl depends on validation
        /// having run first.
        /// </summary>
        private ResourcePoolCompound resourcePoolCompound;

        /// <summary>
        /// Group passed to ResourcePoolUtility.AssignResourcePool. It comes straight from the
        /// constructor and is never read from ParameterList.
        /// </summary>
        private Guid connectGroupId;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="groupId">管理グループの識別子</param>
        /// <param name="resourcePoolCompound">リソースプール情報</param>
        public CreateResourcePool(Guid groupId, ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId)
        {
            ParameterList[groupIdParamKey] = groupId;
            ParameterList[resourcePoolCompoundParamKey] = resourcePoolCompound;
            // resourceGroupId bypasses ParameterList and is kept only in this field.
            connectGroupId = resourceGroupId;
        }

        /// <summary>
        /// パラメータの精査を行います
        /// </summary>
        protected override void ValidateParameter()
        {
            // Base checks run before the pool is read from ParameterList.
            base.ValidateParameter();

            this.resourcePoolCompound = ParameterList[resourcePoolCompoundParamKey] as ResourcePoolCompound;

            // A name rejected by the resource pool name check raises a too-long error. When the
            // name is null or empty, the message shows the word Name instead.
            if (!Utility.StringChecke(Utility.StringCheckType.ResourcePoolName, resourcePoolCompound.Name))
            {
                throw new ArgumentException(string.Format(Culture,
                    Resource.ArgumentExceptionMessageDataIsTooLong,
                    string.IsNullOrEmpty(resourcePoolCompound.Name) ? "Name" : resourcePoolCompound.Name));
            }
        }

        /// <summary>
        /// リソースプール作成処理を行う
        /// </summary>
        /// <returns>作成したリソースプールの情報</returns>
        protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
        {
            // The constructor boxed the group ID into ParameterList; it is unboxed here.
            Guid groupId = (Guid)ParameterList[groupIdParamKey];
            ServerGroup connectSvrGroup = null;

            // Locking on the UniversalConnectorServer type object makes every caller that uses the
            // same lock wait. The assignment and name checks and the create therefore cannot
            // interleave with another such caller.
            lock (typeof(UniversalConnectorServer))
            {
                using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
                {

                    ConfigurationManagement.Dao.ResourcePoolCompound resourcePoolCompoundDao = tran.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();

                    ConfigurationManagement.Dao.ServerGroup serverGroupDao = tran.GetDao<ConfigurationManagement.Dao.ServerGroup>();

                    ServerGroup group = serverGroupDao.Read(groupId);
                    // 管理グループの取得
                    if (group == null)
                    {
                        throw new ArgumentException(string.Format(Culture,
                            Resource.ArgumentExceptionMessageGroupNotFound));
                    }

                    // 作成対象は構成管理だけ
                    if (group.Type != ServerGroupType.General)
                    {
                        throw new ArgumentException(string.Format(Culture,
                            Resource.ArgumentExceptionMessageNotExecuteGroup));
                    }

                    // 紐付いてるのは実行環境
                    ServerGroup connectGroup = null;
                    // If several children are VM server models, the last one enumerated wins.
                    foreach (ServerGroup childGroup in serverGroupDao.Enumerate(group))
                    {
                        if (childGroup.Type == ServerGroupType.VMServer)
                        {
                            connectGroup = childGroup;
                        }
                    }

                    // A general group without a VM server model cannot be linked, so the
                    // request is rejected with the same message as a wrong group type.
                    if (connectGroup == null)
                    {
                        throw new ArgumentException(string.Format(Culture,
                            Resource.ArgumentExceptionMessageNotExecuteGroup));
                    }

                    // すでに紐付いているかチェック
                    foreach (ResourcePoolCompound resource in resourcePoolCompoundDao.EnumerateAssigned(group))
                    {
                        // Any pool already assigned to the group fails the request on the first
                        // one enumerated, and the message names the group and that pool.
                        throw new ArgumentException(string.Format(Culture,
                            Resource.ArgumentExceptionMessageTargetDuplicated,
                            group.Name,
                            resource.Name));
                    }

                    foreach (ResourcePoolCompound resourceData in resourcePoolCompoundDao.Enumerate())
                    {
                        // Names are compared after ToUpper, so Pool1 and POOL1 clash. ToUpper uses
                        // the current culture.
                        if (resourcePoolCompound.Name.ToUpper() == resourceData.Name.ToUpper())
                        {
                            throw new ArgumentException(string.Format(Culture,
                                Resource.ArgumentExceptionMessageAlreadyRegistered, resourcePoolCompound.Name));
                        }
                    }

                    // リソースプールの初期値を取得し，引数にＸで上書きした物を生成する
                    ResourcePoolUtility.GenerateInitResourcePool(resourcePoolCompound);

                    // These two values are set after GenerateInitResourcePool runs, so they win
                    // over anything it put in these properties.
                    resourcePoolCompound.ParentId = Guid.Empty;
                    resourcePoolCompound.OwnerId = group.Identifier;

                    // リソースプールの作成
                    resourcePoolCompoundDao.Create(resourcePoolCompound);

                    // 最終的に作成完了
                    connectSvrGroup = ResourcePoolUtility.AssignResourcePool(tran, resourcePoolCompound, null, connectGroupId);

                    // Commit is reached only when every check, the create and the assignment have
                    // succeeded without throwing.
                    tran.Commit();

                }

            }

            // 返却用のビルド
            Dictionary<ResourcePoolCompound, ServerGroup> response = new Dictionary<ResourcePoolCompound, ServerGroup>();
            // The dictionary holds exactly one entry, keyed by the pool object that was just
            // created.
            response.Add(resourcePoolCompound, connectSvrGroup);


            // イベントログ出力
            base.InformationLog(EventHistoryLevel.RequiredOutput,
                ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetResourcePool, resourcePoolCompound.Name, Resource.ActionCreate));

            // This log call and the one above run after the commit and outside the lock.
            ResourcePoolUtility.ResourcePoolCompoundLogging(resourcePoolCompound, "Create");

            return response;
        }
    }
}
