/*
 * Serializable collection of HardwarePartsStatus items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class HardwarePartsStatusCollection : ModelCollection<HardwarePartsStatus>
    {
    }
}
