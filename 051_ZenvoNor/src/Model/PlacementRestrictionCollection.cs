/*
 * Gives DataContractSerializer a concrete collection type for PlacementRestriction items.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class PlacementRestrictionCollection : ModelCollection<PlacementRestriction> { }
}
