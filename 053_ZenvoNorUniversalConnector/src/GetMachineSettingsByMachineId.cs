/*
 * Reads the stored settings record for one machine by its id, declaring Viewer as its authority.
 * The id travels from the constructor to InvokeImpl through ParameterList, and whatever
 * ReadByMachineId returns is handed back unchanged.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	class GetMachineSettingsByMachineId : OperationContract<MachineSettings>
	{

		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Viewer; }
		}

		private string machineIdParamKey = "machineId";
		public GetMachineSettingsByMachineId(Guid machineId)
		{
			ParameterList[machineIdParamKey] = machineId;
		}

		protected override MachineSettings InvokeImpl()
		{
			using (Transaction tr = Cmdb.Default.GetTransaction())
			{
				var dao = tr.GetDao<ConfigurationManagement.Dao.MachineSettings>();
				return dao.ReadByMachineId((Guid)ParameterList[machineIdParamKey]);
			}
		}
	}
}
