using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>仮想ネットワークスコープリスト操作</summary>
	[CollectionDataContract]
	public class VirtualNetworkScopeCollection : ModelCollection<VirtualNetworkScope>
	{
	}
}
