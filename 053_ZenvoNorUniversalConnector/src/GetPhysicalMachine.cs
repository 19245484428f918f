/*
 * Resolves a logical machine id to the physical machine behind it. The constructor stores the id
 * in ParameterList. InvokeImpl reads the id back, loads the machine, and asks the Machine DAO for
 * its physical machine, all within one transaction.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 物理機情報を取得する。
    /// </summary>
    internal class GetPhysicalMachine : OperationContract<Machine> {

        /// <summary>
        /// 引数のマシンのIDのキー名称
        /// </summary>
        private const string referenceMachineIdParamKey = "referenceMachineId";

        /// <summary>
        /// 操作に必要な実行権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.General; } }

        /// <summary>
        /// GetPhysicalMachineのインスタンスを生成します。
        /// </summary>
        /// <param name="logicalMachineId">参照するマシンID</param>
        public GetPhysicalMachine(Guid logicalMachineId) {
            ParameterList[referenceMachineIdParamKey] = logicalMachineId;
        }

        /// <summary>
        /// 物理機情報の取得
        /// </summary>
        /// <returns>物理機情報
        /// 論理マシンに物理マシンが紐づいてないときはnullを返す。</returns>
        protected override Machine InvokeImpl() {
            Guid id = (Guid)ParameterList[referenceMachineIdParamKey];
            Machine physicalMachine = null;
            using (Transaction sesstion = Cmdb.Default.GetTransaction()) {
                
                // DAOの取得
                Dao.Machine daoMachine = sesstion.GetDao<Dao.Machine>();
                sesstion.GetDao<Dao.MachineDetail>();

                // マシン情報の取得
                Machine origin = daoMachine.Read(id);
                if (origin == null) {
                    // An unknown id gives null rather than an exception. A null result therefore
                    // does not say by itself whether the id or the physical link was missing.
                    return null;
                }

                // 物理マシン情報の取得
                physicalMachine = daoMachine.ReadPhysical(origin);
            }

            // The model read inside the transaction is returned after the session has been
            // disposed.
            return physicalMachine;
        }
    }
}
