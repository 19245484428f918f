using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Logics.Impl.v20120304;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Base;
using ZenvoNor.WebConnector.Models.Common.v20120304;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using LogicalNetworkBase = ZenvoNor.WebConnector.Models.Responses.v20120304.LogicalNetworkBase;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /{network-path}に使用するビジネスロジック
	/// </summary>
	public class LogicalNetworkLogic : v20120304.LogicalNetworkLogic
	{
		/// <summary>
		/// LogicalNetworkを生成する
		/// </summary>
		/// <returns></returns>
		internal override LogicalNetworkBase CreateLogicalNetwork()
		{
			// Override so the inherited logic builds this version's LogicalNetwork response type.
			return new LogicalNetwork();
		}

		/// <summary>
		/// PortGroupDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual PortGroupDetail CreatePortGroupDetail()
		{
			// Virtual so a later version can substitute a derived port group type.
			return new PortGroupDetail();
		}

		/// <summary>
		/// PortGroupDetail固有の値を設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="vlan"></param>
		internal virtual void SetPortGroupDetailData( PortGroupDetail r, VlanDefinition vlan )
		{
		}

		/// <summary>
		/// IPAddressPoolを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual IPAddressPool CreateIPAddressPool()
		{
			// Virtual so a later version can substitute a derived pool type.
			return new IPAddressPool();
		}
	}
}
