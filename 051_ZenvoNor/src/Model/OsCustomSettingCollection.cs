namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// OSカスタマイズのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "OsCustomSettingCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OsCustomSettingCollection : ModelCollection<OsCustomSetting>
    {
    }
}
