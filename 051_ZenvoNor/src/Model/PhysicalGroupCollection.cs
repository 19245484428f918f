using System.Runtime.Serialization;
using ZenvoNor.Model;


namespace ZenvoNor.Model
{
  /// <summary>
  /// Serializable list of PhysicalGroup records, written as a collection rather than an object.
  /// </summary>
  [CollectionDataContract]
  public class PhysicalGroupCollection : ModelCollection<PhysicalGroup>
    {

    } // End of class PhysicalGroupCollection
} // End of namespace ZenvoNor.Model
