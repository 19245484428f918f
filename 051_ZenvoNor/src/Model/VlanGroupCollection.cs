using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// VLANグループモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract()]
	public class VlanGroupCollection : ModelCollection<VlanGroup>
	{
	}
}
