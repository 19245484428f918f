/*
 * Runs a datastore file operation as a fixed sequence of steps, with subclasses supplying each
 * step through the abstract members. WorkerImpl first builds a trace string and the target path,
 * then gets a connection and finds the host for VMServer. It then calls PreProcess and CreateTask,
 * waits for the task, and calls PostProcess. The connection, host, task and operationPath are kept
 * in protected fields along the way, so later steps can read what earlier ones set.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class DatastoreFileOperation : EntityOperation
    {
        #region Fields

        protected Model.Manager vmServerManager;
        protected Model.DiskPartition datastore;
        private string folderPath;

        private string ParamString;
        protected string operationPath;

        #endregion

        #region implement

        protected abstract string GetParamString();
        protected abstract string GetOpeartionPath();
        protected abstract Connection GetConnection();
        protected abstract void PreProcess();
        protected abstract Task CreateTask();
        protected abstract void PostProcess();

        #endregion

        #region Properties

        public Model.Manager VMServer
        {
            get { return vmServerManager; }
        }
        public Model.DiskPartition Datastore
        {
            get { return datastore; }
        }
        
        /// <summary>
        /// Adds a trailing slash unless the path is null, empty or already ends with one, so "vm"
        /// becomes "vm/" and "vm/" stays as it is; null and empty come back unchanged.
        /// </summary>
        protected string normalizeFolderPath
        {
            get
            {
                if ( String.IsNullOrEmpty( FolderPath ) ) return FolderPath;
                if ( FolderPath.EndsWith( "/" ) ) return FolderPath;
                return String.Format( "{0}/", FolderPath );
            }
        }

        public string FolderPath
        {
            get { return folderPath; }
        }

        #endregion

        #region Constructor

        protected Connection conn;
        protected HostSystem host;
        protected Task task;
        public DatastoreFileOperation( Model.Manager manager, Model.Manager vmServer,
            Model.DiskPartition datastore, string folderPath, int timeout )
            : base( manager, timeout )
        {
            this.vmServerManager = vmServer;
            this.datastore = datastore;
            this.folderPath = folderPath;
        }

        #endregion

        /// <summary>
        /// Progress goes to 5, 10 and 20 before PreProcess, to 50 only after the task finishes, and
        /// to 100 after PostProcess. PreProcess runs after host is set, so it can use conn and
        /// host.
        /// </summary>
        protected override void WorkerImpl()
        {
            ParamString = GetParamString();
            VMwareOperation.Trace.Log( "called : " + ParamString );

            operationPath = GetOpeartionPath();

            ProgressPercentage = 5;

            conn = GetConnection();

            ProgressPercentage = 10;

            host = FindHostSystem( conn, VMServer );

            ProgressPercentage = 20;

            PreProcess();

            task = CreateTask();

            WaitFor( task );

            ProgressPercentage = 50;

            PostProcess();

            ProgressPercentage = 100;

            VMwareOperation.Trace.Log( "ok : " + ParamString );
        }

        /// <summary>
        /// Builds a bracketed datastore path: ("ds1", "vm") gives "[ds1] vm" and ("ds1", null or
        /// "") gives "[ds1]". The folder is used exactly as passed, with no slash added.
        /// </summary>
        protected string GetOperationPath( string datastore, string folder )
        {
            string resultString = String.Format( "[{0}]", datastore );
            if ( !String.IsNullOrEmpty( folder ) )
            {
                resultString = String.Format( "{0} {1}", resultString, folder );
            }

            return resultString;
        }
    }
}
