/*
 * Deletes a datastore partition on a VM server machine, optionally trying to unmount it first.
 * Invoke calls GetParameter to load the machine, datastore and unmount flag from PartsParams. It
 * then calls ValidateParameter, which checks the machine and fills vmServerManager. That order
 * matters because every later step reads these fields. Before each provider call,
 * IsExistVMorTemplate refuses to go on if virtual machines or deploy-image scenarios still use the
 * datastore. Unmount failures are only logged, while delete failures set the status text and are
 * rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// データストアの削除操作を定義するクラスです。
    /// </summary>
    [Accessible]
    public class DeleteDatastore : PartBase
    {
        #region フィールド

        /// <summary>
        /// VMS
        /// </summary>
        public const string VMSERVERMACHINE = "vmServerMachine";
        /// <summary>
        /// Read from parameters, and used to find the manager that drives the provider operations.
        /// </summary>
        private Machine vmServerMachine;      
        /// <summary>
        /// Not a parameter. ValidateParameter looks it up from vmServerMachine and stops if none is
        /// found.
        /// </summary>
        private Manager vmServerManager;

        /// <summary>
        /// データストアパーティション
        /// </summary>
        public const string DATASTORE = "datastore";
        private DiskPartition datastore;

        //アンマウントフラグ
        public const string ENABLEUNMOUNT = "enableUnmount";
        /// <summary>
        /// Decides whether Invoke tries an unmount before deleting.
        /// </summary>
        private Boolean enableUnmount;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// DeleteDatastoreクラスのコンストラクタです。
        /// </summary>
        public DeleteDatastore()
        {

            #region 入力パラメータ名の定義
            // VMSの追加
            this.PartsParamsDescription.Add(
                VMSERVERMACHINE,
                new ParamsDescription(Resource.DeleteDatastore_Param_VMSERVERMACHINE, true));

            // データストアパーティションパラメータの追加
            this.PartsParamsDescription.Add(
                DATASTORE,
                new ParamsDescription(Resource.DeleteDatastore_Param_DATASTORE, true));

            //アンマウントパラメータの追加
            this.PartsParamsDescription.Add(
                ENABLEUNMOUNT,
                new ParamsDescription(Resource.DeleteDatastore_Param_ENABLEUNMOUNT, true));

            //オペレーションパラメータのチェック用リスト
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            // The datastore is passed as a DiskPartition, and its Name is used in messages and in
            // the existence checks.
            ParamKeyList.Add(new KeyValuePair<string, Type>(DATASTORE, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ENABLEUNMOUNT, typeof(Boolean)));
            #endregion

            #region サブコンポーネントのロック定義
            // Datstoreの削除を行うためのロック定義
            LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.StorageOrDiskPartitionAddRemove, true);
            // The two targets get different lock actions: the machine is locked for storage or
            // partition add/remove, and the datastore is locked for partition update.
            LockTarget.AddLockTargetKey(DATASTORE, ASLockManager.LockAction.DiskPartitionUpdate, false);
            #endregion

            //動的に操作名を設定
            this.PartsDescription = Resource.DeleteDatastore_PartsDescription;

            //アクティビティに通知するイベント番号
            //開始
            this.EventStart = 3096;
            //正常終了
            this.EventEnd = 3097;
            //キャンセル
            this.EventCancel = 3098;
            //異常終了
            this.EventError = 3099;

        }

        #endregion

        #region メソッド

        /// <summary>
        /// 操作処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            #region パラメータのチェック
            // GetParameter must run first because ValidateParameter reads vmServerMachine and
            // datastore.
            GetParameter();

            ValidateParameter();
            #endregion    

            //データストアをアンマウント
            if (enableUnmount)
            {
                // A null operation from the factory skips the unmount silently. Deletion still
                // proceeds below.
                this.Operation = ZenvoNor.Provider.OperationFactory.UnmountDatastore(vmServerManager, datastore);
                // The usage check runs before the unmount, so a datastore that still holds VMs or
                // templates is refused before it is unmounted.
                if (Operation != null)
                {
                    //テンプレート、VMが存在するか
                    IsExistVMorTemplate();

                    //プロバイダの呼出
                    try
                    {
                        ProviderOperation providerOperation = new ProviderOperation(this);
                        providerOperation.InvokeOperation(Operation);
                    }
                    catch (Exception ex)
                    {
                        // A failed unmount is only logged and execution falls through to the
                        // delete. Exceptions from IsExistVMorTemplate sit outside this try, so
                        // they still stop Invoke.
                        base.Logger(DLevel.ERROR, "{0} : {1}", ex.GetType().Name, ex.Message);

                        //アンマウントできない可能性が高いため次に進む
                    }
                }
            }

            #region 操作取得
            //操作取得            
            this.Operation = ZenvoNor.Provider.OperationFactory.DeleteDatastore(vmServerManager, datastore);

            //操作取得が失敗した場合
            if (this.Operation == null)
            {
                //例外
                this.ThrowNotSupportedException(Resource.DeleteDatastore_PartsDescription);
            }
            #endregion

            //テンプレート、VMが存在するか
            IsExistVMorTemplate();

            #region 操作呼出
            //プロバイダの呼出
            try
            {
                // 操作のラップオブジェクト
                ProviderOperation providerOperation = new ProviderOperation(this);

                // 操作の呼び出し
                providerOperation.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                // Unlike the unmount branch, a delete failure is logged, recorded in
                // StatusDescription with the datastore name, and rethrown.
                base.Logger(DLevel.ERROR, "{0} : {1}", ex.GetType().Name, ex.Message);

                string message = string.Format(Resource.DeleteDatastore_Fail, datastore.Name);
                this.StatusDescription = message;

                // 上位に例外をスルー
                throw;
            }
            #endregion
        }

        /// <summary>
        /// パラメータのチェックを行う
        /// </summary>
        private void GetParameter()
        {
            //VMSマシンのチェック
            vmServerMachine = PartsParams[VMSERVERMACHINE] as Machine;
            // The "as" cast turns a missing value or a value of another type into null, so both
            // cases raise the argument error.
            if (vmServerMachine == null)
            {
                this.ThrowArgumentException(Resource.Part_MachineInfo);
            }

            //データストアのチェック
            datastore = PartsParams[DATASTORE] as DiskPartition;
            if (datastore == null)
            {
                this.ThrowArgumentException(Resource.Part_DatastoreInfo);
            }


            // This is an unboxing cast without a null check. If the stored value is null or not a
            // Boolean, the cast throws instead of raising an argument error.
            enableUnmount = (Boolean)PartsParams[ENABLEUNMOUNT];
        }

        /// <summary>
        /// パラメーターチェック処理を実行します。
        /// </summary>
        private void ValidateParameter()
        {
            #region  引数チェック

            // This is a flag test. The machine type must include the VirtualMachineMonitor bit,
            // and other bits may also be set. A type that lacks the bit is treated as not
            // supported.
            if( (vmServerMachine.Type & MachineType.VirtualMachineMonitor) != MachineType.VirtualMachineMonitor)
            {
                //VMSを指定しているかのチェック
                this.ThrowNotSupportedException(Resource.DeleteDatastore_PartsDescription);
            }
 
            //vmServerManagerの取得
            vmServerManager = ZenvoNor.DataAccess.Manager.Find(vmServerMachine);
            // The manager is required by both the unmount and the delete operation factories.
            if (vmServerManager == null)
            {
                this.ThrowFailOperationException(Resource.Part_ManagerInfo);
            }
            
            // The name is needed for the status and error messages, so a datastore without a name
            // is rejected.
            if (string.IsNullOrEmpty(datastore.Name))
            {                
                this.ThrowArgumentException(Resource.NoDatastoreName);
            }

            
            #endregion
        }

        /// <summary>
        /// VMやテンプレートが存在するのか
        /// </summary>
        private void IsExistVMorTemplate()
        {
            // CMDB接続トランザクション
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Both DAOs come from one transaction that is disposed when the check finishes.
                ZenvoNor.ConfigurationManagement.Dao.Scenario scenarioDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Scenario>();
                ZenvoNor.ConfigurationManagement.Dao.Machine machine = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                //VMが存在するか
                List<Machine> machineList = new List<Machine>(machine.Enumerate(datastore, DiskType.Virtual));
                // Machines with virtual disks on this datastore block deletion. The error names
                // the datastore.
                if (machineList.Count > 0)
                {
                    string message = string.Format(Resource.DeleteDatastore_VMExist, datastore.Name);
                    //例外
                    this.ThrowFailOperationException(message);
                }

                //テンプレートが存在するか
                List<Scenario> scenarioList = new List<Scenario>(scenarioDao.Enumerate(datastore, ScenarioType.DeploySetupImage));

                // Deploy-setup-image scenarios on the datastore also block deletion.
                if (scenarioList.Count > 0)
                {
                    string message = string.Format(Resource.DeleteDatastore_TemplateExist, datastore.Name);

                    //例外
                    this.ThrowFailOperationException(message);
                }

            }//End of using
        }
        #endregion
    }
}
