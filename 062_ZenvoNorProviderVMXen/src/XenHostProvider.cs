using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// Provider for Xen Server 7
	/// </summary>
	[Module("XenHostProvider",RequiredLicenses=OptionLicenses.VM)]
	public class XenHostProvider : ProviderBase, ICollectManagerFactory,IModifyManagerFactory,IGetConnectionStatusFactory ,IOperationFactory
	{
		#region Override of ProviderBase

		/// <summary>
		/// Checks whether the manager is handled by xen provider
		/// override
		/// </summary>
		/// <param name="manager"></param>
		/// <returns>Returns true if the manager is handled by xen provider. Return false if it is not.</returns>
		public override bool IsResponsible(Manager manager)
		{
			// Verify if the manager type is Xen Server
			return manager.Type == ManagerType.XenHost;
		}
		#endregion

		#region ICollectManagerFactory
		/// <summary>
		/// Returns CollectManager process instance
		/// </summary>
		/// <param name="manager"></param>
		/// <returns>Process instance</returns>
		public ICollectManager CollectManager(Manager manager)
		{
			// Each call returns a new instance; no state is shared between requests.
			return new CollectManager(manager);
		}
		#endregion

		#region IModifyManagerFactory メンバ

		/// <summary>
		/// Returns processing object.
		/// </summary>
		/// <param name="manager">Target management device information</param>
		/// <param name="updatePassword">Specify if the password is updated.</param>
		/// <returns>Processing instance</returns>
		public IModifyManager ModifyManager(Manager manager, bool updatePassword)
		{
			return new ModifyHostManager(manager, updatePassword);
		}
		#endregion

		#region IGetConnectionStatusFactory
		/// <summary>
		/// Returns GetConnectionStatus process instance
		/// </summary>
		/// <param name="manager">Target manager</param>
		/// <returns>Process instance</returns>
		public IGetConnectionStatus GetConnectionStatus(Manager manager)
		{
			// Return null to disable if the manager type is not hypervisor
			if ((manager.Type & ManagerType.XenHost) != ManagerType.XenHost) return null;

			return new GetConnectionStatus(manager);
		}
		#endregion
	}
}
