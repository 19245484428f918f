/*
 * Deletes a manager and, before that, locks the resources tied to it. Lock reads the "Manager"
 * parameter. For a manager of type Dpa it enumerates related managers and locks the resources of
 * each one; for any other type it locks the manager's own resources. Machines, physical groups,
 * scenarios, disk arrays and network devices found for a manager each get a Control lock by
 * element id. Invoke rereads the manager, stores it as the part's return value, and then obtains a
 * remove operation and runs it through ProviderOperation.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// 管理対象の提供元管理を削除します
    /// </summary>
    [Accessible]
    public class DeleteManager : PartBase
    {
        /// <summary>
        /// Manager
        /// </summary>
        private const string MANAGER = "Manager";

        /// <summary>
        /// Initializes a new instance of the DeleteManager class.
        /// </summary>
        public DeleteManager()
        {
            this.PartsDescription = Resource.DeleteManager_PartsDescription;
            this.PartsParamsDescription.Add(MANAGER, new PartBase.ParamsDescription(Resource.DeleteManager_ParamDescription_Manager));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MANAGER, typeof(Manager)));
            // The manager itself gets a Write lock through its parameter key; its related
            // resources are added later in Lock with Control.
            this.LockTarget.AddLockTargetKey(MANAGER, LockAction.Write, true);

            this.EventStart = 3124;
            this.EventEnd = 3125;
            this.EventCancel = 3126;
            this.EventError = 3127;
        }

        /// <summary>
        /// Lock
        /// </summary>
        public override void Lock()
        {
            Manager manger = this.PartsParams[MANAGER] as Manager;
            if (manger == null)
            {
                // With no manager parameter, Lock logs and returns without adding resources or
                // calling base.Lock; Invoke then stops at its own null check.
                this.Logger(DLevel.INFO, "Manager data is null.");

                return;
            }

            this.Logger(DLevel.INFO, "ManagerType[{0}]", manger.Type.ToString());

            if (manger.Type == ManagerType.Dpa)
            {
                // For a Dpa manager, resources are collected from each manager returned by
                // Enumerate, so the passed manager's own resources are locked only if Enumerate
                // returns it.
                foreach (Manager targetManger in DataAccess.Manager.Enumerate(manger))
                {
                    this.AddRelatedLockResourcesToManager(targetManger);
                }
            }
            else
            {
                this.AddRelatedLockResourcesToManager(manger);
            }

            base.Lock();
        }

        /// <summary>
        /// Managerと関連するリクエスト（ロック対象とするリソース）をロック対象リストに追加する
        /// </summary>
        /// <param name="manager">Manager情報</param>
        private void AddRelatedLockResourcesToManager(Manager manager)
        {
            // Machines, physical groups and scenarios come from DataAccess, while disk arrays and
            // network devices come from DAOs in the transaction opened below.
            foreach (Machine targetMachine in DataAccess.Machine.Enumerate(manager))
            {
                this.Logger(DLevel.INFO, "targetMachine[{0}:{1}]", targetMachine.Name, targetMachine.ElementId.ToString());
                this.LockTarget.AddLockTargetId(targetMachine.ElementId, LockAction.Control, true);
            }

            foreach (PhysicalGroup targetPhysicalGroup in DataAccess.PhysicalGroup.Enumerate(manager))
            {
                this.Logger(DLevel.INFO, "targetPhysicalGroup[{0}:{1}]", targetPhysicalGroup.Name, targetPhysicalGroup.ElementId.ToString());
                this.LockTarget.AddLockTargetId(targetPhysicalGroup.ElementId, LockAction.Control, true);
            }

            foreach (Scenario targetScenario in DataAccess.Scenario.Enumerate(manager))
            {
                this.Logger(DLevel.INFO, "targetScenario[{0}:{1}]", targetScenario.Name, targetScenario.ElementId.ToString());
                this.LockTarget.AddLockTargetId(targetScenario.ElementId, LockAction.Control, true);
            }

            // The transaction serves only the two enumerations and is disposed at the end of the
            // block.
            using (ZenvoNor.ConfigurationManagement.Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();
                //DiskArrayのロック
                foreach (DiskArray targetDiskArrayo in diskArrayDao.Enumerate(manager))
                {
                    this.Logger(DLevel.INFO, "targetDiskArrayo[{0}]{1}]", targetDiskArrayo.Name, targetDiskArrayo.ElementId.ToString());
                    this.LockTarget.AddLockTargetId(targetDiskArrayo.ElementId, LockAction.Control, true);
                }

                ConfigurationManagement.Dao.NetworkDevice networkDeviceDao = session.GetDao<ConfigurationManagement.Dao.NetworkDevice>();
                //NetworkDeviceのロック
                foreach (NetworkDevice targetNetworkDevice in networkDeviceDao.Enumerate(manager))
                {
                    this.Logger(DLevel.INFO, "targetNetworkDevice[{0}]{1}]", targetNetworkDevice.Name, targetNetworkDevice.ElementId.ToString());
                    this.LockTarget.AddLockTargetId(targetNetworkDevice.ElementId, LockAction.Control, true);
                }
            }
        }

        /// <summary>
        /// Managerを削除する。
        /// </summary>
        public override void Invoke()
        {
            Manager manager = this.PartsParams[MANAGER] as Manager;
            if (manager == null)
            {
                this.ThrowArgumentNullException(MANAGER);
            }

            // データベースから最新情報を再取得
            manager = DataAccess.Manager.Read(manager.Identifier);

            // The manager is reread by identifier; if the stored record no longer exists, the part
            // fails with a fail-status error.
            if (manager == null)
            {
                this.ThrowFailStatusException(Resource.DataRead_InformationNotFound, new object[] { MANAGER });
            }

            // The reread manager, not the passed parameter, becomes the return value, and it is
            // set before the operation runs.
            this.SetReturnValue(MANAGER, manager);

            this.Operation = OperationFactory.RemoveManager(manager);

            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.DeleteManager_NotSupport);
            }

            // Providerをコールする
            ProviderOperation provider = new ProviderOperation(this);
            // The operation is passed cast to IRemoveManager, so an operation of any other type
            // from the factory raises InvalidCastException here.
            provider.InvokeOperation((IRemoveManager)this.Operation);
        }
    }
}
