using System.Runtime.Serialization;
using ZenvoNor.Model;


namespace ZenvoNor.Model
{
  /// <summary>
  /// Serializable list of PartsGroup records, written as a collection rather than an object.
  /// </summary>
  [CollectionDataContract]
  public class PartsGroupCollection : ModelCollection<PartsGroup>
    {

    } // End of class PartsGroupCollection
} // End of namespace ZenvoNor.Model
