/*
 * Deletes one file or folder on a datastore by filling in the steps of DatastoreFileOperation,
 * with the target path built as "[datastore] folder/name" from the slash-normalized folder. Before
 * a folder is removed, PreProcess searches it and refuses to go on if anything is found. After a
 * plain file is removed, PostProcess drops the matching record from the database store. CreateTask
 * and GetConnection are still left to subclasses.
 */
using System;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class DeleteDatastoreFileBase : DatastoreFileOperation, Provider.IDeleteDatastoreFile
    {
        #region Implement IDeleteDatastoreFile
        
        private DatastoreFile file;

        public DatastoreFile File
        {
            get { return file; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The timeout is looked up under the key "DeleteDatastoreFile", with 3600 passed as the
        /// second argument.
        /// </summary>
        public DeleteDatastoreFileBase( Manager manager, Manager vmServer, DiskPartition datastore,
            string folderPath, DatastoreFile file )
            : base( manager, vmServer, datastore, folderPath, GetTimeout( "DeleteDatastoreFile", 3600 ) )
        {
            this.file = file;
        }

        #endregion

        protected override string GetParamString()
        {
            string resultString = this.Datastore.Name + "/" + this.normalizeFolderPath;
            if ( file != null )
            {
                resultString += file.Name;
            }
            return resultString;
        }

        /// <summary>
        /// For datastore "ds1", folder "vm" and file "a.vmdk" this yields "[ds1] vm/a.vmdk"; with
        /// no folder and no file name it is "[ds1] " with the trailing space kept.
        /// </summary>
        protected override string GetOpeartionPath()
        {
            string resultString = String.Format( "[{0}] ", this.Datastore.Name );
            if ( !String.IsNullOrEmpty( this.normalizeFolderPath ) )
            {
                resultString = String.Format( "{0}{1}", resultString, normalizeFolderPath );
            }
            if ( file != null && !String.IsNullOrEmpty( file.Name ) )
            {
                resultString = String.Format( "{0}{1}", resultString, file.Name );
            }
            return resultString;
        }

        protected override void PreProcess()
        {
            if ( file.Type == DatastoreFileType.Folder )
            {
                PreProcessForFolder();
            }
        }

        protected override void PostProcess()
        {
            if ( file.Type == DatastoreFileType.DatastoreFile )
            {
                PostProcessForDatastoreFile();
            }
        }

        /// <summary>
        /// Refreshes the host's datastore browser, then searches operationPath and waits for that
        /// search. A non-empty result means the folder still holds entries, and the
        /// OperationException thrown here stops the run before CreateTask is reached.
        /// </summary>
        private void PreProcessForFolder()
        {
            this.host.RefreshDatastoreBrowser();

            HostDatastoreBrowserUtils browser = new HostDatastoreBrowserUtils( new HostDatastoreBrowser( conn, host.DatastoreBrowser ) );
            Task searchDatastore = browser.SearchDatastore( operationPath );

            this.WaitFor( searchDatastore );

            VimApi.HostDatastoreBrowserSearchResults results = searchDatastore.GetDataObjectResults<VimApi.HostDatastoreBrowserSearchResults>();
            FileInfoObject[] fileInfos = FileInfoObject.CreateFileInfoObject( results, true );
            if ( fileInfos.Length != 0 )
            {
                throw new OperationException( String.Format( Resource.CanNotDeleteFolderExistFile, operationPath ) );
            }
        }

        /// <summary>
        /// Takes the first stored record whose Name equals operationPath in a case-sensitive
        /// comparison and deletes only that one. If no record matches, nothing is deleted.
        /// </summary>
        protected void PostProcessForDatastoreFile()
        {
            DatastoreFile finfo = null;
            foreach ( DatastoreFile fileInfo in DbUtil.GetDatastoreFile( this.Datastore ) )
            {
                if ( String.Compare( fileInfo.Name, operationPath ) == 0 )
                {
                    finfo = fileInfo;
                    break;
                }
            }

            if ( finfo != null )
            {
                DbUtil.DeleteDatastoreFile( this.Datastore, finfo );
            }
        }
    }
}
