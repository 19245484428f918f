using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Logics.Impl.v20130406
{
	/// <summary>
	/// /{network-path}に使用するビジネスロジック
	/// </summary>
	public class LogicalNetworkLogic : v20121020.LogicalNetworkLogic
	{
		/// <summary>
		/// LogicalNetworkを生成する
		/// </summary>
		/// <returns></returns>
		internal override LogicalNetworkBase CreateLogicalNetwork()
		{
			// Override so the inherited network logic returns this version's LogicalNetwork type.
			return new LogicalNetwork();
		}
	}
}
