using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Logics
{
	public partial class PhysicalGroupLogic : LogicBase, IPhysicalGroupLogic
	{
		/// <summary>
		/// Only rack and user-setting groups count as resource groups here.
		/// </summary>
		public PhysicalGroup FindParentResourceGroup(Transaction session, System.Guid targetId)
		{
			var r = FindParentGroup(session, targetId,
				new[] { PhysicalGroupType.Rack, PhysicalGroupType.UserSetting });

			return r;
		}

		/// <summary>
		/// Looks only for a datacenter-type ancestor; null when there is none.
		/// </summary>
		public PhysicalGroup FindParentDatacenter(Transaction session, System.Guid targetId)
		{
			var r = FindParentGroup(session, targetId,
				new[] { PhysicalGroupType.Datacenter });
			return r;
		}

	}
}
