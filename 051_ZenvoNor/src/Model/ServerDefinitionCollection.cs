using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    // 6.4[C] クラウド対応＞物理サーバプール設定機能
    
    /// <summary>
    ///サーバ定義情報(SERVER_DEFINITION)リスト
    /// </summary>
    [CollectionDataContract]
    public class ServerDefinitionCollection : ModelCollection<ServerDefinition> { }
}
