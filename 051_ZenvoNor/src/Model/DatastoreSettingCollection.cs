namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// データストアの設定のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "DatastoreSettingCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class DatastoreSettingCollection : ModelCollection<DatastoreSetting>
    {
    }
}
