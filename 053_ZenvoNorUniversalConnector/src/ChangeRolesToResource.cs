/*
 * Sets a user's relations on one target to exactly the given list of roles. The constructor stores
 * the relation template and the role id array; InvokeImpl locks the user, the target and every
 * role id, then inside one transaction deletes every relation the user has on that target,
 * resolves the target type and creates one relation per role id. For a VMS manager or machine
 * target, the user's relation on the resource found through the manager is replaced once per role
 * id, so after the loop it carries the last role in the list. Commit and the event log both happen
 * inside the locked region.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    using Reservation = ZenvoNor.Model.Reservation;
    /// <summary>
    /// 参照権限の一括設定を行うOperationContractです。
    /// </summary>
    internal class ChangeRolesToResource : OperationContract<object> {
        /// <summary>
        /// Both keys store the constructor arguments in ParameterList; InvokeImpl uses the fields
        /// instead.
        /// </summary>
        const string KEY_RELATION = "relationKey";
        const string KEY_ROLEIDLIST = "roleIdListKey";
        RoleRelation relation;
        IEnumerable<Guid> roleIds;
        protected override UserAccountType Authority { get { return UserAccountType.PowerUser; } }
        protected override bool CheckRolePermission { get { return true; } }
        protected override List<Guid> TargetResourceIdList { get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; } }
        protected sealed override bool UseEvent { get { return true; } }
        public ChangeRolesToResource(RoleRelation relation, Guid[] roleIdList) {
            ParameterList[KEY_RELATION] = this.relation = relation;
            ParameterList[KEY_ROLEIDLIST] = roleIds = roleIdList;
        }
        /// <summary>
        /// 検証済みのパラメータを用いて処理を行います。
        /// </summary>
        /// <returns></returns>
        protected override object InvokeImpl() {
            Reservation[] reservation = null;
            // Unlike the single-role operation, the lock is taken inside the try, and it covers
            // every role id as well as the user and the target.
            var resourceIdList = new List<Guid>() { relation.UserAccountId };
            if (relation.TargetResourceId != Guid.Empty) {
                resourceIdList.Add(relation.TargetResourceId);
            }
            resourceIdList.AddRange(roleIds);
            try {
                reservation = LockResource(resourceIdList.ToArray());
                using (Transaction session = Cmdb.Default.GetTransaction()) {

                    Dao.RoleRelation roleRelationDao = session.GetDao<Dao.RoleRelation>();

                    Dao.Role roleDao = session.GetDao<Dao.Role>();
                    Dao.UserAccount userAccountDao = session.GetDao<Dao.UserAccount>();
                    // Only the user is checked for existence here.
                    if (userAccountDao.Read(relation.UserAccountId) == null) {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
                    }

                    var loginUser = UserManagement.GetLogOnUser();
                    //操作対象ユーザが指定の参照権限で持っているロール登録ロールの一覧を取得
                    var relationList = new List<RoleRelation>();
                    foreach (var rr in roleRelationDao.Enumerate()) {
                        if (rr.UserAccountId != relation.UserAccountId) {
                            continue;
                        }
                        relationList.Add(rr);
                    }
                    //指定された権限が結び付けられているロールをこのターゲットから削除する
                    foreach (var r in relationList) {
                        if (r.TargetResourceId != relation.TargetResourceId) {
                            continue;
                        }
                        RoleUtility.CheckReleaseOrChangeRoleSetting(r, loginUser);
                        roleRelationDao.Delete(r);
                    }
                    var targetTypeForEventLog = string.Empty;
                    // Guid.Empty means all resources: TargetType is set directly to allresource,
                    // and targetTypeForEventLog stays empty for the log message.
                    if (relation.TargetResourceId == Guid.Empty) {
                        relation.TargetType = "allresource";
                    } else {
                        RoleUtility.SetTargetTypeToRelation(session, relation, ref targetTypeForEventLog);
                        if (relation.TargetType == string.Empty) {
                            throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleRelation"));
                        }
                    }
                    if (relation.TargetResourceId == Guid.Empty || relation.TargetResourceId == RoleUtility.TARGET_SYSTEM_ID) {
                        relation.IsTakeOverRole = true;
                    }

                    Guid vmGwId = Guid.Empty;
                    RoleRelation vmsRelation = null;

                    if (relation.TargetType == "vmsmanager") {
                        Dao.Manager manager = session.GetDao<Dao.Manager>();
                        Manager managerModel = manager.Read(relation.TargetResourceId);
                        if (managerModel != null) {
                            vmGwId = managerModel.InstalledMachineId;
                        }
                    }
                    else if (relation.TargetType == "vmsmachine") {
                        Dao.Manager manager = session.GetDao<Dao.Manager>();
                        Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                        Manager managerModel = manager.Find(machineDao.Read(relation.TargetResourceId));
                        if (managerModel != null) {
                            vmGwId = managerModel.Identifier;
                        }
                    }

                    if (vmGwId != Guid.Empty) {
                        // The VMS relation is searched for in the list gathered before the deletes
                        // above.
                        foreach (var rr in relationList) {
                            if (rr.TargetResourceId != vmGwId) {
                                continue;
                            }
                            vmsRelation = rr;
                            break;
                        }
                    }

                    //指定された権限を登録する
                    foreach(Guid roleId in roleIds) {
                        // The one relation object is reused, with RoleId set again on each pass
                        // before Create.
                        relation.RoleId = roleId;
                        roleRelationDao.Create(relation);
                        //VMS GateWayの権限に修正を加えた場合 VMSの権限もそれに合わせて登録削除する。
                        if (vmsRelation != null) {
                            // Example: role ids R1 and R2, old VMS relation on G: delete it and
                            // create (G,R1), then delete (G,R1) and create (G,R2). Unlike the
                            // single-role operation, no duplicate check is made.
                            var vmsRelationAdd = new RoleRelation(relation.RoleId, relation.UserAccountId, vmsRelation.TargetResourceId, vmsRelation.TargetType, relation.IsTakeOverRole);
                            roleRelationDao.Delete(vmsRelation);
                            roleRelationDao.Create(vmsRelationAdd);
                            // Keeps the just-created VMS relation as the one the next pass
                            // deletes.
                            vmsRelation = vmsRelationAdd;
                        }
                    }
                    
                    //管理ユーザのチェック
                    RoleUtility.ConfirmUserAccount(session);
                    // Commit and logging both happen before the finally releases the locks.
                    session.Commit();
                    //変更を行った場合でイベントログが設定されている場合はイベントログを登録する
                    InformationLog(EventHistoryLevel.None, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                        Resource.TargetPrivilegeSetting, targetTypeForEventLog, Resource.ActionChange));
                }
            } finally {
                UnlockResource(reservation);
            }
            return null;
        }
    }
}
