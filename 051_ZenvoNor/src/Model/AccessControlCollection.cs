using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// アクセス制御情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class AccessControlCollection : ModelCollection<AccessControl>
    {
    }
}
