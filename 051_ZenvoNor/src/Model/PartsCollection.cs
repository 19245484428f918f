using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 部品のコレクション
	/// </summary>
	[CollectionDataContract]
	public class PartsCollection : ModelCollection<Parts> {
	}
}
