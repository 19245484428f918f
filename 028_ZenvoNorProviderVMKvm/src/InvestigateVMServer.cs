/*
 * Checks a VM server's state and reports it in an InvestigateResult, while keeping its OS and disk
 * part statuses in the hardware parts store. The manager is looked up from the machine at run
 * time. The result object is created first. The OS step decides from the stored connection status
 * or from a fresh connection, and the disk step runs only after a Normal OS result. Each step's
 * status is mapped to a HardwarePartsState and written only when it would change what is stored.
 */
using System;

using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class InvestigateVMServer : KvmOperation, IInvestigateMachine
    {
        /// <summary>
        /// Not set by the constructor; WorkerImpl fills it from the machine's host manager, so
        /// VMServerManager returns null until the operation has run.
        /// </summary>
        private Manager vmServerManager;
        private Machine vmServerMachine;

        /// <summary>
        /// Flags from the caller; CheckOS and CheckDisk each test a single bit of it, so several
        /// targets can be requested at once.
        /// </summary>
        protected InvestigateTargetType targetType;
        protected InvestigateResult result;

        /// <summary>
        /// V-Serverのソフトが所属しているマネージャ情報取得口
        /// </summary>
        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        /// <summary>
        /// V-Server情報取得口
        /// </summary>
        public Machine Machine
        {
            get { return vmServerMachine; }
        }

        public InvestigateResult Result
        {
            get { return result; }
        }

        protected bool CheckManager
        {
            get { return true; } // always check
        }

        protected bool CheckOS
        {
            get { return (targetType & InvestigateTargetType.OS) == InvestigateTargetType.OS; }
        }

        protected bool CheckDisk
        {
            get { return (targetType & InvestigateTargetType.Disk) == InvestigateTargetType.Disk; }
        }

        public InvestigateVMServer(Manager manager, Machine vmServerMachine, InvestigateTargetType targetType)
            : base(manager)
        {
            this.vmServerMachine = vmServerMachine;
            this.targetType = targetType;
        }

        protected override void WorkerImpl()
        {
            Debug.Log("Called for {0}.", vmServerMachine.Name);

            /*************************
            * マネージャの状態取得やDataAccessを呼ぶ前に
            * 参照しない情報をServerSetへ保存しておく
            *************************/
            vmServerManager = DaoUtility.GetHostManagerByHost(vmServerMachine);

            /*************************
            *  ["マネージャの状態取得"処理開始]
            *************************/

            if (CheckManager)
            {
                result = new InvestigateResult(true, Manager.ProductName);
            }

            /*************************
            *  ["OSの状態取得"処理開始]
            *************************/
            if (CheckOS)
            {
                try
                {
                    // サーバ稼動状態確認
                    if (vmServerManager.ConnectionStatus == ConnectionStatus.Error)
                    {
                        // A manager already marked Error is reported as Error without trying to
                        // connect again.
                        result.OSStatusResult = ConnectionStatus.Error;
                        result.ErrorMessage = string.Format(Resources.MSG_VMS_DISCONNECT, vmServerMachine.Name);
                    }
                    else
                    {
                        // Any exception from connecting is caught below and becomes NotConnected
                        // rather than failing the operation.
                        Connection = GetConnection(vmServerManager); // サーバの稼動状態取得
                        result.OSStatusResult = ConnectionStatus.Normal;
                    }
                }
                catch (Exception exception)
                {
                    Debug.Log("Failed to connect VMS({0}). {1}", vmServerManager.HostName, exception);
                    result.OSStatusResult = ConnectionStatus.NotConnected;
                    result.ErrorMessage = string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, vmServerManager.HostName);
                }
                // Runs whether the check succeeded or failed, so the stored OS part status follows
                // every OS result.
                UpdateHardwarePartsStatus(HardwarePartsStatusName.OS, ToHardwarePartsState(result.OSStatusResult));
            }

            /*************************
            *  ["Diskの状態取得"処理開始]
            *************************/
            if ((result.OSStatusResult == ConnectionStatus.Normal) && CheckDisk)
            {
                // The disk is reported Normal once the connection works; no separate disk access
                // is made here.
                result.DiskResult = DiskAccessStatus.Normal;  
                UpdateHardwarePartsStatus(HardwarePartsStatusName.Disk, ToHardwarePartsState(result.DiskResult));
            }

            Trace.Log("Manager : " + result.IsManagerAvailable);
            Trace.Log("OS      : " + result.OSStatusResult);
            Trace.Log("Disk    : " + result.DiskResult);
            Trace.Log("Message : " + result.ErrorMessage);
        }

        /// <summary>
        /// Normal maps to Normal and Unknown maps to Undefined; every other status, such as Error
        /// or NotConnected, maps to Error.
        /// </summary>
        private HardwarePartsState ToHardwarePartsState(ConnectionStatus status)
        {
            if (status == ConnectionStatus.Normal)
            {
                return HardwarePartsState.Normal;
            }
            else if (status == ConnectionStatus.Unknown)
            {
                return HardwarePartsState.Undefined;
            }
            else
            {
                return HardwarePartsState.Error;
            }
        }

        /// <summary>
        /// Works like the connection mapping, except that any status other than Normal or Unknown
        /// maps to Warn instead of Error.
        /// </summary>
        internal static HardwarePartsState ToHardwarePartsState(DiskAccessStatus status)
        {
            if (status == DiskAccessStatus.Normal)
            {
                return HardwarePartsState.Normal;
            }
            else if (status == DiskAccessStatus.Unknown)
            {
                return HardwarePartsState.Undefined;
            }
            else
            {
                return HardwarePartsState.Warn;
            }
        }

        private void UpdateHardwarePartsStatus(HardwarePartsStatusName name, HardwarePartsState status)
        {
            // None names no part, so nothing is read or written.
            if (name == HardwarePartsStatusName.None)
            {
                return;
            }

            ZenvoNor.DataAccess.HardwarePartsStatus current =
                ZenvoNor.DataAccess.HardwarePartsStatusSetting.ReadHardwarePartsStatus(
                    vmServerMachine.Identifier, name);

            if (current == null)
            {
                // When no record exists, a Normal or Undefined state is not stored; of the states
                // the two mappings produce, only Error or Warn creates one. For example, a first
                // Normal OS result writes nothing, while a first Error creates the record.
                if (status == HardwarePartsState.Normal || status == HardwarePartsState.Undefined)
                {
                    return;
                }
                TraceAll.Log(name + " created to " + status);
                ZenvoNor.DataAccess.HardwarePartsStatusSetting.
                    UpdateHardwarePartsStatus(vmServerMachine.Identifier, name, status);
            }
            else if (current.PartsState != status)
            {
                // An existing record is rewritten only when its state differs, so a repeated Error
                // leaves it unchanged.
                TraceAll.Log(name + " updated to " + status);
                ZenvoNor.DataAccess.HardwarePartsStatusSetting.
                    UpdateHardwarePartsStatus(vmServerMachine.Identifier, name, status);
            }
        }
    }
}
