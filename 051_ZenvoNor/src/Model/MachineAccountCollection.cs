/*
 * Gives DataContractSerializer a concrete collection type for MachineAccount items.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class MachineAccountCollection : ModelCollection<MachineAccount> { }
}
