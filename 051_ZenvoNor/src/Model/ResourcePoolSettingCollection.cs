/*
 * Serializable collection of ResourcePoolSetting items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class ResourcePoolSettingCollection : ModelCollection<ResourcePoolSetting>
    {
    }
}
