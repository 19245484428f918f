using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リンクアグリゲーション 情報リレーションのコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class LinkAggregationRelationCollection : ModelCollection<LinkAggregationRelation>
    {
    }
}
