/*
 * Serializable collection of MachineSettings items; it adds no members to ModelCollection.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class MachineSettingsCollection : ModelCollection<MachineSettings>
    {
    }
}
