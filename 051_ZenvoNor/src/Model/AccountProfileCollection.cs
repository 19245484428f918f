using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>アカウントプロファイルリスト操作</summary>
	[CollectionDataContract]
	public class AccountProfileCollection : ModelCollection<AccountProfile>
	{
	}
}
