/*
 * Returns the full resource pool compound collection from the generic data access Enumerate, for
 * user-level accounts.
 */
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.UniversalConnector
{
	internal class EnumerateResourcePoolCompound : OperationContract<ResourcePoolCompoundCollection>
	{
		protected override UserAccountType Authority { get { return UserAccountType.User; } }

		public EnumerateResourcePoolCompound()
		{
		}

		protected override ResourcePoolCompoundCollection InvokeImpl()
		{
			// No Cmdb transaction is opened here; the collection comes straight from the static
			// DataAccessBase call.
			return  DataAccessBase<ResourcePoolCompound, ResourcePoolCompoundCollection>.Enumerate();
		}	
	}
}
