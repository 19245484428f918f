using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>VlanSettingリスト操作</summary>
	[CollectionDataContract]
	public class OverlayVlanSettingCollection: ModelCollection<OverlayVlanSetting>
	{
	}
}
