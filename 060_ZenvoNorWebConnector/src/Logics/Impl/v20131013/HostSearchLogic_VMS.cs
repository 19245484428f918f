/*
 * Lists the machines on the VM server named by the query, which is read as a host designator, and
 * converts them into search results inside a CMDB transaction.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20131013;

using HostDesignator = ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /vms のビジネスロジック
	/// </summary>
	internal class HostSearchLogic_VMS : HostSearchLogicBase
	{
		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public override HostSearchResults Search( string query )
		{
			IHostLogic hostLogic = LogicFactory.Get<IHostLogic>();
			IVmsLogic vmsLogic = LogicFactory.Get<IVmsLogic>();
			// The designator and the machine list are both derived from this resolved server.
			HostModels vms = hostLogic.GetVMServerByHostDesignator( query );
			HostDesignator designator = hostLogic.GetHostDesignator( vms );
			IEnumerable<HostModels> vmList = vmsLogic.EnumerateVMDetail( vms.Machine );

			// The transaction covers only the conversion and is disposed once the results return.
			using ( Transaction session = Cmdb.Default.GetTransaction() )
			{
				return Convert( session, vms, designator, vmList );
			}
		}

	}
}
