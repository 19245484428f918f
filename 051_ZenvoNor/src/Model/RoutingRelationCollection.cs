using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// 経路リレーションモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class RoutingRelationCollection : ModelCollection<RoutingRelation>
	{
	}
}
