/*
 * Provides the shared run for snapshot parts. The sealed Invoke calls Execute, which first reads
 * the VM and snapshot parameters into fields and then passes them to the subclass's GetOperation,
 * which is expected to set Operation. The operation is then run through ProviderOperation, and the
 * DeleteAllSnapshots hook, a no-op by default, runs only after it succeeds. On any failure the
 * error is logged, StatusDescription gets a message naming the VM and either the snapshot or the
 * all-snapshots case, and the exception is rethrown. The constructor registers the VM and snapshot
 * parameters and a READ lock on the VM parameter key; the target-all flag and the new snapshot are
 * read leniently, with defaults.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// スナップショット制御パーツ基底クラス
    /// </summary>
    public abstract class SnapshotControlBase : PartBase
    {
        #region Fields

        /// <summary>
        /// 仮想マシン情報のパラメータKEY
        /// </summary>
        public const string VM = "vm";
        /// <summary>
        /// スナップショット情報のパラメータKEY
        /// </summary>
        public const string SNAPSHOT = "targetSnapshot";
        /// <summary>
        /// 全スナップショット情報のパラメータKEY
        /// </summary>
        public const string TARGETALL = "targetAll";
        /// <summary>
        /// 全スナップショット対象フラグのデフォルト値
        /// </summary>
        private const bool isTargetAllDefault = false;
        /// <summary>
        /// 新スナップショット名のパラメータKEY
        /// </summary>
        public const string NEWSNAPSHOT = "newSnapshot";
        /// <summary>
        /// Both fields are filled by ValidateParameter before GetOperation receives them;
        /// targetSnapshot may stay null when every snapshot is targeted.
        /// </summary>
        private Machine targetVM;
        private Snapshot targetSnapshot;

        #endregion

        #region Methods

        /// <summary>
        /// スナップショット制御タイプ
        /// </summary>
        /// 取得、削除、適用、作成
        protected abstract string SnapshotControlType { get; }

        /// <summary>
        /// オペレーション取得
        /// </summary>
        /// <param name="machine">対象仮想マシン</param>
        /// <param name="snapshot">対象スナップショット</param>
        protected abstract void GetOperation(Machine machine, Snapshot snapshot);


        /// <summary>
        /// 全スナップショットフラグの取得
        /// </summary>
        /// <returns>全スナップショットが対象の場合はtrue</returns>
        protected bool IsTargetAll()
        {
            // Any exception while reading or unboxing the flag, such as a missing key, a null
            // value or a non-bool value, falls back to false.
            try
            {
                return (System.Boolean)this.PartsParams[TARGETALL];
            }
            catch
            {
            }

            return isTargetAllDefault;
        }

        /// <summary>
        /// 新スナップショット名のプロパティ
        /// </summary>
        protected Snapshot NewSnapshot
        {
            get
            {
                try
                {
                    // A value of another type gives null through as, and any exception from the
                    // lookup also gives null.
                    return this.PartsParams[NEWSNAPSHOT] as Snapshot;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SnapshotControlBase()
        {
            // Only the VM and the snapshot are registered as parameters here.
            ParamKeyList.Add(new KeyValuePair<string, Type>(VM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SNAPSHOT, typeof(Snapshot)));

            PartsParamsDescription.Add(VM, new ParamsDescription(Resource.SnapshotControlBase_ParamVM, true));
            PartsParamsDescription.Add(SNAPSHOT, new ParamsDescription(Resource.SnapshotControlBase_ParamSNAPSHOT));

            // The VM parameter is locked for READ, so every snapshot part locks its target VM.
            LockTarget.AddLockTargetKey(VM, ASLockManager.LockAction.READ, true);
        }

        /// <summary>
        /// SnapshotControlを実施する
        /// </summary>
        public sealed override void Invoke()
        {
            Execute();
        }

        /// <summary>
        /// パーツの処理実行
        /// </summary>
        private void Execute()
        {
            // パーツのパラメータを正規化
            ValidateParameter();

            // 操作オブジェクトを生成します
            GetOperation(targetVM, targetSnapshot);

            // 作成した操作オブジェクトを使って、仮想化ブローカーを操作する
            try
            {
                // DeleteAllSnapshots runs only after the operation succeeds; an exception from
                // either step takes the failure path.
                TryOperation();
                DeleteAllSnapshots(targetVM);
            }
            catch (Exception e)
            {
                Logger(DLevel.ERROR, e.GetType().Name, e.Message);

                // In the all-snapshots case the message omits the snapshot name, since
                // targetSnapshot may be null there.
                this.StatusDescription = IsTargetAll() ?
                    string.Format(Resource.SnapshotDeleteAllOperationFailed, targetVM.Name, SnapshotControlType)
                    : string.Format(Resource.SnapshotOperationFailed, targetVM.Name, targetSnapshot.Name, SnapshotControlType);

                // A bare throw rethrows the original exception with its stack trace, after
                // StatusDescription has been set.
                throw;
            }
        }

        /// <summary>
        /// DB上仮想マシンが管理する、全スナップショット情報の削除
        /// </summary>
        /// <param name="machine">対象仮想マシン</param>
        protected virtual void DeleteAllSnapshots(Machine machine)
        {
        }

        /// <summary>
        /// 仮想マシンの操作を試みます
        /// </summary>
        protected void TryOperation()
        {
            // With no operation set, nothing is invoked and no error is raised.
            if (this.Operation == null)
            {
                return;
            }

            try
            {
                ProviderOperation invoker = new ProviderOperation(this);
                invoker.InvokeOperation<IOperation>(this.Operation);
            }
            catch (Exception e)
            {
                // The error is logged here and then rethrown, so Execute logs it a second time
                // before setting the status.
                Logger(DLevel.ERROR, e.GetType().Name, e.Message);
                throw;
            }
        }

        /// <summary>
        /// パーツのパラメータを正規化します。
        /// </summary>
        private void ValidateParameter()
        {
            targetVM = this.PartsParams[VM] as Machine;
            if (targetVM == null)
            {
                // Without a machine the part cannot run, so it is rejected before any operation is
                // built.
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            targetSnapshot = this.PartsParams[SNAPSHOT] as Snapshot;
            // A snapshot may be omitted only when TARGETALL is true.
            if ((targetSnapshot == null) && (IsTargetAll() == false))
            {
                ThrowArgumentException(Resource.Part_SnapshotInfo);
            }

            // When no snapshot was given, the log shows a fixed placeholder text instead of a
            // name.
            Logger(DLevel.TRACE, "Machine({0}) Snapshot({1})",
                        targetVM.Name,
                        (targetSnapshot != null) ? targetSnapshot.Name : "not specifiy");
        }
        #endregion
    }
}
