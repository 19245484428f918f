namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// ロールのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "RoleCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class RoleCollection : ModelCollection<Role>
    {
    }
}
