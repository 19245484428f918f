/*
 * Serializable collection of ResourcePoolCompound items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ResourcePoolCompoundCollection : ModelCollection<ResourcePoolCompound>
    {
    }
}
