using System;
using System.Xml.Serialization;
using ZenvoNor.Model;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.MachineSettingsTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// This class supplies the access methods for TBL_MachineSettings.
    /// </summary>
    public class MachineSettings : Element<ZenvoNor.Model.MachineSettings>
    {
        /// <summary>
        /// The initialization.
        /// </summary>
        /// <param name="session">Management.MasterData.Dao.Transaction class instances.</param>
        internal MachineSettings(Transaction session)
            : base(session)
        {
            this.TableAdapter = session.GetAdapter<TBL_MachineSettingsTableAdapter>();
        }


        /// <summary>
        /// return an Machines.
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns>Machines.</returns>
        /// <remarks>
        /// This method is called by the Web Services Interface through the adaptor.
        /// Do not change the content or delete the method.
        /// </remarks>
        public new Model.MachineSettings ReadByMachineId(Guid machineId)
        {
            return this.ReadModel(() =>
            {
                // The ID is validated inside the ReadModel delegate, so a rejected ID surfaces
                // through the same path as read failures.
                Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");
                return ((TBL_MachineSettingsTableAdapter)(TableAdapter)).ReadByMachineId(machineId);
            });
        }

        /// <summary>
        /// 計算機仕様IDに関連付いた計算機情報を削除します。
        /// </summary>
        /// <param name="machineId">計算機仕様ID</param>
        public new void DeleteByMachineId(Guid machineId)
        {
            // This delete runs directly on the table adapter without a ModifyModel wrapper, after
            // the ID check.
            Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");
            ((TBL_MachineSettingsTableAdapter)(TableAdapter)).DeleteByMachineId(machineId);
        }
    }
}
