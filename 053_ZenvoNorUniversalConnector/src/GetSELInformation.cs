/*
 * Reads the SEL of one machine and returns its status with localized records. InvokeImpl checks
 * that the machine exists and loads its settings in a CMDB transaction. Outside the transaction,
 * it asks OperationFactory for an IGetSELInformation operation and runs it synchronously. A
 * missing operation, a recorded exception, or a null status or entry set is rejected. Each entry
 * is then mapped through a PropertyManager built from the settings and Culture.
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
    /// SEL情報のList
    /// </summary>
    internal class GetSELInformation : OperationContract<SELInformation>
    {
        /// <summary>
        /// MachineIdentifierﾊﾟﾗﾒｰﾀｷｰ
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
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineIdentifier">物理ﾏｼﾝID</param>
        public GetSELInformation(Guid machineIdentifier)
        {
            ParameterList[MachineIdentifierParamKey] = machineIdentifier;
        }

        /// <summary>
        /// SEL情報呼び出し
        /// </summary>
        /// <returns>SEL情報</returns>
        protected override SELInformation InvokeImpl()
        {
            Guid machineIdentifier =
                (Guid)ParameterList[MachineIdentifierParamKey];

            // 物理ﾏｼﾝ
            Model.Machine machine = new Model.Machine();
            // 論理ﾏｼﾝ
            Model.MachineSettings machineSetting = new Model.MachineSettings();

            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao =
                    transaction.GetDao<Dao.Machine>();
                Dao.MachineSettings machineSettingDao =
                    transaction.GetDao<Dao.MachineSettings>();

                // A missing machine is reported as an ArgumentException with the localized
                // server-not-found message, before any provider work starts.
                machine = machineDao.Read(machineIdentifier);

                if (machine == null)
                {
                    throw new ArgumentException(
                        GetLocalizedMessage(
                            MachineNotFoundResourceKey));
                }

                var setting =
                    machineSettingDao.ReadByMachineId(machine.Identifier);
                // Without a settings record, the default MachineSettings created above stays, and
                // its ManufacturerId and ProductId feed the PropertyManager.
                if (setting != null)
                {
                    machineSetting = setting;
                }
            }

            // The factory is called after the transaction is disposed, so the provider operation
            // runs with no CMDB transaction open.
            IGetSELInformation operations =
                OperationFactory.GetSELInformation(machine);

            if (operations == null)
            {
                Logger.DebugLogging(DLevel.Information, "  -operations == null");
                // A null operation and, below, a null SELStatus or SELEntries all raise the same
                // localized ExecuteException; only the debug log line tells them apart.
                throw new ExecuteException(
                    GetLocalizedMessage(OperationIsUnusable));
            }

            // Invoke runs synchronously on this thread, and any exception the operation recorded
            // in its Exception property is rethrown next.
            operations.Invoke();
            if (operations.Exception != null)
            {
                throw operations.Exception;
            }

            if (operations.SELStatus == null)
            {
                Logger.DebugLogging(DLevel.Information, "  -operation.SELStatus == null ");
                throw new ExecuteException(
                    GetLocalizedMessage(OperationIsUnusable));
            }

            if (operations.SELEntries == null)
            {
                Logger.DebugLogging(DLevel.Information, "  -operation.SELEntries == null ");
                throw new ExecuteException(
                    GetLocalizedMessage(OperationIsUnusable));
            }

            // SEL情報取得
            PropertyManager propertyManager =
                new PropertyManager((ManufacturerId)machineSetting.ManufacturerId,
                    machineSetting.ProductId, Culture);

            List<SELRecord> selRecords = new List<SELRecord>();
            foreach (var entry in operations.SELEntries)
            {
                // The indexer reads throw KeyNotFoundException if the localized message lacks
                // CategoryName or EventString.
                Dictionary<string, string> checkedSELMessage =
                    propertyManager.GetLocalizedSELMessage(entry);
                // TimeStamp is copied unchanged; only the category and event text pass through
                // localization.
                SELRecord records = new SELRecord
                {
                    TimeStamp = entry.TimeStamp,
                    SensorType = checkedSELMessage["CategoryName"],
                    EventDescription =
                        checkedSELMessage["EventString"]
                };
                selRecords.Add(records);
            }
            // Records keep the order of SELEntries; an empty entry set yields an empty array, with
            // the status still present.
            SELInformation machineList = new SELInformation
            {
                SELStatus = operations.SELStatus,
                SELRecords = selRecords.ToArray()
            };

            return machineList;
        }
    }
}
