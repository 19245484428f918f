using System.Runtime.Serialization;
using ZenvoNor.Model;


namespace ZenvoNor.Model
{
  /// <summary>
  /// Serializable list of Machine records, written as a collection rather than an object.
  /// </summary>
  [CollectionDataContract]
  public class MachineCollection : ModelCollection<Machine>
    {

    } // End of class MachineCollection
} // End of namespace ZenvoNor.Model
