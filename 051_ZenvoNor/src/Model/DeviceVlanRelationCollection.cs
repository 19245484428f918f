using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// VLANのリレーションモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class DeviceVlanRelationCollection : ModelCollection<DeviceVlanRelation> {
	}
}
