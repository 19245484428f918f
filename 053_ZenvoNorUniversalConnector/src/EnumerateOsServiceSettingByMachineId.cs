/*
 * Lists the OS service settings recorded for one machine. The constructor keeps the machine ID in
 * a field and also stores it in the shared parameter list. InvokeImpl then opens a configuration
 * database transaction and asks the OS service setting DAO for that machine's entries.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Linq;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マシンのOSサービス設定一覧取得オペレーションコントラクト
    /// </summary>
    internal class EnumerateOsServiceSettingByMachineId : OperationContract<OsServiceSetting[]>
    {
        private readonly Guid MachineId;

        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateOsServiceSettingByMachineId class.
        /// </summary>
        /// <param name="machineId">マシンID</param>
        public EnumerateOsServiceSettingByMachineId(Guid machineId)
        {
            this.MachineId = machineId;
            this.ParameterList["machineId"] = this.MachineId;
        }

        /// <summary>
        /// マシンのOSサービス設定を取得して返します。
        /// </summary>
        /// <returns>OSサービス設定</returns>
        protected override OsServiceSetting[] InvokeImpl()
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.OsServiceSetting dao = tran.GetDao<Dao.OsServiceSetting>();
                // ToArray runs inside the using block, so enumeration finishes while the
                // transaction is still open. There is no not-found check here, so an unknown
                // machine ID gets whatever the DAO enumerates for it.
                return dao.EnumerateByMachineId(this.MachineId).ToArray();
            }
        }
    }
}
