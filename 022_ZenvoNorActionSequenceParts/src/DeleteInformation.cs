/*
 * A Part that clears the stored business information of a Machine through a provider operation,
 * gated by the Clear and force parameters. Invoke re-reads the Machine and returns quietly when
 * Clear is false; without force it also returns for machines whose Type has the HyperVRootManager
 * bit and for running machines. When OperationFactory has no operation for the Machine, it records
 * a not-supported status and returns, and provider failures are caught and reported as an
 * Error-level status instead of propagating. The Machine parameter is registered as a DELETE lock
 * key in the constructor.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class DeleteInformation : PartBase
    {
        /// <summary>パラメータキー：対象の管理対象</summary>
        private const string MACHINE = "Machine";
        /// <summary>パラメータキー：業務情報クリアの要否</summary>
        private const string CLEAR = "Clear";
        /// <summary>パラメータキー：強制削除の要否</summary>
        private const string FORCE = "force";

        /// <summary>
        /// <see cref="DeleteInformation"/> クラスのインスタンスを初期化します。
        /// </summary>
        public DeleteInformation()
        {
            this.PartsDescription = Resource.DeleteInformation_PartsDescription;

            this.PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.Target_Machine));
            this.PartsParamsDescription.Add(CLEAR, new ParamsDescription(Resource.ClearOption));
            this.PartsParamsDescription.Add(FORCE, new ParamsDescription(Resource.ForceOption));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(CLEAR, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(FORCE, typeof(bool)));

            // デバイスのロックを行う
            LockTarget.AddLockTargetKey(MACHINE, LockAction.DELETE, true);
        }

        /// <summary>
        /// Partの処理。
        /// </summary>
        public override void Invoke()
        {
            Machine m = (this.PartsParams[MACHINE]) as Machine;
            if (m == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            // Reload refreshes m in place; false means the Machine is no longer found in the
            // stored data.
            if (!Reload<Machine>(ref m))
            {
                // 事前に取得してる情報がなくなってる場合は処理失敗
                ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, m.Name));
            }

            // These are unboxing casts: a null or non-bool value under either key throws before
            // any of the checks below run.
            bool clear = (bool)this.PartsParams[CLEAR];
            bool force = (bool)this.PartsParams[FORCE];
            //パラメータCLEARの要求に従わない場合：何もしない
            if (!clear)
            {
                return;
            }
            //パラメータforceなしでハイパーV関連管理対象の場合：何もせずスルー
            if ((!force) && ((m.Type & MachineType.HyperVRootManager) == MachineType.HyperVRootManager))
            {
                return;
            }
            //パラメータforceなしでVMが起動している場合：何もせずスルー
            if ((!force) && (DataAccess.Machine.IsRunning(m)))
            {
                return;
            }

            // Only reached when Clear is true and either force is set or the machine is neither a
            // Hyper-V root manager nor running.
            Operation = OperationFactory.DeleteInformation(m);
            if (Operation == null)
            {
                // A missing operation is not an error here: the Part ends with this status
                // description instead of throwing.
                StatusDescription = Resource.DeleteInformation_NotSupport;
                return;
            }

            // Failures are absorbed: the catch below reports ex.Message as an Error-level status
            // with the current Progress and does not rethrow.
            try
            {
                ProviderOperation po = new ProviderOperation(this, true, true);
                po.InvokeOperation((IDeleteInformation)Operation);
            }
            catch (Exception ex)
            {
                // warnningログを上げているので、ここでは何もしないにしようとしましたが、
                // statusを作業中にするため、異常時もあわせて記載いたしました。
                StatusDescriptionWithLevel(this, new MessageEventArgs(ex.Message, EventHistoryLevel.Error, Progress));
            }
        }
    }
}
