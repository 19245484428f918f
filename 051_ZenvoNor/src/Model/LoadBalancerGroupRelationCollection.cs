using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ロードバランサグループ 情報リレーションのコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class LoadBalancerGroupRelationCollection : ModelCollection<LoadBalancerGroupRelation>
    {
    }
}
