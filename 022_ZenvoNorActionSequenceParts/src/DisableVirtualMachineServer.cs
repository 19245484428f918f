/*
 * A Part that tells the collection side to stop managing a VM server, given as a Machine parameter
 * locked for DELETE. Invoke validates and reloads the Machine, then returns without acting when it
 * lacks the VmServer type bit, already has the DisabledVMServer substatus, or has no VSphere
 * manager among its managers. Otherwise it finds the Manager for the machine, failing if none is
 * found, and hands it to CallDisalbeVMServer, which builds the operation and runs it through a
 * provider. A null factory result ends the Part silently, while provider exceptions are logged at
 * trace level and rethrown.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    public class DisableVirtualMachineServer : PartBase
    {
        /// <summary>パラメータキー：設定するVMサーバ管理対象</summary>
        public const string VMSERVERMACHINE = "vmServerMachine";

        /// <summary>パラメータ</summary>
        private Machine vmServerMachine = null;

        /// <summary>
        /// <see cref="DisableVirtualMachineServer"/> クラスのインスタンスを初期化します。
        /// </summary>
        public DisableVirtualMachineServer()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            LockTarget.AddLockTargetKey(VMSERVERMACHINE, LockAction.DELETE, true);

            PartsParamsDescription.Add(VMSERVERMACHINE, new ParamsDescription("Virtual Machine Server"));
            PartsDescription = Resource.DisableVirtualMachineServer_PartsDescription;
        }

        /// <summary>
        /// パラメータ確認
        /// </summary>
        private void ValidateParameter()
        {
            // The as cast yields null for a missing or non-Machine value, which is reported as an
            // argument error.
            vmServerMachine = (this.PartsParams[VMSERVERMACHINE]) as Machine;
            if (vmServerMachine == null)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }
        }

        /// <summary>
        /// Partの処理。
        /// </summary>
        public override void Invoke()
        {
            //パラメータチェック
            ValidateParameter();

            //VMS管理対象取得
            if (!Reload(ref vmServerMachine))
            {
                // A failed reload is reported with the same argument error as a missing parameter.
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            //−＜Coreチェック＞::対象が VMサーバでない時、処理不要
            if ((vmServerMachine.Type & MachineType.VmServer) != MachineType.VmServer)
            {
                return;
            }

            //管理種別判定
            if ((vmServerMachine.ManagedSubStatus & ManagedSubStatus.DisabledVMServer) == ManagedSubStatus.DisabledVMServer)
            {
                //状態確認にてなくなった物扱いでマシン明細登録済みの場合
                return;
            }

            // Only machines with a VSphere-type manager go on; IsExcute logs a debug line when
            // skipping.
            if (!this.IsExcute())
            {
                return;
            }
            Manager vmMgr = null;
            //−VMサーバ管理対象Macihneをセットし、VMサーバ管理対象(Manager)のリストを取得
            vmMgr = DataAccess.Manager.Find(vmServerMachine);

            // Find looks up one Manager for the machine, separately from the enumeration in
            // IsExcute; a null result fails the Part.
            if (vmMgr == null)
            {
                //Operation生成失敗なので処理失敗
                ThrowFailOperationException(Resource.DisableVirtualMachineServer_CannotGetVMServerInfo);
            }

            //−管理停止通知
            CallDisalbeVMServer(vmMgr);
        }

        /// <summary>
        /// 収集機能に管理停止を通知する
        /// </summary>
        /// <param name="vmServerManager">Manager</param>
        private void CallDisalbeVMServer(Manager vmServerManager)
        {
            Operation = OperationFactory.DisableVMServer(vmServerManager);

            if (Operation == null)
            {
                // No operation for this manager is not treated as an error; the Part simply ends.
                return;
            }
            else
            {
                // Providerの実行
                try
                {
                    ProviderOperation po = new ProviderOperation(this);
                    po.InvokeOperation(Operation);
                }
                catch (Exception ex)
                {
                    Logger(DLevel.TRACE, ex.GetType().Name);
                    Logger(DLevel.TRACE, ex.Message);
                    // throw; hands the original exception and stack trace to the caller after
                    // logging.
                    throw;
                }
            }
        }

        /// <summary>
        /// Managerを実行するか
        /// </summary>
        /// <returns></returns>
        private bool IsExcute()
        {
            bool isExcute = false;
            // Stops at the first VSphere manager; only that exact type counts, other manager types
            // leave the result false.
            foreach (Manager mgr in DataAccess.Manager.Enumerate(vmServerMachine))
            {
                if (mgr.Type == ManagerType.VSphere)
                {
                    isExcute = true;
                    break;
                }
            }
            if (!isExcute)
            {
                Logger(DLevel.DEBUG, "Because Manager is not VC, DisableVirtualMachineServer is skipped.");
            }
            return isExcute;
        }
    }
}
