/*
 * Unmounts a datastore, given as a DiskPartition, from a VM server machine through a provider
 * operation. Invoke reads the machine and partition parameters, checks the machine type, resolves
 * its manager and requires a datastore name. It then builds the operation and reports not
 * supported if the factory returns null. Before the provider runs, IsExistVMorTemplate refuses the
 * unmount if the configuration database still records any machine or template scenario on that
 * partition. Provider failures are logged, the status text is replaced with a message naming the
 * datastore, and the exception is rethrown.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// [ID:0001176]代表Datastoreの機能拡張について
    /// </summary>
    [Accessible]
    public class UnmountDatastore : PartBase
    {
        /// <summary>
        /// パラメータ【VMサーバのMachineインスタンス】
        /// </summary>
        public const String VMSERVERMACHINE = "vmServerMachine";

        /// <summary>
        /// パラメータ【DatastoreのDiskPartitionインスタンス】
        /// </summary>
        public const String DATASTORE = "datastore";

        /// <summary>
        /// These fields hold state for one Invoke call; GetParameter and ValidateParameter
        /// overwrite them each time.
        /// </summary>
        private Machine vmServerMachine;

        private DiskPartition datastore;

        private Manager vmServerManager;

        /// <summary>
        /// constructor.
        /// </summary>
        public UnmountDatastore()
            : base()
        {
            base.PartsParamsDescription.Add(VMSERVERMACHINE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.UnmountDatastore_Param_VMSERVERMACHINE, true));
            base.PartsParamsDescription.Add(DATASTORE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.UnmountDatastore_Param_DATASTORE, true));
            base.ParamKeyList.Add(new KeyValuePair<String, Type>(VMSERVERMACHINE, typeof(Machine)));
            base.ParamKeyList.Add(new KeyValuePair<String, Type>(DATASTORE, typeof(DiskPartition)));
            base.LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.M3, true);
            // Unlike mounting, the datastore partition is also a lock target, using action M6 with
            // false, while the machine uses M3 with true.
            base.LockTarget.AddLockTargetKey(DATASTORE, ASLockManager.LockAction.M6, false);
            base.PartsDescription = ZenvoNor.ActionSequence.Resource.UnmountDatastore_PartsDescription;
            EventStart = 3376;
            EventEnd = 3377;
            EventCancel = 3378;
            EventError = 3379;
        }

        /// <summary>
        /// 呼び出し.
        /// </summary>
        public override void Invoke()
        {
            this.GetParameter();
            this.ValidateParameter();

            base.Operation = OperationFactory.UnmountDatastore(this.vmServerManager, this.datastore);

            if (base.Operation == null)
            {
                base.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.UnmountDatastore_PartsDescription);
            }

            // The usage check runs after the operation is built but before it is invoked, so a
            // datastore still in use is refused without calling the provider. Because the check is
            // outside the try, its failure keeps its own message instead of the generic unmount
            // failure text.
            this.IsExistVMorTemplate();

            try
            {
                var po = new ProviderOperation(this);
                po.InvokeOperation(base.Operation);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, "{0} : {1}", e.GetType().Name, e.Message);
                //エラーメッセージを差し替え(VMServer用)
                string msg = String.Format(ZenvoNor.ActionSequence.Resource.UnmountDatastore_Fail, datastore.Name);
                this.StatusDescription = msg;
                throw;
            }
        }

        #region 内部処理
        /// <summary>
        /// パラメータ取得
        /// </summary>
        private void GetParameter()
        {
            // Unlike MountDatastore, the machine is not reloaded, so its Type is checked on the
            // instance that was passed in.
            this.vmServerMachine = this.PartsParams[VMSERVERMACHINE] as Machine;
            if (this.vmServerMachine == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            this.datastore = this.PartsParams[DATASTORE] as DiskPartition;
            if (this.datastore == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_DatastoreInfo);
            }
        }

        /// <summary>
        /// パラメータの検証
        /// </summary>
        private void ValidateParameter()
        {
            // This is a bitwise test: any machine whose Type includes the VM_SERVER bit passes,
            // whatever other flags it carries.
            if ((this.vmServerMachine.Type & MachineType.VM_SERVER) != MachineType.VM_SERVER)
            {
                this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.UnmountDatastore_PartsDescription);
            }

            // This manager is what OperationFactory.UnmountDatastore receives in Invoke.
            this.vmServerManager = DataAccess.Manager.Find(this.vmServerMachine);
            if (this.vmServerManager == null)
            {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
            }

            if (String.IsNullOrEmpty(this.datastore.Name))
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.NoDatastoreName);
            }
        }

        /// <summary>
        /// Datastoreを使用しているVMまたはVMテンプレートが登録されているかを確認する。
        /// </summary>
        private void IsExistVMorTemplate()
        {
            // One transaction serves both lookups and is disposed when the check ends, whether it
            // passes or throws.
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Scenario daoScenario = tx.GetDao<ConfigurationManagement.Dao.Scenario>();
                ConfigurationManagement.Dao.Machine daoMachine = tx.GetDao<ConfigurationManagement.Dao.Machine>();

                //StorageIDが一致するMachineリストを取得
                List<Machine> vmList = new List<Machine>(daoMachine.Enumerate(this.datastore, default(DiskType)));

                // Any machine on the partition blocks the unmount. default(DiskType) passes the
                // zero value of that enum as the disk-type argument. Machines are checked before
                // templates, so when both exist the VM message is the one reported.
                if (vmList.Count > 0)
                {
                    string msg = String.Format(ZenvoNor.ActionSequence.Resource.UnmountDatastore_VMExist, this.datastore.Name);
                    this.ThrowFailOperationException(msg);
                }

                //StorageIDが一致するScenarioリストを取得
                List<Scenario> scenarioList = new List<Scenario>(daoScenario.Enumerate(this.datastore, ScenarioType.Template));

                // Only scenarios of type Template are looked up, so other scenario types on the
                // partition do not block the unmount.
                if (scenarioList.Count > 0)
                {
                    string msg = String.Format(ZenvoNor.ActionSequence.Resource.UnmountDatastore_TemplateExist, this.datastore.Name);
                    this.ThrowFailOperationException(msg);
                }
            }
        }
        #endregion
    }
}
