/*
 * Declares a data-contract collection of ComputerSystemProfile items built on ModelCollection.
 */
namespace ZenvoNor.Model
{
    [System.Runtime.Serialization.CollectionDataContractAttribute()]
    public class ComputerSystemProfileCollection : ModelCollection<ComputerSystemProfile>
    { }
}
