/*
 * Serializable collection of ResourcePool items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ResourcePoolCollection : ModelCollection<ResourcePool>
    {
    }
}
