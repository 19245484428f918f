using System.Runtime.Serialization;
using ZenvoNor.Model;


namespace ZenvoNor.Model
{
  /// <summary>
  /// Serializable list of Manager records, written as a collection rather than an object.
  /// </summary>
  [CollectionDataContract]
  public class ManagerCollection : ModelCollection<Manager>
  {

  } // End of class ManagerCollection
} // End of namespace ZenvoNor.Model
