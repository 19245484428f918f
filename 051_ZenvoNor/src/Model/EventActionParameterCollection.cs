/*
 * Gives DataContractSerializer a concrete collection type for EventActionParameter items.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class EventActionParameterCollection : ModelCollection<EventActionParameter> { }
}
