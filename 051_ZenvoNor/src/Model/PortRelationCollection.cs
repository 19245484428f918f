using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// ネットワークポートリレーションモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class PortRelationCollection : ModelCollection<PortRelation> {
	}
}
