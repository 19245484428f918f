namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 生存監視プロファイルのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "MonitoringProfileCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class MonitoringProfileCollection : ModelCollection<MonitoringProfile>
    {
    }
}
