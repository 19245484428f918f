/*
 * Gives DataContractSerializer a concrete collection type for Protocol items.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ProtocolCollection : ModelCollection<Protocol> { }
}
