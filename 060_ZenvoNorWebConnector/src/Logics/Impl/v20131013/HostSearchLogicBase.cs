/*
 * Shared base for host searches. A subclass's Search resolves a VM server and its list of
 * machines, then calls the list Convert inside a CMDB transaction. The list Convert stores the
 * host, datastore and software logics in private properties before converting each machine with
 * the per-item Convert. The per-item Convert reads those properties, so it depends on the list
 * overload having run first on the same instance.
 */
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20131013;
using HostDesignator = ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /datastores のビジネスロジック用抽象クラス
	/// </summary>
	internal abstract class HostSearchLogicBase : LogicBase, ILogic, IHostSearchLogic
	{
		/// <summary>
		/// Set only by the list Convert and shared with each per-item call.
		/// </summary>
		private IHostLogic HostLogic { get; set; }
		private IDatastoreLogic DatastoreLogic { get; set; }
		private ISoftwareLogic SoftwareLogic { get; set; }

		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public abstract HostSearchResults Search( string query );

		/// <summary>
		/// 変換する
		/// </summary>
		/// <param name="session"></param>
		/// <param name="vms"></param>
		/// <param name="vmsDesignator"></param>
		/// <param name="vmList"></param>
		/// <returns></returns>
		internal HostSearchResults Convert( Transaction session, HostModels vms, HostDesignator vmsDesignator, IEnumerable<HostModels> vmList )
		{
			HostLogic = LogicFactory.Get<IHostLogic>();
			DatastoreLogic = LogicFactory.Get<IDatastoreLogic>();
			SoftwareLogic = LogicFactory.Get<ISoftwareLogic>();

			// Each machine becomes one result, and every result carries the same server and
			// designator.
			return vmList.Select( e => Convert( session, vms, vmsDesignator, e ) ).ToCollection<HostSearchResults, HostSearchResult>();
		}

		/// <summary>
		/// 変換する
		/// </summary>
		/// <param name="session"></param>
		/// <param name="vms"></param>
		/// <param name="vmsDesignator"></param>
		/// <param name="details"></param>
		/// <returns></returns>
		internal HostSearchResult Convert( Transaction session, HostModels vms, HostDesignator vmsDesignator, HostModels details )
		{
			// Gives the machine's paths by view type; the three views are read with SafeGetValue.
			var path = HostLogic.GetMachineViewPath( session, details );

			// HostSystem repeats the searched server's designator. Datastore is resolved from the
			// server, its virtual view path and the machine.
			return new HostSearchResult()
			{
				UUID = details.MachineUuid.ToString(),
				Path = path.SafeGetValue( ViewType.GroupView ),
				VirtualViewPath = path.SafeGetValue( ViewType.VirtualView ),
				ResourceViewPath = path.SafeGetValue( ViewType.ResourceView ),
				Status = HostLogic.GetHostStatus( details.Machine ),
				ExecuteStatus = details.Machine.ExecuteStatus.ToLowerString(),
				OperatingSystem = SoftwareLogic.FindInstalledOSName( session, details.Machine ),
				HostSystem = vmsDesignator,
				Datastore = DatastoreLogic.GetDatastoreFullPath( vms, vmsDesignator.VirtualViewPath, details.Machine ),
			};
		}
	}
}
