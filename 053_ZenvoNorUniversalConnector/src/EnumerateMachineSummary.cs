/*
 * Gathers machine summaries for a set of physical machine identifiers. InvokeImpl first resolves
 * the identifiers to machine records in one CMDB transaction. OperationFactory then turns that
 * list into provider operations for the requested scope, and these run in parallel, with the
 * calling thread taking the last one. The per-machine results of all operations are merged into a
 * single dictionary. The scope is kept in a readonly field, while the identifiers travel through
 * ParameterList.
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
    internal class EnumerateMachineSummary :
        OperationContract<Dictionary<Guid, MachineSummary>>
    {
        /// <summary>
        /// 取得範囲
        /// </summary>
        private readonly MachineSummaryScope scope;

        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// MachineIdentifiersパラメータキー
        /// </summary>
        private string machineIdentifiersParamKey = "machineIdentifiers";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineIdentifiers">
        /// 物理ﾏｼﾝIDの配列
        /// </param>
        /// <param name="scope">取得範囲</param>
        public EnumerateMachineSummary(
            Guid[] machineIdentifiers,
            MachineSummaryScope scope)
        {
            ParameterList[machineIdentifiersParamKey] = machineIdentifiers;
            this.scope = scope;
        }

        /// <summary>
        /// ホスト情報列挙実行
        /// </summary>
        /// <returns>ホスト情報リスト</returns>
        protected override Dictionary<Guid, MachineSummary>
            InvokeImpl()
        {
            List<Model.Machine> machineList = new List<Model.Machine>();
            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao =
                    transaction.GetDao<Dao.Machine>();

                // Identifiers for which Read returns null are skipped, so they simply have no
                // entry in the result, which can hold fewer machines than were requested.
                foreach (Guid identifier in (Guid[])ParameterList[machineIdentifiersParamKey])
                {
                    Model.Machine readMachine =
                        machineDao.Read(identifier);

                    if (readMachine != null)
                    {
                        machineList.Add(readMachine);
                    }
                }
            }

            IGetMachineSummary[] operations =
                OperationFactory.GetMachineSummary(machineList, this.scope);

            if (operations.Length > 0)
            {
                // With three operations, indexes 0 and 1 start with InvokeAsync, index 2 runs
                // synchronously on this thread, and then 0 and 1 are waited on; a single operation
                // runs synchronously with nothing to wait for.
                for (int index = 0; index < operations.Length - 1; index++)
                {
                    operations[index].InvokeAsync();
                }

                operations[
                    operations.Length - 1].Invoke();

                // The waits come after the synchronous call, so the calling thread does one
                // operation's work in parallel with the others instead of idling.
                for (int index = 0; index < operations.Length - 1; index++)
                {
                    operations[index].WaitAsync();
                }
            }

            Dictionary<Guid, MachineSummary> machines =
                new Dictionary<Guid, MachineSummary>();
            foreach (IGetMachineSummary operation in operations)
            {
                // Errors are checked only after every operation has finished. The first failing
                // operation in array order is rethrown, and any results already merged are
                // discarded.
                if (operation.Exception != null)
                {
                    throw operation.Exception;
                }
                if (operation.MachineSummary != null)
                {
                    foreach (KeyValuePair<Guid, MachineSummary> manager
                        in operation.MachineSummary)
                    {
                        // Indexer assignment means a machine reported by two operations keeps the
                        // later operation's summary.
                        machines[manager.Key] = manager.Value;
                    }
                }
            }

            return machines;
        }
    }
}
