/*
 * Datastore operations over machines and resource pools: resolving names and full paths, reading
 * tags from a storage profile, listing datastores and LUNs, and listing the VMs on a datastore.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.DataAccess;
using m = ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IDatastoreLogic : ILogic
	{
		string GetDatastoreName(ZenvoNor.Model.Machine vms, string datastorePath);
		ZenvoNor.Model.DiskPartition GetDatastore(string datastore);
		ZenvoNor.Model.DiskPartition GetDatastore(ZenvoNor.Model.Machine vms, string datastore);
		string GetDatastoreFullPath(m.HostModels vms, string vmsVirtualViewPath, ZenvoNor.Model.Machine vm);
		string GetDatastoreFullPath(string vmsVirtualViewPath, string datastoreName);
		m.Base.StringCollection GetDatastoreTags(ZenvoNor.Model.StorageProfile profile);
		m.Common.v20121020.DatastoreDetails EnumerateDatastores(ZenvoNor.Model.ResourcePoolCompound pool);
		m.Common.v20121020.DatastoreDetails EnumerateDatastores(ZenvoNor.Model.Machine vms);
		/// <summary>
		/// EnumerateDatastores2 returns the newer v20131013 details model and also takes the
		/// virtual-view path, which the older overloads do not take.
		/// </summary>
		m.Common.v20131013.DatastoreDetails EnumerateDatastores2(ZenvoNor.Model.Machine vms, string vmsVirtualViewPath);
		/// <summary>
		/// A resource pool yields the LUNDetails2 model, while a machine yields LUNDetails.
		/// </summary>
		m.Common.v20121020.LUNDetails2 EnumerateLUNs(ZenvoNor.Model.ResourcePoolCompound pool);
		m.Common.v20121020.LUNDetails EnumerateLUNs(ZenvoNor.Model.Machine vms);
		System.Collections.Generic.IEnumerable<m.HostModels> EnumerateVMDetail(ZenvoNor.Model.DiskPartition datastore);
		System.Collections.Generic.IEnumerable<ZenvoNor.Model.Machine> EnumerateVM(ZenvoNor.Model.DiskPartition datastore);
	}
}
