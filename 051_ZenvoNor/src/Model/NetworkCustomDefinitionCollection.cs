namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// ネットワークカスタマイズ定義のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "NetworkCustomDefinitionCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class NetworkCustomDefinitionCollection : ModelCollection<NetworkCustomDefinition>
    {
    }
}
