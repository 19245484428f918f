using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement.Adapter.ScenarioTableAdapters;
using ZenvoNor.Model;
#pragma warning disable 1591

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class Scenario : Element<Model.Scenario>
    {
        private bool m_AccessHistoryFlag;

        internal Scenario(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_ScenarioTableAdapter>();
            // This DAO is set up to handle the extended parameters of the model.
            ExtendedParameterFlag = true;
        }

        /// <summary>
        /// The flag is also pushed to the table adapter, so later queries through this DAO use the
        /// same setting.
        /// </summary>
        public bool AccessHistoryFlag
        {
            get => m_AccessHistoryFlag;
            set
            {
                m_AccessHistoryFlag = value;
                ((TBL_ScenarioTableAdapter)TableAdapter).AccessHistoryFlag = value;
            }
        }

        public override void Create(global::ZenvoNor.Model.Scenario model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            base.Create(model);

            // The access history row needs the scenario's identifier, so it is written after
            // base.Create has stored the scenario.
            ModifyModel(delegate
            {
                var dao = Session.GetDao<ScenarioAccessHistory>();
                model.AccessHistory.ScenarioId = model.Identifier;
                model.AccessHistory.Entry = DateTime.UtcNow;
                dao.Create(model.AccessHistory);
            });
        }

        public override void Update(global::ZenvoNor.Model.Scenario model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // The history modify time is stamped before base.Update writes the scenario itself.
            ModifyModel(delegate
            {
                var dao = Session.GetDao<ScenarioAccessHistory>();
                var info = model.AccessHistory;
                // An empty identifier means the caller never loaded the history row, so it is read
                // from the store. The result can be null, in which case nothing is stamped.
                if (info.Identifier == Guid.Empty) model.AccessHistory = info = dao.Read(model);
                if (info != null)
                {
                    info.Modify = DateTime.UtcNow;
                    dao.Update(info);
                }
            });

            base.Update(model);
        }

        public override void Delete(global::ZenvoNor.Model.Scenario model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Related records are cleared before base.Delete removes the scenario row, so nothing
            // is left pointing at a scenario that no longer exists.
            ModifyModel(delegate
            {
                var relation = this.Session.GetDao<ScenarioRelation>();
                relation.DeleteRelated(model.Identifier);

                var capture = this.Session.GetDao<ScenarioImage>();
                foreach (var info in capture.Enumerate(model))
                {
                    capture.Delete(info); /* System image instance is deleted there */
                }

                var connect = this.Session.GetDao<ManagerRelation>();
                connect.DeleteRelated(model.Identifier);

                var profile = this.Session.GetDao<ComputerSystemProfile>();
                foreach (var info in profile.Enumerate(model))
                {
                    // Named profiles can be shared by other scenarios and are kept. Only unnamed
                    // profiles owned by this scenario are deleted, and the relation rows are
                    // removed next in either case.
                    if (info.NamedFlag == false)
                        profile.Delete(info); /* Anonymous instance */
                }

                var relProfile =
                    this.Session.GetDao<ComputerSystemProfileRelation>();
                relProfile.DeleteRelated(model.Identifier);

                var custom = this.Session.GetDao<OsCustomSetting>();
                foreach (var info in custom.Enumerate(model.Identifier))
                {
                    // Named settings are kept for the same reason as named profiles. The relation
                    // rows are cleared just below.
                    if (info.NamedFlag == false)
                        custom.Delete(info); /* Anonymous instance */
                }

                var relCustom = Session.GetDao<OsCustomSettingRelation>();
                relCustom.DeleteRelated(model.Identifier);

                var history = Session.GetDao<ScenarioAccessHistory>();
                var info2 = history.Read(model);
                if (info2 != null) history.Delete(info2);

                var resAssignRel = Session.GetDao<ResourceAssignmentRelation>();
                resAssignRel.DeleteRelated(model.Identifier);

                var backup = this.Session.GetDao<BackupRestoreOptionDetail>();
                backup.DeleteBySoftWareId(model.Identifier);

                // The shared duplicate record is handled last. The early return ends only this
                // delegate, so base.Delete below still removes the scenario itself.
                var duplicate = this.Session.GetDao<Duplicate>();
                var info3 = duplicate.Read(model.DuplicateId);
                if (info3 == null) return;

                var scenario = this.Session.GetDao<Scenario>();
                foreach (var item in
                    scenario.Enumerate(info3))
                {
                    // Returns as soon as another scenario still points at this duplicate, so the
                    // duplicate record is deleted only when the scenario being removed is the last
                    // one that uses it.
                    if (model.Identifier != item.Identifier) return;
                }

                duplicate.Delete(info3);
            });

            base.Delete(model);
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.Duplicate model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        public global::ZenvoNor.Model.Scenario Read(Model.ScenarioImage model)
        {
            return ReadModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).ReadByScenarioId(model.ScenarioId);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.ServerGroup model, ScenarioPoint point)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier, point);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.ServerDefinition model, ScenarioPoint point)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier, point);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.Machine model, ScenarioPoint point)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier, point);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.Manager model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByManagerId(model.Identifier);
            });
        }

        public void Connect(Model.Manager model, Model.Scenario scenarioModel, string managementKey)
        {
            ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), scenarioModel, "scenarioModel");
                Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");

                var dao = Session.GetDao<ManagerRelation>();
                var relation = new Model.ManagerRelation(model.Identifier, scenarioModel.Identifier, managementKey);
                dao.Create(relation);
            });
        }

        public void Disconnect(Model.Manager model, IEnumerable<global::ZenvoNor.Model.Scenario> list)
        {
            ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var dao = Session.GetDao<ManagerRelation>();
                foreach (var item in list)
                {
                    // The management key is passed as empty here, so the relation is deleted using
                    // only the manager and scenario identifiers.
                    var relation = new Model.ManagerRelation(model.Identifier, item.Identifier, "");
                    dao.Delete(relation);
                }
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> EnumerateInstalled(Model.Machine model, ScenarioPoint point)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByInstalledMachineId(model.Identifier, point);
            });
        }

        /// <summary>
        /// Throws ArgumentNullException when no relation exists between this scenario and the
        /// target at this point. It does not return a default priority.
        /// </summary>
        public int GetScenarioPriority(Model.Scenario model, Guid targetId, ScenarioPoint point)
        {
            return GetType(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                var dao = Session.GetDao<ScenarioRelation>();

                var item = dao.Read(model.Identifier, targetId, point);
                if (item == null)
                    throw new ArgumentNullException();

                return item.Priority;
            });
        }

        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public IEnumerable<global::ZenvoNor.Model.Scenario> EnumerateByParentGroup(Model.ServerGroup model, ScenarioPoint point)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // A group with no parent is used as the parent itself.
                if (model.ParentGroupId == Guid.Empty)
                {
                    return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByParentGroupId(model.Identifier, point);
                }
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByParentGroupId(model.ParentGroupId, point);
            });
        }

        public void Connect(Model.Manager model, IEnumerable<global::ZenvoNor.Model.Scenario> list)
        {
            ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var dao = Session.GetDao<ManagerRelation>();
                foreach (var item in list)
                {
                    var relation = new Model.ManagerRelation(model.Identifier, item.Identifier);
                    dao.Create(relation);
                }
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.ServerGroup model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.ServerDefinition model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.Machine model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
            });
        }

        public bool IsRelated(Model.ServerGroup model)
        {
            return GetType(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Returns true on the first row, so at most one row of the enumeration is read.
                foreach (var info in ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier))
                {
                    return true;
                }

                return false;
            });
        }

        public bool IsRelated(Model.ServerDefinition model)
        {
            return GetType(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                foreach (var info in ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier))
                {
                    return true;
                }

                return false;
            });
        }

        public bool IsRelated(Model.Machine model)
        {
            return GetType(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                foreach (var info in ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier))
                {
                    return true;
                }

                return false;
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> EnumerateByMasterMachine(Model.Machine model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // An unsaved machine with an empty identifier has no master scenarios, so the
                // table is not queried.
                if (model.Identifier == Guid.Empty)
                {
                    return Enumerable.Empty<global::ZenvoNor.Model.Scenario>();
                }
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByMasterMachineId(model.Identifier);
            });
        }


        /// <summary>
        /// Replaces every priority relation of the target at this point with the order given by
        /// list. Priorities are numbered from 1 in enumeration order, so for keys A, B, C the
        /// priorities become A=1, B=2, C=3. A null list removes all of them.
        /// </summary>
        public void Relate(Guid targetId, Dictionary<Guid, Guid> list, ScenarioPoint point)
        {
            ModifyModel(delegate
            {
                // The scenarios related before the change are captured first. After the new
                // relations are written, the ones still left in this list are the scenarios that
                // were dropped, and their dependent records are cleaned up below.
                var used =
                    new List<global::ZenvoNor.Model.Scenario>(
                        ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByTargetId(targetId, point));
                // Exclusive keys are saved before the delete, so a scenario that is related again
                // keeps its key. A scenario that is new to the target gets a null key.
                var keyDict = new Dictionary<Guid, string>();

                var dao = Session.GetDao<ScenarioRelation>();
                foreach (var Scenario in used)
                {
                    var scenarioRel = dao.Read(Scenario.Identifier, targetId, point);
                    if (scenarioRel != null &&
                        !keyDict.ContainsKey(Scenario.Identifier))
                        keyDict.Add(Scenario.Identifier, scenarioRel.ExclusiveKey);
                }

                // All existing priority relations for the target and point are removed before the
                // list is written again, so the order always matches list.
                dao.Delete(targetId, point, ScenarioRelationType.Priority);

                var next = 1;

                if (list != null)
                {

                    foreach (var info in list)
                    {

                        string ExclusiveKey = null;

                        // When TryGetValue misses it leaves ExclusiveKey null, so a scenario that
                        // was not related before is created without a key.
                        keyDict.TryGetValue(info.Key, out ExclusiveKey);

                        var relation = new global::ZenvoNor.Model.ScenarioRelation(
                            info.Key, targetId, point, next++, ScenarioRelationType.Priority, info.Value, ExclusiveKey);

                        dao.Create(relation);

                        var find = used.FindIndex(
                                                delegate(global::ZenvoNor.Model.Scenario scenario)
                                                {
                                                    return scenario.Identifier == info.Key;
                                                });
                        // A scenario that is still related is taken out of used, so the clean-up
                        // loops below skip its deploy image, file permission and backup option
                        // records.
                        if (find >= 0) used.RemoveAt(find);
                    }
                }

                var deployImageDao = this.Session.GetDao<DeployImageRelation>();
                foreach (var Scenario in used)
                {
                    foreach (var info in deployImageDao.Enumerate(targetId, point, Scenario))
                    {
                        deployImageDao.Delete(info);

                    }
                }

                var fileOpeDao = Session.GetDao<DeployFilePermission>();

                foreach (var Scenario in used)
                {
                    // 削除する情報を取得
                    var depFileOpeInfo = fileOpeDao.Read(targetId, point, Scenario.Identifier);
                    if (depFileOpeInfo != null)
                    {
                        // 削除
                        fileOpeDao.Delete(depFileOpeInfo);
                    }
                }

                var backup = this.Session.GetDao<BackupRestoreOptionDetail>();

                foreach (var Scenario in used)
                {
                    // 削除する情報を取得
                    var backupOptInfo = backup.Read(targetId, Scenario.Identifier, point);
                    
                    if (backupOptInfo != null)
                    {
                        // 削除
                        backup.Delete(backupOptInfo);
                    }
                }


            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> EnumerateByReplicaVM(Model.Machine model)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateByReplicaMachineId(model.Identifier);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> Enumerate(Model.DiskPartition partition, ScenarioType type)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), partition, "partition");
                return ((TBL_ScenarioTableAdapter)TableAdapter).Enumerate(partition.Identifier, type);
            });
        }

        public bool IsRelated(Model.Scenario model)
        {
            return GetType(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_ScenarioTableAdapter)TableAdapter).IsRelated(model);
            });
        }

        public bool IsManaged(Model.Scenario model)
        {
            return GetType(delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_ScenarioTableAdapter)TableAdapter).IsManaged(model);
                });
        }

        /// <summary>
        /// Lookup order: scenarios set directly on the machine, then, only while the machine is
        /// draining, the setting of its previous group and definition, and finally, only for
        /// BackupAfter or RestoreAfter, the default scenario named in the registry. Returns null
        /// when none of these applies.
        /// </summary>
        public Model.ScenarioSetting FindScenarioSetting(Model.Machine machine, ScenarioPoint point)
        {
            return GetType(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                var list = new List<Model.Scenario>(Enumerate(machine, point));
                // Any scenario set on the machine itself takes priority, and the group fallback is
                // not consulted.
                if (list.Count > 0)
                {
                    var setting = new Model.ScenarioSetting { ScenarioPoint = point, Source = ProfileSource.Machine, SourceId = machine.Identifier };
                    foreach (var item in list)
                    {
                        setting.Scenarios.Add(item);
                    }
                    return setting;
                }

                if (machine.RunningStatus != RunningStatus.Draining)
                {
                    return null;
                }

                // In draining state, group to which machine belongs currently is not used. Use last group used before draining.
                var lastDefaultScenario = ((TBL_ScenarioTableAdapter)TableAdapter).FindScenarioSetting(machine.PreviousGroupId, machine.PreviousDefinitionId, point);
                if (lastDefaultScenario != null) return lastDefaultScenario;

                // Only backup and restore points have a registry default, so every other point
                // stops here.
                if (point != ScenarioPoint.BackupAfter && point != ScenarioPoint.RestoreAfter)
                {
                    return null;
                }

                // Check relation: virtual machine on DPM has default backup/restore Scenarios or not
                var defaultScenario = ReadDPMDefault(point, machine.Identifier);

                if (defaultScenario == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "defaultScenario");
                    return null;
                }

                // A default setting carries no SourceId, because it is not tied to a machine or
                // group.
                return new Model.ScenarioSetting { ScenarioPoint = point, Source = ProfileSource.Default, Scenarios = { defaultScenario } };
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> EnumerateInTenant(Model.ServerGroup tenant, ResourcePoolType type)
        {
            return EnumerateModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), tenant, "tenant");
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumerateInTenant(tenant, type);
            });
        }

        public IEnumerable<global::ZenvoNor.Model.Scenario> EnumeratePublicResource()
        {
            return EnumerateModel(delegate
            {
                return ((TBL_ScenarioTableAdapter)TableAdapter).EnumeratePublicResource();
            });
        }

        /// <summary>
        /// Returns null for any point other than BackupAfter or RestoreAfter. The registry values
        /// fall back to "System_Backup" and "System_Restore_Unicast" when they are not set.
        /// </summary>
        public Model.Scenario ReadDPMDefault(ScenarioPoint point, Guid machineId)
        {
            return ReadModel(delegate
            {
                // Get default scenario name
                string administrator =
                    point == ScenarioPoint.BackupAfter ?
                    global::ZenvoNor.Utility.GetStringRegistryValue(
                        "SOFTWARE\\CALTETIX\\PVM\\DPMProvider\\", "DefaultBackupScenarioName", "System_Backup")
                    :
                    point == ScenarioPoint.RestoreAfter ?
                    global::ZenvoNor.Utility.GetStringRegistryValue(
                        "SOFTWARE\\CALTETIX\\PVM\\DPMProvider\\", "DefaultRestoreScenarioName", "System_Restore_Unicast")
                    :
                    null;

                // For any other point the name is null, so this check keeps a null name from being
                // passed to the adapter.
                if (point != ScenarioPoint.BackupAfter && point != ScenarioPoint.RestoreAfter) return null;

                // Get scenario
                return ((TBL_ScenarioTableAdapter)TableAdapter).ReadDPMDefault(administrator, machineId);
            });
        }

	}
}
