/*
 * Reads one virtual network scope by id for user-level callers, asking the DAO for its overlay
 * VLAN settings through a flag.
 */
using ZenvoNor.Model;
using System;
namespace ZenvoNor.UniversalConnector
{
	internal class QueryVirtualNetworkScope : OperationContract<VirtualNetworkScope>
	{
		const string KEY_NETWORKSCOPE = "networkScope";

		protected override UserAccountType Authority
		{
			get { return UserAccountType.User; }
		}

		public QueryVirtualNetworkScope(Guid scopeId)
		{
			this.ParameterList[KEY_NETWORKSCOPE] = scopeId;
		}

		protected override VirtualNetworkScope InvokeImpl()
		{
			Guid virtualNetworkScopeId = (Guid)this.ParameterList[KEY_NETWORKSCOPE];

			using (ZenvoNor.ConfigurationManagement.Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				ZenvoNor.ConfigurationManagement.Dao.VirtualNetworkScope virtualNetworkSCopeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.VirtualNetworkScope>();
				// The flag is set before Read so that this one read includes the settings.
				virtualNetworkSCopeDao.OverlayVlanSettingFlag = true;
				// There is no not-found check here: whatever Read returns for an unknown id goes
				// straight back to the caller.
				return virtualNetworkSCopeDao.Read(virtualNetworkScopeId);
			}
		}
	}
}
