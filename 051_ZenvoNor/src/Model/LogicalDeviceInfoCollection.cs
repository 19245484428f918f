using System.Runtime.Serialization;


namespace ZenvoNor.Model
{
	/// <summary>ロジカルデバイスリスト操作</summary>
	[CollectionDataContract]
	public class LogicalDeviceInfoCollection: ModelCollection<LogicalDeviceInfo>
	{
		/// <summary コンストラクタ</summary>
		public LogicalDeviceInfoCollection()
		{
		}
	}
}
