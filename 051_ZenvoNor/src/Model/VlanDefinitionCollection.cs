namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// VLAN定義のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "VlanDefinitionCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class VlanDefinitionCollection : ModelCollection<VlanDefinition>
    {
    }
}
