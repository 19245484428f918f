namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 監視対象設定のコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "MonitoringSettingCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class MonitoringSettingCollection : ModelCollection<MonitoringSetting>
    {
    }
}
