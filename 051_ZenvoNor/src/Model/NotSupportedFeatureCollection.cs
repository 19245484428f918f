namespace ZenvoNor.Model
{
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// サポート機能のコレクションを表すクラスです。
    /// </summary>
    /// <remarks>
    /// 定義検査ではサポートしていないハードウェア/ソフトウェアの機能情報を含める
    /// </remarks>
    [CollectionDataContract(Name = "NotSupportedFeatureCollection", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class NotSupportedFeatureCollection : ModelCollection<NotSupportedFeature>
    {
    }
}
