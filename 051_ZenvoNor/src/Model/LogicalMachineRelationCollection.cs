/*
 * Serializable collection of LogicalMachineRelation items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class LogicalMachineRelationCollection : ModelCollection<LogicalMachineRelation>
    {
    }
}
