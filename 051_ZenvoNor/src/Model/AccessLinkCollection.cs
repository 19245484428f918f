using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// アクセスリンク情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class AccessLinkCollection : ModelCollection<AccessLink>
    {
    }
}
