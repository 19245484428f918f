using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20131013;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /datastores のビジネスロジック
	/// </summary>
	internal partial class HostSearchLogic_Datastore : HostSearchLogicBase
	{
	
		/// <summary>
		/// The virtual machines on a datastore, named by its full path: the VM server's virtual
		/// view path, "/" and the datastore name.
		/// </summary>
		public override HostSearchResults Search( string query )
		{
			IHostLogic hostLogic = LogicFactory.Get<IHostLogic>();
			IDatastoreLogic datastoreLogic = LogicFactory.Get<IDatastoreLogic>();

			var index = query.LastIndexOf( '/' );
			if ( index <= 0 || index == query.Length - 1 )
			{
				throw new HttpInvalidArgumentException( string.Format( "Invalid datastore path: {0}", query ) );
			}
			HostModels vms = hostLogic.GetVMServerByHostDesignator( query.Substring( 0, index ) );
			var datastore = datastoreLogic.GetDatastore( vms.Machine, query.Substring( index + 1 ) );
			var designator = hostLogic.GetHostDesignator( vms );
			var vmList = datastoreLogic.EnumerateVMDetail( datastore );

			using ( Transaction session = Cmdb.Default.GetTransaction() )
			{
				return Convert( session, vms, designator, vmList );
			}
		}
}
}
