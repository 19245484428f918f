/*
 * Applies changes to a manager through the provider layer, with an option to also update its
 * password. Lock collects the machines, physical groups, scenarios, disk arrays and network
 * devices under the manager. When the manager's Type is All, it does this for each manager
 * enumerated from it instead. All of these become update lock targets before base.Lock runs once.
 * Invoke reads the Manager and UpdatePassword parameters, obtains an IModifyManager operation from
 * OperationFactory and runs it through ProviderOperation.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Class that modifies Manager. 
    /// </summary>
    [Accessible]
    public class ModifyManager : PartBase
    {
        #region Constants

        /// <summary>
        /// Parameter key. Manager.
        /// </summary>
        private const string MANAGER = "Manager";

        /// <summary>
        /// Parameter key. Update password or not.
        /// </summary>
        private const string UPDATE_PASSWORD = "UpdatePassword";

        #endregion

        #region constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public ModifyManager()
        {
            // Description of Parts.
            this.PartsDescription = Resource.ModifyManager_PartsDescription;
            // Only Manager gets a parameter description; UpdatePassword is registered as a bool
            // key without one.
            this.PartsParamsDescription.Add(MANAGER, new ParamsDescription(Resource.ModifyManager_ParamDescription_Manager));

            // Key List
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(MANAGER, typeof(Model.Manager))); // Manager
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(UPDATE_PASSWORD, typeof(bool))); // UpdatePassword

            // Set lock target.
            // Edit Manager.
            this.LockTarget.AddLockTargetKey(MANAGER, LockAction.Update, true);

            // Event log
            this.EventStart = 3188;
            // The four event numbers are used for start, end, cancel and error in that order.
            this.EventEnd = 3189;
            this.EventCancel = 3190;
            this.EventError = 3191;
        }
        #endregion

        #region Part Methods.

        /// <summary>
        /// Lock method.
        /// </summary>
        public override void Lock()
        {
            // Lock tolerates a missing or non-Manager value: it logs and returns without calling
            // base.Lock. Invoke raises an argument error for the same case.
            Model.Manager manager = this.PartsParams[MANAGER] as Model.Manager;
            if (manager == null)
            {
                this.Logger(DLevel.Debug, "Manager data is null.");
                return;
            }
            this.Logger(DLevel.Debug, "ManagerType[{0}]", manager.Type.ToString());

            // It makes LockTarget to a machine under control of ALL Manager.
            if (manager.Type == ManagerType.All)
            {
                // For an All manager, the All manager is passed only to
                // DataAccess.Manager.Enumerate. Each manager it yields then gets its resources
                // locked.
                foreach (Model.Manager m in DataAccess.Manager.Enumerate(manager))
                {
                    this.AddRelatedLockResourcesToManager(m);
                }
            }
            else
            {
                this.AddRelatedLockResourcesToManager(manager);
            }

            // Lock start, once, after the targets of every listed manager are added.
            base.Lock();
        }

        /// <summary>
        /// Adds the related lock resources to manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        private void AddRelatedLockResourcesToManager(Model.Manager manager)
        {
            // Every resource found for the manager is locked for update and identified by its
            // ElementId.
            this.Logger(DLevel.Debug, "ManagerName:{0}", manager.HostName);

            // A machine.
            foreach (Model.Machine targetMachine in DataAccess.Machine.Enumerate(manager))
            {
                this.Logger(DLevel.Debug, "targetMachine[{0}:{1}]", targetMachine.Name, targetMachine.ElementId.ToString());
                this.LockTarget.AddLockTargetId(targetMachine.ElementId, LockAction.Update, true);
            }

            // PhysicalGroup.
            foreach (Model.PhysicalGroup target in DataAccess.PhysicalGroup.Enumerate(manager))
            {
                this.Logger(DLevel.Debug, "targetPhysicalGroup[{0}:{1}]", target.Name, target.ElementId.ToString());
                this.LockTarget.AddLockTargetId(target.ElementId, LockAction.Update, true);
            }

            // Scenario.
            foreach (Model.Scenario target in DataAccess.Scenario.Enumerate(manager))
            {
                this.Logger(DLevel.Debug, "targetScenario[{0}:{1}]", target.Name, target.ElementId.ToString());
                this.LockTarget.AddLockTargetId(target.ElementId, LockAction.Update, true);
            }

            // DiskArray.
            // NetworkDevice.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // DiskArray.
                ConfigurationManagement.Dao.DiskArray daoDiskArray = tran.GetDao<ConfigurationManagement.Dao.DiskArray>();
                // Disk arrays and network devices are read through DAOs from one CMDB transaction,
                // which the using block disposes once both loops finish. The other three kinds
                // come from DataAccess helpers.
                foreach (Model.DiskArray target in daoDiskArray.Enumerate(manager))
                {
                    this.Logger(DLevel.Debug, "targetDiskArray[{0}]{1}]", target.Name, target.ElementId.ToString());
                    this.LockTarget.AddLockTargetId(target.ElementId, LockAction.Update, true);
                }

                // NetworkDevice.
                ConfigurationManagement.Dao.NetworkDevice daoNetworkDevice = tran.GetDao<ConfigurationManagement.Dao.NetworkDevice>();
                foreach (Model.NetworkDevice target in daoNetworkDevice.Enumerate(manager))
                {
                    this.Logger(DLevel.Debug, "targetNetworkDevice[{0}]{1}]", target.Name, target.ElementId.ToString());
                    this.LockTarget.AddLockTargetId(target.ElementId, LockAction.Update, true);
                }
            }
        }

        /// <summary>
        /// Invoke method.
        /// </summary>
        public override void Invoke()
        {
            // Check parameter.
            Model.Manager manager = this.PartsParams[MANAGER] as Model.Manager;
            // Unlike in Lock, a missing or non-Manager value is an error here.
            if (manager == null)
            {
                this.ThrowArgumentNullException(MANAGER);
            }

            // UpdatePassword must hold a bool. This unboxing cast throws on null or on any other
            // type, unlike the as-cast used for Manager.
            bool updatePassword = (bool)this.PartsParams[UPDATE_PASSWORD];

            // Get an Operation component.
            this.Operation = OperationFactory.ModifyManager(manager, updatePassword);
            // A null operation from the factory is reported as not supported for this manager.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.ModifyManager_NotSupport);
            }

            // Execute Operation.
            ProviderOperation provOperation = new ProviderOperation(this, true, true);
            // The as-cast passes null to InvokeOperation if the operation does not implement
            // IModifyManager.
            provOperation.InvokeOperation<IModifyManager>(this.Operation as IModifyManager);
        }
        #endregion
    }
}
