namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 操作対象のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "OperationTargetCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OperationTargetCollection : ModelCollection<OperationTarget>
    {
    }
}
