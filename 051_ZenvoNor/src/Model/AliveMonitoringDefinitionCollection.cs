namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 生存監視定義のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "AliveMonitoringDefinitionCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class AliveMonitoringDefinitionCollection : ModelCollection<AliveMonitoringDefinition>
    {
    }
}
