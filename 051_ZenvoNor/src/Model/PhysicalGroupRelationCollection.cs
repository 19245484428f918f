using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 物理グループ対象紐付けのコレクション
	/// </summary>
	[CollectionDataContract]
	public class PhysicalGroupRelationCollection : ModelCollection<PhysicalGroupRelation> {
	}
}
