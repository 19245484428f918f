using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// 負荷分散装置グループモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class LoadBalancerGroupCollection : ModelCollection<LoadBalancerGroup>
	{
	}
}
