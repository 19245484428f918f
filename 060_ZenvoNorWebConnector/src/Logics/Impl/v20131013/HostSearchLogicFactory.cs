/*
 * Picks a search logic by key, case-insensitively: "hostsystem" gives the VM-server search,
 * "datastore" the datastore search, and any other key returns null.
 */
namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /hosts　のビジネスロジックファクトリ
	/// </summary>
	internal class HostSearchLogicFactory : LogicBase, ILogic
	{
		/// <summary>
		/// ビジネスロジックを生成する
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public IHostSearchLogic Create( string key )
		{
			switch ( key.ToLower() )
			{
				case "hostsystem":
					return LogicFactory.Get<HostSearchLogic_VMS>();

				case "datastore":
					return LogicFactory.Get<HostSearchLogic_Datastore>();

				default:
					return null;
			}
		}
	}
}
