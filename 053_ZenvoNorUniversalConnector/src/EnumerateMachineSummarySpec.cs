/*
 * Builds hardware summaries for caller-supplied machines from the parts data in the CMDB: CPU
 * topology, CPU family and clock speed, and total memory. The constructor stores the machine array
 * in ParameterList, and ValidateParameter rejects a null array. InvokeImpl reads each machine's
 * CPU parts group and individual parts in one transaction. It produces one MachineSummary per
 * machine, keyed by machine identifier.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using System;
using System.Collections.Generic;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ホスト情報列挙
    /// </summary>
    internal class EnumerateMachineSummarySpec :
        OperationContract<Dictionary<Guid, MachineSummary>>
    {
        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// MachineListパラメータキー
        /// </summary>
        private string machineListParamKey = "machineList";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineList">
        /// ホスト情報の配列
        /// </param>
        public EnumerateMachineSummarySpec(
            Model.Machine[] machineList)
        {
            ParameterList[machineListParamKey] = machineList;
        }

        /// <summary>
        /// ﾊﾟﾗﾒｰﾀﾁｪｯｸ
        /// </summary>
        protected override void ValidateParameter()
        {
            // Only the array reference is checked; the message is the localized argument text
            // formatted with the key name machineList.
            if (ParameterList[machineListParamKey] == null)
            {
                throw new System.ArgumentException(
                    string.Format(
                        GetLocalizedMessage(ArgumentExceptionResourceKey),
                        machineListParamKey));
            }
        }

        /// <summary>
        /// ホスト情報列挙実行
        /// </summary>
        /// <returns>ホスト情報リスト</returns>
        protected override Dictionary<Guid, MachineSummary> InvokeImpl()
        {
            // CMDBからマシン情報のリストを導出する

            Dictionary<Guid, MachineSummary> summaryList =
                new Dictionary<Guid, MachineSummary>();

            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.PartsGroup partsGroupDao =
                    transaction.GetDao<Dao.PartsGroup>();

                Dao.Parts partsDao =
                    transaction.GetDao<Dao.Parts>();

                foreach (
                    Model.Machine eachMachine in
                        (Model.Machine[])ParameterList[machineListParamKey])
                {
                    MachineSummary machineSummary = new MachineSummary();

                    // Both objects are created up front, so a machine with no CPU group or no
                    // parts still gets non-null PhysicalCpu and Memory holding default values.
                    machineSummary.PhysicalCpu = new PhysicalProcessor();
                    machineSummary.Memory = new HardwareResource();

                    foreach (Model.PartsGroup eachPartsGroup in
                        partsGroupDao.Enumerate(
                            eachMachine, PartsGroupType.Cpu))
                    {
                        machineSummary.PhysicalCpu.NumCores =
                            eachPartsGroup.CpuCores;
                        machineSummary.PhysicalCpu.NumLogicalProcessors =
                            eachPartsGroup.LogicalCpus;
                        machineSummary.PhysicalCpu.NumSockets =
                            eachPartsGroup.CpuSockets;
                        machineSummary.PhysicalCpu.NumThreads =
                            eachPartsGroup.CpuThreads;
                        // Only the first CPU parts group supplies the core, logical processor,
                        // socket and thread counts; any further groups are ignored.
                        break;
                    }

                    int totalMemory = 0;
                    foreach (Model.Parts eachParts in
                        partsDao.Enumerate(eachMachine))
                    {
                        // Family and MaxClockSpeed end up from the first CPU part whose Product is
                        // non-empty. A CPU part arriving while Family is still empty fills both
                        // fields. Once Family is set, later CPU parts fall through to the Memory
                        // test and are skipped.
                        if (eachParts.Type == PartsType.Cpu &&
                            string.IsNullOrEmpty(
                            machineSummary.PhysicalCpu.Family))
                        {
                            machineSummary.PhysicalCpu.Family =
                                eachParts.Product;
                            machineSummary.PhysicalCpu.MaxClockSpeed =
                                eachParts.Spec;
                        }
                        else if (eachParts.Type == PartsType.Memory)
                        {
                            // Memory Spec values are summed, so parts of 4096 and 8192 give a
                            // VirtualQuantity of 12288, in whatever unit Spec uses.
                            totalMemory += eachParts.Spec;
                        }
                    }
                    machineSummary.Memory.VirtualQuantity = totalMemory;

                    // Keyed by Identifier through the indexer, so a machine passed twice keeps the
                    // summary built last.
                    summaryList[eachMachine.Identifier] = machineSummary;
                }
            }

            return summaryList;
        }
    }
}
