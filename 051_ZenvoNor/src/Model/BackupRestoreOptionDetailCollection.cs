namespace ZenvoNor.Model {
    using System.Runtime.Serialization;

    /// <summary>
    /// BACKUPRESTORE_OPTION_DETAIL のコレクション クラスです。
    /// </summary>
    [CollectionDataContract]
    public class BackupRestoreOptionDetailCollection : ModelCollection<BackupRestoreOptionDetail> {

    }
}
