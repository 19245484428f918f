using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// ネットワークデバイスリレーションモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class NetworkDeviceRelationCollection : ModelCollection<NetworkDeviceRelation>
	{
	}
}
