/*
 * Holds the parameters for creating a datastore, either on a SCSI disk (VMFS) or on a remote NAS
 * share, and lets callers validate them and label them. The abstract base class holds the
 * datastore name and an optional storage I/O resource-management spec. Each subclass adds its own
 * target fields, implements Check() to report whether enough of them are set, and overrides
 * ToString() to give a short identifier for the target. ScsiLunSpec names a LUN by its world-wide
 * names and LUN number, and it is one of three ways a VMFS spec can point at its disk.
 */
using VimApi;

namespace ZenvoNor.Provider.VM.VMware {
    abstract class CreateDatastoreSpec {
        private string datastoreName;

        internal StorageIORMConfigSpec IormSpec {
            get;
            set;
        }

        abstract internal bool Check();

        internal string DatastoreName {
            get {
                return this.datastoreName;
            }

            set {
                this.datastoreName = value;
            }
        }
    }

    class CreateVmfsDatastoreSpec : CreateDatastoreSpec {
        private string devicePath;
        private string uniqueId;
        private ScsiLunSpec scsiLun;

        internal string DevicePath {
            get {
                return this.devicePath;
            }

            set {
                this.devicePath = value;
            }
        }

        internal string UniqueId {
            get {
                return this.uniqueId;
            }

            set {
                this.uniqueId = value;
            }
        }

        internal ScsiLunSpec ScsiLun {
            get {
                return this.scsiLun;
            }

            set {
                this.scsiLun = value;
            }
        }

        /// <summary>
        /// Valid only when a datastore name is set and at least one disk locator is present: a
        /// device path, a unique id or a SCSI LUN spec. Any one of these is enough.
        /// </summary>
        internal override sealed bool Check() {
            if (string.IsNullOrEmpty(this.DatastoreName)) {
                return false;
            }
            if (string.IsNullOrEmpty(this.DevicePath) &&
                string.IsNullOrEmpty(this.UniqueId) &&
                this.ScsiLun == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the most specific locator available, in the order unique id, device path, then
        /// LUN spec. It falls back to the datastore name when none of these is set.
        /// </summary>
        public override sealed string ToString() {
            if (!string.IsNullOrEmpty(this.UniqueId)) {
                return this.UniqueId;
            }
            if (!string.IsNullOrEmpty(this.DevicePath)) {
                return this.DevicePath;
            }
            if (this.ScsiLun != null) {
                return this.ScsiLun.ToString();
            }
            return this.DatastoreName;
        }
    }

    class CreateNasDatastoreSpec : CreateDatastoreSpec {
        /// <summary>
        /// A new NAS spec mounts read-write unless AccessMode is changed.
        /// </summary>
        private HostMountMode accessMode = HostMountMode.readWrite;
        private string remoteHost;
        private string remotePath;

        internal HostMountMode AccessMode {
            get {
                return this.accessMode;
            }

            set {
                this.accessMode = value;
            }
        }

        internal string RemoteHost {
            get {
                return this.remoteHost;
            }

            set {
                this.remoteHost = value;
            }
        }

        internal string RemotePath {
            get {
                return this.remotePath;
            }

            set {
                this.remotePath = value;
            }
        }

        /// <summary>
        /// All three of name, remote host and remote path must be non-empty; the access mode is not
        /// checked.
        /// </summary>
        internal override sealed bool Check() {
            if (string.IsNullOrEmpty(this.DatastoreName)) {
                return false;
            }
            if (string.IsNullOrEmpty(this.RemoteHost)) {
                return false;
            }
            if (string.IsNullOrEmpty(this.RemotePath)) {
                return false;
            }
            return true;
        }

        public override sealed string ToString() {
            // Gives host:path. For example, RemoteHost "nas1" and RemotePath "/vol/ds" give
            // "nas1:/vol/ds".
            return string.Format("{0}:{1}", this.RemoteHost, this.RemotePath);
        }
    }

    class ScsiLunSpec {
        private string nodeWorldWideName;
        private string portWorldWideName;
        /// <summary>
        /// Stays -1 until a LUN number is assigned, so ToString shows -1 for an unset LUN.
        /// </summary>
        private int lunNumber = -1;

        internal string NodeWorldWideName {
            get {
                return this.nodeWorldWideName;
            }

            set {
                this.nodeWorldWideName = value;
            }
        }

        internal string PortWorldWideName {
            get {
                return this.portWorldWideName;
            }

            set {
                this.portWorldWideName = value;
            }
        }

        internal int LunNumber {
            get {
                return this.lunNumber;
            }

            set {
                this.lunNumber = value;
            }
        }

        public override string ToString() {
            // The port world-wide name is preferred, and the node name is used only when the port
            // name is null or empty. With node "n", no port and LUN 2, the result is "(n,2)".
            string targetName = !string.IsNullOrEmpty(this.PortWorldWideName) ? this.PortWorldWideName : this.NodeWorldWideName;
            return string.Format("({0},{1})", targetName, this.LunNumber);
        }
    }
}
