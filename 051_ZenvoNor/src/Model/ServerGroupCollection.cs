using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    ///サーバグループ情報(SERVER_GROUP)リスト
    ///</summary>
    [CollectionDataContract]
    public class ServerGroupCollection : ModelCollection<ServerGroup> { }
}
