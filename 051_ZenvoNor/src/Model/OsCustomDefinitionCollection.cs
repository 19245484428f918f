namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// OSカスタマイズ定義のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "OsCustomDefinitionCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OsCustomDefinitionCollection : ModelCollection<OsCustomDefinition>
    {
    }
}
