/*
 * Turns a stored manager record into its subsystem response, without the password. A manager that
 * has a parent manager is reported as a slave, with the parent's id.
 */
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20160708;

namespace ZenvoNor.WebConnector.Logics.Impl.v20160708
{
	/// <summary>
	/// サブシステムロジック
	/// </summary>
	internal class SubsystemLogic : LogicBase, ILogic
	{
		/// <summary>
		/// The subsystem as the API shows it (no password).
		/// </summary>
		internal Subsystem CreateSubsystemFromCmdbModel(ZenvoNor.ConfigurationManagement.Transaction trans, Manager manager)
		{
			// The factory result is cast to the concrete ManagerLogic type to reach
			// FindParentManager, so the factory must return that class.
			var managerLogic = (ManagerLogic)this.LogicFactory.Get<IManagerLogic>();
			// Slave and ParentId both come from this lookup: a null parent gives Slave false and a
			// null ParentId.
			var parent = managerLogic.FindParentManager(trans, manager);
			return new Subsystem
			{
				Id = manager.Identifier.ToString(),
				Type = ((WebSubsystemType)manager.Type).ToString(),
				HostName = manager.HostName,
				IPAddress = manager.IpAddress.SafeToString(),
				Port = manager.PortNo,
				URL = manager.Url.SafeToString(),
				Account = manager.UserId,
				ProductName = manager.ProductName,
				ProductVersion = manager.Version,
				ConnectionStatus = manager.ConnectionStatus.ToString(),
				Slave = parent != null,
				ParentId = parent == null ? null : parent.Identifier.ToString(),
			};
		}
	}
}
