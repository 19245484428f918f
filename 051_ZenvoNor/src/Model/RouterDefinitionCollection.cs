using System.Runtime.Serialization;


namespace ZenvoNor.Model
{
	/// <summary>ルーター定義リスト操作</summary>
	[CollectionDataContract]
	public class RouterDefinitionCollection: ModelCollection<RouterDefinition>
	{
		/// <summary Default コンストラクタ</summary>
		public RouterDefinitionCollection()
		{
		}
	}
}
