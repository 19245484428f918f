using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>サービス設定リスト操作</summary>
	[CollectionDataContract]
	public class OsServiceSettingCollection : ModelCollection<OsServiceSetting>
	{
	}
}
