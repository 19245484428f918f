using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクコントローラ情報のコレクションを保持します。
    /// </summary>
    [CollectionDataContract]
    public class DiskControllerCollection : ModelCollection<DiskController>
    {
    }
}
