namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// シナリオアクセス履歴のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "ScenarioAccessHistoryCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class ScenarioAccessHistoryCollection : ModelCollection<ScenarioAccessHistory>
    {
    }
}
