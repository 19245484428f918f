using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// VLANモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class DeviceVlanCollection : ModelCollection<DeviceVlan> {
	}
}
