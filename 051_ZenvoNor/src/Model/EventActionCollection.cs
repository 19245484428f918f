/*
 * Gives DataContractSerializer a concrete, named collection type for EventAction items.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class EventActionCollection : ModelCollection<EventAction> { }
}
