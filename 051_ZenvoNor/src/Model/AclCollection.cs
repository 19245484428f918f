using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// L3スイッチ(ASA)ACEモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class AclCollection : ModelCollection<Acl>
	{
	}
}
