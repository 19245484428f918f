using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 管理者と管理対象との紐付けのコレクション
	/// </summary>
	[CollectionDataContract]
	public class ManagerRelationCollection : ModelCollection<ManagerRelation> {
	}
}
