using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// ユーザーアカウントモデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class UserAccountCollection : ModelCollection<UserAccount>
	{
	}
}
