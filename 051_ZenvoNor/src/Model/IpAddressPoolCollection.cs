namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// IPアドレスプールのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "IpAddressPoolCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class IpAddressPoolCollection : ModelCollection<IpAddressPool>
    {
    }
}
