/*
 * Exposes the policy operations of the connector server: updating, deleting and reading policies,
 * managing the deployment-action order stored per policy setting, switching settings on or off,
 * and building or breaking down compound-event settings. Each public method puts its work in a
 * lambda and passes it to TryInvokeAdministrators or TryInvokeUsers, then casts the returned
 * object with `as`. Most write operations first call RoleUtility.CheckApiExecutionAuthority. They
 * then work through DAOs taken from a Cmdb transaction, clear the policy cache by policy name, and
 * write a ManagementLog entry. That entry uses the UniversalConnectorEvent stored in
 * activeEventList under the current managed thread id. Compound-event settings have null
 * ProviderId and EventId, and their whole definition is held in ExtendedParameters produced by
 * PolicyDataAccess.ComposeEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.ComponentModel;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;
using Policy = ZenvoNor.Model.Policy;
using PolicyDao = ZenvoNor.ConfigurationManagement.Dao.Policy;
using PolicySettingDao = ZenvoNor.ConfigurationManagement.Dao.PolicySetting;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using PolicyDataAccess = ZenvoNor.DataAccess.Policy;

namespace ZenvoNor.UniversalConnector
{
    using PolicySetting = ZenvoNor.Model.PolicySetting;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// ポリシーの管理を行うクラスです。
    /// </summary>
    public partial class UniversalConnectorServer
    {

        /// <summary>
        /// ポリシーを更新します。
        /// </summary>
        /// <param name="policy">ポリシー。</param>
        /// <exception cref="System.ArgumentException">
        /// <para><paramref name="policy"/> が <see langword="null"/> もしくは
        /// <see cref="ZenvoNor.Model.Policy.Identifier"/> がEmpty の場合)。</para>
        /// <para>ポリシー名がすでに存在するとき</para>
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// <para>ExecuteFailedFault：運用管理ログが記録できなかった場合</para>
        /// </exception>
        [RoleEffective]
        public void UpdatePolicy(Policy policy)
        {
            // The lambda returns true only to give the wrapper a result; this method is void, so
            // the value is not used.
            TryInvokeAdministrators(() =>
            {
                // The null check has to come first, because the Identifier check on the next test
                // would dereference policy.
                if (policy == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policy"));
                }

                // An empty identifier gives the same message as a null policy, and both name
                // "policy".
                if (policy.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policy"));
                }

                // Authority is checked before the class-wide lock is taken, so a caller who is
                // refused never waits on other updates.
                RoleUtility.CheckApiExecutionAuthority("propertypolicysetting", new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.RegisteredUsers, true);

                // The lock is on the type object, so it covers every server instance in the
                // process. It makes the name-uniqueness check and the write one step with respect
                // to other code that takes the same lock.
                lock (typeof(UniversalConnectorServer))
                {
                    // IsUniquePolicyName accepts a name that is owned by this same policy. Keeping
                    // a policy's current name therefore passes, and only a clash with a different
                    // identifier throws.
                    if (!IsUniquePolicyName(policy))
                    {
                        throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                    }

                    // The settings are collected inside the transaction and rewritten only after
                    // it commits, because those rewrites go through DataAccessBase and not through
                    // this transaction's DAO.
                    List<PolicySetting> policySettingList = new List<PolicySetting>();
                    // The reservation is disposed only after the settings are rewritten and the
                    // cache is cleared under the new name.
                    using (ReserveResource reservation = new ReserveResource(policy))
                    {
                        using (Transaction t = Cmdb.Default.GetTransaction())
                        {
                            PolicyDao policyDao = t.GetDao<PolicyDao>();
                            PolicySettingDao policySettingDao = t.GetDao<PolicySettingDao>();
                            // The stored record is read before the update so the old name is still
                            // known for cache clearing.
                            Policy oldPolicy = policyDao.Read(policy.Identifier);
                            // The old name's cache entry is cleared only on a real rename to a
                            // non-empty old name. Example: renaming "A" to "B" clears "A" here and
                            // "B" after the settings loop.
                            if (oldPolicy != null && oldPolicy.Name != policy.Name && !String.IsNullOrEmpty(oldPolicy.Name))
                            {
                                DataAccess.Policy.ClearPolicyCache(oldPolicy.Name);
                            }
                            policyDao.Update(policy);

                            // The enumeration is copied into the list so the settings stay usable
                            // after the transaction is disposed.
                            foreach (PolicySetting pSetting in policySettingDao.Enumerate(policy))
                            {
                                policySettingList.Add(pSetting);
                            }

                            // The policy update is committed before the settings are converted and
                            // written back.
                            t.Commit();
                        }

                        PolicySetting newPolicySetting = null;
                        foreach (PolicySetting policySetting in policySettingList)
                        {
                            // Each setting is converted, and it is written back only when the
                            // result is not Equal to the stored setting. Settings that need no
                            // change cause no update.
                            newPolicySetting = PolicyUtility.ChangePolicySettingForWaitWithoutEvents(policySetting);
                            if (!policySetting.Equals(newPolicySetting))
                            {
                                DataAccessBase<PolicySetting, PolicySettingCollection>.Update(newPolicySetting);
                            }
                        }
                        // The cache is cleared under the new name last, while the lock and the
                        // reservation are still held, so it does not refill from data written
                        // before the settings were rewritten.
                        DataAccess.Policy.ClearPolicyCache(policy.Name);
                    }
                }

                // The event for this request is found by the current thread's managed id. The log
                // must therefore run on the same thread that registered the event.
                UniversalConnectorEvent universalEvent = UniversalConnectorServer.activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];

                // The log entry is written after the lock is released and records the policy's new
                // name with the update action.
                ManagementLog.InformationLog(universalEvent.ID, EventHistoryLevel.APIIO,
                    ActionLog.GetMessageWithTarget(universalEvent.EventHistory, Resource.TargetPolicy, policy.Name, Resource.ActionUpdate));
                return true;
            });
        }

        /// <summary>
        /// ポリシーを削除します。
        /// </summary>
        /// <param name="policy">削除するポリシー。</param>
        /// <exception cref="System.ArgumentException"><paramref name="policy"/> が <see langword="null"/> もしくは
        /// <see cref="ZenvoNor.Model.Policy.Identifier"/> がEmpty の場合)。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// <para>ExecuteFailedFault：運用管理ログが記録できなかった場合</para>
        /// </exception>
        [RoleEffective]
        public void DeletePolicy(Policy policy)
        {
            TryInvokeAdministrators(() =>
            {
                // Validation, deletion and cache handling all happen inside
                // DeletePolicyFromCmdb. The log afterwards reads policy.Name, so a null
                // policy has to be rejected before that point.
                DeletePolicyFromCmdb(policy);

                // Same per-thread event lookup as UpdatePolicy, but the log records the delete
                // action for the policy's name.
                UniversalConnectorEvent universalEvent = UniversalConnectorServer.activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(universalEvent.ID, EventHistoryLevel.APIIO, ActionLog.GetMessageWithTarget(universalEvent.EventHistory, Resource.TargetPolicy, policy.Name, Resource.ActionDelete));
                return true;
            });
        }
        
        /// <summary>
        /// 指定したポリシーを取得します。
        /// </summary>
        /// <param name="policyIdentifier">ポリシー識別子。</param>
        /// <returns>ポリシー。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="policyIdentifier"/> が <see cref="Guid.Empty"/>の場合。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// </exception>
        public Policy QueryPolicy(Guid policyIdentifier)
        {
            // Read access goes through TryInvokeUsers rather than TryInvokeAdministrators. The
            // transaction is only read from and is never committed.
            return TryInvokeUsers(() =>
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    PolicyDao policyDaoPolicy = t.GetDao<PolicyDao>();
                    return policyDaoPolicy.Read(policyIdentifier);
                }
            }) as Policy;
        }

        /// <summary>
        /// 全ポリシーを取得します。
        /// </summary>
        /// <returns>ポリシーのコレクション。</returns>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// </exception>
        public PolicyCollection EnumeratePolicy()
        {
            // No transaction is opened here; PolicyDataAccess.Enumerate gets the policies itself.
            return TryInvokeUsers(() =>
            {
                return PolicyDataAccess.Enumerate();
            }) as PolicyCollection;
        }

        /// <summary>
        /// 指定グループにマッピングされているポリシー一覧を取得します。
        /// </summary>
        /// <param name="groupIdentifier">サーバグループ識別子。</param>
        /// <returns>ポリシーのコレクション。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="groupIdentifier"/> が <see cref="Guid.Empty"/>の場合。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：サーバグループが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// </exception>
        public PolicyCollection EnumeratePolicyOfGroup(Guid groupIdentifier)
        {
            return TryInvokeUsers(() =>
                {
                    // An empty identifier is rejected before any transaction is opened.
                    if (groupIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                    }

                    PolicyCollection col = new PolicyCollection();
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        ServerGroupDao groupDao = t.GetDao<ServerGroupDao>();
                        PolicyDao policyDao = t.GetDao<PolicyDao>();
                        // The group and its policies are read in one transaction. They are copied
                        // into a new collection so the result stays valid after disposal, and it
                        // is empty when the group has no policies.
                        ServerGroup group = groupDao.Read(groupIdentifier);
                        foreach (Policy policy in policyDao.Enumerate(group))
                        {
                            col.Add(policy);
                        }
                    }

                    return col;

                }
            ) as PolicyCollection;
        }
        #region ポリシーに対する配備アクション設定

        /// <summary>
        /// ポリシーに対するアクション設定を取得します。
        /// </summary>
        /// <param name="policyIdentifier">ポリシー識別子。</param>
        /// <returns>ポリシーに設定されているアクションとその配備順序の辞書。</returns>
        /// <exception cref="System.ArgumentException"><paramref name="policyIdentifier"/> が <see cref="Guid.Empty"/>の場合。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// </exception>
        public Dictionary<PolicySetting, PolicyActionOrder[]> GetPolicyActionOrder(Guid policyIdentifier)
        {
            // The policy is read in its own short transaction. Whatever Read returns is passed
            // unchecked to EnumerateOrder, which builds the dictionary of settings and their
            // action orders.
            return TryInvokeUsers(() =>
            {
                Policy policy = null;
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    PolicyDao policyDao = t.GetDao<PolicyDao>();
                    policy = policyDao.Read(policyIdentifier);
                }
                return PolicyDataAccess.EnumerateOrder(policy);
            }) as Dictionary<PolicySetting, PolicyActionOrder[]>;
        }

        /// <summary>
        /// 指定したポリシーに対してアクションの配備順序を設定します。
        /// </summary>
        /// <param name="policyIdentifier">ポリシー識別子</param>
        /// <param name="policySetting">ポリシーに設定されているアクション情報</param>
        /// <param name="orders">アクション配備順序を設定する配備順序モデルのコレクション。</param>
        /// <exception cref="System.ArgumentException"><paramref name="policyIdentifier"/> が<see cref="Guid.Empty"/>の場合。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// <para>ExecuteFailedFault：運用管理ログが記録できなかった場合</para>
        /// </exception>
        [RoleEffective]
        public void AddPolicyOrder(Guid policyIdentifier, PolicySetting policySetting, PolicyActionOrder[] orders)
        {
            TryInvokeAdministrators(() =>
            {
                // The same authority check and target system id are used by every order-editing
                // method in this region.
                RoleUtility.CheckApiExecutionAuthority("propertypolicysetting", new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.RegisteredUsers, true);

                Policy policy = null;
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    PolicyDao policyDaoPolicy = t.GetDao<PolicyDao>();
                    policy = policyDaoPolicy.Read(policyIdentifier);
                }

                // The lookup result is the only check on policyIdentifier. A failed read raises an
                // ArgumentException that names "policySetting" and is formatted with the current
                // culture, unlike the invariant-culture messages elsewhere.
                if (policy == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "policySetting"));
                }

                // The caller's setting is tagged with the resolved policy id before conversion, so
                // the conversion sees which policy it belongs to.
                policySetting.PolicyId = policy.Identifier;

                PolicySetting policySetting2 = PolicyUtility.ChangePolicySettingForWaitWithoutEvents(policySetting);
                // The converted setting's PolicyId is reset to Guid.Empty before CreateOrder. The
                // policy is passed to CreateOrder as its own argument.
                policySetting2.PolicyId = Guid.Empty;
                PolicyDataAccess.CreateOrder(policy, policySetting2, orders);


                // The log records the update action against the name of the policy that was read.
                UniversalConnectorEvent universalEvent = UniversalConnectorServer.activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(universalEvent.ID, EventHistoryLevel.APIIO,
                    ActionLog.GetMessageWithTarget(universalEvent.EventHistory, Resource.TargetPolicy, policy.Name, Resource.ActionUpdate));
                return true;
            });
        }

        /// <summary>
        /// ポリシーに対して設定された配備アクション順序を更新します。
        /// </summary>
        /// <param name="policySetting">ポリシーに設定されているアクション情報</param>
        /// <param name="orders">アクション配備順序を設定する配備順序モデルのコレクション。</param>
        /// <exception cref="System.ArgumentException"><paramref name="policySetting"/> が<see langword="null"/>の場合。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// <para>ExecuteFailedFault：運用管理ログが記録できなかった場合</para>
        /// </exception>
        [RoleEffective]
        public void UpdatePolicyOrder(PolicySetting policySetting, PolicyActionOrder[] orders)
        {
            TryInvokeAdministrators(() =>
            {
                RoleUtility.CheckApiExecutionAuthority("propertypolicysetting", new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.RegisteredUsers, true);

                // A setting with neither ProviderId nor EventId is treated as a compound one. If
                // it also has no extended parameters, the caller sent only an identifier, so the
                // full stored record is loaded instead. Example: {Identifier = X} is replaced by
                // record X.
                if (String.IsNullOrEmpty(policySetting.ProviderId) && String.IsNullOrEmpty(policySetting.EventId))
                {
                    if (policySetting.ExtendedParameters == null || policySetting.ExtendedParameters.Count < 1)
                    {
                        using (Transaction t = Cmdb.Default.GetTransaction())
                        {
                            PolicySettingDao policySettingDao = t.GetDao<PolicySettingDao>();
                            PolicySetting policySettingImg = policySettingDao.Read(policySetting.Identifier);
                            policySetting = policySettingImg;
                        }
                    }
                }

                // The setting, either the caller's or the reloaded one, is converted the same way
                // as in AddPolicyOrder before the orders are written.
                PolicySetting policySetting2 = PolicyUtility.ChangePolicySettingForWaitWithoutEvents(policySetting);
                PolicyDataAccess.UpdateOrder(policySetting2, orders);


                // No policy name is known here, so the log message has no target.
                UniversalConnectorEvent universalEvent = UniversalConnectorServer.activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(universalEvent.ID, EventHistoryLevel.APIIO,
                    ActionLog.GetMessageWithoutTarget(universalEvent.EventHistory, Resource.TargetPolicy, Resource.ActionUpdate));
                return true;
            });
        }

        /// <summary>
        /// ポリシーに対して設定された配備アクション有効無効を更新します。
        /// </summary>
        /// <param name="eventIDs">アクションのIDs。</param>
        /// <exception cref="System.ArgumentException"><paramref name="eventIDs"/> が<see langword="null"/>もしくは空の場合。</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// <para>ExecuteFailedFault：運用管理ログが記録できなかった場合</para>
        /// </exception>
        [RoleEffective]
        public void UpdatePolicySettingStatus(Guid[] eventIDs)
        {
            TryInvokeAdministrators(() =>
            {
                RoleUtility.CheckApiExecutionAuthority("propertypolicysetting", new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.RegisteredUsers, true);

                // A null or empty array is rejected. The non-empty rule also makes the loop run at
                // least once, so setclass below is always a record that was read, never the
                // placeholder.
                if (eventIDs == null || eventIDs.Length == 0)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "eventIDs"));
                }
                string policyname = "";
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    PolicySettingDao policySettingDao = t.GetDao<PolicySettingDao>();
                    PolicyDao policyDao = t.GetDao<PolicyDao>();
                    PolicySetting setclass = new PolicySetting();
                    // Each id flips the stored InvalidFlag of its setting, from enabled to
                    // disabled or the other way round. All updates share one transaction.
                    foreach (Guid eventID in eventIDs)
                    {
                        setclass = policySettingDao.Read(eventID);
                        setclass.InvalidFlag = !setclass.InvalidFlag;
                        policySettingDao.Update(setclass);
                    }
                    // The policy name is taken from the last setting in the array. The cache clear
                    // and the log both refer to that policy only.
                    policyname = policyDao.Read(setclass.PolicyId).Name;
                    // The commit comes after the name lookup, so all flag changes are committed
                    // together.
                    t.Commit();
                }

                // 該当ポリシーをキャッシュから削除
                DataAccess.Policy.ClearPolicyCache(policyname);


                UniversalConnectorEvent universalEvent = UniversalConnectorServer.activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(universalEvent.ID, EventHistoryLevel.APIIO,
                    ActionLog.GetMessageWithTarget(universalEvent.EventHistory, Resource.TargetPolicy, policyname, Resource.ActionUpdate));
                return true;
            });
        }

        /// <summary>
        /// ポリシーに対するアクション設定情報を更新します。
        /// </summary>
        /// <param name="order">ポリシーに設定されているアクションの設定情報。</param>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// <para>ExecuteFailedFault：運用管理ログが記録できなかった場合</para>
        /// </exception>
        [RoleEffective]
        public void UpdatePolicyAction(PolicyActionOrder order)
        {
            TryInvokeAdministrators(() =>
            {
                // Only the authority check guards this call; the order is passed straight to
                // PolicyDataAccess.
                RoleUtility.CheckApiExecutionAuthority("propertypolicysetting", new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.RegisteredUsers, true);

                // Unlike its neighbours, this method writes no management log entry.
                PolicyDataAccess.UpdatePolicyActionOrder(order);
                return true;
            });
        }

        /// <summary>
        /// ポリシーに設定されているアクションを、配備順序指定リソースイベント識別子で指定したアクションを削除します。
        /// </summary>
        /// <param name="resourceEventIdentifierList">設定情報を削除する配備順序指定のリソースイベントのリスト</param>
        /// <exception cref="System.ServiceModel.FaultException">
        /// 次のいずれかに該当する場合
        /// <para>InternalServerFault：内部的な問題が発生した場合</para>
        /// <para>DataNotFoundFault：ポリシーが存在しない場合</para>
        /// <para>SecurityFault：認証エラーが発生した場合</para>
        /// </exception>
        [RoleEffective]
        public void DeletePolicyOrder(Guid[] resourceEventIdentifierList)
        {
            TryInvokeAdministrators(() =>
            {
                RoleUtility.CheckApiExecutionAuthority("propertypolicysetting", new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.RegisteredUsers, true);

                // Empty identifiers are skipped silently. Each remaining id is deleted in its own
                // DeleteOrder call, with a setting that carries only that identifier and a null
                // second argument.
                foreach (Guid resourceEventIdentifier in resourceEventIdentifierList)
                {
                    if (resourceEventIdentifier == Guid.Empty)
                    {
                        continue;
                    }

                    //引数で受け取った設定情報を削除する。
                    PolicyDataAccess.DeleteOrder(new PolicySetting() { Identifier = resourceEventIdentifier }, null);
                }

                // A single log entry with no target is written after all deletions, however many
                // ids were given.
                UniversalConnectorEvent universalEvent = UniversalConnectorServer.activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(universalEvent.ID, EventHistoryLevel.APIIO,
                    ActionLog.GetMessageWithoutTarget(universalEvent.EventHistory, Resource.TargetPolicy, Resource.ActionUpdate));
                return true;
            });
        }
        #endregion

        /// <summary>
        /// テンプレートのアクション配備順序を取得します。
        /// </summary>
        public PolicyActionOrder[] EnumeratePolicyActionOrder()
        {

            // Returns the template action orders rather than those of any one policy, and is open
            // to the user-level wrapper.
            return TryInvokeUsers(() =>
            {
                return PolicyDataAccess.EnumerateTemplateOrder();
            }) as PolicyActionOrder[];

        }

        /// <summary>
        /// イベント受信待つがない
        /// </summary>
        public PolicySetting GetWaitWithoutEvents(
            string description,
            EventInfo[] resourceEvents,
            EventInfo[] cancelResourceEvents,
            int waitTime)
        {
            // Runs under the administrator wrapper but makes no authority check and no argument
            // check. An empty event array is passed through as it is.
            return TryInvokeAdministrators(() =>
            {
                return GetWaitWithoutEventsInternal(description, resourceEvents, cancelResourceEvents, waitTime);
            }) as PolicySetting;
        }

        /// <summary>
        /// イベント受信待つがない
        /// </summary>
        private PolicySetting GetWaitWithoutEventsInternal(
            string description,
            EventInfo[] resourceEvents,
            EventInfo[] cancelResourceEvents,
            int waitTime)
        {

            PolicySettingCollection thisEvents = new PolicySettingCollection();
            // Each resource event becomes a bare PolicySetting that carries only ProviderId and
            // EventId, which is the form ComposeEvent takes.
            foreach (EventInfo e in resourceEvents)
            {
                PolicySetting p = new PolicySetting();
                p.ProviderId = e.ProviderId;
                p.EventId = e.EventId;
                thisEvents.Add(p);
            }

            PolicySettingCollection otherEvents = new PolicySettingCollection();
            foreach (EventInfo e in cancelResourceEvents)
            {
                PolicySetting p = new PolicySetting();
                p.ProviderId = e.ProviderId;
                p.EventId = e.EventId;
                otherEvents.Add(p);
            }

            // The wait-without-events definition is built as NoEvent composition with the given
            // wait time and a happened count of 0.
            Dictionary<string, string> extendedParameters = PolicyDataAccess.ComposeEvent(thisEvents,
                otherEvents,
                PolicyEventCompositType.NoEvent,
                waitTime, 0);

            // The result belongs to no policy and has no identifier or provider/event ids. Its
            // meaning lies only in the extended parameters copied below.
            PolicySetting policySetting = new PolicySetting();
            policySetting.PolicyId = Guid.Empty;
            policySetting.Identifier = Guid.Empty;
            policySetting.ProviderId = null;
            policySetting.EventId = null;
            policySetting.Description = description;
            // The composed parameters are copied key by key into the new setting's own
            // ExtendedParameters dictionary.
            foreach (String key in extendedParameters.Keys)
            {
                policySetting.ExtendedParameters.Add(key, extendedParameters[key]);
            }

            return policySetting;

        }

        /// <summary>
        /// 複合化イベント作る
        /// </summary>
        public PolicySetting GetCompoundEvents(PolicySetting policySetting, string description, EventInfo[] EventList_A, EventInfo[] EventList_B, PolicyEventCompositType compositType, int waitTime, int happenedCount)
        {
            return TryInvokeAdministrators(() =>
            {
                // An empty description and an empty first list are both reported as
                // ArgumentNullException, not only null values.
                if (String.IsNullOrEmpty(description))
                {
                    throw new ArgumentNullException("description");
                }

                if (EventList_A == null || EventList_A.Length == 0)
                {
                    throw new ArgumentNullException("EventList_A");
                }

                // Rules by type: NoEvent needs list B. OrEvent needs list B and a happened count
                // of at least 1. Chronological needs a count of at least 2 and ignores list B. Any
                // other type is rejected.
                switch (compositType)
                {
                    case PolicyEventCompositType.NoEvent:
                        if (EventList_B == null || EventList_B.Length == 0)
                        {
                            throw new ArgumentNullException("EventList_B");
                        }
                        break;
                    case PolicyEventCompositType.OrEvent:
                        if (EventList_B == null || EventList_B.Length == 0)
                        {
                            throw new ArgumentNullException("EventList_B");
                        }
                        if (happenedCount < 1)
                        {
                            throw new ArgumentException("happenedCount");
                        }
                        break;
                    case PolicyEventCompositType.Chronological:
                        if (happenedCount < 2)
                        {
                            throw new ArgumentException("happenedCount");
                        }
                        break;
                    default:
                        throw new ArgumentException("compositType");
                }


                // These debug lines read policySetting.Description, so a null policySetting fails
                // at this point, after validation.
                Logger.DebugLogging(DLevel.EventDetail, "----------------GetCompoundEvents--------------------");
                Logger.DebugLogging(DLevel.EventDetail, "[policySetting] " + policySetting.Description);
                Logger.DebugLogging(DLevel.EventDetail, "[description]   " + description);
                Logger.DebugLogging(DLevel.EventDetail, "[EventList_A]   " + EventList_A.Length);
                Logger.DebugLogging(DLevel.EventDetail, "[EventList_B]   " + (EventList_B == null ? 0 : EventList_B.Length));
                Logger.DebugLogging(DLevel.EventDetail, "[compositType]  " + compositType);
                Logger.DebugLogging(DLevel.EventDetail, "[waitTime]      " + waitTime);
                Logger.DebugLogging(DLevel.EventDetail, "[happenedCount] " + happenedCount);
                Logger.DebugLogging(DLevel.EventDetail, "-----------------------------------------------------");

                // For Chronological, list B becomes list A and the count is reduced by one before
                // composing. Example: happenedCount 3 is sent as 2, and the minimum of 2 is sent
                // as 1.
                if (compositType == PolicyEventCompositType.Chronological)
                {
                    EventList_B = EventList_A;
                    happenedCount = happenedCount - 1; //見たとおりに修正するロジック。
                }

                PolicySettingCollection thisEvents = new PolicySettingCollection();

                // The two lists are turned into bare provider/event settings in the same way as in
                // GetWaitWithoutEventsInternal.
                foreach (EventInfo e in EventList_A)
                {
                    PolicySetting p = new PolicySetting();
                    p.ProviderId = e.ProviderId;
                    p.EventId = e.EventId;
                    thisEvents.Add(p);
                }

                PolicySettingCollection otherEvents = new PolicySettingCollection();

                foreach (EventInfo e in EventList_B)
                {
                    PolicySetting p = new PolicySetting();
                    p.ProviderId = e.ProviderId;
                    p.EventId = e.EventId;
                    otherEvents.Add(p);
                }
                
                //composeEvent の返値である、ポリシー設定はprovider/eventIDが空になっている
                Dictionary<string, string> extendedParameters = PolicyDataAccess.ComposeEvent(thisEvents,
                    otherEvents,
                    compositType,
                    waitTime, happenedCount);

                // The result keeps the given setting's policy id, identifier and InvalidFlag, so
                // it can replace that setting in place. The description is replaced and the event
                // content comes from the composed parameters.
                PolicySetting ps = new PolicySetting();
                ps.PolicyId = policySetting.PolicyId;
                ps.Identifier = policySetting.Identifier;
                ps.ProviderId = null;
                ps.EventId = null;
                ps.Description = description;
                ps.InvalidFlag = policySetting.InvalidFlag;
                foreach (String key in extendedParameters.Keys)
                {
                    ps.ExtendedParameters.Add(key, extendedParameters[key]);
                }

                return ps;

            }) as PolicySetting;

        }

        /// <summary>
        /// 複合化イベントを、リソースイベントの組看板に変換する
        /// </summary>
        public Dictionary<string, PolicySettingCollection> ConvertResourceEvents(PolicySetting policySetting)
        {
            return TryInvokeAdministrators(() =>
            {
                // A null or empty conversion result becomes an empty dictionary, so callers get an
                // empty result rather than null.
                Dictionary<string, PolicySettingCollection> events = PolicyDataAccess.ConvertResourceEvents(policySetting.ExtendedParameters);
                if (events == null || events.Count < 1)
                {
                    return new Dictionary<string, PolicySettingCollection>();
                }
                return events;
            }) as Dictionary<string, PolicySettingCollection>;
        }


        /// <summary>
        /// 複合化イベントを、リソースイベントの組看板に変換する
        /// </summary>
        public CompoundEventsInfo ConvertCompoundEvents( PolicySetting policySetting)
        {
            return TryInvokeAdministrators(() =>
            {
                Dictionary<string, PolicySettingCollection> events = PolicyDataAccess.ConvertResourceEvents(policySetting.ExtendedParameters);
                if (events == null || events.Count < 1)
                {
                    return new CompoundEventsInfo();
                }
 
                // Only the first key that the enumeration yields is used, and the loop breaks
                // right after taking it.
                string key = "";
                foreach (string str in events.Keys)
                {
                    key = str;
                    break;
                }

                // When that key's collection is empty there is no setting to inspect, so default
                // info is returned.
                if (!events.ContainsKey(key) || events[key].Count < 1)
                {
                    return new CompoundEventsInfo();
                }

                //イベントをバラバラに。
                PolicyDataAccess.CompoundEventsInfo info = PolicyDataAccess.CheckCompoundEvent(events[key][0], policySetting.ExtendedParameters, key);

                // Only the compound events, wait time and happened count are copied. CompositType
                // and ResourceEvents keep their defaults, unlike in ConvertCompoundEventsInfo.
                return new CompoundEventsInfo()
                {
                    CompoundEvents = info.compoundEvents,
                    WaitTime = info.waitTime,
                    HappenedCount = info.happenedCount
                };

            }) as CompoundEventsInfo;
        }

        /// <summary>
        /// 複合化イベントのポリシー設定情報から、
        /// 
        /// ・複合化イベントリスト
        /// ・ポリシーリスト（予備情報）
        /// ・待ち時間
        /// ・発生回数
        /// 
        ///  分解する。
        /// </summary>
        /// <param name="policySetting">policysettingテーブルのレコード</param>
        public CompoundEventsInfo ConvertCompoundEventsInfo(PolicySetting policySetting)
        {
            return TryInvokeAdministrators(() =>
            {
                // Null is rejected here before PolicyDataAccess is called.
                if (policySetting == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policySetting"));
                }

                PolicyDataAccess.CompoundEventsInfo info = PolicyDataAccess.ConvertCompoundEventsInfo(policySetting);
                CompoundEventsInfo ret = new CompoundEventsInfo();

                // All five parts of the decomposed information are copied, including the
                // composition type and the resource events.
                ret.CompositType = info.compositType;
                ret.ResourceEvents = info.resourceEvents;
                ret.CompoundEvents = info.compoundEvents;
                ret.WaitTime = info.waitTime;
                ret.HappenedCount = info.happenedCount;

                // The debug output reads Count on both collections, so it relies on
                // ConvertCompoundEventsInfo returning non-null collections.
                Logger.DebugLogging(DLevel.EventDetail, "[ResourceEvent]:" + ret.ResourceEvents.Count);
                Logger.DebugLogging(DLevel.EventDetail, "[CompoundEvent]:" + ret.CompoundEvents.Count);
                Logger.DebugLogging(DLevel.EventDetail, "[CompositType ]:" + ret.CompositType);
                Logger.DebugLogging(DLevel.EventDetail, "[WaitTime     ]:" + ret.WaitTime);
                Logger.DebugLogging(DLevel.EventDetail, "[HappenedCount]:" + ret.HappenedCount);
                return ret;

            }) as CompoundEventsInfo;
        }

        /// <summary>
        /// データベースの初期化を行う際、最低限必要な「無条件に配備アクションを実行させるポリシーの定義」をテンプレートからコピー
        /// </summary>
        [Obsolete("使うな！")]
        public void CopyDefaultPolicyTemplate(string policyName)
        {
            TryInvokeAdministrators(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// ポリシー名が他のポリシーと重複していないかを確認します。
        /// </summary>
        /// <param name="policy">作成または更新するポリシー</param>
        /// <returns>同じ名前のポリシーが無いか、そのポリシー自身であれば true</returns>
        private static bool IsUniquePolicyName(Policy policy)
        {
            // The lookup uses its own transaction and is only read from. Example for policy X
            // named "P": no match or a match on X gives true, and a match on another policy Y
            // gives false.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Policy samePolicy = transaction.GetDao<PolicyDao>().GetPolicy(policy.Name);
                return samePolicy == null || samePolicy.Identifier == policy.Identifier;
            }
        }

    }
}
