/*
 * Serializable collection of HardwarePartsStatusHistory items; it adds no members to
 * ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class HardwarePartsStatusHistoryCollection : ModelCollection<HardwarePartsStatusHistory>
    {
    }
}
