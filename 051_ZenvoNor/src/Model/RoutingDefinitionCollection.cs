using System.Runtime.Serialization;


namespace ZenvoNor.Model
{
	/// <summary>ルーティング定義リスト操作</summary>
	[CollectionDataContract]
	public class RoutingDefinitionCollection: ModelCollection<RoutingDefinition>
	{
		/// <summary>コンストラクタ</summary>
		public RoutingDefinitionCollection()
		{
		}
	}
}
