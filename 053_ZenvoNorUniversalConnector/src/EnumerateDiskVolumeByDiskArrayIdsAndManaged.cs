/*
 * Collects the disk volumes of the given disk arrays that match one managed status, reading
 * everything in a single transaction. Arrays are visited in list order, and each array's volumes
 * are appended in the order the DAO yields them.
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
	/// Operation that enumerates the Identifiers of DiskVolume.
	/// </summary>
	internal class EnumerateDiskVolumeByDiskArrayIdsAndManaged : OperationContract<DiskVolumeCollection>
	{
		/// <summary>
		/// Key under which the identifier list is also stored in ParameterList.
		/// </summary>
		private const string KEY_DISKARRAY = "diskArrayIdentifiers";
		private List<Guid> diskArrayIdentifiers;
		private ManagedStatus managedStatus;

		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}
		
		/// <summary>
		/// Initializes a new instance of the EnumerateDiskVolumeByDiskArrayIdsAndManaged class.
		/// </summary>
		/// <param name="diskArrayIdentifiers">DiskArray Identifiers.</param>
		/// <param name="managedStatus">DiskVolume Managed status.</param>
		public EnumerateDiskVolumeByDiskArrayIdsAndManaged(List<Guid> diskArrayIdentifiers, ManagedStatus managedStatus)
		{
			this.managedStatus = managedStatus;
			this.diskArrayIdentifiers = diskArrayIdentifiers;
			
			this.ParameterList[KEY_DISKARRAY] = diskArrayIdentifiers;
		}
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>DiskVolumeCollection.</returns>
		protected override DiskVolumeCollection InvokeImpl()
		{
			DiskVolumeCollection collection = new DiskVolumeCollection();
			
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				var diskArrayDao = tran.GetDao<Dao.DiskArray>();
				var diskVolumedao = tran.GetDao<Dao.DiskVolume>();
				// Unknown array Identifiers are skipped, so the result holds volumes only for
				// arrays that are still stored. An empty list gives an empty collection.
				foreach (var id in this.diskArrayIdentifiers)
				{
					var diskArray = diskArrayDao.Read(id);
					if (diskArray == null)
						continue;
					// The DAO applies the managedStatus filter. An identifier repeated in the
					// input adds that array's volumes twice.
					foreach (var item in diskVolumedao.Enumerate(diskArray, this.managedStatus))
					{
						collection.Add(item);
					}
				}
			}
			
			return collection;
		}
	}
}
