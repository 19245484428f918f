/*
 * Replaces one role relation that a user holds on a target resource with a new relation, inside
 * one CMDB transaction. The constructor stores the new relation in ParameterList, and InvokeImpl
 * reads it back, checks that its role and user exist, picks the existing relation to delete,
 * resolves the target type and then deletes and creates while the role, user and target are
 * locked. When the target type is a VMS manager or VMS machine, a relation the user holds on the
 * resource found through the manager is also rewritten to the new role. If no existing relation
 * matches, nothing is changed and no event is logged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    using Reservation = ZenvoNor.Model.Reservation;
    /// <summary>
    /// 参照権限の変更を行うオペレーションです。
    /// </summary>
    internal class ChangeRoleToResource : OperationContract<object> {
        /// <summary>
        /// ParameterList key for the new relation; InvokeImpl reads the relation through this key
        /// rather than through the field.
        /// </summary>
        const string RelationKey = "relation";
        RoleRelation relation;
        /// <summary>
        /// Settings read by the OperationContract base: PowerUser authority, a role permission
        /// check against the system target id, and event use.
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.PowerUser; } }
        protected override bool CheckRolePermission { get { return true; } }
        protected override List<Guid> TargetResourceIdList { get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; } }
        protected sealed override bool UseEvent { get { return true; } }
        /// <summary>
        /// Chooses which existing relation is replaced; the matching loop in InvokeImpl compares
        /// each relation's RoleId with this value.
        /// </summary>
        private Guid roleId = Guid.Empty;
        /// <summary>
        /// コンストラクタです。対象ユーザのロールを削除し、ロールを登録を行います。
        /// </summary>
        /// <params name="relation">権限</params>
        public ChangeRoleToResource(RoleRelation relation) {
            ParameterList[RelationKey] = this.relation = relation;
            // Guid.Empty means the first relation the user has on the target is replaced, whatever
            // its role.
            roleId = Guid.Empty;
        }

        /// <summary>
        /// コンストラクタです。指定のロールIDを持つロールを削除し、ロールを登録を行います。
        /// </summary>
        /// <params name="relation">権限</params>
        /// <params name="roleId">ロールID</params>
        public ChangeRoleToResource(RoleRelation relation, Guid roleId) {
            // With a non-empty roleId, only a relation on the same target that carries this exact
            // role can be replaced.
            ParameterList[RelationKey] = this.relation = relation;
            this.roleId = roleId;
        }

        /// <summary>
        /// 検証済みのパラメータを用いて処理を行います。
        /// </summary>
        /// <returns></returns>
        protected override object InvokeImpl() {
            // This is the same object as the field, and later steps set its TargetType and
            // IsTakeOverRole before it is stored.
            var roleRelation = (RoleRelation)ParameterList[RelationKey];

            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();
                Dao.Role roleDao = session.GetDao<Dao.Role>();
                Dao.UserAccount userAccountDao = session.GetDao<Dao.UserAccount>();
                // The same existence check is repeated after the resources are locked.
                if (roleDao.Read(roleRelation.RoleId) == null
                || userAccountDao.Read(roleRelation.UserAccountId) == null) {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
                }

                //権限の確認
                var loginUser = UserManagement.GetLogOnUser();
                //操作対象ユーザが指定の参照権限で持っているロール登録ロールの一覧を取得
                var relationList = new List<RoleRelation>();
                // Every relation of the target user, on any target, is collected by a full
                // enumeration; both the delete selection and the VMS lookup search this list.
                foreach (var rr in roleRelationDao.Enumerate()) {
                    if (rr.UserAccountId != roleRelation.UserAccountId) {
                        continue;
                    }
                    relationList.Add(rr);
                }
                //指定された権限が結び付けられているロールをこのターゲットから削除する
                RoleRelation deleteRelation = null;
                // Example: roleId empty, relations (T1,R1),(T2,R2), new target T2: the first fails
                // the target test and is skipped, the second enters the outer branch and the inner
                // one picks it. With roleId R3 and only (T2,R2), nothing matches.
                foreach (var rr in relationList) {
                    // When roleId is set, only a relation on the same target with that role
                    // matches. When it is empty, the first relation of the user on the same target
                    // matches, whatever its role.
                    if (rr.TargetResourceId != roleRelation.TargetResourceId || rr.RoleId != this.roleId) {
                        if (this.roleId == Guid.Empty && rr.TargetResourceId == roleRelation.TargetResourceId) {
                            // The release check runs on the chosen relation with the logged-on
                            // user before anything is deleted; if it throws, Commit is never
                            // reached.
                            RoleUtility.CheckReleaseOrChangeRoleSetting(rr, loginUser);
                            deleteRelation = rr;
                            break;
                        }
                        continue;
                    }
                    RoleUtility.CheckReleaseOrChangeRoleSetting(rr, loginUser);
                    deleteRelation = rr;
                    break;
                }
                // No matching relation: returns without locking, creating or logging.
                if (deleteRelation == null) {
                    return null;
                }
                string targetTypeForEventLog = string.Empty;
                RoleUtility.SetTargetTypeToRelation(session, roleRelation, ref targetTypeForEventLog);
                // SetTargetTypeToRelation also fills targetTypeForEventLog; an empty TargetType
                // after that call rejects the request.
                if (roleRelation.TargetType == string.Empty) {
                    throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
                }
                // An empty target or the system target marks the relation as taking over the role;
                // the flag is also copied to the VMS relation.
                if (roleRelation.TargetResourceId == Guid.Empty || roleRelation.TargetResourceId == RoleUtility.TARGET_SYSTEM_ID) {
                    roleRelation.IsTakeOverRole = true;
                }
                // vmGwId stays Guid.Empty for other target types or when no manager is found,
                // which skips the VMS search below.
                Guid vmGwId = Guid.Empty;
                RoleRelation vmsRelation = null;
                if (roleRelation.TargetType == "vmsmanager") {
                    Dao.Manager manager = session.GetDao<Dao.Manager>();
                    Manager managerModel = manager.Read(roleRelation.TargetResourceId);
                    if (managerModel != null) {
                        vmGwId = managerModel.InstalledMachineId;
                    }
                }
                else if (roleRelation.TargetType == "vmsmachine") {
                    Dao.Manager manager = session.GetDao<Dao.Manager>();
                    Dao.Machine machine = session.GetDao<Dao.Machine>();
                    Manager managerModel = manager.Find(machine.Read(roleRelation.TargetResourceId));
                    if (managerModel != null) {
                        vmGwId = managerModel.Identifier;
                    }
                }
                if (vmGwId != Guid.Empty) {
                    // Picks the first relation the user held on vmGwId, whatever its role.
                    foreach (var rr in relationList) {
                        if (rr.TargetResourceId != vmGwId) {
                            continue;
                        }
                        vmsRelation = rr;
                        break;
                    }
                }
                //指定された権限を登録する
                Reservation[] reservation = null;
                // The target is locked only when it is not Guid.Empty.
                var resourceIdList = new List<Guid>() { roleRelation.RoleId, roleRelation.UserAccountId, };
                if (roleRelation.TargetResourceId != Guid.Empty) {
                    resourceIdList.Add(roleRelation.TargetResourceId);
                }
                // Locks are taken before the try, and the finally releases them even when a check
                // or DAO call throws.
                reservation = LockResource(resourceIdList.ToArray());
                try {
                    if (roleDao.Read(roleRelation.RoleId) == null
                    || userAccountDao.Read(roleRelation.UserAccountId) == null) {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
                    }
                    // The old relation is deleted before the duplicate check, so asking for the
                    // same role and target that was just removed is not reported as a duplicate.
                    roleRelationDao.Delete(deleteRelation);
                    // If the user already has the new role on this target, an exception leaves the
                    // delete uncommitted.
                    if (IsExistRoleRelation(session, roleRelation)) {
                        var existRole = roleDao.Read(roleRelation.RoleId);
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ExecuteExceptionAlreadyRegisteredRoleToSameResource, targetTypeForEventLog, existRole != null ? existRole.Name : ""));
                    }
                    else {
                        roleRelationDao.Create(roleRelation);
                    }
                    //VMS GateWayの権限に修正を加えた場合 VMSの権限もそれに合わせて登録削除する。
                    if (vmsRelation != null) {
                        // The new VMS relation takes the new role and user but keeps the old VMS
                        // relation's target and target type.
                        var vmsRelationAdd = new RoleRelation(roleRelation.RoleId, roleRelation.UserAccountId, vmsRelation.TargetResourceId, vmsRelation.TargetType, roleRelation.IsTakeOverRole);
                        roleRelationDao.Delete(vmsRelation);
                        //すでに存在するロールの場合 エラーではなく 削除した時点でOKとする
                        if (!IsExistRoleRelation(session, vmsRelationAdd)) {
                            roleRelationDao.Create(vmsRelationAdd);
                        }
                    }
                    //管理ユーザのチェック
                    RoleUtility.ConfirmUserAccount(session);
                    session.Commit();
                } finally {
                    UnlockResource(reservation);
                }
                //変更を行った場合でイベントログが設定されている場合はイベントログを登録する
                InformationLog(EventHistoryLevel.None, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetPrivilegeSetting, targetTypeForEventLog, Resource.ActionChange));
                // The result is always null; callers learn of failure only through exceptions.
                return null;
            }
        }
        /// <summary>
        /// 同一ユーザに指定リソースで同一権限を持っているかどうかを返します。
        /// </summary>
        /// <params name="session">セッション</params>
        /// <params name="roleRelation">登録権限</params>
        private bool IsExistRoleRelation(Transaction session, RoleRelation roleRelation) {
            Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();
            foreach (var rr in roleRelationDao.Enumerate()) {
                if (rr.UserAccountId != roleRelation.UserAccountId) {
                    continue;
                }
                if (rr.RoleId != roleRelation.RoleId) {
                    continue;
                }
                if (rr.TargetResourceId != roleRelation.TargetResourceId) {
                    continue;
                }
                return true;
            }
            return false;
        }
    }
}
