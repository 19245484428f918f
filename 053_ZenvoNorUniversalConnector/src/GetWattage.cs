/*
 * Reads the wattage of one machine for callers at the Operators level. InvokeImpl confirms in a
 * CMDB transaction that the machine exists. Outside the transaction, it gets an IGetWattage
 * operation from OperationFactory, runs it, and returns its Wattage, which is nullable and passed
 * through as is.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using System;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Wattage取得
    /// </summary>
    internal class GetWattage : OperationContract<double?>
    {
        /// <summary>
        /// MachineIDﾊﾟﾗﾒｰﾀｷｰ
        /// </summary>
        private const string MachineIdentifierParamKey = "machineIdentifier";

        /// <summary>
        /// 対象ﾏｼﾝ存在ﾁｪｯｸｴﾗｰﾘｿｰｽｷｰ
        /// </summary>
        private const string MachineNotFoundResourceKey =
            "ArgumentExceptionMessageServerNotFound";

        /// <summary>
        /// 未使用メソッド実行エラーリソースキー
        /// </summary>
        private const string OperationIsUnusable =
            "ExecuteExceptionNotUsed";

        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            // Unlike the enumeration operations alongside it, which ask for User, this one
            // overrides Authority with Operators.
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineIdentifier">物理ﾏｼﾝID</param>
        public GetWattage(Guid machineIdentifier)
        {
            ParameterList[MachineIdentifierParamKey] = machineIdentifier;
        }

        /// <summary>
        /// Wattage実行
        /// </summary>
        /// <returns>Wattage(null可)</returns>
        protected override double? InvokeImpl()
        {
            Guid machineIdentifier =
                (Guid)ParameterList[MachineIdentifierParamKey];

            Model.Machine machine = new Model.Machine();
            Model.MachineSettings machineSetting = new Model.MachineSettings();
            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao =
                    transaction.GetDao<Dao.Machine>();
                Dao.MachineSettings machineSettingsDao =
                    transaction.GetDao<Dao.MachineSettings>();

                machine = machineDao.Read(machineIdentifier);

                // An unknown identifier becomes an ArgumentException carrying the localized
                // server-not-found message.
                if (machine == null)
                {
                    throw new ArgumentException(
                        GetLocalizedMessage(
                            MachineNotFoundResourceKey));
                }

                var settings =
                    machineSettingsDao.ReadByMachineId(machine.Identifier);
            }

            IGetWattage operations =
                OperationFactory.GetWattage(machine);

            // A null operation is logged at debug level and raised as an ExecuteException with the
            // localized not-used message.
            if (operations == null)
            {
                Logger.DebugLogging(DLevel.Information, "  -operations == null");
                throw new ExecuteException(
                    GetLocalizedMessage(OperationIsUnusable));
            }

            // Invoke runs synchronously on this thread; an exception recorded by the operation is
            // rethrown before Wattage is read.
            operations.Invoke();

            if (operations.Exception != null)
            {
                throw operations.Exception;
            }

            // A null value here passes straight to the caller, which the double? return type
            // allows.
            return operations.Wattage;

        }
    }
}
