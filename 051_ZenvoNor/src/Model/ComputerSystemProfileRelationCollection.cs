/*
 * Serializable collection of ComputerSystemProfileRelation items; it adds no members to
 * ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ComputerSystemProfileRelationCollection : ModelCollection<ComputerSystemProfileRelation>
    {
    }
}
