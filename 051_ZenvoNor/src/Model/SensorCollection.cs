/*
 * Serializable collection of Sensor items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class SensorCollection : ModelCollection<Sensor>
    {
    }
}
