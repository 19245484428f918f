using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ボリュームグループ 情報リレーションのコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class VolumeGroupRelationCollection : ModelCollection<VolumeGroupRelation>
    {
    }
}
