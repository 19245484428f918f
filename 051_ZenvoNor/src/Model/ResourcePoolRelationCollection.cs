/*
 * Serializable collection of ResourcePoolRelation items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ResourcePoolRelationCollection : ModelCollection<ResourcePoolRelation>
    {
    }
}
