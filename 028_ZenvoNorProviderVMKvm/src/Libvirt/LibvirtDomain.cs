/*
 * Wraps one libvirt virtual domain: a handle in dom, cached copies of its XML description, parsed
 * NIC, disk, CD and graphics lists, power and guest-OS status, CPU and memory figures, and sampled
 * CPU, disk and network counters. Update(RequiredDomainInfo) refreshes data by flag: it parses the
 * XML into root and derives each list and CPU setting from that tree. Edits are staged on modRoot,
 * a deep copy of Root, under a lock on it. CommitXml, SetName or Define redefines the domain from
 * that copy, while several live-device methods send one edited element to the attach, detach or
 * update calls and then discard modRoot. ResetConfig clears root and xml so the next read fetches
 * them again, and each rate getter compares the latest sample with the one before it.
 */
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using ZenvoNor;
using System.Runtime.InteropServices;
using System.Linq;
using System.IO;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Manage virtual machines.
    /// </summary>
    internal class LibvirtDomain : LibvirtWrapperBase
    {
        /// <summary>
        /// Connection used to communicate with libvirt.
        /// </summary>
        private LibvirtWrapper connection;

        /// <summary>
        /// The configuration of the domain in hierarchical structure. This is lazy initialized.
        /// </summary>
        private XElement root;

        /// <summary>
        /// The configuration of the domain in XML format. This is lazy initialized.
        /// </summary>
        private string xml;

        /// <summary>
        /// The configuration of the domain modified by the caller in hierarchical structure. 
        /// </summary>
        private XElement modRoot;

        /// <summary>
        /// Parses Xml on first read and keeps the tree until ResetConfig clears it; reading it may
        /// therefore call libvirt through UpdateXml.
        /// </summary>
        protected XElement Root
        {
            get
            {
                if (root == null)
                {
                    root = XElement.Parse(Xml);
                }
                return root;
            }
        }

        /// <summary>
        /// Reading this property fetches the description only while the field is null, so after
        /// ResetConfig the next read goes back to libvirt.
        /// </summary>
        internal string Xml
        {
            get
            {
                if (xml == null)
                {
                    UpdateXml();
                }
                return xml;
            }
        }

        /// <summary>
        /// Deep copy of Root made on first read. Edits go here so Root still holds the last
        /// committed definition, which CommitXml and SetName define again when defining the edited
        /// copy fails. Because reading this property creates the copy, lock (ModifiedRoot) also
        /// guarantees that modRoot is non-null inside the locked block.
        /// </summary>
        private XElement ModifiedRoot
        {
            get
            {
                if (modRoot == null)
                {
                    modRoot = new XElement(Root);
                }
                return modRoot;
            }
        }

        /// <summary>
        /// Stays Guid.Empty until it is set by the UUID constructor or by Update with the Base
        /// flag.
        /// </summary>
        internal Guid Uuid
        {
            get { return uuid; }
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Returns an empty string rather than null when the object has no connection.
        /// </summary>
        internal string HostName
        {
            get
            {
                if (connection != null)
                {
                    return connection.HostName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Pointer of the virtual domain.
        /// Never access this property within any Update method to avoid recursion.
        /// </summary>
        internal VirDomainPtr Domain
        {
            get
            {
                // The UUID lookup is tried first. The name, or the id when no name is set, is used
                // only when that lookup finds nothing.
                if (IsInvalid(dom))
                {
                    Trace.Log("Initializing DomPointer");
                    if (uuid != Guid.Empty)
                    {
                        dom = connection.DomainLookupByUuid(uuid.ToString());
                    }

                    // This runs only when the UUID lookup found nothing.
                    if (IsInvalid(dom))
                    {
                        // The name wins over the id whenever it is set, including a name assigned
                        // through the Name setter, so changing Name redirects this fallback
                        // lookup.
                        dom = name != null ? connection.GetDomainByName(name) : connection.GetDomainById(id);
                    }
                }
                // Once the pointer is valid it is returned from the cache, with no new lookup.
                return dom;
            }
        }

        /// <summary>
        /// Gets the status of the virtual domain.
        /// </summary>
        internal VirDomainState State
        {
            // Returns NOSTATE until UpdateDomainInfo has run once. UpdateDomainInfo replaces
            // dominfo before calling libvirt, so after a failed call this reads an info object
            // that libvirt did not fill.
            get
            {
                if (dominfo == null)
                {
                    return VirDomainState.VIR_DOMAIN_NOSTATE;
                }
                return dominfo.state;
            }
        }

        /// <summary>
        /// Gets the power status of the virtual domain.
        /// </summary>
        internal ZenvoNor.PowerStatus PowerStatus
        {
            // Cached value; GetPowerStatus refreshes domain info before returning it.
            get { return powerStatus; }
        }

        /// <summary>
        /// Gets the power status of the guest OS.
        /// </summary>
        internal ZenvoNor.OperatingSystemStatus OperatingSystemStatus
        {
            // Cached value; GetOperatingSystemStatus refreshes both power and guest state before
            // returning it.
            get { return operatingSystemStatus; }
        }

        /// <summary>
        /// UUID of the virtual domain.
        /// </summary>
        private Guid uuid = Guid.Empty;

        /// <summary>
        /// The number of vcpus on the host.
        /// </summary>
        private ushort cpuNum;
        /// <summary>
        /// Copied from the domain info's virtual CPU count by UpdateDomainInfo; UpdateVcpus sizes
        /// its buffer from it and skips sampling while it is 0.
        /// </summary>
        internal ushort CpuNum
        {
            get { return cpuNum; }
        }

        /// <summary>
        /// The number of sockets.
        /// </summary>
        private uint cpuSockets;
        /// <summary>
        /// Sockets, cores and threads stay at their previous values, initially 0, unless the XML
        /// has a cpu topology element when UpdateCpuTopology runs.
        /// </summary>
        internal uint CpuSockets
        {
            get { return cpuSockets; }
        }

        /// <summary>
        /// The number of cores.
        /// </summary>
        private uint cpuCores;
        internal uint CpuCores
        {
            get { return cpuCores; }
        }

        /// <summary>
        /// The number of threads.
        /// </summary>
        private uint cpuThreads;
        internal uint CpuThreads
        {
            get { return cpuThreads; }
        }

        /// <summary>
        /// The CPU speed of the node the virtual domain is running on.
        /// </summary>
        internal uint CpuFrequency
        {
            // Reads the node's frequency from the connection on every call. It returns 0 when
            // there is no connection, which is the starting state of a domain built by the private
            // cloning constructor.
            get
            {
                if (connection == null)
                {
                    return 0;
                }
                return connection.Node.CpuFrequency;
            }
        }

        /// <summary>
        /// The rated CPU speed of the pool the virtual domain is running on.
        /// </summary>
        internal uint CpuRatedFrequency
        {
            get
            {
                if (connection == null)
                {
                    return 0;
                }
                // The connection's average rated frequency is multiplied by 1024 and truncated to
                // an unsigned integer.
                return (uint)(connection.GetCpuRatedFrequencyAverage() * 1024);
            }
        }

        /// <summary>
        /// Limit the total substantial amount of CPU time that the virtual domain can use proportally.
        /// </summary>
        private ulong cpuShare;
        /// <summary>
        /// UpdateSchedInfo sets this from the live scheduler and UpdateCpuTune from the XML. Update
        /// runs SchedInfo before CpuTune, so when both flags are given and a cputune element
        /// exists, the XML value overwrites the live one.
        /// </summary>
        internal ulong CpuShare 
        { 
            get { return cpuShare; }
            set
            {
                cpuShare = value;
            }
        }

        /// <summary>
        /// Define CPU bandwidth of the virtual domain.
        /// </summary>
        private uint period;
        /// <summary>
        /// Filled only from the cputune element of the XML, by UpdateCpuTune.
        /// </summary>
        internal uint Period
        {
            get { return period; }
        }

        /// <summary>
        /// Set an absolute limit on the maximum amount of CPU time that the virtual domain can use. 
        /// If 0, there is no upper limit. 
        /// If negative, the virtual domain will not be allowed to use CPU time at all, just like setting it to minimum.
        /// Otherwise, the value should be between the range of 1000 to 18446744073709551
        /// </summary>
        private long quota;
        /// <summary>
        /// Filled only from the cputune element of the XML; SetCpuQuota writes the scheduler
        /// without updating this field.
        /// </summary>
        internal long Quota
        {
            get { return quota; }
        }

        /// <summary>
        /// The maximum amount of memory in KB on the host.
        /// </summary>
        private uint maxMemory;
        /// <summary>
        /// Copied from the domain info. IsBootEnabled compares it with 1024, the value that
        /// DisableBoot writes.
        /// </summary>
        internal uint MaxMemory
        {
            get { return maxMemory; }
        }

        /// <summary>
        /// The actual amount of memory in KB on the host.
        /// </summary>
        private uint memory;
        internal uint Memory
        {
            get { return memory; }
        }

        /// <summary>
        /// List of network devices attached to the virtual domain. This is lazy initialized.
        /// </summary>
        private List<LibvirtVNic> nicList;
        /// <summary>
        /// Null until Update runs with the Nic flag; each such run replaces the whole list.
        /// </summary>
        internal List<LibvirtVNic> NicList
        {
            get { return nicList; }
        }

        /// <summary>
        /// List of disk devices attached to the virtual domain. This is lazy initialized.
        /// </summary>
        private List<LibvirtVDisk> diskList;
        /// <summary>
        /// Null until Update runs with the Disk flag; each such run rebuilds it and marks the
        /// system disk.
        /// </summary>
        internal List<LibvirtVDisk> DiskList
        {
            get { return diskList; }
        }

        /// <summary>
        /// List of CD devices attached to the virtual domain. This is lazy initialized.
        /// </summary>
        private List<LibvirtVDisk> cdList;
        /// <summary>
        /// Built together with the disk list, from disk elements whose device attribute is the
        /// CD-ROM value.
        /// </summary>
        internal List<LibvirtVDisk> CdList
        {
            get { return cdList; }
        }

        /// <summary>
        /// List of graphic devices attached to the virtual domain. This is lazy initialized.
        /// </summary>
        private List<LibvirtVGraphic> graphicList;
        /// <summary>
        /// Null until Update runs with the Graphic flag; GetVncGraphicDevice reads it without a
        /// null check.
        /// </summary>
        internal List<LibvirtVGraphic> GraphicList
        {
            get { return graphicList; }
        }

        /// <summary>
        /// List of block device status.
        /// </summary>
        private List<BlockStats> blockStats;
        /// <summary>
        /// blockStats holds the latest sample per disk and blockStatsPrevious holds the one before;
        /// GetBlockStats takes the rate from the difference between the two.
        /// </summary>
        private List<BlockStats> blockStatsPrevious;

        /// <summary>
        /// List of network device status.
        /// </summary>
        private DateTime netStatsUpdated;
        /// <summary>
        /// netStatsUpdated stamps the latest network sample and netStatsUpdatePrevious stamps the
        /// one before; together they give the interval that GetNetworkStats divides by.
        /// </summary>
        private DateTime netStatsUpdatePrevious;
        /// <summary>
        /// One interface-stats entry per NIC that had a path and answered; the list taken on the
        /// previous call is kept in netStatsPrevious.
        /// </summary>
        private List<VirDomainInterfaceStatsStruct> netStats;
        private List<VirDomainInterfaceStatsStruct> netStatsPrevious; 


        /// <summary>
        /// Creates an instance of LibvirtDomain.
        /// </summary>
        /// <param name="connection">The connection to Libvirt.</param>
        /// <param name="id">The ID of an existing virtual domain.</param>
        internal LibvirtDomain(LibvirtWrapper connection, int id)
        {
            this.connection = connection;
            this.id = id;
            // Looks the domain up at once, so an unknown id fails inside the constructor;
            // AssertPointer throws with the formatted id when the handle is invalid.
            this.dom = connection.GetDomainById(id);
            AssertPointer(string.Format(
                Resources.VIR_ERR_NO_DOMAIN + Resources.DOMAIN_ID, id));
        }

        /// <summary>
        /// Creates an instance of LibvirtDomain.
        /// </summary>
        /// <param name="connection">The connection to Libvirt.</param>
        /// <param name="name">The name of an existing virtual domain.</param>
        internal LibvirtDomain(LibvirtWrapper connection, string name)
        {
            this.connection = connection;
            this.name = name;
            // Same lookup-and-assert pattern as the id constructor, keyed by name; nothing else is
            // loaded.
            this.dom = connection.GetDomainByName(name);
            AssertPointer(string.Format(
                Resources.VIR_ERR_NO_DOMAIN + Resources.DOMAIN_NAME, name));
        }

        /// <summary>
        /// Creates an instance of LibvirtDomain.
        /// </summary>
        /// <param name="connection">The connection to Libvirt.</param>
        /// <param name="uuid">The UUID of an existing virtual domain.</param>
        internal LibvirtDomain(LibvirtWrapper connection, Guid uuid, RequiredDomainInfo r)
        {
            this.connection = connection;
            this.uuid = uuid;
            // Unlike the id and name forms, this one also loads the requested information, and it
            // frees the handle before rethrowing when that load fails.
            this.dom = connection.DomainLookupByUuid(uuid.ToString());
            AssertPointer(string.Format(
                Resources.VIR_ERR_NO_DOMAIN + Resources.DOMAIN_UUID, uuid));
            try
            {
                Update(r);
            }
            catch
            {
                Free();
                throw;
            }
        }

        /// <summary>
        /// Throws a LibvirtOperationException with the caller's message when dom is invalid; each
        /// lookup constructor calls it right after its lookup.
        /// </summary>
        private void AssertPointer(string message)
        {
            if (IsInvalid(dom))
            {
                throw new LibvirtOperationException(message);
            }
        }

        /// <summary>
        /// Creates an instance of LibvirtDomain.
        /// </summary>
        /// <param name="dom">The domain pointer.</param>
        internal LibvirtDomain(LibvirtWrapper connection, VirDomainPtr dom)
        {
            // Takes an existing handle as given, without checking it or loading anything; callers
            // must run Update before relying on the cached fields.
            this.connection = connection;
            this.dom = dom;
        }

        /// <summary>
        /// Builds a detached template for Clone: a deep copy of the source XML with no connection
        /// and no handle. The uuid element is dropped. copyNetwork keeps the interfaces but strips
        /// their XML_DOMAIN_MAC elements; otherwise every interface goes. Disk elements with device
        /// type disk are removed, while CD-ROM entries stay.
        /// </summary>
        private LibvirtDomain(LibvirtDomain source, bool copyNetwork)
        {
            root = new XElement(source.Root);

            Remove(root.Element("uuid"));
            if (copyNetwork)
            {
                Remove(root.Descendants(XML_DOMAIN_MAC));
            }
            else
            {
                Remove(root.Descendants("interface"));
            }

            // Root here returns the copied root field, because the property only parses again when
            // that field is null.
            var data = from el in Root.Descendants("disk")
                       where (string)el.Attribute(XML_DOMAIN_ATTRIBUTE_DEVICE) == "disk"
                       select el;
            Remove(data);

            // Setting xml as well stops the Xml property from calling libvirt, for which this
            // object has no handle.
            xml = root.ToString();
        }

        internal LibvirtDomain(LibvirtWrapper connection, string name, uint memKB)
        {
            TraceAll.Log("Creating VM:{0}", name);
            // The domain is defined from generated default XML before connection is assigned;
            // Update with Base then fills name and uuid, and the handle is freed if that fails.
            this.dom = connection.DefineDomain(CreateDomainXml(name, memKB, connection).ToString());
            this.connection = connection;
            try
            {
                Update(RequiredDomainInfo.Base);
            }
            catch
            {
                Free();
                throw;
            }
        }

        /// <summary>
        /// Any hypervisor related resources associated with the virtual domain are deallocated.
        /// </summary>
        internal void Free()
        {
            // Releases only the handle. The cached XML and lists stay, so code that defines the
            // domain again afterwards can still read Root.
            Free(dom);
        }

        /// <summary>
        /// Update instance variables of LibvirtDomain.
        /// </summary>
        /// <param name="r">The required hierarchy level of information.</param>
        internal void Update(RequiredDomainInfo r)
        {
            TraceAll.Log("Required Info Level:{0}", r);

            // XML is tested for any shared bit, while every later section needs all of its bits,
            // so a composite flag value can trigger several sections at once.
            if ((r & RequiredDomainInfo.XML) != 0)
            {
                UpdateXml();
                // root is parsed again eagerly here, not through the lazy Root getter, because the
                // later sections read the root field directly.
                root = XElement.Parse(xml);
            }

            if ((r & RequiredDomainInfo.Base) == RequiredDomainInfo.Base)
            {
                // Base reads the root field, so it needs the XML flag in the same call or a root
                // already parsed by an earlier call.
                name = ParseStringElement(root, "name");
                uuid = new Guid(ParseStringElement(root, "uuid"));
            }

            if ((r & RequiredDomainInfo.DomainInfo) == RequiredDomainInfo.DomainInfo)
            {
                // DomainInfo runs before Agent, SchedInfo, Vcpus and IOPerformance because those
                // read the powerStatus and cpuNum that it sets.
                UpdateDomainInfo();
            }

            if ((r & RequiredDomainInfo.Agent) == RequiredDomainInfo.Agent)
            {
                UpdateOperatingSystemStatus();
            }

            if ((r & RequiredDomainInfo.Nic) == RequiredDomainInfo.Nic)
            {
                UpdateNic();
            }

            if ((r & RequiredDomainInfo.Disk) == RequiredDomainInfo.Disk)
            {
                // Disk receives the whole flag set so that it can also act on the Volume bit.
                UpdateDisk(r);
            }

            if ((r & RequiredDomainInfo.SchedInfo) == RequiredDomainInfo.SchedInfo)
            {
                UpdateSchedInfo();
            }

            if ((r & RequiredDomainInfo.Graphic) == RequiredDomainInfo.Graphic)
            {
                UpdateGraphic();
            }

            if ((r & RequiredDomainInfo.CpuTune) == RequiredDomainInfo.CpuTune)
            {
                UpdateCpuTune();
            }

            if ((r & RequiredDomainInfo.Vcpus) == RequiredDomainInfo.Vcpus)
            {
                UpdateVcpus();
            }

            if ((r & RequiredDomainInfo.CpuTopology) == RequiredDomainInfo.CpuTopology)
            {
                UpdateCpuTopology();
            }

            if ((r & RequiredDomainInfo.IOPerformance) == RequiredDomainInfo.IOPerformance)
            {
                // Block stats need diskList and network stats need nicList, so they only sample
                // once the Disk and Nic sections have filled those lists, in this call or an
                // earlier one.
                UpdateBlockStats();
                UpdateNetworkStats();
            }
        }

        /// <summary>
        /// Update virtual domain configuration in XML.
        /// </summary>
        private void UpdateXml()
        {
            // Requests the secure description with the CPU section updated. Going through Domain
            // may first look the handle up again by uuid, name or id.
            xml = Convert(virDomainGetXMLDesc(Domain,
                VirDomainXMLFlags.VIR_DOMAIN_XML_SECURE | VirDomainXMLFlags.VIR_DOMAIN_XML_UPDATE_CPU));
            // An empty description throws, so Update and the property getters never parse an empty
            // document.
            if (xml.Equals(string.Empty))
            {
                //Guest might be being shutting down on another thread whether UpdateDomainInfo can't find it.
                throw new LibvirtOperationException(Resources.MSG_NOT_FOUND_XML);
            }

            Trace.Log("XML updated.");
        }

        /// <summary>
        /// Update domain information.
        /// Keeping the domain information, provides power status of a virtual machine.
        /// </summary>
        private bool UpdateDomainInfo()
        {
            // A fresh info object is created on every call. Power, memory, vcpu and CPU-time
            // fields are copied from it only on success; on failure the old numbers stay and only
            // the two statuses become Unknown.
            dominfo = new VirDomainInfo();
            if (LibvirtError.IsSuccess(virDomainGetInfo(Domain, dominfo)))
            {
                // lastUpdated and cpuTime form the sample that the next GetCpuUsageTotal call
                // compares against.
                lastUpdated = DateTime.Now;
                TraceAll.Log("DomainInfo updated:({0}) {1}", name, dominfo.ToString());

                powerStatus = ToPowerStatus(dominfo.state);
                // This first mapping gives a running domain the guest state Unknown;
                // UpdateOperatingSystemStatus refines it when the Agent flag is requested.
                operatingSystemStatus = ToOperatingSystemStatus(dominfo.state);

                cpuNum = dominfo.nrVirtCpu;

                maxMemory = dominfo.maxMem;
                memory = dominfo.memory;

                cpuTime = dominfo.cpuTime;
                return true;
            }
            else
            {
                Warning.Log("Updating DomainInfo failed. {0}", name);
                powerStatus = ZenvoNor.PowerStatus.Unknown;
                operatingSystemStatus = ZenvoNor.OperatingSystemStatus.Unknown;
                // The false return lets GetCpuUsageTotal report NaN instead of using stale
                // numbers.
                return false;
            }
        }

        /// <summary>
        /// Update operating systems status.
        /// </summary>
        private void UpdateOperatingSystemStatus()
        {
            // Decision table: power not On gives Off. On with a connection that lacks guest-agent
            // support gives On. On with support but no enabled agent channel gives Unknown. With a
            // channel, a successful guest vcpu query gives On, and a failed one gives On or
            // Unknown depending on LibvirtError.DidAgentRespond.
            if (powerStatus == ZenvoNor.PowerStatus.On)
            {
                if (connection.IsGuestAgentSupported())
                {
                    if (IsAgentConfigured())
                    {
                        // The guest-scoped vcpu query is answered by the in-guest agent, so its
                        // success is used as evidence that the guest OS is running.
                        if (LibvirtError.IsFail(virDomainGetVcpusFlags(Domain, VirDomainVcpuFlags.VIR_DOMAIN_VCPU_GUEST)))
                        {
                            if (LibvirtError.DidAgentRespond(connection))
                            {
                                operatingSystemStatus = ZenvoNor.OperatingSystemStatus.On;
                            }
                            else
                            {
                                operatingSystemStatus = ZenvoNor.OperatingSystemStatus.Unknown;
                            }
                        }
                        else
                        {
                            operatingSystemStatus = ZenvoNor.OperatingSystemStatus.On;
                        }
                    }
                    else
                    {
                        operatingSystemStatus = ZenvoNor.OperatingSystemStatus.Unknown;
                    }
                }
                else
                {
                    operatingSystemStatus = ZenvoNor.OperatingSystemStatus.On;
                }
            }
            else
            {
                operatingSystemStatus = ZenvoNor.OperatingSystemStatus.Off;
            }

            Debug.Log("OS Status:{0}", operatingSystemStatus);
        }

        /// <summary>
        /// Update network device information.
        /// </summary>
        private void UpdateNic()
        {
            // The list is rebuilt from root on every call. An interface element that LibvirtVNic
            // rejects is logged and skipped, so the list can be shorter than the number of
            // interface elements.
            nicList = new List<LibvirtVNic>();
            var data = root.Descendants("interface");
            foreach (var d in data)
            {
                try
                {
                    nicList.Add(new LibvirtVNic(d));
                }
                catch (Exception e)
                {
                    Warning.Log("Failed to create a NIC. {0}", e);
                }
            }
        }

        /// <summary>
        /// Update virtual disk and CD information.
        /// </summary>
        private void UpdateDisk(RequiredDomainInfo r)
        {
            // Rebuilds diskList and cdList from the XML first; the per-entry refreshes below work
            // on those new objects.
            UpdateDiskList();

            if ((r & RequiredDomainInfo.Volume) == RequiredDomainInfo.Volume)
            {
                // The node's disk information is refreshed before the per-disk updates, and only
                // when the Volume bit is set.
                connection.UpdateNode(RequiredNodeInfo.Disk);
            }

            foreach (var v in diskList)
            {
                v.Update(connection);

                // Update volume pool size only when volume info is specified.
                if ((r & RequiredDomainInfo.Volume) == RequiredDomainInfo.Volume)
                {
                    foreach (var vol in v.VolumeList)
                    {
                        vol.UpdatePoolSize(connection);
                    }
                }
            }

            foreach (var v in cdList)
            {
                v.Update(connection);
            }

            // System-disk marking runs last, once both lists and each disk's Update are complete.
            MarkSystemDisk();
        }

        /// <summary>
        /// Splits disk elements by their device attribute: the value disk goes to diskList and the
        /// CD-ROM value to cdList, each in document order. Elements with any other device value, or
        /// that LibvirtVDisk rejects, end up in neither list.
        /// </summary>
        private void UpdateDiskList()
        {
            diskList = new List<LibvirtVDisk>();

            var data = from el in Root.Descendants("disk")
                       where (string)el.Attribute(XML_DOMAIN_ATTRIBUTE_DEVICE) == "disk"
                       select el;

            LibvirtVDisk d;
            foreach (var x in data)
            {
                try
                {
                    d = new LibvirtVDisk(x);
                    diskList.Add(d);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to create a disk. {0}", e);
                }
            }

            cdList = new List<LibvirtVDisk>();

            data = from el in Root.Descendants("disk")
                   where (string)el.Attribute(XML_DOMAIN_ATTRIBUTE_DEVICE) == XML_DOMAIN_CDROM
                   select el;

            LibvirtVDisk c;
            foreach (var x in data)
            {
                try
                {
                    c = new LibvirtVDisk(x);
                    cdList.Add(c);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to create a disk. {0}", e);
                }
            }
        }

        /// <summary>
        /// Marks one disk in diskList as the system disk, or none. With no library version, or one
        /// below LIBVIRT_VER_61, the first listed disk wins; otherwise the lowest nonzero Order
        /// wins. Failing that, versions below LIBVIRT_VER_62 fall back to address order. Newer
        /// versions pick the first disk when an hd boot entry exists and use address order when it
        /// does not.
        /// </summary>
        private void MarkSystemDisk()
        {
            if (diskList == null || diskList.Count == 0)
            {
                return;
            }

            if (connection.LibVersion == null)
            {
                diskList[0].IsSystem = true;
                return;
            }

            if (connection.LibVersion < LIBVIRT_VER_61)
            {
                // Old domain might not have order attribute and bootorder option for virsh.
                diskList[0].IsSystem = true;
                return;
            }

            // Disks with Order 0 are left out. Example: disks A, B, C with orders 0, 2, 1 filter
            // to B and C and sort to C, B, so C is marked.
            IEnumerable<LibvirtVDisk> disks = diskList.Where(d => d.Order != 0).OrderBy(d => d.Order);
            if (FindSystemDisk(disks))
            {
                return;
            }

            // Clear order info.
            if (connection.LibVersion < LIBVIRT_VER_62)
            {
                SetSystemDiskByAddress();
                return;
            }

            // Capabilities also have boot order info for each device.
            if (IsDiskBootEnabled())
            {
                // A scsi first disk counts only at unit 0; at any other unit this path returns
                // with no disk marked.
                if (diskList[0].BusType.Equals("scsi") && diskList[0].UnitNum != 0)
                {
                    return;
                }
                diskList[0].IsSystem = true;
            }
            else
            {
                SetSystemDiskByAddress();
            }
        }

        /// <summary>
        /// Tries bus families in a fixed priority: first the lowest IDE bus then unit, then the
        /// lowest virtio PCI slot, then scsi. Example: IDE disks at bus 1 unit 0 and at bus 0 unit
        /// 1 select the one at bus 0 unit 1.
        /// </summary>
        private void SetSystemDiskByAddress()
        {
            IEnumerable<LibvirtVDisk> disks;
            disks = diskList.Where(d => d.BusType.Equals(BUSTYPE_IDE)).OrderBy(d => d.BusNum).ThenBy(d => d.UnitNum);
            if (FindSystemDisk(disks))
            {
                return;
            }

            disks = diskList.Where(d => d.BusType.Equals("virtio")).OrderBy(d => d.SlotNum);
            if (FindSystemDisk(disks))
            {
                return;
            }

            disks = diskList.Where(d => d.BusType.Equals("scsi")).OrderBy(d => d.ControllerNum).ThenBy(d => d.TargetNum).ThenBy(d => d.UnitNum);
            // Unlike the IDE and virtio cases, the best scsi candidate is accepted only when its
            // unit number is 0, so this method can finish without marking any disk.
            if (disks != null && disks.Count() > 0 && disks.ElementAt(0).UnitNum == 0)
            {
                disks.ElementAt(0).IsSystem = true;
            }
        }

        /// <summary>
        /// Marks the first element of an already ordered sequence and reports whether one existed.
        /// The sequence is a deferred query, so Count and ElementAt each run the sort again.
        /// </summary>
        private bool FindSystemDisk(IEnumerable<LibvirtVDisk> disks)
        {
            if (disks == null || disks.Count() < 1)
            {
                return false;
            }
            disks.ElementAt(0).IsSystem = true;
            return true;
        }

        /// <summary>
        /// Update scheduler parameter.
        /// This information is obtained from a live domain only.
        /// </summary>
        private void UpdateSchedInfo()
        {
            // Skipped only when the cached status is Off, so Suspend and Unknown still query. It
            // passes the dom field directly rather than going through Domain.
            if (powerStatus == ZenvoNor.PowerStatus.Off)
            {
                return;
            }

            VirSchedParameter sINFO = new VirSchedParameter();
            // A single parameter slot is passed, so only the first scheduler field comes back, and
            // it is used only when its name is the CPU shares field.
            int nParams = 1;
            if (!LibvirtError.IsSuccess(virDomainGetSchedulerParameters(dom, sINFO, ref nParams)))
            {
                Warning.Log("Updating SchedInfo failed.");
                return;
            }
            if (!sINFO.field.Equals(SCHEDINFO_CPU_SHARES))
            {
                Warning.Log("Invalid Scheduler Parameter.{0}", sINFO.field);
                return;
            }

            // Reads the unsigned 64-bit member of the value union.
            cpuShare = sINFO.value.ul;
        }

        private void UpdateGraphic()
        {
            // Rebuilt on every call; graphics elements that LibvirtVGraphic rejects are logged and
            // skipped.
            graphicList = new List<LibvirtVGraphic>();
            var data = root.Descendants(XML_DOMAIN_GRAPHICS);

            LibvirtVGraphic g;
            foreach (var x in data)
            {
                try
                {
                    g = new LibvirtVGraphic(x);
                    graphicList.Add(g);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to create a graphic. {0}", e);
                }
            }
        }

        private void UpdateCpuTopology()
        {
            // Returns without touching the three counts when the cpu or topology element is
            // missing, so earlier values remain.
            if (root.Element(XML_DOMAIN_CPU) == null)
            {
                return;
            }
            XElement topology = root.Element(XML_DOMAIN_CPU).Element(XML_DOMAIN_TOPOLOGY);
            if (topology == null)
            {
                return;
            }

            cpuSockets = ParseUintAttribute(topology, XML_DOMAIN_SOCKETS);
            cpuCores = ParseUintAttribute(topology, XML_DOMAIN_CORES);
            cpuThreads = ParseUintAttribute(topology, XML_DOMAIN_THREADS);
        }
    
        private void UpdateCpuTune()
        {
            if (root.Element(XML_DOMAIN_CPUTUNE) == null)
            {
                return;
            }

            // All three values are read from children of cputune; the check above only ensures
            // that the parent exists.
            cpuShare = ParseUlongElement(root.Element(XML_DOMAIN_CPUTUNE).Element(XML_DOMAIN_SHARES));
            period = ParseUintElement(root.Element(XML_DOMAIN_CPUTUNE).Element(XML_DOMAIN_PERIOD));
            quota = ParseLongElement(root.Element(XML_DOMAIN_CPUTUNE).Element(XML_DOMAIN_QUOTA));
        }

        private void UpdateVcpus()
        {
            // Needs a vcpu count from UpdateDomainInfo and a running domain; otherwise both the
            // current and the previous sample stay as they were.
            if (cpuNum == 0 || powerStatus != ZenvoNor.PowerStatus.On)
            {
                return;
            }

            // The old sample moves into the Previous fields before the call. A failed call
            // therefore leaves a null current sample, and GetCpuUsage returns NaN until two calls
            // in a row succeed.
            vcpuInfoPrevious = vcpuInfo;
            vcpuUpdatedPrevious = vcpuUpdated;

            // One VirVcpuInfo per vcpu; the CPU map pointer is zero with length 0, so no pinning
            // map is requested.
            VirVcpuInfo[] info = new VirVcpuInfo[cpuNum];
            if (LibvirtError.IsFail(virDomainGetVcpus(dom, info, cpuNum, IntPtr.Zero, 0)))
            {
                Warning.Log("Updating vcpu info failed. {0}", name);
                vcpuInfo = null;
            }
            else
            {
                vcpuInfo = info;
                vcpuUpdated = DateTime.Now;
            }
        }

        /// <summary>
        /// The amount of CPU time used by the domain in [nanosecond].
        /// This is obtained from a live domain only.
        ///   Guest CPU Util (%) = (cpu_time - previous_cpu_time) / (1 * (system_time - previous_system_time) / (total_cpu_time[unit:nanosecond] / physical_cpus) * 100
        /// </summary>
        private ulong cpuTime;
        /// <summary>
        /// Takes its own sample through UpdateDomainInfo and compares it with the sample held
        /// before. The first call after construction compares against a cpuTime of 0 and the
        /// default lastUpdated.
        /// </summary>
        internal float GetCpuUsageTotal()
        {
            ulong prevTime = cpuTime;
            DateTime prevSts = lastUpdated;
            if (!UpdateDomainInfo())
            {
                return float.NaN;
            }

            double timespan;
            float load;

            // Ticks are 100 ns each, so multiplying by 100 gives nanoseconds to match cpuTime.
            // Example: 2 s apart is 20,000,000 ticks, or 2e9 ns; a cpuTime rise of 1e9 ns gives
            // 1e9 / 2e9 * 100 = 50.
            timespan = (lastUpdated - prevSts).Ticks * 100;
            // A cpuTime that went backwards, or an interval of zero or less, returns NaN instead
            // of a negative or infinite value.
            if (cpuTime < prevTime || timespan <= 0)
            {
                return float.NaN;
            }
            load = (float)((cpuTime - prevTime) / timespan * 100);
            Debug.Log("CPU Usage:{0:F1}% over the timespan:{1}", load, new TimeSpan((long)timespan));

            return load;
        }

        /// <summary>
        /// Gets vCPU load in percent over the timespan since the last update.
        ///   vCPU Load (%) = (vcpu_time - previous_vcpu_time) / timespan[unit:nanosecond/timespan:0.01sec] / num_vcpu
        /// </summary>
        internal float GetCpuUsage()
        {
            long timespan;
            float load;

            // Relies on the two samples kept by UpdateVcpus and takes no sample itself.
            if (vcpuInfo == null || vcpuInfoPrevious == null)
            {
                return float.NaN;
            }

            ulong total;
            ulong totalPrev;
            total = 0;
            // Each vcpu's nanosecond time is divided by 100, so the totals are in 100 ns units,
            // the same unit as DateTime ticks.
            vcpuInfo.ToList().ForEach(x => total += x.cpuTime / 100);
            totalPrev = 0;
            vcpuInfoPrevious.ToList().ForEach(x => totalPrev += x.cpuTime / 100);

            timespan = (vcpuUpdated - vcpuUpdatedPrevious).Ticks;
            if (total < totalPrev || timespan <= 0 || vcpuInfo.Length == 0)
            {
                return float.NaN;
            }

            // Example: two vcpus, a sample gap of 10,000,000 ticks (1 s) and a total rise of
            // 10,000,000 units give 10,000,000 * 100 / 10,000,000 / 2 = 50 percent.
            load = (float)((total - totalPrev) * 100) / timespan / vcpuInfo.Length;
            Debug.Log("CPU Usage:{0:F1}% over the timespan:{1}", load, new TimeSpan(timespan));

            return load;
        }

        /// <summary>
        /// Update any block stats of the virtual domain.
        /// This is obtained from a live domain only.
        /// </summary>
        internal void UpdateBlockStats()
        {
            const uint flags = 0;

            // Needs a running domain, a disk list and connection support; an early return leaves
            // both stored samples as they were.
            if (powerStatus != ZenvoNor.PowerStatus.On
                || diskList == null
                || !connection.IsBlockStatsSupported())
            {
                return;
            }

            // The current list becomes the previous one before sampling starts, and a new list is
            // then filled disk by disk.
            blockStatsPrevious = blockStats;
            blockStats = new List<BlockStats>();
            int nparams;
            VirTypedParameter[] parameters;
            foreach (var v in diskList)
            {
                // The first call passes null parameters with nparams at 0 to learn how many typed
                // parameters the device reports; the second call fills an array of that size.
                nparams = 0;
                if (LibvirtError.IsFail(virDomainBlockStatsFlags(dom, StrToByteUtf8(v.DeviceName), null, ref nparams, flags)))
                {
                    Debug.Log("Failed to get nparam. {0}", name);
                    continue;
                }

                parameters = new VirTypedParameter[nparams];
                if (!LibvirtError.IsFail(virDomainBlockStatsFlags(dom, StrToByteUtf8(v.DeviceName), parameters, ref nparams, flags)))
                {
                    try
                    { 
                        // Each entry carries its own timestamp; GetBlockStats measures the
                        // interval from the first entry of each list.
                        blockStats.Add(new BlockStats(v.DeviceName, parameters, DateTime.Now));
                    }
                    catch(Exception e)
                    {
                        Error.Log("Failed to obtain block stats. {0}", e.Message);
                    }
                }
                else
                {
                    Debug.Log("Updating block stats failed. {0}", name);
                }
            }
        }

        internal float GetBlockStats()
        {
            // Needs two non-empty samples, which takes at least two UpdateBlockStats calls that
            // each reached a disk.
            if (blockStats == null || blockStatsPrevious == null || blockStats.Count == 0 || blockStatsPrevious.Count == 0)
            {
                return float.NaN;
            }

            long total = blockStats.Sum(x => x.TotalBytes);
            long prev = blockStatsPrevious.Sum(x => x.TotalBytes);

            // The interval is taken between the timestamps of the first entries, so the two lists
            // are expected to start with the same disk.
            TimeSpan timespan = blockStats[0].time - blockStatsPrevious[0].time;
            // The difference in byte totals is integer-divided by 1024 before dividing by seconds.
            // Example: 10,485,760 more bytes over 5 s gives 10240 / 5 = 2048 KB/s.
            float rate = (float)((total - prev) / 1024 / timespan.TotalSeconds);
            // A negative result, as when a disk is missing from the newer list, returns NaN.
            if (rate < 0)
            {
                return float.NaN;
            }
            Debug.Log("Block Transfer Rate:{0:F1}KB/sec over {1} sec.", rate, timespan.TotalSeconds);

            return rate;
        }

        /// <summary>
        /// Get the network transfer stats if avaiable.
        /// </summary>
        internal void UpdateNetworkStats()
        {
            // Needs a running domain and a NIC list; an early return leaves both stored samples
            // and timestamps as they were.
            if (powerStatus != ZenvoNor.PowerStatus.On || nicList == null)
            {
                return;
            }

            netStatsPrevious = netStats;
            netStatsUpdatePrevious = netStatsUpdated;
            netStats = new List<VirDomainInterfaceStatsStruct>();

            VirDomainInterfaceStatsStruct stats = new VirDomainInterfaceStatsStruct();
            // The struct's marshalled size is passed so that the native call knows how much it may
            // fill.
            int size = Marshal.SizeOf(stats);

            foreach(var v in nicList)
            {
                if (v.Path == null)
                {
                    continue;
                }

                if (LibvirtError.IsFail(virDomainInterfaceStats(dom, StrToByteUtf8(v.Path), stats, size)))
                {
                    Debug.Log("Updating netstat failed. {0}", name);
                    continue;
                }
                // A new instance follows each add, so no two list entries share one.
                netStats.Add(stats);
                stats = new VirDomainInterfaceStatsStruct();
            }
            // One timestamp covers the whole list, and it is set after the loop even when every
            // NIC failed.
            netStatsUpdated = DateTime.Now;
        }

        internal float GetNetworkStats()
        {
            if (netStats == null || netStatsPrevious == null || netStats.Count == 0 || netStatsPrevious.Count == 0)
            {
                return float.NaN;
            }

            // Sums received plus sent bytes across NICs and then applies the same KB-per-second
            // formula as GetBlockStats, using the list-level timestamps for the interval.
            long total = netStats.Sum(x => x.rx_bytes + x.tx_bytes);
            long prev = netStatsPrevious.Sum(x => x.rx_bytes + x.tx_bytes);

            TimeSpan timespan = netStatsUpdated - netStatsUpdatePrevious;
            float rate = (float)((total - prev) / 1024 / timespan.TotalSeconds);
            if (rate < 0)
            {
                return float.NaN;
            }
            Debug.Log("Network Transfer Rate:{0:F1}KB/sec over {1} sec.", rate, timespan.TotalSeconds);

            return rate;
        }

        /// <summary>
        /// To be deprecated
        /// </summary>
        internal void AssertResult(int result)
        {
            connection.AssertResult(result);
        }

        internal void AssertResult(int result, string message)
        {
            connection.AssertResult(result, message);
        }

        internal void AssertFailure(int result, string message)
        {
            connection.AssertFailure(result, message);
        }

        internal ZenvoNor.OperatingSystemStatus GetOperatingSystemStatus()
        {
            // Power state is refreshed first because UpdateOperatingSystemStatus branches on it.
            UpdateDomainInfo();
            UpdateOperatingSystemStatus();
            return OperatingSystemStatus;
        }

        private static ZenvoNor.OperatingSystemStatus ToOperatingSystemStatus(VirDomainState state)
        {
            // Running maps to Unknown because the power state alone cannot show whether the guest
            // OS is up; blocked, paused, shutdown, shutoff and crashed map to Off.
            switch (state)
            {
                case VirDomainState.VIR_DOMAIN_RUNNING:
                    return ZenvoNor.OperatingSystemStatus.Unknown;
                case VirDomainState.VIR_DOMAIN_BLOCKED:
                case VirDomainState.VIR_DOMAIN_PAUSED:
                case VirDomainState.VIR_DOMAIN_SHUTDOWN:
                case VirDomainState.VIR_DOMAIN_SHUTOFF:
                case VirDomainState.VIR_DOMAIN_CRASHED:
                    return ZenvoNor.OperatingSystemStatus.Off;
                default:
                    return ZenvoNor.OperatingSystemStatus.Unknown;
            }
        }

        internal ZenvoNor.PowerStatus GetPowerStatus()
        {
            // The result of UpdateDomainInfo is not checked; after a failure the returned status
            // is Unknown.
            UpdateDomainInfo();
            return PowerStatus;
        }

        private static ZenvoNor.PowerStatus ToPowerStatus(VirDomainState state)
        {
            // Paused becomes Suspend; blocked, crashed and any other state fall through to
            // Unknown.
            switch (state)
            {
                case VirDomainState.VIR_DOMAIN_RUNNING:
                    return ZenvoNor.PowerStatus.On;
                case VirDomainState.VIR_DOMAIN_PAUSED:
                    return ZenvoNor.PowerStatus.Suspend;
                case VirDomainState.VIR_DOMAIN_SHUTDOWN:
                case VirDomainState.VIR_DOMAIN_SHUTOFF:
                    return ZenvoNor.PowerStatus.Off;
                default:
                    return ZenvoNor.PowerStatus.Unknown;
            }
        }

        internal void Start()
        {
            // Each lifecycle call goes through Domain, so an invalid handle is looked up again
            // first, and the return code goes to the connection's AssertResult.
            AssertResult(virDomainCreate(Domain));
        }

        internal void Shutdown()
        {
            AssertResult(virDomainShutdown(Domain));
        }

        internal void Shutdown(VirDomainShutdownFlagValues flag)
        {
            AssertResult(virDomainShutdownFlags(Domain, flag));
        }

        internal void Suspend()
        {
            AssertResult(virDomainSuspend(Domain));
        }

        internal void Resume()
        {
            AssertResult(virDomainResume(Domain));
        }

        internal void PowerOff()
        {
            // virDomainDestroy stops the domain at once, without asking the guest to shut down.
            AssertResult(virDomainDestroy(Domain));
        }

        internal void InjectNmi()
        {
            AssertResult(virDomainInjectNMI(Domain, 0));
        }

        internal void Migrate(LibvirtWrapper dest, bool withSuspend)
        {
            // The domain is always persisted on the destination and undefined on the source.
            // Compression and auto-converge are added only when the connection reports support,
            // and live mode only when no suspended migration is requested.
            VirDomainMigrateFlag flag = VirDomainMigrateFlag.VIR_MIGRATE_PERSIST_DEST | VirDomainMigrateFlag.VIR_MIGRATE_UNDEFINED_SOURCE;

            if (connection.IsCompressionCacheSupported())
            {
                flag |= VirDomainMigrateFlag.VIR_MIGRATE_COMPRESSED;
            }

            if (connection.IsAutoConvergeSupported())
            {
                flag |= VirDomainMigrateFlag.VIR_MIGRATE_AUTO_CONVERGE;
            }
            if (!withSuspend)
            {
                flag |= VirDomainMigrateFlag.VIR_MIGRATE_LIVE;
            }

            // The XML is captured before migrating, so the definition can be recreated if the
            // migration fails after the source was undefined.
            string savedXml = Xml;
            try
            {
                dom = connection.Migrate(dest, dom, flag);
            }
            catch(Exception ex)
            {
                // Recovery runs only when neither side knows the VM by name; if either side still
                // has it, the error is rethrown without redefining anything.
                if (!connection.ExistsVMName(Name) && !(dest.ExistsVMName(Name)))
                {
                    Warning.Log("VM definition has been deleted. Now reverting.");
                    Free();
                    try
                    {
                        dom = connection.DefineDomain(savedXml);
                        Warning.Log("Redefining domain({0}) succeeded.", Name);
                    }
                    catch(Exception e)
                    {
                        Error.Log("Recovery failed:({0}", e);
                        // If redefining fails, a recovery-failure exception that wraps the
                        // migration error is thrown instead.
                        throw new LibvirtOperationException(string.Format(Resources.MSG_MIGRATE_RECOVERY_FAILURE, Name), ex);
                    }
                }
                throw ex;
            }
        }

        internal void Move(LibvirtWrapper dest)
        {
            // Refuses to move a domain that has snapshot metadata or a managed save image, before
            // anything is changed.
            CheckMetaData();

            // The XML is fetched again so the destination receives the current definition.
            UpdateXml();
            VirDomainPtr domPtr = dest.DefineDomain(xml);

            // Revert can't be done if failed here as VM has different UUIDs on src and dest.
            try
            {
                AssertResult(virDomainUndefine(dom), Resources.MSG_DOMAIN_SOURCE_UNDEFINE_ERROR);
            }
            catch
            {
                // Only the destination handle is freed here; the definition created on the
                // destination stays.
                domPtr.Free();
                throw;
            }

            // After success the object switches to the destination: the source handle is freed,
            // and both dom and connection are replaced.
            Free();
            dom = domPtr;
            connection = dest;
        }

        private void CheckMetaData()
        {
            int count;
            // Snapshot metadata is counted only when the library version is above LIBVIRT_VER_61,
            // while the managed-save check always runs. Each count goes to AssertFailure with its
            // message, and a positive snapshot count or a managed-save result of 1 throws.
            if (connection.LibVersion > LIBVIRT_VER_61)
            {
                count = virDomainSnapshotNum(dom, VirDomainSnapshotListFlags.VIR_DOMAIN_SNAPSHOT_LIST_METADATA);
                AssertFailure(count, string.Format(Resources.MSG_FAIL_SNAPSHOT_NUM, Name));
                if (count > 0)
                {
                    throw new LibvirtOperationException(string.Format(Resources.MSG_DOMAIN_SNAPSHOTS, Name, count));
                }
            }

            count = virDomainHasManagedSaveImage(dom, 0);
            AssertFailure(count, string.Format(Resources.MSG_FAIL_MANAGED_SAVE_IMAGE, Name));
            if (count == 1)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_DOMAIN_MANAGED_SAVE_IMAGE, Name));
            }
        }

        internal VirDomainJobInfo GetJobInfo()
        {
            VirDomainJobInfo info = new VirDomainJobInfo();
            // The info object is returned even after a failed call; the failure is only logged
            // with the connection's last error.
            if (LibvirtError.IsFail(virDomainGetJobInfo(dom, info)))
            {
                Error.Log("Getting Job Info failed. {0}", connection.GetError().Message);
            }
            else
            {
                Trace.Log("{0}", info);
            }

            return info;
        }

        internal bool AbortJob()
        {
            // Reports success as a bool instead of throwing.
            return LibvirtError.IsSuccess(virDomainAbortJob(dom));
        }

        internal bool SetMigrateMaxDowntime(ulong downtime)
        {
            // The downtime value is passed unchanged, with flags 0.
            return LibvirtError.IsSuccess(virDomainMigrateSetMaxDowntime(dom, downtime, 0));
        }

        /// <summary>
        /// Flush out the configuration information.
        /// </summary>
        private void ResetConfig()
        {
            // Clearing both fields makes the next Root or Xml read fetch the description from
            // libvirt again; modRoot is left for callers to clear.
            root = null;
            xml = null;
        }

        /// <summary>
        /// Create the default configuration of a VM.
        /// The VM includes an IDE controller, serial, PS/2 mouse and video.
        /// </summary>
        private static XElement CreateDomainXml(string name, uint memKB, LibvirtWrapper connection)
        {
            // Builds a domain element with maximum and current memory both set to memKB, an HVM os
            // type, three feature elements and a minimal device set; it has no disks, interfaces
            // or boot entries.
            XElement node = new XElement("domain",
                new XAttribute("type", DOMAIN_TYPE_KVM),
                new XElement("name", name),
                new XElement(XML_DOMAIN_MEMORY, memKB),
                new XElement(XML_DOMAIN_CURRENTMEMORY, memKB),
                new XElement(XML_DOMAIN_OS, new XElement("type", DOMAIN_OS_TYPE_HVM)),
                new XElement(XML_DOMAIN_FEATURES,
                    new XElement(XML_DOMAIN_ACPI),
                    new XElement(XML_DOMAIN_APIC),
                    new XElement(XML_DOMAIN_PAE)
                ),
                new XElement(XML_DOMAIN_DEVICES,
                    new XElement("controller", new XAttribute("type", BUSTYPE_IDE)),
                    new XElement(XML_DOMAIN_SERIAL),
                    new XElement(XML_DOMAIN_INPUT,
                        new XAttribute("type", DOMAIN_INPUT_TYPE_MOUSE),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, BUSTYPE_PS2)),
                    new XElement(XML_DOMAIN_VIDEO)
                )
            );

            // A sound device is added only when the library version is known: versions below
            // LIBVIRT_VER_61 get DOMAIN_SOUND_MODEL_AC97, and later ones DOMAIN_SOUND_MODEL_ICH6.
            if (connection.LibVersion != null)
            {
                node.Element(XML_DOMAIN_DEVICES).Add(new XElement(XML_DOMAIN_SOUND, 
                    new XAttribute(
                        XML_DOMAIN_MODEL, 
                        (connection.LibVersion < LIBVIRT_VER_61) ? DOMAIN_SOUND_MODEL_AC97 : DOMAIN_SOUND_MODEL_ICH6)));
            }
            return node;
        }

        internal void SetXmlHdCdBoot()
        {
            // Reading ModifiedRoot in the lock statement creates modRoot when needed, so the body
            // can use the field directly.
            lock (ModifiedRoot)
            {
                // Existing boot entries are removed first, so the os section ends with hd followed
                // by cdrom.
                modRoot.Element(XML_DOMAIN_OS).Descendants(XML_DOMAIN_BOOT).Remove();
                modRoot.Element(XML_DOMAIN_OS).Add(new XElement(XML_DOMAIN_BOOT, new XAttribute(XML_DOMAIN_ATTRIBUTE_DEV, XML_DOMAIN_HD)),
                                                new XElement(XML_DOMAIN_BOOT, new XAttribute(XML_DOMAIN_ATTRIBUTE_DEV, XML_DOMAIN_CDROM)));
            }
        }

        internal void SetXmlName(string name)
        {
            lock (ModifiedRoot)
            {
                SetElement(modRoot, "name", name);
            }
        }

        internal void SetName(string name)
        {
            Debug.Log("Change name ({0}) -> ({1})", this.name, name);
            // Renaming needs the domain off and free of snapshot metadata and managed save images,
            // because the old definition is undefined and a new one is defined.
            if (GetPowerStatus() != ZenvoNor.PowerStatus.Off)
            {
                throw new LibvirtOperationException(Resources.DOMAIN_NOT_OFF);
            }

            CheckMetaData();

            // Lock to pervent from other threads from taking the domain definition in their work.
            lock (ModifiedRoot)
            {
                SetElement(modRoot, "name", name);
                // The current definition is undefined without deleting disks; Root still caches
                // the old XML for the revert below.
                Delete(false);
                Free();
                try
                {
                    dom = connection.DefineDomain(modRoot.ToString());
                }
                catch (Exception)
                {
                    Error.Log("Defining domain failed. Now revert.");
                    Debug.Log("Failed XML:\r\n{0}", modRoot.ToString());
                    // If the renamed XML is rejected, the original definition from Root is defined
                    // again and the first error is rethrown; if that define also fails, its
                    // exception propagates instead.
                    dom = connection.DefineDomain(Root.ToString());
                    throw;
                }
                finally
                {
                    // Both caches and modRoot are cleared whether or not the define succeeded, so
                    // later reads fetch whatever definition libvirt now holds.
                    ResetConfig();
                    modRoot = null;
                }
            }
        }

        internal void SetXmlMemory(uint memKB)
        {
            lock (ModifiedRoot)
            {
                // Current and maximum memory are set to the same value in KB.
                SetElement(modRoot, XML_DOMAIN_CURRENTMEMORY, memKB);
                SetElement(modRoot, XML_DOMAIN_MEMORY, memKB);
            }
        }

        internal void SetXmlCpu(ushort cpuNum)
        {
            lock (ModifiedRoot)
            {
                SetElement(modRoot, XML_DOMAIN_VCPU, cpuNum);
                // Dropping the current attribute removes any lower active count, so every
                // configured vcpu is active at boot.
                Remove(modRoot.Element(XML_DOMAIN_VCPU).Attribute(XML_DOMAIN_VCPU_CURRENT));
            }
        }

        internal void SetXmlCpuTopology(uint sockets, uint cores, uint threads)
        {
            lock (ModifiedRoot)
            {
                var data = Add(modRoot, XML_DOMAIN_CPU);
                Remove(data.Element(XML_DOMAIN_TOPOLOGY));
                // The topology child is replaced whole, so all three attributes are always written
                // together.
                data.Add(new XElement(XML_DOMAIN_TOPOLOGY, new XAttribute(XML_DOMAIN_SOCKETS, sockets),
                    new XAttribute(XML_DOMAIN_CORES, cores), new XAttribute(XML_DOMAIN_THREADS, threads)));
            }
        }

        /// <summary>
        /// Set network to connect. (Will be deleted.)
        /// </summary>
        internal void SetXmlAddNic(string[] network, bool isDown)
        {
            // network[0] is the network or bridge name and network[1] the port group, so the array
            // needs at least two entries.
            Debug.Log("Adding Nic to {0}/{1}. isDown:{2}", network[0], network[1], isDown);

            // A null model lets GetNicModel choose one from the existing NICs.
            var nic = CreateNicXml(network[0], network[1], null, isDown);
            lock (ModifiedRoot)
            {
                modRoot.Element(XML_DOMAIN_DEVICES).Add(nic);
            }
        }

        internal void SetXmlAddNic(string[] network, string model, bool isDown, Bandwidth[] bandwidth)
        {
            Debug.Log("Adding Nic to {0}/{1}. isDown:{2}", network[0], network[1], isDown);

            XElement nic = CreateNicXml(network[0], network[1], model, isDown);

            // Bandwidth is attached only when CreateBandwidthXml returns an element.
            var bw = CreateBandwidthXml(bandwidth);
            if (bw != null)
            {
                nic.Add(bw);
            }

            lock (ModifiedRoot)
            {
                modRoot.Element(XML_DOMAIN_DEVICES).Add(nic);
            }
        }

        internal XElement CreateNicXml(string network, string portgroup, string model, bool isDown)
        {
            // GetType throws when the name is neither a libvirt network nor a host interface, so
            // an unknown target fails before any XML is built.
            var type = GetType(network);

            // The source attribute is named after the interface type, giving a network attribute
            // for networks and a bridge attribute for bridges.
            XElement nic = new XElement("interface",
                   new XAttribute("type", type),
                   new XElement("source", new XAttribute(type, network)),
                   new XElement(XML_DOMAIN_MODEL, new XAttribute("type", GetNicModel(model)))
               );
            if (isDown)
            {
                SetAttribute(nic, XML_DOMAIN_LINK, XML_DOMAIN_ATTRIBUTE_STATE, NIC_STATE_DOWN);
            }

            // Port groups apply only to network-type interfaces and are dropped for bridges.
            if (!string.IsNullOrEmpty(portgroup) && type.Equals("network"))
            {
                SetAttribute(nic.Element("source"), "portgroup", portgroup);
            }

            return nic;
        }

        /// <summary>
        /// An explicit model wins; otherwise the first existing NIC's model is used, or virtio when
        /// the NIC list is null or empty.
        /// </summary>
        private string GetNicModel(string model)
        {
            if (!string.IsNullOrEmpty(model))
            {
                return model;
            }
            if (NicList == null || NicList.Count == 0)
            {
                return "virtio";
            }
            return NicList[0].Model;
        }

        private XElement CreateBandwidthXml(Bandwidth[] bandwidth)
        {
            // Indexes 0 and 1 are read directly, so a non-null array needs at least two slots.
            // With both slots null no element is made; non-null entries are added in array order
            // through their own ToXml.
            if (bandwidth == null || (bandwidth[0] == null && bandwidth[1] == null))
            {
                return null;
            }

            XElement root = new XElement(NIC_BANDWIDTH);
            foreach(Bandwidth b in bandwidth)
            {
                if (b != null)
                {
                    Debug.Log("{0}", b);
                    root.Add(b.ToXml());
                }
            }
            return root;
        }

        internal void SetXmlRemoveNic(string mac)
        {
            Debug.Log("Removing Nic:{0}", mac);

            lock (ModifiedRoot)
            {
                // FindNic throws when no interface has this MAC, so nothing is staged for a
                // missing NIC.
                Remove(FindNic(mac));
            }
        }

        internal void SetXmlConnectNic(string mac, string[] network)
        {
            Debug.Log("Connecting Nic({0}) to ({1}/{2}).", mac, network[0], network[1]);

            lock (ModifiedRoot)
            {
                SetXmlNicNetwork(FindNic(mac), network[0], network[1]);
            }
        }

        internal void SetXmlConnectNic(string mac, string[] network, bool isDown)
        {
            lock (ModifiedRoot)
            {
                var nic = FindNic(mac);
                SetXmlNicNetwork(nic, network[0], network[1]);    

                // The link state is written in both cases, so connecting can also bring a down
                // link up.
                var state = isDown ? NIC_STATE_DOWN : NIC_STATE_UP;
                SetAttribute(nic, XML_DOMAIN_LINK, XML_DOMAIN_ATTRIBUTE_STATE, state);
                Debug.Log("Connecting Nic({0}) to ({1}/{2}) in state({3}).", mac, network[0], network[1], state);
            }
        }

        /// <summary>
        /// Retargets an interface in place: type and source are rewritten, while the MAC, model and
        /// other children stay, and the new source element is appended at the end.
        /// </summary>
        private void SetXmlNicNetwork(XElement nic, string network, string portgroup)
        {
            var type = GetType(network);

            SetAttribute(nic, "type", type);
            Remove(nic.Element("source"));
            nic.Add(new XElement("source", new XAttribute(type, network)));
            if (!string.IsNullOrEmpty(portgroup) && type.Equals("network"))
            {
                SetAttribute(nic.Element("source"), "portgroup", portgroup);
            }
        }

        private void SetXmlNicBandwidth(XElement nic, Bandwidth inbound, Bandwidth outbound)
        {
            // A null direction leaves any existing limit for that direction unchanged; a non-null
            // one replaces it.
            if (inbound == null && outbound == null)
            {
                return;
            }

            var elm = Add(nic, NIC_BANDWIDTH);
            if (inbound != null)
            {
                Remove(elm.Element(NIC_BANDWIDTH_INBOUND));
                elm.Add(inbound.ToXml());
                Debug.Log("{0}", inbound);
            }
            if (outbound != null)
            {
                Remove(elm.Element(NIC_BANDWIDTH_OUTBOUND));
                elm.Add(outbound.ToXml());
                Debug.Log("{0}", outbound);
            }
        }

        private XElement FindNic(string mac)
        {
            if (mac == null)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_NIC, "null"));
            }

            // Searches modRoot rather than root, so callers hold the ModifiedRoot lock, which also
            // creates the copy. MAC text is compared case-insensitively through ToLower, and the
            // first match is returned.
            var data = from x in modRoot.Descendants("interface") 
                       where x.Element(XML_DOMAIN_MAC) != null 
                          && x.Element(XML_DOMAIN_MAC).Attribute("address") != null
                          && x.Element(XML_DOMAIN_MAC).Attribute("address").Value.ToLower() == mac.ToLower()
                       select x;

            if (data.Count() == 0)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_NIC, mac));
            }
            return data.ElementAt(0);
        }

        private string GetType(string network)
        {
            if (network == null)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_NETWORK, "null"));
            }
            // Networks are checked before host interfaces, so a name that exists as both is
            // treated as a network.
            if (connection.GetNetwork(network) != null)
            {
                return "network";
            }
            else if(connection.GetInterface(network) != null)
            {
                return "bridge";
            }
            else
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_NETWORK, network));
            }
        }

        internal void SetXmlAddCdDrive(string path, int busNum, int unitNum)
        {
            // Builds a read-only IDE CD-ROM on controller 0 at the given bus and unit.
            // GetDeviceOpenLocation reads Root, not modRoot, so drives staged but not yet
            // committed are not counted when picking its name.
            var cd = new XElement("disk",
                new XAttribute("type", "file"),
                new XAttribute(XML_DOMAIN_ATTRIBUTE_DEVICE, XML_DOMAIN_CDROM),
                new XElement(XML_DOMAIN_DRIVER, new XAttribute("name", DRIVER_QEMU), new XAttribute("type", STORAGE_VOL_FORMAT_RAW)),
                new XElement("target", new XAttribute(XML_DOMAIN_ATTRIBUTE_DEV, GetDeviceOpenLocation(BUSTYPE_IDE)),
                                       new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, BUSTYPE_IDE)),
                new XElement(XML_DOMAIN_DISK_READONLY),
                new XElement("address", new XAttribute("type", ADDRESSTYPE_DRIVE),
                                        new XAttribute("controller", "0"),
                                        new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, busNum.ToString()),
                                        new XAttribute(XML_DOMAIN_ATTRIBUTE_UNIT, unitNum.ToString()))
                );
            // With a null path the drive is created empty.
            if (path != null)
            {
                cd.Add(new XElement("source", new XAttribute("file", path)));
            }
            lock (ModifiedRoot)
            {
                modRoot.Element(XML_DOMAIN_DEVICES).Add(cd);
            }
        }

        /// <summary>
        /// Scans names on the bus from a start letter up to a per-bus limit and returns the first
        /// one not used by a disk on that bus. IDE uses the hd prefix up to d; virtio uses vd and
        /// every other bus sd, each up to the code DeviceNameToChar gives for its two-letter limit.
        /// </summary>
        private string GetDeviceOpenLocation(string busType)
        {
            // Available device number may not be returned in order.
            var data = from el in Root.Descendants("disk")
                       where (string)el.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == busType
                       select (string)el.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_DEV);

            string devRoot = null;
            char devMax;

            if (busType.Equals(BUSTYPE_IDE))
            {
                devRoot = XML_DOMAIN_HD;
                devMax = 'd'; // index:3
            }
            else if (busType.Equals("virtio"))
            {
                devRoot = "vd";
                devMax = DeviceNameToChar("vdab");
            }
            else
            {
                // block_device.pass_iostatus_to_guest=1 might be necessary on host otherwise no valid iostat appears.
                devRoot = "sd";
                devMax = DeviceNameToChar("sdab");
            }

            char availIndex = FindStartIndex(devRoot);
            string availableDevice = null;

            do
            {
                availableDevice = string.Format("{0}{1}", devRoot, CharToDevice(availIndex));
                // data is a deferred query, so Contains runs it over Root again on each pass.
                // Example: IDE disks hda and hdb with start a give hdc.
                if (!data.Contains(availableDevice))
                {
                    break;
                }
            } while (++availIndex <= devMax);

            // When the loop runs past the limit, every candidate was taken and the method throws.
            if (availIndex > devMax)
            {
                throw new LibvirtOperationException(string.Format(Resources.NOT_FOUND_DEVICE_NAME, busType));
            }
            return availableDevice;
        }
        private char FindStartIndex(string devRoot)
        {
            // Starts at the lowest existing name with the same prefix, or at a when there is none.
            // Example: with only hdb present the search starts at b, so hdc is chosen even though
            // hda is free.
            char availIndex = 'a'; // index:0

            IEnumerable<string> data = Root.Descendants("disk")
            .Where(el => ((string)el.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_DEV)).StartsWith(devRoot))
            .OrderBy(el => DeviceNameToChar((string)el.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_DEV)))
            .Select(el => (string)el.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_DEV));

            if (data.Count() > 0)
            {
                availIndex = DeviceNameToChar(data.ElementAt(0));
            }

            return availIndex;
        }

        /// <summary>
        /// Convert device name to char
        /// </summary>
        /// <param name="devname">Name starting with "s" or "v" with a char.</param>
        /// <returns>Returns char from device name. None device usage returns 0</returns>
        private static char DeviceNameToChar(string devname)
        {
            // Maps a three-letter name to its last letter and a four-letter name to 26 times the
            // third letter's position plus the fourth letter's code. Example: vda gives 'a'; vdab
            // gives 26 * 1 + 98 = 124, which lies above 'z' (122). Other lengths throw.
            if (string.IsNullOrEmpty(devname))
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORT_DEVICE_NAME, devname));
            }
            else if (devname.Length == 3)
            {
                return devname.ElementAt(2);
            }
            else if (devname.Length == 4)
            {
                return (char)(26 * (devname.ElementAt(2) - 'a' + 1) + devname.ElementAt(3));
            }
            else
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORT_DEVICE_NAME, devname));
            }
        }

        private static string CharToDevice(char index)
        {
            const char IDE_MAX = '̞'; // index of "zz"
            // Letters a to z come back as a single letter, and codes above z up to IDE_MAX as two
            // letters. Example: 124 gives (124 - 97) / 26 + 96 = 97, which is 'a', and (124 - 97)
            // % 26 + 97 = 98, which is 'b', so ab, the reverse of DeviceNameToChar for vdab.
            if (index >= 'a' && index <= 'z')
            {
                return index.ToString();
            }
            else if (index > 'z' && index <= IDE_MAX)
            {
                return string.Format("{0}{1}", (char)((index - 'a') / 26 + 'a' - 1), (char)((index - 'a') % 26 + 'a'));
            }
            else
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORT_DEVICE_NAME, (int)index));
            }
        }

        /// <summary>
        /// Find out if specific PCI slot number is free.
        /// </summary>
        /// <param name="num">Slot number</param>
        /// <returns>True if the slot is free.</returns>
        internal bool IsPciSlotOpen(int num)
        {
            // Matches any address element with this slot text, whatever its type. The number is
            // formatted as ToHex does, so slot 5 is compared as 0x05.
            var list = Root.Descendants("address").Where(x => (string)x.Attribute(XML_DOMAIN_ATTRIBUTE_SLOT) == ToHex(num));
            return !list.Any();
        }

        /// <summary>
        /// Get available PCI slot numbers.
        /// </summary>
        /// <returns>List of available PCI slot numbers.</returns>
        internal IEnumerable<int> GetPciOpenSlots()
        {
            var data = from el in Root.Descendants("address")
                       where (string)el.Attribute("type") == ADDRESSTYPE_PCI
                       select ParseHexAttribute(el, XML_DOMAIN_ATTRIBUTE_SLOT);

            // Enumerable.Range(4, 28) yields 4 to 31. Except removes slots used by PCI addresses
            // and also drops duplicates, keeping the rest in ascending order.
            return Enumerable.Range(4, 28).Except(data);
        }

        /// <summary>
        /// Get list of scsi controllers.
        /// </summary>
        /// <returns>Map of controller index and type.</returns>
        internal Dictionary<int, string> GetScsiControllers()
        {
            // Maps each scsi controller's index to its model attribute, which is null when absent;
            // ToDictionary throws if two scsi controllers share an index.
            var data = Root.Descendants("controller").Where(
                x => (string)x.Attribute("type") == "scsi").ToDictionary(y => (int)y.Attribute(XML_DOMAIN_ATTRIBUTE_INDEX), z => (string)z.Attribute(XML_DOMAIN_MODEL));

            return data;
        }

        /// <summary>
        /// Find out if IDE disk at the specific destination is attached to the virtual domain.
        /// </summary>
        /// <param name="bus">Bus number</param>
        /// <param name="unit">Unit number</param>
        /// <returns>True if the IDE disk is free.</returns>
        internal bool IsIdeOpen(int bus, int unit)
        {
            // Each disk element needs target and address children, because their attributes are
            // read without checking that the elements exist; numbers are compared as decimal
            // strings.
            var list = Root.Descendants("disk").Where(
                x => (string)x.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == BUSTYPE_IDE
                    && (string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == bus.ToString()
                    && (string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_UNIT) == unit.ToString());
            return !list.Any();
        }

        internal bool IsScsiOpen(int controller, int target, int unit)
        {
            // Same shape as IsIdeOpen, with controller, target and unit compared as decimal
            // strings.
            var list = Root.Descendants("disk").Where(
                x => (string)x.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == "scsi"
                    && (string)x.Element("address").Attribute("controller") == controller.ToString()
                    && (string)x.Element("address").Attribute("target") == target.ToString()
                    && (string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_UNIT) == unit.ToString());
            return !list.Any();
        }

        /// <summary>
        /// Convert int to hex string.
        /// </summary>
        /// <param name="slot">Slot number</param>
        /// <returns>Hex string.</returns>
        private string ToHex(int slot)
        {
            // Lowercase hex with at least two digits: 10 becomes 0x0a.
            return string.Format("0x{0:x2}", slot);
        }

        internal void SetXmlAddGraphics(bool autoport, int port, bool listen, string keymap)
        {
            lock (ModifiedRoot)
            {
                // Adds a VNC entry. With autoport the port attribute holds GRAPHICTYPE_AUTO_PORT
                // and the given port is ignored; listen selects all addresses or loopback.
                XElement data = new XElement(XML_DOMAIN_GRAPHICS, new XAttribute("type", GRAPHICTYPE_VNC),
                    new XAttribute(XML_DOMAIN_ATTRIBUTE_PORT, autoport ? GRAPHICTYPE_AUTO_PORT : port.ToString()),
                    new XAttribute(XML_DOMAIN_ATTRIBUTE_AUTOPORT, autoport ? BOOL_YES : BOOL_NO),
                    new XAttribute(XML_DOMAIN_ATTRIBUTE_LISTEN, listen ? GRAPHICTYPE_ALL_ADDRESS : GRAPHICTYPE_LOOPBACK_ADDRESS));
                if (!string.IsNullOrEmpty(keymap))
                {
                    data.Add(new XAttribute(XML_DOMAIN_ATTRIBUTE_KEYMAP, keymap));
                }
                modRoot.Element(XML_DOMAIN_DEVICES).Add(data);
            }
        }

        internal void SetXmlAgentChannel(bool enable, string socket)
        {
            // Notes whether this call is about to create modRoot, so that a disable request with
            // no channel present can discard the fresh copy instead of leaving a pending edit for
            // CommitXml.
            bool created = (modRoot == null);
            lock (ModifiedRoot)
            {
                XElement data = FindAgentChannel();

                if (data == null)
                {
                    if (!enable)
                    {
                        if (created)
                        {
                            // If newly created, NOP.
                            modRoot = null;
                        }
                        return;
                    }

                    // A new channel is a unix socket in bind mode with a virtio target, and its
                    // target name records whether the agent is enabled.
                    data = new XElement(XML_DOMAIN_CHANNEL, new XAttribute("type", CHANNEL_TYPE_UNIX),
                        new XElement("source", new XAttribute("mode", CHANNEL_MODE_BIND), new XAttribute("path", ToChannelPath(socket))),
                        new XElement("target", new XAttribute("type", "virtio"), new XAttribute("name", ToChannelName(enable)))
                        );
                    modRoot.Element(XML_DOMAIN_DEVICES).Add(data);
                }
                else
                {
                    // An existing channel keeps its element; only its path and its
                    // enabled-or-disabled name are rewritten.
                    SetAttribute(data, "source", "path", ToChannelPath(socket));
                    SetAttribute(data, "target", "name", ToChannelName(enable));
                }
            }
        }

        private string ToChannelPath(string socket)
        {
            // Takes the socket file name from the explicit socket, then the domain name, then the
            // uuid, then the Guid default, and wraps it in QEMU_PATH and EXT_AGENT.
            string name = null;
            if (socket != null)
            {
                name = socket;
            }
            else if (Name != null)
            {
                name = Name;
            }
            else if (Uuid != Guid.Empty)
            {
                name = Uuid.ToString();
            }
            else
            {
                name = default(Guid).ToString();
            }

            return QEMU_PATH + name + EXT_AGENT;
        }

        private string ToChannelName(bool enable)
        {
            if (enable)
            {
                return CHANNEL_AGENT_ENABLE;
            }
            else
            {
                return CHANNEL_AGENT_DISABLE;
            }
        }

        private void SetXmlAgentChannel(string socket)
        {
            // Clone calls this to point an existing agent channel at the clone's own name; a
            // domain without such a channel is left as is.
            lock (ModifiedRoot)
            {
                XElement data = FindAgentChannel();

                if (data == null)
                {
                    // Nothing to update.
                    return;
                }

                SetAttribute(data, "source", "path", ToChannelPath(socket));
            }
        }

        /// <summary>
        /// Find agent channel regardless of agent is enabled or not.
        /// If agent socket might not be under their domain name, check "source path".
        /// </summary>
        private XElement FindAgentChannel()
        {
            // Matches unix channels whose target name starts with CHANNEL_AGENT, so enabled and
            // disabled entries both count. It reads modRoot, so callers hold the lock, and each
            // channel needs a type attribute for the Value read.
            var data = from x in modRoot.Descendants(XML_DOMAIN_CHANNEL) 
                       where  x.Attribute("type").Value == CHANNEL_TYPE_UNIX
                           && x.Element("target") != null
                           && x.Element("target").Attribute("name") != null
                           && x.Element("target").Attribute("name").Value.StartsWith(CHANNEL_AGENT)
                       select x;

            if (data.Count() == 0)
            {
                return null;
            }
            else
            {
                return data.ElementAt(0);
            }
        }

        internal void SetXmlTablet()
        {
            lock (ModifiedRoot)
            {
                // Appends a USB tablet input next to any existing inputs.
                modRoot.Element(XML_DOMAIN_DEVICES).Add(new XElement(XML_DOMAIN_INPUT, new XAttribute("type", DOMAIN_INPUT_TYPE_TABLET),
                    new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, BUSTYPE_USB)));
            }
        }

        /// <summary>
        /// Set optimal Windows configuration.
        /// </summary>
        internal void SetXmlWindows()
        {
            // Does nothing without a library version. LIBVIRT_VER_64 and later set the clock
            // offset to DOMAIN_CLOCK_LOCALTIME, and LIBVIRT_VER_70 and later also add a hyperv
            // element with relaxed, vapic and spinlocks switched on.
            if (connection.LibVersion == null)
            {
                return;
            }

            lock (ModifiedRoot)
            {
                if (connection.LibVersion >= LIBVIRT_VER_64)
                {
                    SetAttribute(modRoot, XML_DOMAIN_CLOCK, XML_DOMAIN_OFFSET, DOMAIN_CLOCK_LOCALTIME);
                    if (connection.LibVersion >= LIBVIRT_VER_70)
                    {
                        modRoot.Element(XML_DOMAIN_FEATURES).Add(new XElement(XML_DOMAIN_HYPERV, 
                            new XElement(XML_DOMAIN_RELAXED, new XAttribute(XML_DOMAIN_ATTRIBUTE_STATE, STATE_ON)),
                            new XElement(XML_DOMAIN_VAPIC, new XAttribute(XML_DOMAIN_ATTRIBUTE_STATE, STATE_ON)),
                            new XElement(XML_DOMAIN_SPINLOCKS, 
                                new XAttribute(XML_DOMAIN_ATTRIBUTE_STATE, STATE_ON),
                                new XAttribute(XML_DOMAIN_RETRIES, DOMAIN_SPINLOCKS_RETRIES_DEFAULT))
                            )
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Commit changes of virtual domain configuration.
        /// </summary>
        internal void CommitXml()
        {
            // Nothing is staged while modRoot is null, so a commit without edits skips the power
            // check and libvirt entirely.
            if (modRoot == null)
            {
                TraceAll.Log("No modification has been made.");
                return;
            }

            // Redefining requires the domain to be off; for a domain in any other state this
            // throws and keeps the staged edits in modRoot.
            if (GetPowerStatus() != ZenvoNor.PowerStatus.Off)
            {
                throw new LibvirtOperationException(Resources.DOMAIN_NOT_OFF);
            }

            // Lock to pervent from other threads from taking the domain definition in their work.
            lock (ModifiedRoot)
            {
                // The handle is freed before defining so that dom can take the handle DefineDomain
                // returns.
                Free();
                try
                {
                    Debug.Log("Modifying {0}", name);
                    dom = connection.DefineDomain(modRoot.ToString());
                }
                catch (Exception)
                {
                    Error.Log("Defining domain failed.");
                    Debug.Log("Failed XML:\r\n{0}", modRoot.ToString());
                    // The revert happens only when libvirt no longer knows the old name; that name
                    // comes from the root field, which still holds the last committed XML.
                    if (!connection.ExistsVMName(ParseStringElement(root, "name")))
                    {
                        Error.Log("VM definition has been deleted. Now revert.");
                        dom = connection.DefineDomain(Root.ToString());
                        Warning.Log("Redefining domain succeeded.");
                    }
                    throw;
                }
                finally
                {
                    // Both caches and the staged copy are cleared on success and on failure, so
                    // the next Root read reflects whatever definition libvirt now holds.
                    ResetConfig();
                    modRoot = null;
                }
            }
        }

        /// <summary>
        /// Calls to this method are removed from builds without the DEBUG symbol by the Conditional
        /// attribute.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugXmlOutput()
        {
            TraceAll.Log("\r\n{0}", modRoot.ToString());
        }

        internal void AddCdDrive(string path, int busNum, int unitNum)
        {
            Debug.Log("Adding CD drive. bus:{0} unit:{1} path:{2}", busNum, unitNum, path);
            // Stages and commits in one step, so the domain must be off.
            SetXmlAddCdDrive(path, busNum, unitNum);
            CommitXml();
        }

        /// <summary>
        /// Find disk/cd that matches the bustype and remove it from the definition.
        /// </summary>
        /// <param name="disk">Information on the virtual disk/cd to find.</param>
        internal void RemoveDevice(LibvirtVDisk disk)
        {
            if (disk == null || disk.BusType == null)
            {
                return;
            }
            Debug.Log("Removing device. {0}", disk);

            lock (ModifiedRoot)
            {
                // Virtio disks are found by PCI slot and all others by drive address; FindDevice
                // throws if nothing matches, and CommitXml then needs the domain off.
                Remove(FindDevice(disk));
            }
            CommitXml();
        }

        /// <summary>
        /// Find disk/cd that matches the bustype and detach it from the virtual domain.
        /// </summary>
        /// <param name="disk">Information on the virtual disk/cd to find.</param>
        internal void DetachDevice(LibvirtVDisk disk)
        {
            if (disk == null || disk.BusType == null)
            {
                return;
            }
            Debug.Log("Detaching device. {0}", disk);

            lock (ModifiedRoot)
            {
                try
                {
                    // Only the matched element goes to the device detach call; the staged copy is
                    // discarded afterwards because the change is not made through CommitXml.
                    DetachDevice(FindDevice(disk).ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        internal void AddNic(string[] network, bool isDown, int slot, Bandwidth[] bandwidth)
        {
            Debug.Log("Adding Nic to {0}/{1} at {2}. isDown:{3}", network[0], network[1], ToHex(slot), isDown);
            XElement nic = CreateNicXml(network[0], network[1], null, isDown);
            // The PCI slot is fixed in the address element, and the NIC goes straight to
            // AttachDevice without touching modRoot.
            nic.Add(
                new XElement("address", new XAttribute("type", ADDRESSTYPE_PCI),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_SLOT, ToHex(slot)))
                );
            if( bandwidth != null)
            {
                // SetXmlNicBandwidth reads both slots, so a non-null array needs two entries.
                SetXmlNicBandwidth(nic, bandwidth[0], bandwidth[1]);
            }
            AttachDevice(nic.ToString());
        }

        /// <summary>
        /// Find a network interface with the specified MAC address and remove to the virtual domain.
        /// This provides ability to remove a virtual NIC on LIVE domain.
        /// </summary>
        /// <param name="mac">Mac address</param>
        internal void RemoveNic(string mac)
        {
            Debug.Log("Removing Nic:{0}", mac);

            lock (ModifiedRoot)
            {
                try
                {
                    // The element is found in the staged copy, but only the device detach call
                    // changes the domain; modRoot is discarded in finally.
                    XElement nic = FindNic(mac);
                    DetachDevice(nic.ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        internal void SetNicLink(string mac, bool isDown)
        {
            lock (ModifiedRoot)
            {
                try
                {
                    var nic = FindNic(mac);

                    var state = isDown ? NIC_STATE_DOWN : NIC_STATE_UP;
                    Debug.Log("Setting link state of Nic({0}) to ({1}).", mac, state);
                    SetAttribute(nic, XML_DOMAIN_LINK, XML_DOMAIN_ATTRIBUTE_STATE, state);

                    // The edited element goes to SetDevice, which uses the update call with the
                    // force flag; modRoot is discarded in finally whether or not that call
                    // succeeds.
                    SetDevice(nic.ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        internal void SetConnectNic(string mac, string[] network, bool isDown, Bandwidth[] bandwidth)
        {
            lock (ModifiedRoot)
            {
                try
                {
                    var nic = FindNic(mac);
                    SetXmlNicNetwork(nic, network[0], network[1]);

                    var state = isDown ? NIC_STATE_DOWN : NIC_STATE_UP;
                    SetAttribute(nic, XML_DOMAIN_LINK, XML_DOMAIN_ATTRIBUTE_STATE, state);
                    Debug.Log("Connecting Nic({0}) to ({1}/{2}) in state({3}).", mac, network[0], network[1], state);

                    if (bandwidth != null)
                    {
                        SetXmlNicBandwidth(nic, bandwidth[0], bandwidth[1]);
                    }
                    // Network, link state and optional bandwidth are changed on one element and
                    // sent in a single update call.
                    SetDevice(nic.ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        internal void SetBandwidth(string mac, Bandwidth[] bandwidth)
        {
            lock (ModifiedRoot)
            {
                try
                {
                    var nic = FindNic(mac);
                    // bandwidth is indexed without a null check here, unlike SetConnectNic.
                    SetXmlNicBandwidth(nic, bandwidth[0], bandwidth[1]);

                    SetDevice(nic.ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        /// <summary>
        /// Set ISO path, find disk/cd that matches the bustype and unit ID, then attach edited disk to the virtual domain.
        /// None check, be careful!
        /// </summary>
        /// <param name="path">ISO path</param>
        /// <param name="disk">Information on the virtual disk/cd to find.</param>
        internal void MountCd(string path, LibvirtVDisk disk)
        {
            if (path == null || disk == null)
            {
                return;
            }
            Debug.Log("Mounting CD. {0}", disk);

            lock (ModifiedRoot)
            {
                try
                {
                    // Only drive-addressed devices are searched, so this reaches IDE or scsi CD
                    // drives but not PCI-addressed ones.
                    XElement device = FindDriveDevice(disk);

                    SetAttribute(device, "source", "file", path);
                    SetDevice(device.ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        internal void UnmountCd(LibvirtVDisk disk)
        {
            if (disk == null)
            {
                return;
            }
            Debug.Log("Unmounting CD. {0}", disk);

            lock (ModifiedRoot)
            {
                try
                {
                    XElement device = FindDriveDevice(disk);

                    // Removing the source element empties the drive; the update call sends the
                    // element without it.
                    Remove(device.Element("source"));
                    SetDevice(device.ToString());
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        internal void UnmountAll()
        {
            lock (ModifiedRoot)
            {
                try
                {
                    // The query is built from Root before the loop, so it keeps walking that tree
                    // after SetDevice clears the cache; drives that have no source are left alone.
                    var data = from el in Root.Descendants("disk")
                               where (string)el.Attribute(XML_DOMAIN_ATTRIBUTE_DEVICE) == XML_DOMAIN_CDROM
                               select el;

                    foreach (var v in data)
                    {
                        if (v.Element("source") != null)
                        {
                            Remove(v.Element("source"));
                            SetDevice(v.ToString());
                        }
                    }
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        private void AttachDevice(string xml)
        {
            try
            {
                // Device changes always go to the persistent config, and also to the live domain
                // when it is not off; the caches are cleared afterwards, even on failure.
                AssertResult(virDomainAttachDeviceFlags(Domain, StrToByteUtf8(xml), GetModifyFlag(false)));
            }
            finally
            {
                ResetConfig();
            }
        }

        private void DetachDevice(string xml)
        {
            try
            {
                AssertResult(virDomainDetachDeviceFlags(Domain, StrToByteUtf8(xml), GetModifyFlag(false)));
            }
            finally
            {
                ResetConfig();
            }
        }

        private void SetDevice(string xml)
        {
            try
            {
                AssertResult(virDomainUpdateDeviceFlags(Domain, StrToByteUtf8(xml), GetModifyFlag(true)));
            }
            finally
            {
                ResetConfig();
            }
        }

        private VirDomainDeviceModifyFlags GetModifyFlag(bool force)
        {
            // Always includes CONFIG, adds LIVE unless the refreshed status is Off (so Suspend and
            // Unknown count as live), and adds FORCE on request; each call refreshes domain info.
            VirDomainDeviceModifyFlags flag = VirDomainDeviceModifyFlags.VIR_DOMAIN_DEVICE_MODIFY_CONFIG;
            if (GetPowerStatus() != ZenvoNor.PowerStatus.Off)
            {
                flag |= VirDomainDeviceModifyFlags.VIR_DOMAIN_DEVICE_MODIFY_LIVE;
            }
            if (force)
            {
                flag |= VirDomainDeviceModifyFlags.VIR_DOMAIN_DEVICE_MODIFY_FORCE;
            }
            return flag;
        }

        private XElement FindDriveDevice(LibvirtVDisk disk)
        {
            IEnumerable<XElement> data;
            // Versions below LIBVIRT_VER_63 compare controller, bus and unit; newer ones also
            // compare the target attribute. Numbers are compared as decimal strings, and the first
            // matching disk in modRoot is returned.
            if (connection.LibVersion < LIBVIRT_VER_63)
            {
                data = modRoot.Descendants("disk").Where(x => (
                    (x.Element("target") != null && (string)x.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == disk.BusType)
                    && (x.Element("address") != null && (string)x.Element("address").Attribute("type") == ADDRESSTYPE_DRIVE)
                    && ((string)x.Element("address").Attribute("controller") == disk.ControllerNum.ToString())
                    && ((string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == disk.BusNum.ToString())
                    && ((string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_UNIT) == disk.UnitNum.ToString())));
            }
            else
            {
                data = modRoot.Descendants("disk").Where(x => (
                    (x.Element("target") != null && (string)x.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == disk.BusType)
                    && (x.Element("address") != null && (string)x.Element("address").Attribute("type") == ADDRESSTYPE_DRIVE)
                    && ((string)x.Element("address").Attribute("controller") == disk.ControllerNum.ToString())
                    && ((string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == disk.BusNum.ToString())
                    && ((string)x.Element("address").Attribute("target") == disk.TargetNum.ToString())
                    && ((string)x.Element("address").Attribute(XML_DOMAIN_ATTRIBUTE_UNIT) == disk.UnitNum.ToString())));
            }

            if (data.Count() == 0)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_DEVICE, disk));
            }
            return data.ElementAt(0);
        }

        private XElement FindPciDevice(LibvirtVDisk disk)
        {
            // Matches the bus type and a PCI address whose parsed slot equals SlotNum; it throws
            // when none does.
            var data = modRoot.Descendants("disk").Where(x => (
                (x.Element("target") != null && (string)x.Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_BUS) == disk.BusType)
                && (x.Element("address") != null && (string)x.Element("address").Attribute("type") == ADDRESSTYPE_PCI)
                && (ParseHexAttribute(x.Element("address"), XML_DOMAIN_ATTRIBUTE_SLOT) == disk.SlotNum)));

            if (data.Count() == 0)
            {
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_FOUND_DEVICE, disk));
            }
            return data.ElementAt(0);
        }

        /// <summary>
        /// Find device by bus type.
        /// </summary>
        /// <param name="disk">Disk information</param>
        /// <returns>XML element of the disk.</returns>
        private XElement FindDevice(LibvirtVDisk disk)
        {
            // Only virtio disks use PCI addressing here; every other bus type goes through the
            // drive-address search.
            if (disk.BusType == "virtio")
            {
                return FindPciDevice(disk);
            }
            else
            {
                return FindDriveDevice(disk);
            }
        }

        internal void AddController(int index, int slot)
        {
            Debug.Log("Adding virtio-scsi controller:{0}", index);
            // Hot-adds a scsi controller of model CONTROLLER_MODEL_VIRTIOSCSI at the given index
            // and PCI slot.
            var data = new XElement("controller", 
               new XAttribute("type", "scsi"),
               new XAttribute(XML_DOMAIN_ATTRIBUTE_INDEX, index.ToString()),
               new XAttribute(XML_DOMAIN_MODEL, CONTROLLER_MODEL_VIRTIOSCSI),
               new XElement("address",
                   new XAttribute("type", ADDRESSTYPE_PCI),
                   new XAttribute(XML_DOMAIN_ATTRIBUTE_SLOT, ToHex(slot))));

            AttachDevice(data.ToString());
        }

        internal LibvirtStorageVolume AddVolume(LibvirtVDisk disk, ulong capacity, ulong allocation, LibvirtStoragePool targetPool, long iops)
        {
            // The volume is named from Name and created in targetPool with the disk's format, then
            // connected at the disk's address.
            LibvirtStorageVolume vol = connection.CreateVolume(Name, disk.FormatType, capacity, allocation, targetPool);
            ConnectVolume(vol, targetPool, disk, iops);
            return vol;
        }

        internal LibvirtStorageVolume AddVolume(string format, ulong capacity, ulong allocation, LibvirtStoragePool targetPool, string busType, long iops)
        {
            // Same flow as the other overload, but the volume is connected by bus type only,
            // without an address.
            LibvirtStorageVolume vol = connection.CreateVolume(Name, format, capacity, allocation, targetPool);
            ConnectVolume(vol, targetPool, busType, iops);
            return vol;
        }

        internal void ConnectVolume(LibvirtStorageVolume vol, LibvirtStoragePool pool, LibvirtVDisk disk, long iops)
        {
            XElement xml = CreateDiskDeviceElement(vol, pool, disk, iops);

            // Hot-plugs when the connection supports it; otherwise the disk is staged into modRoot
            // and committed, which needs the domain off.
            if (connection.IsHotAddRemoveDiskSupported())
            {
                AttachDevice(xml.ToString());
            }
            else
            {
                lock (ModifiedRoot)
                {
                    modRoot.Element(XML_DOMAIN_DEVICES).Add(xml);
                }
                CommitXml();
            }
        }

        private XElement CreateDiskDeviceElement(LibvirtStorageVolume vol, LibvirtStoragePool pool, LibvirtVDisk disk, long iops)
        {
            Debug.Log("Set volume[{0}] at [{1}]. iops:{2}", vol.Path, disk, iops);

            // Match the format of the volume with its parent pool.
            XElement xml = ToDiskElement(vol.Path, vol.FormatType, pool.GetVolType(), disk.BusType, iops);
            // The address depends on the bus: virtio gets a PCI address at the disk's slot, IDE a
            // drive address on controller 0, and any other bus a drive address on its own
            // controller with bus 0 plus target and unit.
            if (disk.BusType.Equals("virtio"))
            {
                xml.Add(new XElement("address",
                        new XAttribute("type", ADDRESSTYPE_PCI),
                        new XAttribute("domain", "0x0000"),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, "0x00"),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_SLOT, ToHex(disk.SlotNum)),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_FUNCTION, "0x0")
                ));
            }
            else if (disk.BusType.Equals(BUSTYPE_IDE))
            {
                xml.Add(new XElement("address",
                        new XAttribute("type", ADDRESSTYPE_DRIVE),
                        new XAttribute("controller", "0"),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, disk.BusNum.ToString()),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_UNIT, disk.UnitNum.ToString())
                ));
            }
            else
            {
                xml.Add(new XElement("address",
                        new XAttribute("type", ADDRESSTYPE_DRIVE),
                        new XAttribute("controller", disk.ControllerNum.ToString()),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, "0"),
                        new XAttribute("target", disk.TargetNum.ToString()),
                        new XAttribute(XML_DOMAIN_ATTRIBUTE_UNIT, disk.UnitNum.ToString())
                ));
            }
            return xml;
        }

        /// <summary>
        /// Connect the specified volume with its parent pool using the specified bus type.
        /// </summary>
        /// <param name="vol">Volume to connect</param>
        /// <param name="pool">Disk pool the volume belongs to</param>
        /// <param name="busType">Bus type of the disk.</param>
        /// <param name="iops">Total IOPS limit. 0 or less for unlimited.</param>
        internal void ConnectVolume(LibvirtStorageVolume vol, LibvirtStoragePool pool, string busType, long iops)
        {
            Debug.Log("Set volume[{0}] of type [{1}]. iops:{2}", vol.Path, busType, iops);

            // Match the format of the volume with its parent pool.
            XElement xml = ToDiskElement(vol.Path, vol.FormatType, pool.GetVolType(), busType, iops);

            if (connection.IsHotAddRemoveDiskSupported())
            {
                AttachDevice(xml.ToString());
            }
            else
            {
                lock (ModifiedRoot)
                {
                    modRoot.Element(XML_DOMAIN_DEVICES).Add(xml);
                }
                CommitXml();
            }
        }

        private XElement ToDiskElement(string path, string format, VirStorageVolType poolType, string busType, long iops)
        {
            // Disk type, driver type and source attribute all follow the pool's volume type: block
            // pools give a block disk with a dev source and a raw driver, and others a file disk
            // with the volume's format, or raw when it has none. Cache is set to none.
            XElement e = new XElement("disk",
                   new XAttribute("type", ToDiskTypeString(poolType)),
                   new XAttribute(XML_DOMAIN_ATTRIBUTE_DEVICE, "disk"),
                   new XElement(XML_DOMAIN_DRIVER, new XAttribute("name", DRIVER_QEMU), new XAttribute("type", ToDriverType(poolType, format)),
                       new XAttribute(XML_DOMAIN_ATTRIBUTE_CACHE, CACHE_NONE)),
                   new XElement("source", new XAttribute(ToSourceAttribute(poolType), path)),
                   new XElement("target", new XAttribute(XML_DOMAIN_ATTRIBUTE_DEV, GetDeviceOpenLocation(busType)),
                                          new XAttribute(XML_DOMAIN_ATTRIBUTE_BUS, busType))
                   );
            // An iotune element is written only for a positive iops value.
            if (iops > 0)
            {
                e.Add(new XElement(XML_DOMAIN_IOTUNE, new XElement(XML_DOMAIN_TOTAL_IOPS_SEC, iops)));
            }
            return e;
        }

        internal void DisconnectVolume(string path)
        {
            Debug.Log("Disconnecting volume:{0}", path);
            lock (ModifiedRoot)
            {
                // Removes every disk whose source has any attribute equal to the path, whatever
                // the attribute's name, and then commits.
                Remove(modRoot.Descendants("disk").Where(x => x.Element("source") != null && 
                    x.Element("source").Attributes().FirstOrDefault(y => y.Value == path) != null));
            }
            CommitXml();
        }

        /// <summary>
        /// Delete volume and remove from the storage pool.
        /// </summary>
        /// <param name="disk">Disk information</param>
        internal void DeleteVolume(LibvirtVDisk disk)
        {
            if (disk == null || disk.BusType == null)
            {
                return;
            }

            lock (ModifiedRoot)
            {
                // Returns before deleting anything when the disk element has no path.
                XElement device = FindDevice(disk);
                string path = disk.GetPath(device);
                if (path == null)
                {
                    return;
                }

                // Order: the volume is deleted first, then the element is removed from modRoot,
                // and CommitXml runs after the lock is released.
                connection.DeleteVolume(path);
                Remove(device);
            }
            CommitXml();
        }

        /// <summary>
        /// Delete volume and remove from the storage pool. VM is active.
        /// </summary>
        /// <param name="disk">Disk information</param>
        internal void DeleteVolumeOnline(LibvirtVDisk disk)
        {
            if (disk == null || disk.BusType == null)
            {
                return;
            }

            lock (ModifiedRoot)
            {
                try
                {
                    XElement device = FindDevice(disk);
                    string path = disk.GetPath(device);
                    if (path == null)
                    {
                        return;
                    }

                    // Detaches first, and deletes the volume only after the detach call returns.
                    DetachDevice(FindDevice(disk).ToString());
                    connection.DeleteVolume(path);
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        /// <summary>
        /// Replace source volume with a target volume.
        /// After that, the source volume will be deleted.
        /// </summary>
        /// <param name="newVolume">Replacing volume.</param>
        /// <param name="sourceVolume">Volume to be replaced.</param>
        /// <param name="newPoolType">Pool type of the replacing volume</param>
        internal void ReplaceVolume(LibvirtStorageVolume newVolume, LibvirtStorageVolume sourceVolume,
            VirStorageVolType newPoolType)
        {
            lock (ModifiedRoot)
            {
                // The new element starts as a copy of the source volume's disk element from Root,
                // so target and address carry over; it then replaces the matching element in
                // modRoot before the commit.
                XElement el = GetVolumeXmlFrom(newVolume, sourceVolume, newPoolType);
                LocateVolumeElement(sourceVolume, modRoot).ReplaceWith(el);

                Trace.Log("Replacing volume({0}) with ({1}).", sourceVolume.Name, newVolume.Name);
            }
            CommitXml();
        }

        internal void SetIops(LibvirtVDisk disk)
        {
            // A single typed parameter carries the total IOPS as an unsigned 64-bit value; the
            // device is named by its target dev from the XML, and the change reaches the config
            // and, when running, the live domain.
            const int nparams = 1;
            VirTypedParameter[] parameters = new VirTypedParameter[nparams];
            parameters[0] = new VirTypedParameter();
            parameters[0].field = XML_DOMAIN_TOTAL_IOPS_SEC;
            parameters[0].type = VirTypedParameterType.VIR_TYPED_PARAM_ULLONG;
            parameters[0].value.ul = (ulong)disk.TotalIops;

            string path;
            lock (ModifiedRoot)
            {
                try
                {
                    path = FindDevice(disk).Element("target").Attribute(XML_DOMAIN_ATTRIBUTE_DEV).Value;
                    TraceAll.Log("Setting iops {0} to {1}.", path, disk.TotalIops);

                    AssertResult(virDomainSetBlockIoTune(Domain, StrToByteUtf8(path), parameters, nparams, GetModificationImpact()));
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        /// <summary>
        /// Clone guest to another virtual domain.
        /// </summary>
        /// <param name="name">Domain name of the new virtual domain.</param>
        /// <param name="targetConnection">Connection to pool to create a new volume.</param>
        /// <param name="targetPool">A pool to create a new image. Null for the same pool as the source.</param>
        /// <param name="sourceVolume">Optional disk</param>
        /// <returns>New virtual domain object.</returns>
        internal LibvirtDomain Clone(string name,
            LibvirtWrapper targetConnection, LibvirtStoragePool targetPool, LibvirtStorageVolume sourceVolume,
            bool allocate, bool backingStore, bool copyNetwork)
        {
            // Copies this domain's XML without its uuid and data disks and renames it. When a
            // system volume exists, a new one is created (a backing-store overlay or a full copy)
            // and its disk element added. The agent channel is pointed at the new name before
            // defining on targetConnection. This domain's diskList must already be filled, since
            // GetSystemVolume reads it.
            LibvirtDomain cloned = new LibvirtDomain(this, copyNetwork);
            cloned.SetXmlName(name);
            LibvirtStorageVolume vol = GetSystemVolume();

            if (vol != null)
            {
                if (sourceVolume == null)
                {
                    // With no explicit source, the system volume itself is copied.
                    sourceVolume = vol;
                }
    
                LibvirtStoragePool sourcePool = connection.GetStoragePool(sourceVolume.PoolName);
                LibvirtStorageVolume targetVolume = null;
                if (backingStore)
                {
                    targetVolume = targetConnection.CreateDiffVolume(name, sourcePool, sourceVolume, targetPool);
                }
                else
                {
                    targetVolume = targetConnection.CloneVolume(name, allocate, sourcePool, sourceVolume, targetPool);
                }
                cloned.modRoot.Element(XML_DOMAIN_DEVICES).Add(
                    GetVolumeXmlFrom(targetVolume, vol, (targetPool ?? sourcePool).GetVolType())
                );
            }

            cloned.SetXmlAgentChannel(name);

            Debug.Log("Creating a new domain:{0}", name);
            try
            {
                cloned.Define(targetConnection);
            }
            catch
            {
                // If defining fails, only the clone's handle is freed; the created volume stays.
                cloned.Free();
                throw;
            }
            return cloned;
        }

        /// <summary>
        /// Make disk element from clone source volume.
        /// </summary>
        /// <param name="newVolume">New disk image file.</param>
        /// <param name="sourceVol">Source volume</param>
        /// <param name="targetPoolType">Target pool type</param>
        private XElement GetVolumeXmlFrom(LibvirtStorageVolume newVolume,
            LibvirtStorageVolume sourceVol, VirStorageVolType targetPoolType)
        {
            // Copies the existing disk element so bus, target and address stay, then swaps in a
            // new source, disk type and driver type for the new volume and pool type.
            XElement temp = new XElement(LocateVolumeElement(sourceVol, Root));
            Remove(temp.Element("source"));
            temp.Add(new XElement("source", new XAttribute(ToSourceAttribute(targetPoolType), newVolume.Path)));
            SetAttribute(temp, "type", ToDiskTypeString(targetPoolType));
            SetAttribute(temp.Element(XML_DOMAIN_DRIVER), "type", ToDriverType(targetPoolType, newVolume.FormatType));
            return temp;
        }

        /// <summary>
        /// Locate disk element associated with the source volume.
        /// </summary>
        private XElement LocateVolumeElement(LibvirtStorageVolume sourceVol, XElement domRoot)
        {
            // The source attribute to compare, dev or file, follows the source volume's pool type;
            // the first disk whose source matches the path wins, and no match throws.
            VirStorageVolType spvolType = connection.GetStoragePool(sourceVol.PoolName).GetVolType();
            IEnumerable<XElement> data = domRoot.Descendants("disk")
                .Where(el => el.Element("source") != null && (string)el.Element("source").Attribute(ToSourceAttribute(spvolType)) == sourceVol.Path);
            if (data.Count() == 0)
            {
                throw new LibvirtOperationException(string.Format(
                    Resources.NOT_FOUND_DOMAIN_DISK,
                        sourceVol.Path == null ? "" : sourceVol.Path,
                        Name == null ? "" : Name));
            }
            return data.First();
        }

        private string ToSourceAttribute(VirStorageVolType type)
        {
            if (type == VirStorageVolType.VIR_STORAGE_VOL_BLOCK)
            {
                return XML_DOMAIN_ATTRIBUTE_DEV;
            }
            else
            {
                return "file";
            }
        }

        private string ToDiskTypeString(VirStorageVolType type)
        {
            if (type == VirStorageVolType.VIR_STORAGE_VOL_BLOCK)
            {
                return XML_DOMAIN_DISK_TYPE_BLOCK;
            }
            else
            {
                return "file";
            }
        }

        private string ToDriverType(VirStorageVolType type, string format)
        {
            // Block-backed disks are always raw; file disks use the volume's format, falling back
            // to raw when it is null.
            if (type == VirStorageVolType.VIR_STORAGE_VOL_BLOCK)
            {
                return STORAGE_VOL_FORMAT_RAW;
            }
            if (format == null)
            {
                return STORAGE_VOL_FORMAT_RAW;
            }
            return format;
        }

        private void Define(LibvirtWrapper connection)
        {
            lock (ModifiedRoot)
            {
                try
                {
                    // Called from Clone: adopts the target connection, defines from modRoot and
                    // loads name and uuid with Base; modRoot is cleared even on failure.
                    this.connection = connection;
                    dom = connection.DefineDomain(modRoot.ToString());
                    Update(RequiredDomainInfo.Base);
                }
                finally
                {
                    modRoot = null;
                }
            }
        }

        /// <summary>
        /// Delete VM definition.
        /// </summary>
        internal void Delete(bool deleteDisks)
        {
            // Undefining removes only the definition; the disk deletion that follows works from
            // the cached diskList.
            AssertResult(virDomainUndefine(Domain), Resources.MSG_DOMAIN_SOURCE_UNDEFINE_ERROR);
            if (deleteDisks)
            {
                DeleteDisk();
            }
        }

        /// <summary>
        /// Delete VM definition even though there is saved image.
        /// </summary>
        internal void DeleteForce(bool deleteDisks)
        {
            // Versions below LIBVIRT_VER_62 fall back to a plain undefine; newer ones also drop
            // the managed save image and the snapshot metadata.
            if (connection.LibVersion < LIBVIRT_VER_62)
            {
                Delete(deleteDisks);
                return;
            }

            AssertResult(
                virDomainUndefineFlags(Domain, VirDomainUndefineFlagValues.VIR_DOMAIN_UNDEFINE_MANAGED_SAVE | VirDomainUndefineFlagValues.VIR_DOMAIN_UNDEFINE_SNAPSHOTS_METADATA),
                Resources.MSG_DOMAIN_SOURCE_UNDEFINE_ERROR);
            if (deleteDisks)
            {
                DeleteDisk();
            }
        }

        private void DeleteDisk()
        {
            try
            {
                // To avoid exception on migration.
                if (diskList != null)
                {
                    // Each cached disk path is passed to TryDeleteVolume; without a cached
                    // diskList nothing is deleted.
                    foreach (var v in diskList)
                    {
                        connection.TryDeleteVolume(v.Path);
                    }
                }
            }
            catch (Exception e)
            {
                // Save XML string before domain is freed.
                try
                {
                    Error.Log("Failed to delete disk. Now revert domain definition.");
                    Free();
                    // On failure the domain is defined again from Xml, which holds the definition
                    // cached before the undefine unless ResetConfig cleared it in between.
                    dom = connection.DefineDomain(Xml);
                }
                catch (Exception revertFailed)
                {
                    Error.Log("Failed to revert domain. {0}", revertFailed);
                }
                throw e;
            }
        }

        internal void DisableBoot()
        {
            // Memory is set to 1024 KB in both memory fields; IsBootEnabled treats exactly that
            // maximum as the disabled marker.
            SetXmlMemory(1024);
            CommitXml();
            Debug.Log("Boot is disabled.");
        }

        internal void EnableDiskBoot()
        {
            lock (ModifiedRoot)
            {
                IEnumerable<XElement> data = modRoot.Element(XML_DOMAIN_OS).Descendants(XML_DOMAIN_BOOT);
                // Removes the first hd boot entry, then inserts a new one before the first
                // remaining entry. data is deferred, so Count and ElementAt see only what is left.
                // Example: boot order cdrom, hd becomes hd, cdrom.
                Remove(data.FirstOrDefault(x => x.Attribute(XML_DOMAIN_ATTRIBUTE_DEV) != null && (string)x.Attribute(XML_DOMAIN_ATTRIBUTE_DEV) == XML_DOMAIN_HD));

                XElement elm = new XElement(XML_DOMAIN_BOOT, new XAttribute(XML_DOMAIN_ATTRIBUTE_DEV, XML_DOMAIN_HD));
                if (data.Count() > 0)
                {
                    data.ElementAt(0).AddBeforeSelf(elm);
                }
                else
                {
                    modRoot.Element(XML_DOMAIN_OS).Add(elm);
                }
            }
            CommitXml();
            Debug.Log("Disk boot is enabled.");
        }

        internal bool IsDiskBootEnabled()
        {
            // True when the os section has any boot entry whose dev attribute is hd.
            IEnumerable<XElement> data = Root.Element(XML_DOMAIN_OS).Descendants(XML_DOMAIN_BOOT);

            if (data.FirstOrDefault(x => x.Attribute(XML_DOMAIN_ATTRIBUTE_DEV) != null && (string)x.Attribute(XML_DOMAIN_ATTRIBUTE_DEV) == XML_DOMAIN_HD) == null)
            {
                return false;
            }
            return true;
        }

        internal bool IsBootEnabled()
        {
            // Compares only the cached MaxMemory, so it reflects the last UpdateDomainInfo rather
            // than the XML.
            if (MaxMemory == 1024)
            {
                return false;
            }
            return true;
        }

        internal bool IsDeviceBootEnabled()
        {
            // Looks for per-device boot elements under devices rather than os-level entries.
            IEnumerable<XElement> data = Root.Element(XML_DOMAIN_DEVICES).Descendants(XML_DOMAIN_BOOT);
            if (data == null || data.Count() == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets a disk marked as system.
        /// </summary>
        internal LibvirtVDisk GetSystemDisk()
        {
            if (diskList == null || diskList.Count == 0)
            {
                return null;
            }

            // Returns the first disk that MarkSystemDisk flagged, or null when none was flagged.
            return diskList.FirstOrDefault(d => d.IsSystem);
        }

        /// <summary>
        /// Gets a volume for system disk.
        /// </summary>
        internal LibvirtStorageVolume GetSystemVolume()
        {
            LibvirtVDisk disk = GetSystemDisk();

            if (disk == null)
            {
                return null;
            }

            // Resolves the system disk's path to a volume through the connection.
            return connection.GetVolume(disk.Path);
        }

        /// <summary>
        /// Gets a volume located at the path.
        /// </summary>
        /// <param name="path">Volume path.</param>
        internal LibvirtStorageVolume GetVolume(string path)
        {
            // Returns null when this domain has no cached disks, even though the lookup itself
            // does not use the list.
            if (diskList == null || diskList.Count == 0 || path == null)
            {
                return null;
            }

            return connection.GetVolume(path);
        }

        internal LibvirtVDisk GetCd(LibvirtVDisk disk)
        {
            if (cdList == null || cdList.Count == 0)
            {
                return null;
            }

            // Matches by location through IsLocationEqual and returns the first CD found, or null.
            return cdList.FirstOrDefault(x => x.IsLocationEqual(disk)); 
        }

        internal LibvirtVGraphic GetVncGraphicDevice()
        {
            // Needs graphicList from an Update with the Graphic flag; returns the first VNC entry,
            // or null.
            LibvirtVGraphic g = graphicList.FirstOrDefault(e => e.Type == GRAPHICTYPE_VNC);
            return g;
        }

        internal LibvirtVNic GetFirstNic()
        {
            if (nicList == null || nicList.Count == 0)
            {
                return null;
            }

            return nicList[0];
        }

        internal bool IsAgentConfigured()
        {
            var data = Root.Descendants(XML_DOMAIN_CHANNEL);
            // Only the enabled channel name counts, so a channel marked with CHANNEL_AGENT_DISABLE
            // gives false.
            if (data.Any(x => (x.Element("target") != null && (string)x.Element("target").Attribute("name") == CHANNEL_AGENT_ENABLE)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Judge if specified disk is a parent of a snapshot image of this virtual domain.
        /// </summary>
        /// <param name="path">Disk path</param>
        /// <returns>True if the specified disk is parent of kicked snapshot.</returns>
        internal bool IsParentDisks(string path)
        {
            if (diskList == null || diskList.Count == 0 || path == null)
            {
                return false;
            }

            // Skips the first entry of each disk's VolumeList and looks for the path among the
            // rest. Example: a list [A, B, C] matches B or C but not A.
            return diskList.Any(x => x.VolumeList.Count != 0 && (x.VolumeList.GetRange(1, x.VolumeList.Count - 1).Any(y => y.Path.Equals(path))));
        }

        internal string GetPath(LibvirtVDisk disk)
        {
            LibvirtVDisk res = Find(disk);
            if (res == null)
            {
                return null;
            }
            return res.Path;
        }

        internal long GetIops(LibvirtVDisk disk)
        {
            LibvirtVDisk res = Find(disk);
            if (res == null)
            {
                return 0;
            }
            return res.TotalIops;
        }

        private LibvirtVDisk Find(LibvirtVDisk disk)
        {
            // A disk matches only when its bus type and all five address numbers equal those of
            // the query; the first match is returned.
            LibvirtVDisk res = diskList.FirstOrDefault(x=> string.Equals(x.BusType, disk.BusType) 
                && x.ControllerNum == disk.ControllerNum && x.BusNum == disk.BusNum
                && x.TargetNum == disk.TargetNum && x.UnitNum == disk.UnitNum 
                && x.SlotNum == disk.SlotNum);
            if (res == null)
            {
                Debug.Log("disk not found:{0}", disk);
                return null;
            }
            return res;
        }

        /// <summary>
        /// Set the CPU share of which domain has when vcpu is competing with other domains.
        /// This change is applied to the live domain only.
        /// </summary>
        internal void SetCpuShare(ulong value)
        {
            VirSchedParameter param = new VirSchedParameter();
            param.field = SCHEDINFO_CPU_SHARES;
            param.type = VirSchedParameterType.VIR_DOMAIN_SCHED_FIELD_ULLONG;
            param.value = new SchedValue();
            param.value.ul = value;
            // Uses the flagless scheduler call with one parameter and, unlike SetCpuShareConfig,
            // leaves the cached XML as it is.
            AssertResult(virDomainSetSchedulerParameters(Domain, param, 1));
        }

        /// <summary>
        /// Set the config CPU share of which domain has when vcpu is competing with other domains.
        /// This change is applied to the config file only.
        /// </summary>
        internal void SetCpuShareConfig(ulong value)
        {
            VirSchedParameter param = new VirSchedParameter();
            param.field = SCHEDINFO_CPU_SHARES;
            param.type = VirSchedParameterType.VIR_DOMAIN_SCHED_FIELD_ULLONG;
            param.value = new SchedValue();
            param.value.ul = value;
            // Goes through SetSchedParameters, so the change reaches the config and, when the
            // domain is running, the live domain as well.
            SetSchedParameters(param);
        }

        /// <summary>
        /// Set CPU bandwidth of the virtual domain.
        /// </summary>
        /// <param name="value">Maximum time quota that this VM possesses per scheduled period in [microsecond]. 
        /// 0 for unlimited.</param>
        internal void SetCpuQuota(Int64 value)
        {
            // Zero and negative values pass unchecked; positive values must lie between 1000 and
            // 18446744073709551 inclusive, otherwise this throws. Example: 500 throws, while 0 and
            // -1 are sent as they are.
            if (value > 0)
            {
                if (value < 1000L
                    || 18446744073709551L < value)
                {
                    throw new LibvirtOperationException(string.Format(Resources.INVALID_CPU_QUOTA, value));
                }
            }

            VirSchedParameter param = new VirSchedParameter();
            param.field = SCHEDINFO_VCPU_QUOTA;
            param.type = VirSchedParameterType.VIR_DOMAIN_SCHED_FIELD_LLONG;
            param.value = new SchedValue();
            param.value.l = value;
            SetSchedParameters(param);
        }

        private void SetSchedParameters(VirSchedParameter param)
        {
            try
            {
                // The caches are reset afterwards, so the next Root read picks up the changed
                // scheduler values from the XML.
                AssertResult(virDomainSetSchedulerParametersFlags(Domain, param, 1, GetModificationImpact()));
            }
            finally
            {
                ResetConfig();
            }
        }

        private VirDomainModificationImpact GetModificationImpact()
        {
            // Unlike GetModifyFlag, LIVE is added only when the status is On, so a suspended
            // domain is changed in the config only.
            VirDomainModificationImpact flag = VirDomainModificationImpact.VIR_DOMAIN_AFFECT_CONFIG;
            if (GetPowerStatus() == ZenvoNor.PowerStatus.On)
            {
                flag |= VirDomainModificationImpact.VIR_DOMAIN_AFFECT_LIVE;
            }
            return flag;
        }

        internal static List<LibvirtVNic> ExtractNicList(string config)
        {
            // Static helper for XML not tied to any instance: an unparsable document is logged and
            // yields an empty list, and bad interfaces are skipped one by one.
            List<LibvirtVNic> nicList = new List<LibvirtVNic>();

            try
            {
                XElement r = XElement.Parse(config);

                var data = r.Descendants("interface");
                foreach (var d in data)
                {
                    try
                    {
                        nicList.Add(new LibvirtVNic(d));
                    }
                    catch (Exception e)
                    {
                        Warning.Log("Failed to create a NIC. {0}", e);
                    }
                }
            }
            catch(Exception e)
            {
                Error.Log("Failed to parse nics. {0}", e);
            }
            return nicList;
        }

#region instance variables
        /// <summary>
        /// ID of the virtual domain.
        /// </summary>
        private int id;

        /// <summary>
        /// Name of the virtual domain.
        /// </summary>
        private string name;

        /// <summary>
        /// Pointer of the virtual domain.
        /// </summary>
        private VirDomainPtr dom;

        /// <summary>
        /// Summary of the virtual domain.
        /// This is obtained from a live domain only.
        /// </summary>
        private VirDomainInfo dominfo;

        /// <summary>
        /// Time of the last successful UpdateDomainInfo, the start of the interval used by
        /// GetCpuUsageTotal.
        /// </summary>
        private DateTime lastUpdated;

        /// <summary>
        /// Virtual CPU info updated time.
        /// </summary>
        private DateTime vcpuUpdated;

        /// <summary>
        /// Previous Virtual CPU info updated time.
        /// </summary>
        private DateTime vcpuUpdatedPrevious;

        /// <summary>
        /// List of Virtual CPU load info.
        /// </summary>
        private VirVcpuInfo[] vcpuInfo;

        /// <summary>
        /// List of Virtual CPU load info.
        /// </summary>
        private VirVcpuInfo[] vcpuInfoPrevious;

        /// <summary>
        /// The power status of the virtual domain.
        /// </summary>
        private ZenvoNor.PowerStatus powerStatus;

        /// <summary>
        /// The power status of guest OS.
        /// </summary>
        private ZenvoNor.OperatingSystemStatus operatingSystemStatus;
#endregion
    }
}
