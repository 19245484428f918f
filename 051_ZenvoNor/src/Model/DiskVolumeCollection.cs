using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクボリューム情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class DiskVolumeCollection : ModelCollection<DiskVolume>
    {
    }
}
