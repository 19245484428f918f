namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// プライベートVLANのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "PrivateVlanCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class PrivateVlanCollection : ModelCollection<PrivateVlan>
    {
    }
}
