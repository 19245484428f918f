using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 拡張パラメータのコレクション
	/// </summary>
	[CollectionDataContract]
	public class ExtendedParameterCollection : ModelCollection<ExtendedParameter> {
	}
}
