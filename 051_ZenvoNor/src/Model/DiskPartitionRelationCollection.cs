using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクパーティション 情報リレーションのコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class DiskPartitionRelationCollection : ModelCollection<DiskPartitionRelation>
    {
    }
}
