/*
 * Deletes the requested role relations (user, role and target resource), for admins with role
 * permission on the system resource, as an event-raising operation. InvokeImpl matches each
 * request against all stored relations; for a VMS manager or machine target it also adds the
 * paired relation on the related machine or manager. Every matched relation is checked against the
 * logon user's rights, and all involved ids are locked. Each relation is then deleted once its
 * role and user are confirmed to still exist, and the work is committed and logged. Requests with
 * no match are skipped, and every path returns null.
 */
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    internal class ReleaseRoleFromResource : OperationContract<Object>
    {
        /// <summary>
        /// Key under which the constructor stores the request list in ParameterList.
        /// </summary>
        private const String RelationListKey = "relationList";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID };}
        }

        protected sealed override Boolean UseEvent
        {
            get { return true; }
        }

        public ReleaseRoleFromResource(List<Model.RoleRelation> relationList)
        {
            this.ParameterList[RelationListKey] = relationList;
        }

        protected override Object InvokeImpl()
        {
            List<Model.RoleRelation> relationList =
                (List<Model.RoleRelation>)this.ParameterList[RelationListKey];

            // RoleRelationのDao、Role、UserAccountのDaoの準備
            Dao.RoleRelation roleRelationDao;
            Dao.Role roleDao;
            Dao.UserAccount userDao;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                roleRelationDao = session.GetDao<Dao.RoleRelation>();
                roleDao = session.GetDao<Dao.Role>();
                userDao = session.GetDao<Dao.UserAccount>();

                // ログオンユーザを取得
                Model.UserAccount logOnUser = UserManagement.GetLogOnUser();

                // ロック対象のリソースIDリスト
                List<Guid> lockTarget = new List<Guid>();

                // 存在確認し、存在しているのならば、ロールユーザ関連情報-ロール-ユーザを追加する関連情報リスト、
                // ユーザアカウントのリストに追加
                List<Model.RoleRelation> allRoleRelations =
                    new List<Model.RoleRelation>(roleRelationDao.Enumerate());
                // With no stored relations there is nothing to release, so the method ends before
                // any check, lock or log.
                if (allRoleRelations.Count <= 0)
                {
                    return null;
                }

                List<Model.RoleRelation> validRoleRelations = new List<Model.RoleRelation>();
                // Requests are matched by value on user, role and target resource; the stored
                // object found, not the request object, is the one deleted later.
                foreach (Model.RoleRelation relation in relationList)
                {
                    Model.RoleRelation target =
                        allRoleRelations.Find(delegate(Model.RoleRelation findRelation)
                        {return findRelation.UserAccountId == relation.UserAccountId
                            && findRelation.RoleId == relation.RoleId
                            && findRelation.TargetResourceId == relation.TargetResourceId;});
                    if (target != null)
                    {
                        validRoleRelations.Add(target);
                        // lockTarget keeps distinct ids. For example, two requests sharing role R
                        // and user U on resources A and B give [R, U, A, B].
                        if (!lockTarget.Contains(target.RoleId))
                        {
                            lockTarget.Add(target.RoleId);
                        }
                        if (!lockTarget.Contains(target.UserAccountId))
                        {
                            lockTarget.Add(target.UserAccountId);
                        }
                        // An empty target resource id adds nothing to lock for that resource.
                        if (relation.TargetResourceId != System.Guid.Empty
                            && !lockTarget.Contains(target.TargetResourceId))
                        {
                            lockTarget.Add(target.TargetResourceId);
                        }

                        // 対象がMVSの場合
                        if (target.TargetType == "vmsmanager"
                            || target.TargetType == "vmsmachine")
                        {
                            // A manager target pairs with its installed machine, and a machine
                            // target pairs with the manager found for it. The paired relation is
                            // added only if the same user and role also hold a stored relation on
                            // it.
                            Model.RoleRelation vmsTarget = GetVmsRoleRelation(session, target, allRoleRelations);
                            if (vmsTarget != null)
                            {
                                validRoleRelations.Add(vmsTarget);
                                if (!lockTarget.Contains(vmsTarget.TargetResourceId))
                                {
                                    lockTarget.Add(vmsTarget.TargetResourceId);
                                }
                            }
                        }
                    }
                }

                // If no request matched, the method returns null without checks, locks or a log
                // entry.
                if (validRoleRelations.Count <= 0)
                {
                    return null;
                }

                // These checks run before locking and deleting, so if one throws, nothing has been
                // deleted yet.
                foreach (Model.RoleRelation relation in validRoleRelations)
                {
                    RoleUtility.CheckReleaseOrChangeRoleSetting(relation, logOnUser);
                }

                // The locks are held from here until the finally block, which releases them even
                // when a deletion throws.
                Model.Reservation[] reservations = this.LockResource(lockTarget.ToArray());
                try
                {
                    // ここでRoleRelationをDelete
                    foreach (Model.RoleRelation relation in validRoleRelations)
                    {
                        // A role or user that no longer exists raises an ArgumentException, so the
                        // Commit below is not reached.
                        if (roleDao.Read(relation.RoleId) == null
                            || userDao.Read(relation.UserAccountId) == null)
                        {
                            throw new ArgumentException(
                                String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessage, "roleRelation"));
                        }

                        roleRelationDao.Delete(relation);
                    }

                    // それぞれの結果をトランザクション単位でコミットしてます。
                    RoleUtility.ConfirmUserAccount(session);
                    // ConfirmUserAccount runs on the same session just before the single Commit
                    // that covers all deletions.
                    session.Commit();
                }
                finally
                {
                    UnlockResource(reservations);
                }
            }

            // The log entry is written only after the transaction closes and only when relations
            // were deleted.
            InformationLog(
                EventHistoryLevel.Unknown,
                ActionLog.GetMessageWithoutTarget(
                this.EventData.EventHistory, Resource.TargetPrivilegeSetting, Resource.ActionChange));

            return null;
        }

        /// <summary>
        /// 関連情報の対象がMVSの場合、対応する関連情報を取得
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetRelation"></param>
        /// <param name="allRoleRelation"></param>
        private Model.RoleRelation GetVmsRoleRelation(Transaction session, Model.RoleRelation targetRelation
            , List<Model.RoleRelation> allRoleRelation)
        {
            // Returns null when no paired id can be resolved or when no stored relation for the
            // same user and role targets that id.
            Guid vmsId= GetVmsId(session, targetRelation);
            if (vmsId == Guid.Empty)
                return null;
            return allRoleRelation.Find(findRelation => findRelation.UserAccountId == targetRelation.UserAccountId
                && findRelation.RoleId == targetRelation.RoleId
                && findRelation.TargetResourceId == vmsId);
        }

        private Guid GetVmsId(Transaction session, Model.RoleRelation roleRelation)
        {
            // Returns Guid.Empty when there is no target, the type is unknown, the manager or
            // machine is missing, or no manager is found for the machine.
            if (roleRelation.TargetResourceId == Guid.Empty)
                return Guid.Empty;
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            if (roleRelation.TargetType == "vmsmanager")
            {
                // リソース名がマネージャーの場合
                Model.Manager manager = managerDao.Read(roleRelation.TargetResourceId);
                // A manager target maps to the id of the machine it is installed on.
                if (manager != null)
                    return manager.InstalledMachineId;
            }
            else if (roleRelation.TargetType == "vmsmachine")
            {
                // 物理マシンの場合
                // 対象の物理マシンのマネージャを取得
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                Model.Machine machine = machineDao.Read(roleRelation.TargetResourceId);
                if (machine == null)
                    return Guid.Empty;

                // A machine target maps to the identifier of the manager that managerDao finds for
                // that machine.
                Model.Manager vmsManager = managerDao.Find(machine);
                if (vmsManager != null)
                    return vmsManager.Identifier;
            }
            return Guid.Empty;
        }
    }
}
