/*
 * Makes the v20121020 host detail build this version's response. CreateHostSystemDetail returns
 * the v20131013 HostSystemDetail, and the three Set* hooks are overridden to cast to that type,
 * since the base hooks cast to the older one. Datastores come from EnumerateDatastores2, which
 * adds the server's virtual view path so each datastore entry can carry a path. Path setting is
 * inherited unchanged because it needs no cast.
 */
using System.Collections.Generic;

using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20131013;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /vms/{vms}に使用するビジネスロジック
	/// </summary>
	internal class HostSystemDetailLogic : v20121020.HostSystemDetailLogic
	{
		/// <summary>
		/// HostSystemDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal override HostSystemDetailBase CreateHostSystemDetail()
		{
			// Every overridden hook below casts to this type, so they must change together.
			return new Models.Responses.v20131013.HostSystemDetail();
		}

		/// <summary>
		/// ネットワークプロファイルを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="machineProfile"></param>
		/// <param name="hostProfile"></param>
		/// <param name="addressDefinitions"></param>
		internal override void SetNetworkProfiles( HostSystemDetailBase r, Model.MachineProfile machineProfile, Model.MachineProfile dummy, Model.CustomProfile hostProfile, IEnumerable<Model.IpAddressDefinition> addressDefinitions )
		{
			( (Models.Responses.v20131013.HostSystemDetail)r ).NetworkProfiles = CreateNetworkProfiles( machineProfile, hostProfile, addressDefinitions );
		}

		/// <summary>
		/// 現在稼働中のホストのデータストアを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vms"></param>
		internal override void SetDatastore( HostSystemDetailBase r, HostModels vms )
		{
			( (Models.Responses.v20131013.HostSystemDetail)r ).Datastores = EnumerateDatastores2( vms );
		}

		/// <summary>
		/// 現在稼働中のホストのポートグループを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vms"></param>
		internal override void SetPortGroups( HostSystemDetailBase r, HostModels vms )
		{
			( (Models.Responses.v20131013.HostSystemDetail)r ).PortGroups = EnumeratePortGroups( vms );
		}

		/// <summary>
		/// データストアを列挙する
		/// </summary>
		/// <param name="vms"></param>
		/// <returns></returns>
		internal Models.Common.v20131013.DatastoreDetails EnumerateDatastores2( HostModels vms )
		{
			// The host's designator supplies the virtual view path that prefixes the datastore
			// paths.
			IHostLogic hostLogic = LogicFactory.Get<IHostLogic>();
			IDatastoreLogic datastoreLogic = LogicFactory.Get<IDatastoreLogic>();
			Models.Common.v20131013.HostDesignator designator = hostLogic.GetHostDesignator( vms );
			// Unlike the inherited EnumerateDatastores, this overload takes the view path and
			// returns the v20131013 collection.
			return datastoreLogic.EnumerateDatastores2( vms.Machine, designator.VirtualViewPath );
		}
	}
}
