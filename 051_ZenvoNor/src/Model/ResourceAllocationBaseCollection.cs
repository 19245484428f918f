/*
 * Serializable collection of ResourceAllocationBase items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ResourceAllocationBaseCollection : ModelCollection<ResourceAllocationBase>
    {
    }
}
