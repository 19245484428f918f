using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// パーツ情報(PARTS_GROUP_RELATION)
    /// </summary>
    [CollectionDataContract]
    public class PartsGroupRelationCollection : ModelCollection<PartsGroupRelation> { }
}
