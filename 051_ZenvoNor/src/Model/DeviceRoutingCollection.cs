using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// 経路モデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class DeviceRoutingCollection : ModelCollection<DeviceRouting>
	{
	}
}
