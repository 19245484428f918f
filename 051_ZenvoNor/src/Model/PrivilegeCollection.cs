namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 権限のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "PrivilegeCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class PrivilegeCollection : ModelCollection<Privilege>
    {
    }
}
