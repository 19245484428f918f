using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リンクアグリゲーション情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class LinkAggregationCollection : ModelCollection<LinkAggregation>
    {
    }
}
