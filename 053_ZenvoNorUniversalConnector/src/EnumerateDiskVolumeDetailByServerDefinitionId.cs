/*
 * Returns iStorage disk volume details for volumes whose running host is the given server
 * definition. When iStorage monitoring is disabled, it returns an empty list instead.
 */
using System;
using System.Collections.Generic;
using ArgumentException = System.ArgumentException;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation that enumerates the DiskVolumeDetail of the ServerDefinition.
	/// </summary>
	internal class EnumerateDiskVolumeDetailByServerDefinitionId : OperationContract<List<DiskVolumeDetail>>
	{
		private const string KEY_ID = "serverDefinitionIdentifier";
		private Guid serverDefinitionIdentifier;

		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}
		
		/// <summary>
		/// Initializes a new instance of the EnumerateDiskVolumeDetailByServerDefinitionId class.
		/// </summary>
		/// <param name="serverDefinitionIdentifier">ServerDefinition Identifier.</param>
		public EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinitionIdentifier)
		{
			this.serverDefinitionIdentifier = serverDefinitionIdentifier;
			this.ParameterList[KEY_ID] = serverDefinitionIdentifier;
		}
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>List of DiskVolumeDetail.</returns>
		protected override List<DiskVolumeDetail> InvokeImpl()
		{
			List<DiskVolumeDetail> list = new List<DiskVolumeDetail>();

			// disable?
			if (!MonitoringProfileUtility.IsEnableiStoragMonitoring())
			{
				return list;
			}
			
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				var dao = tran.GetDao<Dao.DiskVolumeDetail>();
				// The manufacturer filter is fixed to ManufacturerIdIStorage, and results keep the
				// DAO's order.
				list.AddRange(dao.EnumerateByRunningHostId(null, ManufacturerId.ManufacturerIdIStorage, serverDefinitionIdentifier));
			}
			
			return list;
		}
	}
}
