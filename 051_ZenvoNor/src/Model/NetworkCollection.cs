namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// ネットワークのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "NetworkCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class NetworkCollection : ModelCollection<Network>
    {
    }
}
