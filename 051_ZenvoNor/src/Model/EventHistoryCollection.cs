/*
 * Gives DataContractSerializer a concrete collection type for EventHistory items.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class EventHistoryCollection : ModelCollection<EventHistory> { }
}
