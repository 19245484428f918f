/*
 * Checks whether a server group can have its scope changed, using one read transaction. The group
 * must be physical. Every group the group DAO enumerates under it must be a scope group, and at
 * least one must exist. The scope group kept from that loop must have no running machines and no
 * pool machines. Any failed condition returns false at once; true comes only when every check
 * passes.
 */
using System;
using System.Linq;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 物理/仮想グループのスコープ変更が行われているかを判定する。
    /// </summary>
    internal class CanChangeGroupType : OperationContract<bool> {
        private const string KEY_GROUP = "groupIdentifier";

        protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        public CanChangeGroupType(Guid groupIdentifier) {
            // The identifier is stored in ParameterList under KEY_GROUP and cast back to Guid in
            // InvokeImpl.
            this.ParameterList[KEY_GROUP] = groupIdentifier;
        }

        protected override bool InvokeImpl() {
            var groupIdentifier = (Guid)this.ParameterList[KEY_GROUP];
            using (var session = CM.Cmdb.Default.GetTransaction()) {
                var groupDao = session.GetDao<Dao.ServerGroup>();
                var physGrp = groupDao.Read(groupIdentifier);

                // 物理グループ以外は対象外 
                if (physGrp.Type != ServerGroupType.Physical) {
                    return false;
                }

                Model.ServerGroup scopeGrp = null;
                foreach (var grp in groupDao.Enumerate(physGrp)) {
                    if (grp.SubType != ServerGroupSubType.ScopeGroup) {
                        return false;
                    }
                    // When several scope groups are enumerated, scopeGrp ends as the last one, and
                    // only that one is checked for machines below.
                    scopeGrp = grp;
                }
                // A group with no child groups at all also yields false.
                if (scopeGrp == null) {
                    return false;
                }

                var machineDao = session.GetDao<Dao.Machine>();

                // 本物のServerメンバを持っていないか?
                if (machineDao.EnumerateRunning(scopeGrp).Count() != 0) {
                    return false;
                }

                // Poolメンバを持っていないか?
                if (machineDao.EnumeratePool(scopeGrp).Count() != 0) {
                    return false;
                }

                return true;
            }
        }

    }
}
