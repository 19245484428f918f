using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクコントローラ 情報リレーションのコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class DiskControllerRelationCollection : ModelCollection<DiskControllerRelation>
    {
    }
}
