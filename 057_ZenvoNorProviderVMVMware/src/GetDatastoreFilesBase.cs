/*
 * Lists the contents of one datastore folder and reconciles the stored records for that folder
 * with what the host reports. CreateTask refreshes the host's datastore browser and starts a
 * search on operationPath. PostProcess reads the search results, converts them into DatastoreFile
 * models for Files, and deletes stored records that the search no longer backs. The private
 * helpers decide path relations by plain string prefixes on the "[datastore] folder" form that
 * operationPath and the stored names share.
 */
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class GetDatastoreFilesBase : DatastoreFileOperation, IGetDatastoreFiles
    {
        #region Implement IGetDatastoreFiles

        private DatastoreFile[] files;
        public DatastoreFile[] Files
        {
            get { return files; }
        }

        #endregion

        #region Constructor
        public GetDatastoreFilesBase( Manager manager, Manager vmServer, DiskPartition datastore,
            string folderPath )
            : base( manager, vmServer, datastore, folderPath, GetTimeout( "GetDatastoreFiles", 3600 ) )
        {
            // CBテスト用：トレース情報記録
            Logger = VM.VMware.Logger.Information;
        }

        #endregion
        protected override string GetParamString()
        {
            return this.Datastore.Name + "/" + FolderPath;
        }

        protected override string GetOpeartionPath()
        {
            return GetOperationPath( this.Datastore.Name, this.FolderPath );
        }

        protected override void PreProcess()
        {
            // do nothing
        }

        protected override Task CreateTask()
        {
            this.host.RefreshDatastoreBrowser();

            HostDatastoreBrowserUtils browser = new HostDatastoreBrowserUtils( new HostDatastoreBrowser( conn, host.DatastoreBrowser ) );

            return browser.SearchDatastore( operationPath );
        }

        /// <summary>
        /// deleteList starts as every stored record whose name begins with operationPath.
        /// currentFileList is then split off as the records directly in the folder, so deleteList
        /// keeps only deeper entries. If the search finds nothing, all of these records are deleted
        /// and Files is left unassigned. Otherwise a found folder spares the deeper records under
        /// it, and a found item that matches a direct record takes over its VirtualDiskType and
        /// spares that record. Whatever is left in both lists is then deleted.
        /// </summary>
        protected override void PostProcess()
        {
            VimApi.HostDatastoreBrowserSearchResults results = task.GetDataObjectResults<VimApi.HostDatastoreBrowserSearchResults>();
            FileInfoObject[] fileInfos = FileInfoObject.CreateFileInfoObject( results, true );
            List<DatastoreFile> dbFiles = DbUtil.GetDatastoreFile( this.Datastore );

            List<DatastoreFile> deleteList = dbFiles.FindAll( f => IsFileUnderCurrentDirectory( f.Name ) );
            List<DatastoreFile> currentFileList = deleteList.FindAll( f => IsFileOnCurrentDirectory( f.Name ) );
            deleteList.RemoveAll( u => currentFileList.Exists( c => u.Identifier == c.Identifier ) );

            if ( fileInfos == null || fileInfos.Length == 0 )
            {
                DbUtil.DeleteDatastoreFile( this.Datastore, deleteList.Concat( currentFileList ).ToArray() );
                return;
            }

            List<DatastoreFile> result = new List<DatastoreFile>();

            foreach ( FileInfoObject fi in fileInfos )
            {
                VMwareFileInfo vFile = VMwareFileInfo.Convert( fi );

                if ( fi.Type == DatastoreFileType.Folder )
                {
                    deleteList.RemoveAll( m => IsExistFolder( m.Name, vFile ) );
                }
                DatastoreFile dbFile = currentFileList.Find( m => IsExistFile( m.Name, vFile ) );
                if ( dbFile != null )
                {
                    vFile.Model.VirtualDiskType = dbFile.VirtualDiskType;
                    currentFileList.Remove( dbFile );
                }
                result.Add( vFile.Model );
            }

            DbUtil.DeleteDatastoreFile( this.Datastore, deleteList.Concat( currentFileList ).ToArray() );
            this.files = result.ToArray();
        }

        /// <summary>
        /// 指定したデータストアファイルパスがカレントディレクトリの直下にあるかどうかを判定する
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool IsFileOnCurrentDirectory( string filePath )
        {
            if ( !IsFileUnderCurrentDirectory( filePath ) ) return false;
            // With FolderPath "vm/" the path is "[ds1] vm/", so "[ds1] vm/a.vmdk" leaves "a.vmdk"
            // and counts as direct, while "[ds1] vm/sub/b.vmdk" leaves "sub/b.vmdk" and does not.
            return !filePath.Replace( operationPath, "" ).Contains( "/" );
        }

        /// <summary>
        /// 指定したデータストアファイルパスがカレントディレクトリ以下に存在するかどうかを判定する
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool IsFileUnderCurrentDirectory( string filePath )
        {
            return IsFileUnderCurrentDirectory( filePath, operationPath );
        }

        private bool IsFileUnderCurrentDirectory( string filePath, string folderPath )
        {
            // Null, empty or whitespace names are never counted as under a folder; otherwise the
            // test is StartsWith on the raw strings.
            if ( string.IsNullOrWhiteSpace( filePath ) ) return false;
            return filePath.StartsWith( folderPath );
        }

        /// <summary>
        /// ファイル情報が既存のファイルと等しいかを判定する
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool IsExistFile( string filePath, VMwareFileInfo info )
        {
            // With no FolderPath the expected name is "[ds1] a.vmdk"; otherwise it is
            // operationPath plus the found name, for example "[ds1] vm/" + "a.vmdk".
            string checkPath = string.IsNullOrWhiteSpace( this.FolderPath ) ?
                GetOperationPath( this.Datastore.Name, info.Model.Name ) : operationPath + info.Model.Name;
            return string.Compare( filePath, checkPath ) == 0;
        }

        /// <summary>
        /// ファイル情報がフォルダであり、それが既存のフォルダに含まれるかを判定する
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool IsExistFolder( string filePath, VMwareFileInfo info )
        {
            string checkPath = string.IsNullOrWhiteSpace( this.FolderPath ) ?
                GetOperationPath( this.Datastore.Name, info.Model.Name ) : operationPath + info.Model.Name;
            // Uses the same path rule as IsExistFile but as a prefix test, so a found folder "sub"
            // keeps every deeper record whose name starts with its path, such as "[ds1]
            // vm/sub/b.vmdk".
            return IsFileUnderCurrentDirectory( filePath, checkPath );
        }
    }
}
