/*
 * Finds the logical machine that corresponds to a given physical reference machine. The
 * constructor stores the physical ID in the parameter list. InvokeImpl reads that machine in a
 * transaction and, if it exists, asks the machine DAO for its logical counterpart.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 物理マシンのデータから論理マシンのデータを取得する
    /// </summary>
#pragma warning disable 618
    internal class GetLogicalMachine : OperationContract<Machine>
#pragma warning restore 618
    {
        /// <summary>
        /// Gets the authority.
        /// </summary>
        /// <value>The authority.</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// 物理マシンIDパラメータキー
        /// </summary>
        private const string referenceMachineIdParamKey = "referenceMachineId";

        /// <summary>
        /// Initializes a new instance of the GetLogicalMachine class.
        /// </summary>
        /// <param name="physicalMachineId">変換元物理マシンID</param>
        public GetLogicalMachine(Guid physicalMachineId)
        {
            this.ParameterList[referenceMachineIdParamKey] = physicalMachineId;
        }

        /// <summary>
        /// 参照マシンに対応する論理マシンを取得します
        /// </summary>
        /// <returns>論理マシン</returns>
        protected override Machine InvokeImpl()
        {
            // Read back from ParameterList using the same key the constructor wrote.
            Guid referenceMachineId = (Guid)this.ParameterList[referenceMachineIdParamKey];

            Machine machine = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machinedao = tran.GetDao<Dao.Machine>();
                Dao.MachineDetail detaildao = tran.GetDao<Dao.MachineDetail>();
                Machine rmachine = machinedao.Read(referenceMachineId);
                if (rmachine == null)
                {
                    // An unknown reference ID yields null instead of an exception.
                    return null;
                }
                // Whatever ReadLogical returns, including null, is passed back unchanged.
                machine = machinedao.ReadLogical(rmachine);
            }
            return machine;
        }
    }
}
