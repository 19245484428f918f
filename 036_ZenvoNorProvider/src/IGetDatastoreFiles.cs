namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetDatastoreFilesの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetDatastoreFiles : IDatastoreFileOperation {

        /// <summary>
        /// データストア上のファイル一覧を返します。
        /// </summary>
        DatastoreFile[] Files { get; }

    }

    /// <summary>
    /// IGetDatastoreFilesの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetDatastoreFilesFactory : IOperationFactory {

        /// <summary>
        /// IGetDatastoreFilesを作成します。
        /// </summary>
        /// <param name="manager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServer">操作対象の仮想サーバです。</param>
        /// <param name="datastore">操作対象のデータストアです。</param>
        /// <param name="folderPath">配下のファイルを取得する対象フォルダのパスです。ファイル一覧取得の場合はnullが渡されます。</param>
        IGetDatastoreFiles GetDatastoreFiles( Manager manager, Manager vmServer, DiskPartition datastore, string folderPath );

    }

}
