using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>サービスプロファイルリスト操作</summary>
	[CollectionDataContract]
	public class OsServiceProfileCollection : ModelCollection<OsServiceProfile>
	{
	}
}
