/*
 * Lists the virtual machine file formats of one VM server machine, keeping only the formats whose
 * type is in a filter set. Both constructors store the machine id and the filter in ParameterList.
 * The machineId and filteringTypes properties read them back by key and cast them. InvokeImpl
 * reads the machine in a transaction and hands the model to MachineUtility for its formats.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

using System.Linq;

using System.Diagnostics.CodeAnalysis;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 仮想マシンのファイル形式の取得
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification = "This class is no need to define message.")]
    internal class GetVirtualMachineFormatByMachineId : OperationContract<VirtualMachineFormat[]> {

        /// <summary>
        /// 引数の仮想マシンサーバー筐体IDのキー名称を取得
        /// </summary>
        private Guid machineId { get { return (Guid)this.ParameterList["machineId"]; } }

        /// <summary>
        /// 引数のファイル拡張のキー名称を取得
        /// </summary>
        private FileExtensionType[] filteringTypes { get { return (FileExtensionType[])this.ParameterList["filteringTypes"]; } }

        /// <summary>
        /// 権限を取得
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.General; } }

        /// <summary>
        /// インスタンスを生成
        /// </summary>
        internal GetVirtualMachineFormatByMachineId(Guid machineId)
            : this(machineId, (FileExtensionType[])Enum.GetValues(typeof(FileExtensionType))) {
        }


        /// <summary>
        /// インスタンスを生成
        /// </summary>
        internal GetVirtualMachineFormatByMachineId(Guid machineId, FileExtensionType[] filteringTypes) {
            // The one-argument constructor passes every FileExtensionType value here, so by
            // default only null format entries are removed.
            this.ParameterList["machineId"] = machineId;
            this.ParameterList["filteringTypes"] = filteringTypes;
        }

        /// <summary>
        /// 仮想マシンのファイル形式の取得
        /// </summary>
        /// <returns>仮想マシンのファイル形式</returns>
        protected override VirtualMachineFormat[] InvokeImpl() {

            Machine vmServerMachine = null;
            using (Transaction session = Cmdb.Default.GetTransaction()) {

                Dao.Machine machineDao = session.GetDao<Dao.Machine>();

                // The read result goes on to MachineUtility as it is; this method makes no null
                // check on it.
                vmServerMachine = machineDao.Read(this.machineId);
                
                //上から順に取得して配列を返す
            }

            // The formats are derived after the transaction has closed, from the machine model
            // loaded inside it.
            return MachineUtility.GetVirtualMachineFormat(vmServerMachine).Where(IsFilteringOut).ToArray();
        }

        /// <summary>
        /// フィルタリング対象かを判定する
        /// </summary>
        private bool IsFilteringOut(VirtualMachineFormat format) {
            // Where keeps a format when this returns true, that is when its type appears in
            // filteringTypes. A null entry never passes.
            if (format == null) {
                return false;
            } else {
                return Array.Exists(this.filteringTypes, f => f == format.Type);
            }
        }
    }
}
