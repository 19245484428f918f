using System;
using System.Linq;
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Class to manage StorageVolume by libvirt
    /// </summary>
    internal class LibvirtStorageVolume : LibvirtWrapperBase
    {
        private string              name;
        private VirStorageVolPtr    vptr;
        private string              xml;
        private XElement            root;
        private string              path;
        private string              formatType;                 // volume type (raw, qcow2, ...)
        private ulong               capacity;                   // bytes
        private ulong               allocation;                 // bytes
        private string              poolName;
        private string              poolUuid;
        private string              poolType;
        private ulong               poolCapacity;               // bytes
        private ulong               poolAllocation;             // bytes
        private string              backingStore;
        private string              aTime;
        private string              mTime;

        /// <summary>
        /// Property Name 
        /// </summary>
        internal string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Property Path 
        /// </summary>
        internal string Path
        {
            get
            {
                return path;
            }
        }

        /// <summary>
        /// Property FormatType 
        /// </summary>
        internal string FormatType
        {
            get
            {
                return formatType;
            }
        }

        /// <summary>
        /// Property Capacity 
        /// </summary>
        internal ulong Capacity
        {
            get
            {
                return capacity;
            }
        }

        /// <summary>
        /// Property Allocation 
        /// </summary>
        internal ulong Allocation
        {
            get
            {
                return allocation;
            }
        }

        /// <summary>
        /// Property PoolName 
        /// </summary>
        internal string PoolName
        {
            get
            {
                return poolName;
            }
        }

        /// <summary>
        /// Property PoolUuid 
        /// </summary>
        internal string PoolUuid
        {
            get
            {
                return poolUuid;
            }
        }

        /// <summary>
        /// Property PoolType 
        /// </summary>
        internal string PoolType
        {
            get
            {
                return poolType;
            }
        }

        /// <summary>
        /// Property PoolCapacity 
        /// </summary>
        internal ulong PoolCapacity
        {
            get
            {
                return poolCapacity;
            }
        }

        /// <summary>
        /// Property PoolAllocation 
        /// </summary>
        internal ulong PoolAllocation
        {
            get
            {
                return poolAllocation;
            }
        }

        /// <summary>
        /// Property BackingStore 
        /// </summary>
        internal string BackingStore
        {
            get
            {
                return backingStore;
            }
        }

        /// <summary>
        /// Property <see langword="ATime"/> 
        /// </summary>
        internal DateTime ATime
        {
            get
            {
                // aTime stays null when the volume XML has no timestamps element, so this converts
                // whatever UnixToDateTime makes of null.
                return Converter.UnixToDateTime(aTime);
            }
        }

        /// <summary>
        /// Property <see langword="MTime"/> 
        /// </summary>
        internal DateTime MTime
        {
            get
            {
                return Converter.UnixToDateTime(mTime);
            }
        }

        /// <summary>
        /// Check snapshot-support
        /// </summary>
        internal bool IsSnapshotSupported
        {
            get
            {
                // Supports snapshot for qcow2 format
                if (null != formatType && formatType.Equals(STORAGE_VOL_FORMAT_QCOW2))
                {
                    // supported
                    return true;
                }

                // not supported
                return false;
            }
        }

        /// <summary>
        /// Check delete-support
        /// </summary>
        internal bool CanDelete
        {
            get
            {
                if (string.IsNullOrEmpty(formatType))
                {
                    // only prepare for lvm target 
                    return (!string.IsNullOrEmpty(poolType) && poolType.Equals(STORAGE_POOL_TYPE_LOGICAL));
                }
                else if (formatType.Equals("dir"))
                {
                    // dir target is directory(lib/images)
                    return false;
                }

                // Any named format other than "dir" is deletable regardless of pool type.
                return true;
            }
        }

        /// <summary>
        /// Constructor for Pool Volume
        /// </summary>
        /// <param name="poolName">pool name</param>
        /// <param name="poolUuid">pool uuid</param>
        /// <param name="poolType">pool type</param>
        /// <param name="volumeName">volume name</param>
        /// <param name="vptr">volume pointer</param>
        internal LibvirtStorageVolume(string poolName, string poolUuid, string poolType, string volumeName, VirStorageVolPtr vptr)
        {
            // Pool fields are set before Update so they are in place even though Update reads only
            // the volume XML.
            this.poolName = poolName;
            this.poolUuid = poolUuid;
            this.poolType = poolType;
            this.name     = volumeName;
            // The pointer is freed at the end of Update, so it must not be used after
            // construction.
            this.vptr     = vptr;

            // Update volume info
            Update();
        }

        /// <summary>
        /// Constructor for saving meta data
        /// </summary>
        /// <param name="name">volume name</param>
        /// <param name="path">volume path (for file)</param>
        /// <param name="formatType">volume format type</param>
        /// <param name="poolName">pool name</param>
        internal LibvirtStorageVolume(string name, string path, string formatType, string poolName)
        {
            // This constructor never calls Update, so root stays null and CreateXml, CreateDiffXml
            // and the size fields cannot be used on such an instance.
            this.name       = name;
            this.path       = path;
            this.formatType = formatType;
            this.poolName   = poolName;
        }

        /// <summary>
        /// volume info parse for information
        /// </summary>
        private void Update()
        {
            // format volume info for XML
            try
            {
                // XML Description
                IntPtr retptr = virStorageVolGetXMLDesc(vptr, 0);
                // Everything below parses the same XML; root is kept so the clone-style CreateXml
                // and CreateDiffXml can copy from it later.
                xml = Convert(retptr);
                this.root = XElement.Parse(this.xml);

                // Target path
                    this.path = ParseStringElement(root.Element("target"), "path");

                // Capacity & Allocation
                this.capacity   = ParseUlongElement(root.Element("capacity"));
                // Capacity and allocation are read as byte counts from the volume XML.
                this.allocation = ParseUlongElement(root.Element("allocation"));

                // Format type
                this.formatType = ParseStringAttribute((root.Element("target")).Element("format"), "type");

                // Backing-store
                if (root.Element(XML_STORAGE_VOLUME_BACKINGSTORE) != null)
                {
                    // Backing store stays null for volumes that have no backingStore element.
                    this.backingStore = ParseStringElement(root.Element(XML_STORAGE_VOLUME_BACKINGSTORE), "path");
                }

                // TimeStamps
                if (root.Element("target").Element(XML_STORAGE_VOLUME_TIMESTAMPS) != null)
                {
                    aTime = ParseStringElement(root.Element("target").Element(XML_STORAGE_VOLUME_TIMESTAMPS), XML_STORAGE_VOLUME_ATIME);
                    mTime = ParseStringElement(root.Element("target").Element(XML_STORAGE_VOLUME_TIMESTAMPS), XML_STORAGE_VOLUME_MTIME);
                }
            }
            finally
            {
                // The volume pointer is released even when parsing throws, so each instance
                // consumes its pointer exactly once.
                Free(vptr);
            }
        }

        /// <summary>
        /// update pool size
        /// </summary>
        /// <param name="connection"></param>
        internal void UpdatePoolSize(LibvirtWrapper connection)
        {
            // A volume built without a pool name, or with no connection, keeps pool capacity and
            // allocation at zero.
            if (null == poolName || null == connection)
            {
                return;
            }

            LibvirtStoragePool pool = connection.GetStoragePool(poolName);
            if (null == pool)
            {
                // A pool that can no longer be found leaves the previous pool sizes unchanged.
                return;
            }
            poolCapacity     = pool.Capacity;
            poolAllocation   = pool.Allocation;
        }

        /// <summary>
        /// Create volume xml to create new volume
        /// </summary>
        /// <param name="newname"></param>
        /// <param name="allocate"></param>
        /// <param name="format"></param>
        /// <param name="pool"></param>
        /// <returns></returns>
        internal string CreateXml(string newname, bool allocate, string format, LibvirtStoragePool pool)
        {
            XElement element = CreateXElement(newname, allocate, format, pool);
            return element.ToString();
        }

        /// <summary>
        /// Create volume for differencing volume
        /// </summary>
        /// <param name="newname"></param>
        /// <param name="format"></param>
        /// <param name="pool"></param>
        /// <returns></returns>
        internal string CreateDiffXml(string newname, string format, LibvirtStoragePool pool)
        {
            // differencing volume is not fully allocated
            XElement element = CreateXElement(newname, false, format, pool);

            // Validate backing store
            if (element.Element(XML_STORAGE_VOLUME_BACKINGSTORE) != null)
            {
                // Block volumes cannot carry a backing store, so the copy is refused before any
                // element is removed.
                if (pool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_BLOCK)
                {
                    // backing store is not supported for block volume
                    throw new LibvirtOperationException(Resources.NOT_SUPPORTED_BACKINGSTORE);
                }
                
                // remove existing backing store
                Remove(element.Element(XML_STORAGE_VOLUME_BACKINGSTORE));
            }

            // Add back-store element
            element.Add(new XElement( XML_STORAGE_VOLUME_BACKINGSTORE, root.Descendants("target").Nodes()));

            // remove allocation
            Remove(element.Element("allocation"));

            return element.ToString();
        }

        /// <summary>
        /// create XElement for new volume
        /// </summary>
        /// <param name="newname"></param>
        /// <param name="allocate"></param>
        /// <param name="format"></param>
        /// <param name="pool"></param>
        /// <returns></returns>
        private XElement CreateXElement(string newname, bool allocate, string format, LibvirtStoragePool pool)
        {
            // The new volume starts as a deep copy of this volume's XML; the copy is edited while
            // root stays untouched.
            XElement element = new XElement(root);
            SetElement(element, "name", newname);
            
            // remove data from original volume

            // remove target path
            Remove(element.Element("target").Element("path"));

            // remove key
            Remove(element.Element(XML_STORAGE_VOLUME_KEY));

            // remove source
            Remove(element.Descendants("source"));

            // When allocate is true, allocation is set to capacity, e.g. capacity 10737418240
            // gives allocation 10737418240 for a fully allocated volume.
            if (allocate)
            {
                // new volume will have full same as capacity
                SetElement(element, "allocation", ParseStringElement(root, "capacity"));
            }
            else
            {
                // thin volume - keep current allocation
                SetElement(element, "allocation", ParseStringElement(root, "allocation"));
            }

            // replace format
            Remove(element.Descendants("format"));
            // A null format leaves the new volume with no format element at all.
            if (format != null)
            {
                element.Element("target").Add(new XElement("format", new XAttribute("type", format)));   
            }

            return element;
        }

        /// <summary>
        /// Create volume xml to create new volume
        /// </summary>
        /// <returns></returns>
        internal static string CreateXml(string name, ulong capacity, ulong allocation, string format, LibvirtStoragePool pool)
        {
            // Capacity and allocation are written as decimal byte counts.
            XElement element = new XElement(XML_STORAGE_VOLUME, new XElement("name", name), new XElement("capacity", capacity.ToString()), new XElement("allocation", allocation.ToString()));
            // Only file volumes get a target format, defaulting to raw; other volume types receive
            // just name, capacity and allocation.
            if (pool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_FILE)
            {
                if (format == null)
                {
                    format = STORAGE_VOL_FORMAT_RAW;
                }
                element.Add(new XElement("target", new XElement("format", new XAttribute("type", format))));
            }
            return element.ToString();
        }
    }
}
