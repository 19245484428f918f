/*
 * Returns the host disk information for one server group. For VM server, VM guest and design sheet
 * groups, the lookup is made against the parent resource pool. The group id passes from the
 * constructor to InvokeImpl through ParameterList, and all reads share one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateServerGroupDiskSetting オペレーションを表します。
    /// </summary>
    /// <remarks>
    /// 指定した<see cref="ServerGroup"/>に対応する<see cref="HostDiskInformation"/>一覧を返すオペレーションです。
    /// </remarks>
    internal class EnumerateServerGroupDiskSetting : OperationContract<HostDiskInformation[]>
    {
        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// This is a resource key passed to GetLocalizedMessage, not the message text itself.
        /// </summary>
        private const string ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted = "ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted";
        /// <summary>
        /// This is the ParameterList key shared by the constructor and InvokeImpl.
        /// </summary>
        private const string ServerGroupId = "ServerGroupId";

        /// <summary>
        /// EnumerateServerGroupDiskSetting オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="serverGroupId">
        /// サーバーグループ ID
        /// </param>
        public EnumerateServerGroupDiskSetting(Guid serverGroupId)
        {
            // The id is boxed into ParameterList and unboxed in InvokeImpl with a Guid cast.
            this.ParameterList[ServerGroupId] = serverGroupId;
        }

        /// <summary>
        /// 操作の入力パラメータを検証します。
        /// </summary>
        protected override void ValidateParameter()
        {
            // Only the base checks run; a missing group is detected later, when InvokeImpl reads
            // it.
            base.ValidateParameter();
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        protected override HostDiskInformation[] InvokeImpl()
        {
            //返却用インスタンス作成
            List<HostDiskInformation> newList = new List<HostDiskInformation>();

            using (var session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var groupDao = session.GetDao<Dao.ServerGroup>();
                // The cast assumes the value stored by the constructor is still a Guid.
                ServerGroup group = groupDao.Read((Guid)(this.ParameterList[ServerGroupId]));

                // An unknown or deleted group ends the operation with an ArgumentException naming
                // serverGroupId.
                if (group == null)
                {
                    throw new ArgumentException(string.Format(this.GetLocalizedMessage(
                        EnumerateServerGroupDiskSetting.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted),
                        "serverGroupId"));
                }

                // resourcePool stays null for other group types and also when the parent read
                // returns null; both cases fall back to group-only enumeration.
                ServerGroup resourcePool = null;
                if (group.Type == ServerGroupType.VMServerGroup ||
                    group.Type == ServerGroupType.VMGuestGroup ||
                    group.Type == ServerGroupType.DesignSheetGroup)
                {
                    //VMサーバグループ、ゲストグループ、VM設計書グループのとき
                    resourcePool = groupDao.Read(group.ParentGroupId);
                }

                // With no parent, the group itself goes in the last argument; with a parent, the
                // group moves to the third argument and the pool takes the last.
                if (resourcePool == null)
                {
                    //リソースプール(親)がなければ
                    //引数で取得したサーバグループ
                    foreach (var info in StorageUtility.EnumerateHostDiskInformation(session, 
                        null, null, group))
                    {
                        newList.Add(info);
                    }
                }
                else
                {
                    //リソースプール(親)がある場合
                    //リソースプール
                    foreach (var info in StorageUtility.EnumerateHostDiskInformation(session,
                        null, group, resourcePool))
                    {
                        newList.Add(info);
                    }
                }
                // Each entry is adjusted against the requested group, not the pool, after either
                // branch, and while the session is still open.
                newList.ForEach(info => StorageUtility.SetThisVersionParentType(info, group));
            }
            // The result is copied to an array, so later changes to newList do not affect it.
            return newList.ToArray();
        }
    }
}
