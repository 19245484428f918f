using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ボリュームグループ情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class VolumeGroupCollection : ModelCollection<VolumeGroup>
    {
    }
}
