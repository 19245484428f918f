using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクアレイ情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class DiskArrayCollection : ModelCollection<DiskArray>
    {
    }
}
