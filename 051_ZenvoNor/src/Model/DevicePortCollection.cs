using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// ネットワークポートモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class DevicePortCollection : ModelCollection<DevicePort> {
	}
}
