/*
 * Releases the distributed virtual switch connections of one virtual machine server. Invoke
 * validates the parameters, reloads the machine, and goes on only when forced release is requested
 * and the machine is a live distributed virtual machine server. It then lists every distributed
 * switch of the machine's manager and builds one release profile. For each switch it takes a read
 * lock and runs a configure-network operation through the provider. Lock runs the same validation
 * before the base lock.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 分散ネットワーク切離し処理クラス
    /// </summary>
    public class DisconnectDVSwitch : PartBase
    {
        /// <summary>
        /// Parameter keys; the constructor registers the machine under the first key for an update
        /// lock, so the server stays locked for the whole part.
        /// </summary>
        public const string VMSERVERMACHINE = "VMServerMachine";
        public const string ISFORCERELEASE = "isForceRelease";

        // 仮想マシンサーバ情報
        private Machine vmServerMachine;

        /// <summary>
        /// Read from the parameters on each validation; when false, Invoke logs and skips all work.
        /// </summary>
        private bool isForceRelease;

        /// <summary>
        /// NetworkProfileクラス List
        /// </summary>
        List<NetworkProfile> networkProfileList = new List<NetworkProfile>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DisconnectDVSwitch()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCERELEASE, typeof(bool)));
            PartsParamsDescription.Add(VMSERVERMACHINE, new ParamsDescription(Resource.DisconnectDVSwitch_VMServerMachine, true));
            PartsParamsDescription.Add(ISFORCERELEASE, new ParamsDescription(Resource.DisconnectDVSwitch_IsForceRelease, true));

            LockTarget.AddLockTargetKey(VMSERVERMACHINE, LockAction.Update, true);
            PartsDescription = Resource.DisconnectDVSwitch_PartsDescription;

        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Invoke()
        {
            ValidateParameter();
            // Reload refreshes the machine passed by reference; a false result means its current
            // data could not be obtained, and the part stops with an argument error.
            if (!Reload(ref vmServerMachine))
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            if (!IsExcute())
            {
                Logger(DLevel.INFO, "It is not necessary to process the virtual machine server. Machine:[{0}]", this.vmServerMachine.Name);
                return;
            }
            DisconnectDVirtualSwitch();
        }

        /// <summary>
        /// パラメータの検証
        /// </summary>
        private void ValidateParameter()
        {
            // The as cast turns a missing or wrongly typed machine into null, which is reported as
            // a null argument.
            vmServerMachine = PartsParams[VMSERVERMACHINE] as Machine;

            if (vmServerMachine == null)
            {
                ThrowArgumentNullException(VMSERVERMACHINE);
            }
            
            // Unboxing cast, so a null value fails with an exception instead of defaulting to
            // false.
            isForceRelease = (bool)PartsParams[ISFORCERELEASE];
        }

        /// <summary>
        /// ロック
        /// </summary>
        public override void Lock()
        {
            ValidateParameter();

            base.Lock();
        }

        /// <summary>
        /// パラメータ作成
        /// </summary>
        private void CreateNetworkProfile()
        {
            NetworkProfile networkProfile = new NetworkProfile();
            // A single profile combines the two network type flags with a release request, and the
            // same list is handed to the operation for every switch.
            networkProfile.Type = NetworkType.VirtualMachineManagement | NetworkType.DVSSwitchType;
            networkProfile.Request = ProfileRequest.Release;
            networkProfileList.Add(networkProfile);
        }

        /// <summary>
        /// オペレーションの生成
        /// </summary>
        /// <param name="device">対象のスイッチ</param>
        private void ConfigureNetwork(NetworkDevice device)
        {
            // The factory returns null when the provider has no such function; that switch is then
            // skipped with an info log instead of failing the part.
            Operation = OperationFactory.ConfigureNetwork(null, vmServerMachine, device, null, networkProfileList.ToArray());
            if (Operation == null)
            {
                Logger(DLevel.INFO, "Not supported the function.(function:DisconnectedDVirtualSwitch)");
                return;
            }
            try
            {
                // オペレーションの実行
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(Operation);
            }
            catch (CancelException)
            {
                // Cancellation is rethrown so the part stops at once.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and reported as an error-level status with the
                // machine name and message, then swallowed, so DisconnectDVirtualSwitch goes on to
                // the next switch.
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                string message = string.Format(Resource.DisconnectDVSwitch_FailedOperation, vmServerMachine.Name, ex.Message);
                StatusDescriptionWithLevel(this, new MessageEventArgs(message, EventHistoryLevel.Error, Progress));
            }
        }

        /// <summary>
        /// 処理を実行しているか判定
        /// </summary>
        /// <returns>処理要否(True:実行 False：スキップ)</returns>
        private bool IsExcute()
        {
            // All four checks must pass: forced release on, neither DeletePending nor Lost set,
            // the VirtualMachineServer bit set, and the Distributed bit set. For example, a
            // virtual machine server without the Distributed bit returns false at the end with no
            // log line.
            if (!this.isForceRelease)
            {
                Logger(DLevel.INFO, "isForceRelease = false.");
                return false;
            }
            if ((vmServerMachine.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending || (vmServerMachine.ManagedSubStatus & ManagedSubStatus.Lost) == ManagedSubStatus.Lost)
            {
                Logger(DLevel.INFO, "vmServerMachine is DeletePending or Lost.");
                return false;
            }
            if ((vmServerMachine.Type & MachineType.VirtualMachineServer) != MachineType.VirtualMachineServer)
            {
                Logger(DLevel.INFO, "Machine is not virtual machine server.");
                return false;
            }
            if ((vmServerMachine.Type & MachineType.Distributed) == MachineType.Distributed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 分散ネットワークの解放
        /// </summary>
        private void DisconnectDVirtualSwitch()
        {
            List<NetworkDevice> swtchList = GetDVSwitch();
            // No distributed switch means no profile is built and no operation runs.
            if (swtchList.Count == 0)
            {
                return;
            }

            // 仮想ネットワーク切り離しパラメータ作成(変更情報)
            CreateNetworkProfile();
            foreach (NetworkDevice device in swtchList)
            {
                // Each switch is read-locked just before its own operation runs.
                VMOperationUtil.LockResourceDetailForSwitch(this, device, LockAction.Read, int.MaxValue, false);
                ConfigureNetwork(device);
            }
        }
        /// <summary>
        /// 仮想スイッチ情報取得
        /// </summary>
        /// <returns>仮想スイッチ情報</returns>
        private List<NetworkDevice> GetDVSwitch()
        {
            List<NetworkDevice> switchDeviceList = new List<NetworkDevice>();
            // Switches are looked up through the machine's manager; a machine without one stops
            // the part with an argument error.
            Manager manager = ZenvoNor.DataAccess.Manager.Find(this.vmServerMachine);
            if (manager == null)
            {
                ThrowArgumentException(Resource.Part_ManagerInfo);
            }
            // Devices are copied into a list inside the transaction, so the transaction is closed
            // before any operation runs.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (NetworkDevice device in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>().Enumerate(manager, NetworkDeviceType.DVSSwitch))
                {
                    switchDeviceList.Add(device);
                }
            }
            return switchDeviceList;
        }
    }
}
