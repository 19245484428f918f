using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクパーティション情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class DiskPartitionCollection : ModelCollection<DiskPartition>
    {
    }
}
