namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 多対多の関係にあるOSカスタマイズのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "OsCustomSettingRelationCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OsCustomSettingRelationCollection : ModelCollection<OsCustomSettingRelation>
    {
    }
}
