namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// IPアドレスレンジのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "IpAddressRangeCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class IpAddressRangeCollection : ModelCollection<IpAddressRange>
    {
    }
}
