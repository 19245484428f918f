/*
 * Implements the server-group part of the universal connector API: updating a group with or
 * without a policy, assigning policies, deleting a group, and a set of read queries. Each entry
 * point passes its body as a delegate to TryInvokeAdministrators for writes or TryInvokeUsers for
 * reads, and checks its Guid or object argument first, throwing ArgumentException for empty or
 * null input. Write paths check role authority, then hold a process-wide lock on the class type
 * and a ReserveResource over the affected groups while they read the stored state from a Cmdb
 * transaction and write. After a write they fetch the per-thread event structure from
 * activeEventList to add a management log entry, and a rename also sends a NotifyGroupTreeToDPM
 * edit carrying the path from before the rename. Read paths run every returned group's
 * DefaultPassword through UserManagement.ReplacePassword before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using ServerGroup = ZenvoNor.Model.ServerGroup;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ユニバーサルコネクタの実装(資源関連）
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer
    {
        #region グループ

        /// <summary>
        /// サーバグループの情報をポリシー更新ありで更新する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// サーバグループのポリシー更新ありの更新するAPI。
        /// ポリシー名が指定できる。
        /// </remarks>
        /// <param name="serverGroup">ServerGroupオブジェクト</param>
        /// <param name="policyName">ポリシー名</param>
        /// <param name="updatePassword">パスワード更新的中の場合 true: 更新する、false: 更新しない</param>
        [APIAttribute(Outline = "NotifyGroupConfigure"),
        RoleEffective]
        public void UpdateGroupAndPolicy(
            ZenvoNor.Model.ServerGroup serverGroup, string policyName, bool updatePassword)
        {
            // The body runs inside the administrator wrapper and returns true to it. This API
            // itself returns nothing, so failures reach the caller only as exceptions raised from
            // the delegate.
            TryInvokeAdministrators(
            delegate()
            {
                // A null group is rejected before anything else, because every later step
                // dereferences it.
                if (serverGroup == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroup"));
                }

                // Authority is normally checked against the edited group itself. The branch below
                // substitutes the parent id for any type other than Group.
                Guid managedGroupId = serverGroup.Identifier;

                if (serverGroup.Type != ServerGroupType.Group)
                {
                    // サーバ配置定義格納グループが指定された場合は親グループで権限判定をする
                    managedGroupId = serverGroup.ParentGroupId;
                }
                // 権限チェック
                RoleUtility.CheckApiExecutionAuthority("propertygroupsetting",
                    new List<Guid>() { managedGroupId },
                    ElementType.ServerGroup,
                    UserAccountType.Admin,
                    true
                    );

                Logger.ServerGroupLogging(serverGroup);

                // isDpmNotify and oldPath are set inside the locked section and read after it.
                // This means the notification is sent only after the reservation and the type lock
                // have been released.
                bool isDpmNotify = false;
                string oldPath = string.Empty;

                // Locking on the type object serializes this update with every other block in the
                // class that locks the same type, across all instances in the process.
                lock (typeof(UniversalConnectorServer))
                {
                    // The reservation covers only the edited group. It is held across the
                    // uniqueness check, the read of the stored state and both writes, so these
                    // steps all see the same group.
                    using (ReserveResource reserveResource = new ReserveResource(new ModelBase[] { serverGroup }))
                    {
                        // A false result aborts before any read or write, so the store is left
                        // untouched.
                        if (!IsAvailableServerGroup(serverGroup))
                        {
                            // 戻り値に false が指定されているがIIPSの既存
                            // 実装がFaultを発行していたので発行する
                            throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                        }

                        // The type is taken from the model here and is used only by the
                        // Pool-specific password rule below.
                        ServerGroupType serverGroupType = HostUtility.GetServerGroupType(serverGroup);

                        if (updatePassword)
                        {
                            // The password is rejected when IsFreeString reports false for the
                            // 1–256-character pattern that allows no double quote or comma. For a
                            // Pool group it is also rejected when IsFreeString reports true for
                            // the pattern matching any character outside space through tilde. For
                            // example, "abc,1" fails for every type, while "pässwort" passes for
                            // an ordinary group but fails for a Pool.
                            var isValidPassword = Utility.IsFreeString(serverGroup.DefaultPassword, @"^[^"",]{1,256}$");
                            if (!isValidPassword ||
                                ((ServerGroupType.Pool == serverGroupType)
                                 && Utility.IsFreeString(serverGroup.DefaultPassword, @"[^ -~]")))
                            {
                                throw new ArgumentException(string.Format(
                                    System.Globalization.CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageDataIsTooLong,
                                    Resource.Password));
                            }
                        }

                        // This starts as true and is overwritten through the out parameter of
                        // CheckNewResourceGroupId. It carries that comparison to UpdateGroup.
                        bool resourceGroupIdEquals = true;

                        // This transaction is used only for reading and is never committed. It is
                        // disposed before the write, which goes through DataAccess instead.
                        using (var transaction = Cmdb.Default.GetTransaction())
                        {
                            var serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                            // readGroup is the stored state from before the edit and can be null.
                            // When it is null, rename detection is skipped and no notification is
                            // sent.
                            var readGroup = serverGroupDao.Read(serverGroup.Identifier);

                            ResourcePoolUtility.CheckNewResourceGroupId(transaction, readGroup, serverGroup.ResourceGroupId, out resourceGroupIdEquals);

                            // A rename is detected only when the incoming name differs from the
                            // stored one. oldPath is the only place the former path survives, and
                            // it is passed to NotifyGroupTreeToDPM after the write.
                            if (readGroup != null && serverGroup.Name != readGroup.Name)
                            {
                                // DPM通知をする
                                isDpmNotify = true;
                                // 名前が変更される前の FullPath を取得しておく
                                oldPath = serverGroupDao.GetFullPath(readGroup, PathDelimiter.Slash, true);
                            }
                        }

                        // Group properties are written first and the policy second, both still
                        // inside the reservation and the lock. If UpdateGroup throws,
                        // SetPolicyToGroup is never reached.
                        DataAccess.ServerGroup.UpdateGroup(serverGroup, updatePassword, resourceGroupIdEquals);
                        //各グループに対するポリシー設定付与
                        DataAccess.ServerGroup.SetPolicyToGroup(serverGroup.Identifier, policyName);
                    }
                }

                // The event structure is looked up by the current managed thread id, so this
                // lookup must run on the thread that executes the delegate.
                var eventStructure = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // The edit is logged at Normal level, using the group type string and the new
                // name.
                ManagementLog.InformationLog(eventStructure.ID, EventHistoryLevel.Normal,
                    ActionLog.GetMessageWithTarget(
                        eventStructure.EventHistory, ActionLog.GetGroupTypeString(serverGroup), serverGroup.Name, Resource.ActionEdit));


                // This point is reached only after both writes succeed, because any earlier
                // exception leaves the delegate first.
                if (isDpmNotify)
                {
                    // グループが変更できた時にDPM通知を行う
                    NotifyGroupTreeToDPM operationInstance = new NotifyGroupTreeToDPM(NotifyGroupTreeToDPM.ActionType.NotifyGroupEdit,
                        serverGroup.Identifier, oldPath, eventStructure, "NotifyGroupEdit");
                    operationInstance.InvokeOp();
                }

                return true;
            });
        }

        /// <summary>
        /// サーバグループの情報をポリシー更新なしで更新する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// サーバグループのポリシー更新なしの更新するAPI。
        /// ポリシーを更新しない。
        /// 呼び出し元はxml上でGroupとEncryptPassword以外、必須
        /// </remarks>
        /// <param name="serverGroup">ServerGroupオブジェクト</param>
        /// <param name="updatePassword">パスワード更新的中の場合 true: 更新する、false: 更新しない</param>
        [APIAttribute(Outline = "NotifyGroupConfigure"),
        RoleEffective]
        public void UpdateGroup(
            ZenvoNor.Model.ServerGroup serverGroup, bool updatePassword)
        {
            // Follows the same flow as UpdateGroupAndPolicy but has no policy step. Only group
            // properties are written.
            TryInvokeAdministrators(
            delegate()
            {
                if (serverGroup == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroup"));
                }

                // The authority check that follows uses serverGroup.Identifier directly and takes
                // the operation name from Utility.GetMethodName(3). Unlike the policy variant, it
                // makes no parent substitution for non-Group types.
                Logger.ServerGroupLogging(serverGroup);

                // 権限チェック
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3),
                    new List<Guid>() { serverGroup.Identifier },
                    ElementType.ServerGroup,
                    UserAccountType.Admin,
                    true
                    );

                //通常呼出し
                bool isDpmNotify = false;
                // These two values carry the rename result out of the locked section to the
                // notification at the end.
                string oldPath = string.Empty;

                // Uses the same process-wide type lock and single-group reservation as the policy
                // variant.
                lock (typeof(UniversalConnectorServer))
                {
                    using (ReserveResource reserveResource = new ReserveResource(new ModelBase[] { serverGroup }))
                    {
                        if (!IsAvailableServerGroup(serverGroup))
                        {
                            // 戻り値に false が指定されているがIIPSの既存
                            // 実装がFaultを発行していたので発行する
                            throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                        }

                        ServerGroupType serverGroupType = HostUtility.GetServerGroupType(serverGroup);

                        if (updatePassword)
                        {
                            // Applies the same password rule as UpdateGroupAndPolicy. For example,
                            // "p@ss" is accepted for any type, while a 257-character value or one
                            // containing a comma is rejected.
                            var isValidPassword = Utility.IsFreeString(serverGroup.DefaultPassword, @"^[^"",]{1,256}$");
                            if (!isValidPassword ||
                                ((ServerGroupType.Pool == serverGroupType)
                                 && Utility.IsFreeString(serverGroup.DefaultPassword, @"[^ -~]")))
                            {
                                throw new ArgumentException(string.Format(
                                    System.Globalization.CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageDataIsTooLong,
                                    Resource.Password));
                            }
                        }

                        bool resourceGroupIdEquals = true;

                        // Read-only transaction, disposed without a commit. Its only purposes are
                        // the resource-group comparison and capturing the path before a rename.
                        using (var transaction = Cmdb.Default.GetTransaction())
                        {
                            var serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                            var readGroup = serverGroupDao.Read(serverGroup.Identifier);

                            // resourceGroupIdEquals comes back through the out parameter and is
                            // passed unchanged to UpdateGroup below.
                            ResourcePoolUtility.CheckNewResourceGroupId(transaction, readGroup, serverGroup.ResourceGroupId, out resourceGroupIdEquals);

                            // 指定したサーバグループが読み込めて、サーバグループの名前が変更される場合
                            if (readGroup != null && serverGroup.Name != readGroup.Name)
                            {
                                // DPM通知をする
                                isDpmNotify = true;
                                // 名前が変更される前の FullPath を取得しておく
                                oldPath = serverGroupDao.GetFullPath(readGroup, PathDelimiter.Slash, true);
                            }
                        }

                        // Any policy already attached to the group is left as it was, because
                        // nothing here touches policies.
                        DataAccess.ServerGroup.UpdateGroup(serverGroup, updatePassword, resourceGroupIdEquals);
                    }
                }

                // Keyed by the current managed thread id, like the other write paths.
                var eventStructure = activeEventList[Thread.CurrentThread.ManagedThreadId];

                ManagementLog.InformationLog(eventStructure.ID, EventHistoryLevel.Normal,
                    ActionLog.GetMessageWithTarget(
                        eventStructure.EventHistory, ActionLog.GetGroupTypeString(serverGroup), serverGroup.Name, Resource.ActionEdit));

                // The notification carries the group id and the pre-rename path, and is sent only
                // when the stored name differed.
                if (isDpmNotify)
                {
                    // グループが変更できた時にDPM通知を行う
                    NotifyGroupTreeToDPM operationInstance = new NotifyGroupTreeToDPM(NotifyGroupTreeToDPM.ActionType.NotifyGroupEdit,
                        serverGroup.Identifier, oldPath, eventStructure, "NotifyGroupEdit");
                    operationInstance.InvokeOp();
                }

                return true;
            });
        }

        /// <summary>
        /// 対象のグループIDに対してポリシー名を設定する。
        /// 末端ノードのみ設定を行う。
        /// </summary>
        /// <param name="groupIdentifier">対象のグループID</param>
        /// <param name="policyName">設定対象ポリシ名</param>
        public void SetPolicyToGroup(Guid groupIdentifier, string policyName)
        {
            // Reads the group and records its path and current policy, applies the new policy
            // under the type lock, then traces and logs both the old and new values.
            TryInvokeAdministrators(
            delegate()
            {
                // An empty Guid is rejected with the parameter name "serverGroupIdentifier".
                if (groupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                // A missing group raises an ArgumentException rather than being treated as a
                // no-op.
                ServerGroup target = DataAccess.ServerGroup.Read(groupIdentifier);
                if (target == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroup"));
                }

                Logger.ServerGroupLogging(target);

                // 古い値の取得
                string path = DataAccess.ServerGroup.GetFullPath(target);
                // oldPolicy stays null when GetPolicy or its Name access throws. The failure is
                // only traced, and string.Format renders the null as an empty string in the
                // messages below.
                string oldPolicy = null;
                try
                {
                    oldPolicy = DataAccess.Policy.GetPolicy(target).Name;
                }
                catch (Exception e)
                {
                    Logger.DebugLogging(DLevel.Trace, "GetOldPolicy Exception: " + e.Message);
                }

                //通常呼出し
                lock (typeof(UniversalConnectorServer))
                {
                    // ポリシー設定
                    DataAccess.ServerGroup.SetPolicyToGroup(groupIdentifier, policyName);
                }

                // Example trace: "SetPolicyToGroup( Group is /a/b, new Policy is [P2], old Policy
                // is [P1] )".
                string trace = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "SetPolicyToGroup( Group is {0}, new Policy is [{1}], old Policy is [{2}] )", path, policyName, oldPolicy);
                Logger.DebugLogging(DLevel.Trace, trace);

                // Looked up by the current managed thread id, as in the update paths.
                var eventStructure = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Logged at Detail rather than Normal level. When EventHistory is null, the target
                // information slot is filled with an empty string instead of being dereferenced.
                ManagementLog.InformationLog(
                    eventStructure.ID,
                    EventHistoryLevel.Detail,
                    string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Resource.SetPolicyToGroup,
                        eventStructure.EventHistory != null ? eventStructure.EventHistory.TargetInformation : "", path, oldPolicy, policyName));

                return true;

            });
        }

        /// <summary>
        /// 対象のグループIDに対してポリシーを設定する。
        /// 末端ノードのみ設定を行う。
        /// </summary>
        /// <param name="groupIdentifier">対象のグループID</param>
        /// <param name="policyNameList">設定対象ポリシ名List</param>
        public void SetPoliciesToGroup(Guid groupIdentifier, List<string> policyNameList)
        {
            // Validates the id and checks that the group exists, as SetPolicyToGroup does, then
            // hands the whole name list to ServerGroupUtility.Relate under the type lock. No old
            // values are read and no management log entry is written.
            TryInvokeAdministrators(
            delegate()
            {
                if (groupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                ServerGroup target = DataAccess.ServerGroup.Read(groupIdentifier);
                if (target == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroup"));
                }

                Logger.ServerGroupLogging(target);

                //通常呼出し
                lock (typeof(UniversalConnectorServer))
                {
                    //サーバグループオペレーション呼出し
                    ServerGroupUtility.Relate(target, policyNameList);
                }

                return true;

            });
        }

        /// <summary>
        /// サーバグループを削除する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// 指定したサーバグループを削除する。
        /// 
        /// 削除対象のサーバグループは、配下にサーバー資源またはサーバグループを持たないサーバグループに限る。
        /// ただし、サーバグループ構造定義格納グループは、配下にサーバー資源を持たないサーバグループ構造定義格納
        /// グループに限る。サーバグループまたはサーバグループ構造定義格納グループが存在しない場合は例外が返る。
        /// </remarks>
        /// <param name="serverGroupIdentifier">サーバグループの識別子</param>
        [RoleEffective]
        public void DeleteGroup(Guid serverGroupIdentifier)
        {
            // Validation, reservation, the emptiness checks, the delete and the commit all happen
            // under the type lock and inside one transaction.
            TryInvokeAdministrators(
            () =>
            {
                Logger.DebugLogging(DLevel.Trace, "ServerGroup Identifier : " + serverGroupIdentifier);

                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                // 権限チェック
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3),
                    new List<Guid>() { serverGroupIdentifier },
                    ElementType.ServerGroup,
                    UserAccountType.Admin,
                    true
                    );

                // Declared outside the lock so that the group's name and type are still available
                // for logging after the transaction has been disposed.
                ServerGroup serverGroup;

                lock (typeof(UniversalConnectorServer))
                {
                    // Unlike the update paths, this transaction is committed, and only after every
                    // check has passed. An exception before Commit disposes it without writing
                    // anything.
                    using (var transaction = Cmdb.Default.GetTransaction())
                    {
                        var serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();

                        serverGroup = serverGroupDao.Read(serverGroupIdentifier);
                        var reserveTarget = new List<ServerGroup>();
                        if (serverGroup == null)
                        {
                            throw new ArgumentException(string.Format(
                                System.Globalization.CultureInfo.InvariantCulture,
                                Resource.ArgumentExceptionMessage,
                                "serverGroup"));
                        }
                        else
                        {
                            // 配下のグループをすべて取得する
                            if (ServerGroupType.Category == serverGroup.Type)
                            {
                                // A Category must have no subgroups. Any result from Enumerate,
                                // even a single child, aborts with an ExecuteException naming the
                                // group.
                                var subGroups = new List<ServerGroup>(serverGroupDao.Enumerate(serverGroup));
                                if (subGroups.Count != 0)
                                {
                                    // 配下にグループが存在する場合は削除できない
                                    throw new ExecuteException(
                                        string.Format(Resource.ExecuteExceptionIsChildNode, serverGroup.Name));
                                }
                                // グループにロックをかける
                                reserveTarget.Add(serverGroup);
                            }
                            else
                            {
                                // A Group is deleted without a subgroup check. It and every group
                                // Enumerate returns beneath it are reserved together. Any other
                                // type reserves only itself.
                                if (ServerGroupType.Group == serverGroup.Type)
                                {
                                    // 子グループの確認は不要なためこのまま削除する
                                    reserveTarget.Add(serverGroup);

                                    // 配下のグループにロックをかける
                                    foreach (var subGroup in serverGroupDao.Enumerate(serverGroup))
                                    {
                                        reserveTarget.Add(subGroup);
                                    }
                                }
                                else
                                {
                                    // グループにロックをかける
                                    reserveTarget.Add(serverGroup);
                                }
                            }
                            // The reservation is held through both machine checks, the delete and
                            // the commit, and is released when this using block ends.
                            using (new ReserveResource(reserveTarget.ToArray()))
                            {
                                // サーバグループ配下に資源(VM)がないかを確認する。
                                var machines = MachineUtility.EnumerateRunningMachineByGroupId(transaction, serverGroupIdentifier);
                                // The check uses the identifier passed in. A count of one is
                                // enough to block the deletion.
                                if (machines.Count != 0)
                                {
                                    throw new ExecuteException(
                                        string.Format(Resource.ExecuteExceptionIsChildNode, serverGroup.Name));
                                }

                                // プールグループに存在する調達前物理サーバがないか確認する
                                machines = MachineUtility.EnumeratePoolMachineByGroupId(transaction, serverGroupIdentifier);
                                // Even with no running machines, a pool machine not yet
                                // provisioned still blocks the deletion with the same exception.
                                if (machines.Count != 0)
                                {
                                    throw new ExecuteException(
                                        string.Format(Resource.ExecuteExceptionIsChildNode, serverGroup.Name));
                                }

                                // The delete is applied only after both machine counts are zero,
                                // and it becomes permanent only with the Commit that follows.
                                serverGroupDao.Delete(serverGroup);
                                transaction.Commit();
                            }
                        }
                    }
                }

                //グラフ画面定義を再設定する
                GraphSettingManager.Instance.UpdateGraphSetting(ElementType.ServerGroup);

                // serverGroup is the instance read before deletion, so its name and type still
                // describe the removed group in the Delete log entry.
                var eventStructure = activeEventList[Thread.CurrentThread.ManagedThreadId];

                ManagementLog.InformationLog(eventStructure.ID, EventHistoryLevel.Normal,
                    ActionLog.GetMessageWithTarget(
                        eventStructure.EventHistory, ActionLog.GetGroupTypeString(serverGroup), serverGroup.Name, Resource.ActionDelete));

                return true;
            }
            );
        }

        /// <summary>
        /// サーバグループの情報を取得する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// 指定したサーバグループの情報を取得する
        /// サーバグループが指定したIDが存在しない場合、nullを返す
        /// </remarks>
        /// <param name="serverGroupIdentifier">取得するサーバグループの識別子</param>
        /// <returns>ServerGroupオブジェクト</returns>
        public ZenvoNor.Model.ServerGroup QueryGroup(Guid serverGroupIdentifier)
        {
            // Returns null rather than throwing when no group has the id, and the cast passes null
            // through.
            return (ZenvoNor.Model.ServerGroup)TryInvokeUsers(
            delegate()
            {
                Logger.DebugLogging(DLevel.Trace, "ServerGroup Identifier : " + serverGroupIdentifier);

                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                // Only the Group type goes through SetDefaultModelInfo, whose result replaces the
                // instance. Other types are returned exactly as read.
                if (serverGroup != null && serverGroup.Type == ServerGroupType.Group)
                {
                    serverGroup = SetDefaultModelInfo(serverGroup);
                }
                // Logging runs even when serverGroup is null, before the password is replaced.
                Logger.ServerGroupLogging(serverGroup);

                if (serverGroup != null)
                {
                    // 暗号化されたパスワードを復号する
                    serverGroup.DefaultPassword = UserManagement.ReplacePassword(serverGroup.DefaultPassword);
                }

                return serverGroup;
            });
        }

        /// <summary>
        /// 配置ビューのサーバグループを取得する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// グループをフルパスで指定し、グループを取得する
        /// </remarks>
        /// <param name="viewType">View Type</param>
        /// <param name="groupFullPath">サーバグループのフルパス</param>
        public ZenvoNor.Model.ServerGroup QueryGroupByPath(ViewType viewType, string groupFullPath)
        {
            // Accepts only GroupView and rejects a null path. Any other string goes to
            // GetGroupFromFullPath, and its result is returned even when it is null.
            return (ZenvoNor.Model.ServerGroup)TryInvokeUsers(
            () =>
            {
                Logger.DebugLogging(DLevel.Trace, "ViewType   : " + viewType.ToString());
                Logger.DebugLogging(DLevel.Trace, "GroupFullPath : " + groupFullPath);

                if (groupFullPath == null)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "groupFullPath"));
                }

                // The group view's path: its callers (the shell, 001's client) send GroupView.
                if (viewType != ViewType.GroupView)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "viewType"));
                }

                // The path string is used exactly as given, with no trimming or normalization
                // here.
                ServerGroup serverGroup = DataAccess.ServerGroup.GetGroupFromFullPath(groupFullPath);
                Logger.ServerGroupLogging(serverGroup);

                if (serverGroup != null)
                {
                    // 暗号化されたパスワードを復号する
                    serverGroup.DefaultPassword = UserManagement.ReplacePassword(serverGroup.DefaultPassword);
                }

                return serverGroup;
            });
        }

        /// <summary>
        /// グループのトップ一覧の取得を行う。
        /// </summary>
        /// <returns>サーバグループの配列</returns>
        public ServerGroupCollection EnumerateGroupTop()
        {
            // Covers top-level groups only. Each element's DefaultPassword is replaced in place on
            // the collection that is returned.
            return (ServerGroupCollection)TryInvokeUsers(
            () =>
            {
                ServerGroupCollection groups = DataAccess.ServerGroup.EnumerateTop();
                // This log runs before the password loop, so it sees DefaultPassword as stored.
                Logger.ServerGroupCollectionLogging(groups);

                // 暗号化されたパスワードを復号する
                foreach (var group in groups)
                {
                    group.DefaultPassword = UserManagement.ReplacePassword(group.DefaultPassword);
                }

                return groups;
            });
        }

        /// <summary>
        /// ServerGroup の 一覧を取得する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// すべてのServerGroupの一覧を取得する。
        /// </remarks>
        /// <returns>ServerGroupの配列</returns>
        public ZenvoNor.Model.ServerGroupCollection EnumerateGroup()
        {
            // Same pattern as EnumerateGroupTop, but over every group rather than just the top
            // level.
            return (ZenvoNor.Model.ServerGroupCollection)TryInvokeUsers(
            delegate()
            {
                ServerGroupCollection serverGroupCollection = DataAccess.ServerGroup.Enumerate();
                Logger.ServerGroupCollectionLogging(serverGroupCollection);

                // 暗号化されたパスワードを復号する
                foreach (var group in serverGroupCollection)
                {
                    group.DefaultPassword = UserManagement.ReplacePassword(group.DefaultPassword);
                }

                return serverGroupCollection;
            });
        }

        /// <summary>
        /// 指定グループの配下にあるグループの一覧を取得する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// 指定したServerGroupの配下にある一つ下のサーバグループの一覧を取得する
        /// </remarks>
        /// <param name="serverGroupIdentifier">サーバグループの識別子</param>
        /// <returns>サーバグループのGuidの配列</returns>
        public ZenvoNor.Model.ServerGroupCollection EnumerateSubgroup(Guid serverGroupIdentifier)
        {
            // Returns only the groups one level below the given group.
            return (ZenvoNor.Model.ServerGroupCollection)TryInvokeUsers(
            delegate()
            {

                Logger.DebugLogging(DLevel.Trace, "ServerGroup Identifier   : " + serverGroupIdentifier);

                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                // The result of Read is passed straight to Enumerate.
                ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                ServerGroupCollection serverGroupCollection = DataAccess.ServerGroup.Enumerate(serverGroup);
                Logger.ServerGroupCollectionLogging(serverGroupCollection);

                // 暗号化されたパスワードを復号する
                foreach (var group in serverGroupCollection)
                {
                    group.DefaultPassword = UserManagement.ReplacePassword(group.DefaultPassword);
                }

                return serverGroupCollection;
            });
        }

        /// <summary>
        /// VMの情報から属しているServerGroupを取得する。
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <param name="machineIdentifier">MachineのGUID</param>
        /// <returns>MachineのGUIDから属しているServerGroupを取得する。</returns>
        public ZenvoNor.Model.ServerGroup GetGroupByMachineId(Guid machineIdentifier)
        {
            // Uses an as cast instead of a direct cast, so a wrapper result that is not a
            // ServerGroup becomes null rather than an exception.
            return TryInvokeUsers(
                delegate()
                {
                    Logger.DebugLogging(DLevel.Trace, "Machine Identifier : " + machineIdentifier);

                    if (machineIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            Resource.ArgumentExceptionMessage,
                            "machineIdentifier"));
                    }

                    Machine target = DataAccess.Machine.Read(machineIdentifier);
                    // GetRunning is given the machine read above directly, and its result,
                    // possibly null, is returned.
                    ServerGroup serverGroup = DataAccess.ServerGroup.GetRunning(target);
                    Logger.ServerGroupLogging(serverGroup);
                    if (serverGroup != null)
                    {
                        // 暗号化されたパスワードを復号する
                        serverGroup.DefaultPassword = UserManagement.ReplacePassword(serverGroup.DefaultPassword);
                    }

                    return serverGroup;
                }) as ZenvoNor.Model.ServerGroup;
        }

        /// <summary>
        /// VMがデプロイされている、もしくは調達されているプールグループの一覧を取得する。
        /// </summary>
        /// <param name="machineIdentifier">MachineのGUID</param>
        /// <returns>MachineのGUIDから属しているProvisioningServerGroupTypeの一覧を取得する。</returns>
        public ServerGroupCollection EnumeratePoolGroupByMachineId(Guid machineIdentifier)
        {
            // Reads the machine and its pool groups within one transaction, which is never
            // committed.
            return (ServerGroupCollection)TryInvokeUsers(
                delegate()
                {
                    Logger.DebugLogging(DLevel.Trace, "Machine Identifier : " + machineIdentifier);

                    if (machineIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            Resource.ArgumentExceptionMessage,
                            "machineIdentifier"));
                    }

                    var groups = new ServerGroupCollection();
                    using (var transaction = Cmdb.Default.GetTransaction())
                    {
                        var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                        var serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                        Machine target = machineDao.Read(machineIdentifier);

                        // Only the Physical bit is masked, so a subtype that combines Physical
                        // with other flags still takes this branch. ReadPhysical then replaces
                        // target, and its result can be null.
                        if (target != null &&
                            MachineSubType.Physical == (target.MachineSubType & MachineSubType.Physical))
                        {
                            target = machineDao.ReadPhysical(target);
                        }

                        // A machine that cannot be found yields an empty collection, neither null
                        // nor an exception. This early return also skips the collection log.
                        if (target == null)
                        {
                            return groups;
                        }

                        // Each group's password is replaced before the group is added, so the
                        // returned collection never holds the stored form.
                        foreach (var group in serverGroupDao.EnumeratePool(target))
                        {
                            group.DefaultPassword = UserManagement.ReplacePassword(group.DefaultPassword);
                            groups.Add(group);
                        }
                    }

                    // Logged after replacement, unlike the other enumerations, which log before
                    // the password loop.
                    Logger.ServerGroupCollectionLogging(groups);
                    return groups;
                });
        }

        /// <summary>
        /// 指定したサーバグループの親グループの情報を取得する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// 指定したサーバグループの親グループの情報を取得する
        /// 親グループがないとき、nullを返す
        /// </remarks>
        /// <param name="serverGroupIdentifier">サーバグループの識別子</param>
        /// <returns>ServerGroupオブジェクト</returns>
        public ZenvoNor.Model.ServerGroup GetParentGroup(Guid serverGroupIdentifier)
        {
            // The result of Read goes straight into GetParent. A null result is returned as is,
            // and only non-null results get their password replaced.
            return (ZenvoNor.Model.ServerGroup)TryInvokeUsers(
            delegate()
            {
                Logger.DebugLogging(DLevel.Trace, "ServerGroup Identifier : " + serverGroupIdentifier);

                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                ServerGroup result = DataAccess.ServerGroup.GetParent(serverGroup);
                Logger.ServerGroupLogging(result);
                if (result != null)
                {
                    // 暗号化されたパスワードを復号する
                    result.DefaultPassword = UserManagement.ReplacePassword(result.DefaultPassword);
                }

                return result;
            });
        }

        /// <summary>
        /// フェイルオーバ情報設定機能で指定されたサーバ配置定義から所属するサーバグループを取得する
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// サーバ配置定義のGUIDのみ指定して、サーバ配置定義が属しているサーバグループを取得する
        /// サーバ配置定義が指定したGUIDが存在しない場合、例外が返る
        /// フェイルオーバ情報設定機能で使用するので、リソース管理サービスが起動している状態で、
        /// このAPIを呼出さないと、ソフトウェア資源機能を通じて利用できない
        /// </remarks>
        /// <param name="serverDefinitionIdentifier">サーバ配置定義のGUID</param>
        /// <returns>ServerGroupオブジェクト</returns>
        public ServerGroup GetGroupByServerDefinitionId(Guid serverDefinitionIdentifier)
        {
            return (ServerGroup)TryInvokeUsers(
            () =>
            {
                Logger.DebugLogging(DLevel.Trace, "ServerDefinition Identifier : " + serverDefinitionIdentifier);

                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverDefinitionIdentifier"));
                }

                // The definition that was read is passed directly to GetOwner, whose result is
                // returned after the password replacement.
                ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                ServerGroup serverGroup = DataAccess.ServerGroup.GetOwner(serverDefinition);
                Logger.ServerGroupLogging(serverGroup);

                if (serverGroup != null)
                {
                    // 暗号化されたパスワードを復号する
                    serverGroup.DefaultPassword = UserManagement.ReplacePassword(serverGroup.DefaultPassword);
                }

                return serverGroup;

            });
        }

        /// <summary>
        /// サーバグループIDからフルパス名を取得する API
        /// (組織ビューのサーバグループ用)
        /// </summary>
        /// <remarks>
        /// サーバグループIDからフルパス名を取得する
        /// </remarks>
        /// <param name="serverGroupIdentifier">サーバグループの識別子</param>
        /// <returns>フルパス名</returns>
        public string GetGroupFullPath(Guid serverGroupIdentifier)
        {
            // Returns only a string, so no password handling is needed.
            return (string)TryInvokeUsers(
            delegate()
            {
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage,
                        "serverGroupIdentifier"));
                }

                ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                // Uses DataAccess.ServerGroup.GetFullPath, not the Dao overload with a Slash
                // delimiter that the update paths call.
                string result= DataAccess.ServerGroup.GetFullPath(serverGroup);

                Logger.DebugLogging(DLevel.Trace, "Group FullPath : " + result);
                return result;
            });
        }
        #endregion グループ
    }
}
