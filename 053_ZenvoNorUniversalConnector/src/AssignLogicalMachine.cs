/*
 * Binds a physical machine to a logical machine and records a profile name on the logical one.
 * Both are read and checked, and the call returns at once if the pair is already connected with
 * the same profile. Otherwise both resources are reserved, reloaded and checked again: combined
 * types, running state, existing bindings and pool membership. Then an existing link is kept,
 * replaced or exchanged, depending on isForce and running state, or a new link is made. Statuses,
 * maintenance owner, location and subtype are updated, and the transaction commits while the
 * reservation is held. After the reservation is released, hardware-parts status is cleared for
 * both ids and a history entry is logged.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using DefConfig = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerType = ZenvoNor.MachineType;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>論理機器移動処理のオペレーションです。</para>
    /// <para>論理機器id,対象物理機器を論理のプールに移動します。</para>
    /// </summary>
    internal class AssignLogicalMachine : OperationContract<object>
    {
        /// <summary>
        /// パラメータリストの論理機器idキー。
        /// </summary>
        private const string targetLogicalIdParamKey = "logicalMachineId";

        /// <summary>
        /// パラメータリストの物理機器idキー。
        /// </summary>
        private const string targetPhysicalIdParamKey = "physicalMachineId";

        /// <summary>
        /// パラメータリストのプロファイル名キー。
        /// </summary>
        private const string profileNameParamKey = "profileName";

        /// <summary>
        /// パラメータリストの対象物理機器が稼動状態キー。
        /// </summary>
        private const string isForceParamKey = "isForce";

        /// <summary>
        /// スポット処理を実行するための権限　管理者
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// イベントを使用するかどうか。
        /// </summary>
        protected override bool UseEvent
        {
            // Enabling events is what lets InvokeImpl read EventData.EventHistory when it writes
            // the final log entry.
            get { return true; }
        }

        #region コンストラクタ

        /// <summary>
        /// <para>論理機器、物理機器リソース識別子を指定し、新規インスタンスを初期化します。</para>
        /// </summary>
        /// <param name="logicalMachineId">
        /// 論理機器リソース識別子。
        /// </param>
        /// <param name="physicalMachineId">
        /// 物理機器リソース識別子。
        /// </param>
        /// <param name="profileName">
        /// プロファイル名。
        /// </param>
        /// <param name="isForce">
        /// 機器の入れ替え。
        /// </param>
        internal AssignLogicalMachine(Guid logicalMachineId, Guid physicalMachineId, string profileName, bool isForce)
        {
            ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.targetLogicalIdParamKey] = logicalMachineId;
            ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.targetPhysicalIdParamKey] = physicalMachineId;
            ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.profileNameParamKey] = profileName;
            // InvokeImpl casts each entry back to Guid, string or bool, so the stored types must
            // stay as written here.
            ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.isForceParamKey] = isForce;
        }
        #endregion

        #region オペレーションの抽象メソッドの実装

        /// <summary>
        /// 論理処理を実装します。
        /// </summary>
        /// <returns>
        /// 実行結果。
        /// </returns>
        protected override object InvokeImpl()
        {
            Guid logicalMachineId = (Guid)ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.targetLogicalIdParamKey];
            Guid physicalMachineId = (Guid)ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.targetPhysicalIdParamKey];
            string profileName = (string)ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.profileNameParamKey];
            bool isForce = (bool)ParameterList[ZenvoNor.UniversalConnector.AssignLogicalMachine.isForceParamKey];
            // The default is empty, so the log message still formats when either machine has no
            // name.
            string eventTargetInfoStr = string.Empty;
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                DefConfig.Machine mdao = t.GetDao<DefConfig.Machine>();
                DefConfig.ServerGroup gdao = t.GetDao<DefConfig.ServerGroup>();
                Machine physicalMachine = mdao.Read(physicalMachineId);
                if (null == physicalMachine)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                Machine logicalMachine = mdao.Read(logicalMachineId);
                if (null == logicalMachine)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                // One machine cannot act as both the logical and the physical side.
                if (logicalMachine.Identifier == physicalMachine.Identifier)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerSame));
                }

                Machine machine = mdao.ReadPhysical(logicalMachine);
                if (machine != null &&
                    machine.Identifier == physicalMachine.Identifier &&
                    logicalMachine.Path.Equals(profileName, StringComparison.CurrentCulture))
                {
                    // This is a no-op exit when the logical machine is already linked to this
                    // physical machine and Path equals profileName under a case-sensitive
                    // comparison. No lock, update, status clearing or log happens. A profile name
                    // that differs, even only in letter case, goes through the full path.
                    return null;
                }

                if (physicalMachine.Name != null && logicalMachine.Name != null)
                {
                    // For example, physical "pm01" and logical "lm01" give "pm01 -> lm01".
                    eventTargetInfoStr = string.Format("{0} -> {1}", physicalMachine.Name, logicalMachine.Name);
                }

                // リソースをロック
                Model.Reservation[] reservations = this.LockResource(logicalMachine.Identifier, physicalMachine.Identifier);
                // The finally block releases the reservations even when a check below throws.
                try
                {
                    // Reservation中に変更が行われた場合が存在するため再読み込みをする
                    mdao.Reload(physicalMachine);
                    // The reload is needed because either machine may have changed between the
                    // first read and the reservation; every check below uses the reloaded state.
                    mdao.Reload(logicalMachine);

                    // 併合機の場合はエラー
                    if (((physicalMachine.Type & ServerType.CombinedMain) == ServerType.CombinedMain) ||
                        ((physicalMachine.Type & ServerType.Combined) == ServerType.Combined))
                    {
                        // Either the CombinedMain or the Combined bit set on the physical machine
                        // rejects it.
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTypeError, physicalMachine.Name));
                    }

                    // 物理機器が稼動中か？
                    if (physicalMachine.RunningStatus == RunningStatus.Running)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageMachineAlreadyRunning));
                    }

                    // 物理機器が論理になっているか？
                    machine = mdao.ReadLogical(physicalMachine);
                    // The physical machine is rejected if it is already the physical side of a
                    // different logical machine, or if it carries the Internal subtype. The
                    // Internal flag is the one this method sets on logical machines, so a machine
                    // used as a logical side cannot be assigned as a physical one.
                    if ((machine != null && logicalMachine.Identifier != machine.Identifier) || (physicalMachine.MachineSubType & MachineSubType.Internal) == MachineSubType.Internal)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerAlreadyLogical, physicalMachine.Name));
                    }

                    // 論理機器が併合機か？
                    if (((logicalMachine.Type & ServerType.CombinedMain) == ServerType.CombinedMain) ||
                        ((logicalMachine.Type & ServerType.Combined) == ServerType.Combined))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTypeError, logicalMachine.Name));
                    }

                    // 論理機器が稼動中か？
                    if (logicalMachine.RunningStatus == RunningStatus.Running)
                    {
                        // trueの場合は稼動中でも実行可能
                        if (isForce == false || logicalMachine.MaintenanceStatus != MaintenanceStatus.On)
                        {
                            // A running logical machine passes only when isForce is true and
                            // MaintenanceStatus is On. If either of these does not hold, the call
                            // throws.
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageMachineAlreadyRunning));
                        }
                    }

                    // 論理機器が物理になっているか？
                    machine = mdao.ReadLogical(logicalMachine);
                    if (machine != null)
                    {
                        // A non-null result means the logical machine is itself bound as the
                        // physical side of another machine.
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerAlreadyLogical, logicalMachine.Name));
                    }

                    // 論理機器をプールに含んでいるかのチェック
                    foreach (ServerGroup sg in gdao.EnumeratePool(logicalMachine))
                    {
                        // Any pool entry at all throws on the first item, so the loop never
                        // finishes an iteration; only an empty enumeration passes.
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLogicalInPool));
                    }

                    // 物理機器が論理と接続されてるか？
                    machine = mdao.ReadPhysical(logicalMachine);
                    // There are four cases. With isForce and a running logical machine, the
                    // machines are exchanged within the logical machine's previous group. With
                    // isForce and a stopped logical machine, the old physical machine is
                    // disconnected and the new one is connected. Without isForce, a different
                    // physical machine throws. Without isForce, the same machine keeps its link,
                    // so the later updates still apply the new profile.
                    if (machine != null)
                    {
                        if(isForce)
                        {
                            if (logicalMachine.RunningStatus == RunningStatus.Running)
                            {
                                ServerGroup group = gdao.Read(logicalMachine.PreviousGroupId);
                                mdao.Exchange(group, logicalMachine, physicalMachine);
                            }
                            else
                            {
                                mdao.Disconnect(logicalMachine, machine);
                                mdao.Connect(logicalMachine, physicalMachine);
                            }
                        }
                        else if (physicalMachine.Identifier != machine.Identifier)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerAlreadyLogical, logicalMachine.Name));
                        }
                    }
                    else
                    {
                        // Nothing was linked before, so a plain connect is enough.
                        mdao.Connect(logicalMachine, physicalMachine);
                    }

                    // 論理機器接続物理機器を利用中に設定
                    physicalMachine.UnSetMaintenance(physicalMachine.MaintenanceOwner);
                    // The current owner is cleared first, then the logical machine's maintenance
                    // owner is carried over to the physical machine.
                    physicalMachine.SetMaintenance(logicalMachine.MaintenanceOwner);
                    physicalMachine.ManagedStatus = ManagedStatus.Using;
                    mdao.Update(physicalMachine);

                    // 物理機器運用情報の引継
                    if (!string.IsNullOrEmpty(physicalMachine.Location))
                    {
                        // Location is copied only when the physical value is non-empty, so an
                        // empty one never overwrites the logical machine's location.
                        logicalMachine.Location = physicalMachine.Location;
                    }

                    // 機器種別を本機に(null,空だと正しい値にならない,logicalMachine.setter参照)
                    logicalMachine.ManagedStatus = ManagedStatus.Using;
                    // The |= operator adds Internal and keeps the other subtype bits; this flag is
                    // what the check on the physical side looks for.
                    logicalMachine.MachineSubType |= MachineSubType.Internal;
                    // This is the value compared in the early-return test, so repeating the call
                    // with the same arguments returns without changes.
                    logicalMachine.Path = profileName;
                    mdao.Update(logicalMachine);

                    // The commit happens inside the try, so the changes are committed before the
                    // reservation is released.
                    t.Commit();
                }
                finally {
                    this.UnlockResource(reservations);
                }
            }

            // 各ハードウェア部品ステータス情報削除（予約ロック中は実施しない）
            ZenvoNor.DataAccess.HardwarePartsStatusSetting.ClearHardwarePartsStatus(logicalMachineId);
            // This runs only after a successful commit and after the reservation is released, and
            // it is applied to both ids.
            ZenvoNor.DataAccess.HardwarePartsStatusSetting.ClearHardwarePartsStatus(physicalMachineId);

            // The history entry combines the event target information, or an empty string when
            // there is no event history, with the "physical -> logical" text.
            this.InformationLog(EventHistoryLevel.Hisotry, string.Format(CultureInfo.CurrentCulture, Resource.AssignLogicalMachine, EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : string.Empty, eventTargetInfoStr));
            // The result is always null, both here and on the early return.
            return null;
        }

        /// <summary>
        /// <para>オペレーションのパラメータを検査します。</para>
        /// </summary>
        protected override void ValidateParameter()
        {
            // No checks are added beyond the base class; the parameter casts in InvokeImpl are the
            // only type checks.
            base.ValidateParameter();
        }
        #endregion
    }
}
