using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// ネットワークデバイスモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class NetworkDeviceCollection : ModelCollection<NetworkDevice>
	{
	}
}
