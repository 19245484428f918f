using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ACL関連のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class AclRelationCollection : ModelCollection<AclRelation>
    {
    }
}
