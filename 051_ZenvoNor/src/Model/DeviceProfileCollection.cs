namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// デバイスプロファイルのコレクションを表すクラスです。
    /// </summary>
    [CollectionDataContract(Name = "DeviceProfileCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class DeviceProfileCollection : ModelCollection<DeviceProfile>
    {
    }
}
