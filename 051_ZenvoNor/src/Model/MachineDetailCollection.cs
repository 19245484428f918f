/*
 * A serializable collection of MachineDetail items that adds nothing to ModelCollection.
 */
#region using

using System.Runtime.Serialization;

#endregion


namespace ZenvoNor.Model
{
    [CollectionDataContract]
    public class MachineDetailCollection : ModelCollection<MachineDetail>
    {

    }
}
