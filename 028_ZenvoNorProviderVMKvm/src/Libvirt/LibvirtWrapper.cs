/*
 * Wraps one libvirt connection to a managed server and turns it into typed operations: connecting
 * and reference counting, error assertions, version-gated feature checks, domain listing and
 * lookup, storage pool and volume work, and network, interface and node-device work. The
 * constructor builds the connection URI from the manager's host name, opens the connection under a
 * lock shared by every instance, and then creates a LibvirtNode that caches node-wide lists. The
 * cache getters lock that node object, fill a missing list through Node.Update, and read from it.
 * The create and delete methods call libvirt directly, turn failure codes or invalid pointers into
 * LibvirtOperationException through AssertResult and AssertPointer, and free per-call native
 * pointers in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Manipulation for Libvirt.
    /// </summary>
    internal class LibvirtWrapper : LibvirtWrapperBase
    {
        /// <summary>
        /// Target server description; supplies the host name at construction and is read again for
        /// log and error messages.
        /// </summary>
        private Manager manager;            // Connection Target

        // Connection Cache
        protected string       hostName;       // Host name of managed server.
        /// <summary>
        /// Set by SetUri before the first connect, and reused by Initialize on every reconnect.
        /// </summary>
        protected Uri          uri;            // Connection URI
        /// <summary>
        /// Replaced by each Initialize and reset by Clear; every libvirt call in this class passes
        /// it, so it must be valid before use.
        /// </summary>
        protected VirConnectPtr conn;          // Connection Structure

        /// <summary>
        /// Created only after the first successful connect. Besides holding cached node data, this
        /// instance is the lock object for all cache access in this class.
        /// </summary>
        private LibvirtNode node;           // for libvirt node support

        // for debug support
        private System.Version libVersion = null;

        /// <summary>
        /// Static, so opening, referencing, closing and clearing connections is serialized across
        /// all wrapper instances in the process, not just within one.
        /// </summary>
        private static object ConnectionLock = new object();

        internal string HostName
        {
            get { return this.hostName; }
        }

        internal Uri Uri
        {
            get { return this.uri; }
        }

        internal LibvirtNode Node
        {
            get { return this.node; }
        }

        /// <summary>
        /// Get LibVersion (for debug support)
        /// </summary>
        internal System.Version LibVersion
        {
            // Lazy: when no version is known yet, base node information is refreshed under the
            // node lock and the field is then read again. The value returned is whatever the
            // setter has stored by then, so it stays null if nothing set it, and every version
            // check reading this property then reports the feature as unsupported.
            get {
                if (libVersion == null)
                {
                    lock (Node)
                    {
                        Node.Update(RequiredNodeInfo.Base);
                    }
                }

                return this.libVersion;
            }
            set { libVersion = value; }
        }

        /// <summary>
        /// Order matters: the URI must exist before Initialize can connect, and Node can only be
        /// built once a connection exists because it is handed this wrapper. A connection failure
        /// raises LibvirtConnectionException from Initialize, which is not caught here, so
        /// construction fails.
        /// </summary>
        internal LibvirtWrapper(Manager manager)
        {
            this.manager = manager;
            this.hostName = manager.HostName;
            Debug.Log("HostName:{0} IP:{1}", manager.HostName, manager.IpAddress);

            // Virtual and called from the constructor, so an override runs before any constructor
            // body of a derived class and can only rely on fields set above it.
            this.SetUri(manager);

            lock (LibvirtWrapper.ConnectionLock)
            {
                try
                {
                    // An AccessViolationException from the native open is retried exactly once
                    // after resetting the pointer; if the retry throws, the exception leaves the
                    // constructor.
                    Initialize();
                }
                catch (AccessViolationException ave)
                {
                    // need countermeasure
                    Error.Log("Failed. Retry:{0}", ave);
                    this.Clear();
                    this.Initialize();
                }

                // Built inside the lock so no other wrapper opens or closes connections while this
                // node is being set up.
                this.node = new LibvirtNode(this);
            }
        }


        /// <summary>
        /// Generate uri which connects to libvirt. 
        /// If sub class inherits this class, override this method.
        /// </summary>
        /// <param name="manager">Manager is the instance of the connecting target.</param>
        protected virtual void SetUri(Manager manager)
        {
            this.uri = new Uri(
                string.Format("{0}+{1}://{2}/{3}",
                DRIVER_QEMU,
                TRANSPORT_TLS,
                this.hostName,
                "system"
 ));
        }

        /// <summary>
        /// To avoid and clean crash up, we must use Lock() and following method.
        /// 
        /// http://libvirt.org/remote.html
        /// "Because virConnectPtr struct is not safe for use across fork(), it is 
        /// recommended that a child process uses these reset methods to clear any 
        /// inherited connections."
        /// 
        /// http://libvirt.org/windows.html
        /// typedef void *HANDLE;
        /// 
        /// http://www.mono-project.com/Interop_with_Native_Libraries
        /// "Since windows uses the C __ stdcall calling convention, there is no need 
        /// to propagate this modifier to the method signature when using p/invoke: 
        /// the runtime uses attributes to select the correct calling convention."
        /// 
        /// </summary>
        private void Initialize()
        {
            // Sends the URI as UTF-8 bytes from AbsoluteUri. On an invalid handle it throws before
            // virInitialize runs, with a message built from the last libvirt error. Every caller
            // in this class holds ConnectionLock when it gets here.
            this.conn = LibvirtWrapperBase.virConnectOpen(StrToByteUtf8(this.uri.AbsoluteUri));
            if (IsInvalid(this.conn))
            {
                throw ToConnectException();
            }

            Debug.Log("Connected to {0} at {1}", this.uri, this.conn.Address);

            LibvirtWrapperBase.virInitialize();
        }

        /// <summary>
        /// This may be fixed in the Libvirt 0.8.2.
        /// </summary>
        internal void IncrementReference()
        {
            // Three outcomes: no valid handle means a fresh connect; a successful virConnectRef
            // keeps the current handle and reinitializes the library; a failed ref logs and
            // connects again, overwriting the handle. An access violation anywhere in these steps
            // clears the pointer and reconnects once; a second failure propagates.
            lock (LibvirtWrapper.ConnectionLock)
            {
                try
                {
                    // Covers handles that CheckConnection or Close have reset through Clear.
                    if (IsInvalid(this.conn))
                    {
                        Debug.Log("Connection pointer is null. Try connecting.");
                        Initialize();
                        return;
                    }

                    // virConnectRef adds one reference to the existing connection, so a matching
                    // Close is needed for each successful call.
                    if (LibvirtError.IsSuccess(LibvirtWrapperBase.virConnectRef(this.conn)))
                    {
                        LibvirtWrapperBase.virInitialize();
                        return;
                    }

                    Debug.Log("Failed to increment reference. Try connecting.");
                    Initialize();
                }
                catch (AccessViolationException ave)
                {
                    // need countermeasure
                    Error.Log("Failed. Retry:{0}", ave);
                    this.Clear();
                    this.Initialize();
                }
            }
        }

        /// <summary>
        /// Check Connection is still available. 
        /// As a bonus, Obtain new connection pointer if the connection is established.
        /// </summary>
        internal void CheckConnection()
        {
            // Uses the count of defined domains as a liveness probe: any working connection
            // answers it, and -1 means the call failed. On failure the pointer is cleared before
            // throwing, so a later IncrementReference goes through its reconnect path whenever
            // IsInvalid reports the cleared handle as invalid. This method does not take
            // ConnectionLock.
            int res = LibvirtWrapperBase.virConnectNumOfDefinedDomains(this.conn);
            if (res == -1)
            {
                Clear();
                throw ToConnectException();
            }
        }

        private Exception ToConnectException()
        {
            // Combines the manager's host name, the text of the last libvirt error and the
            // connection URI into one connection error message.
            return new LibvirtConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER,
                this.manager.HostName,
                GetError().Message,
                this.uri));
        }

        internal void Close()
        {
            // virConnectClose reports how many references remain, or -1 on error. The handle is
            // kept only while the count is positive, because other holders of a reference taken by
            // IncrementReference still use it. A result of 0 or -1 clears it.
            lock (LibvirtWrapper.ConnectionLock)
            {
                if (!IsInvalid(this.conn))
                {
                    int res = LibvirtWrapperBase.virConnectClose(this.conn);
                    TraceAll.Log("Connection to {0} closed. {1}", this.manager.HostName, res);

                    if(res <= 0)
                        Clear();
                }
            }
        }

        /// <summary>
        /// Resets only the managed handle structure and makes no native close call. It is skipped
        /// when the handle is already invalid.
        /// </summary>
        internal void Clear()
        {
            lock (LibvirtWrapper.ConnectionLock)
            {
                if (!IsInvalid(this.conn))
                    this.conn.Initialize();
            }
        }

        internal VirErrorPtr GetError()
        {
            // Never returns an invalid pointer: when libvirt has no error recorded, an empty
            // VirErrorPtr is returned so callers can always read Message without a null check.
            VirErrorPtr ptr = LibvirtWrapperBase.virGetLastError();
            if (IsInvalid(ptr))
            {
                Debug.Log("Could not obtain error.");
                return new VirErrorPtr();
            }

            return ptr;
        }

        internal void AssertResult(int result)
        {
            this.AssertResult(result, null);
        }

        internal void AssertResult(int result, string message)
        {
            // Success is decided by LibvirtError.IsSuccess. On failure the caller's message, or an
            // empty string, gets the formatted last-error text appended. For example, a message of
            // "Resize failed. " followed by the operation-error resource filled with the libvirt
            // message becomes the exception text.
            Debug.Log("Result:{0}", result);

            if (LibvirtError.IsSuccess(result))
                return;

            if (message == null)
                message = string.Empty;

            message += string.Format(Resources.MSG_OPERATION_ERROR, GetError ().Message);

            throw new LibvirtOperationException(message);
        }

        internal void AssertFailure(int result, string message)
        {
            Debug.Log("Result:{0}", result);

            // Tests LibvirtError.IsFail instead of IsSuccess, so it throws only on a result
            // classed as failure; any result that IsFail does not flag returns quietly.
            if (LibvirtError.IsFail(result))
            {
                if (message == null)
                    message = string.Empty;

                message += string.Format (Resources.MSG_OPERATION_ERROR, GetError ().Message);

                throw new LibvirtOperationException(message);
            }
        }

        internal void AssertPointer(VirStructPtr ptr, string message)
        {
            // Reuses AssertResult with LibvirtError.FAIL so that pointer failures produce the same
            // message plus libvirt-error text as failed result codes.
            if (IsInvalid(ptr))
            {
                AssertResult(LibvirtError.FAIL, message);
            }
        }

        public bool IsEqualTo(LibvirtWrapper target)
        {
            // Wrappers count as equal only by host name, using the case-sensitive,
            // culture-independent string.Equals; a null target or a null name on either side gives
            // false, even if both names are null.
            if (target == null || target.HostName == null || this.HostName == null)
                return false;

            if (this.HostName.Equals(target.HostName))
                return true;

            return false;
        }

        internal bool IsCpuTuneSupported()
        {
            // Shared pattern for the version checks below: an unknown version or one below the
            // threshold constant counts as unsupported. Reading LibVersion here may trigger the
            // lazy base node update.
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_62)
                return false;

            return true;
        }

        internal bool IsNodeStatsSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_62)
                return false;

            return true;
        }

        internal bool IsSysinfoSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_62)
                return false;

            return true;
        }

        /// <summary>
        /// Inverted relative to the other checks: it returns true when the version is unknown or
        /// below LIBVIRT_VER_61, and false from that version on.
        /// </summary>
        internal bool IsCpuSocketsPerSystem()
        {
            // libvirt VERSION(0, 6, 1) function is "LibvirtWrapper.GetCpuNum" condition is changed from "socket number" to "the cpu number per socket".
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_61)
                return true;

            return false;
        }

        internal bool IsNmiSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_62)
                return false;

            return true;
        }

        internal bool IsBlockStatsSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_63)
                return false;

            return true;
        }

        internal bool IsGuestAgentSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_63)
                return false;

            return true;
        }

        internal bool IsLinkStateSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_63)
                return false;

            return true;
        }

        internal bool IsCdMountSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_62)
                return false;

            return true;
        }

        internal bool IsHotAddRemoveNicSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_63)
                return false;

            return true;
        }

        internal bool IsHotReconnectNicSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_64)
                return false;

            return true;
        }

        internal bool IsScsiSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_64)
                return false;

            return true;
        }

        internal bool IsHotAddRemoveDiskSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_64)
                return false;

            return true;
        }

        internal bool IsPortgroupSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_70)
                return false;

            return true;
        }

        internal bool IsResizeDiskSupported()
        {
            if (LibVersion == null || LibVersion < LibvirtWrapperBase.LIBVIRT_VER_64)
                return false;

            return true;
        }

        internal bool IsBandwidthSupported()
        {
            // Reads the field directly, not the LibVersion property, so no lazy node update is
            // triggered; it returns false until something has stored a version.
            if (this.libVersion == null || this.libVersion < LibvirtWrapperBase.LIBVIRT_VER_70)
                return false;

            return true;
        }

        internal bool IsIOThrottlingSupported()
        {
            // Same direct field read as the bandwidth check: without an earlier LibVersion read or
            // set, the result is false.
            if (this.libVersion == null || this.libVersion < LibvirtWrapperBase.LIBVIRT_VER_70)
                return false;

            return true;
        }

        internal bool IsCompressionCacheSupported()
        {
            // Field read without the lazy load, so it depends on a version already being stored.
            if (this.libVersion == null || this.libVersion < LibvirtWrapperBase.LIBVIRT_VER_70)
                return false;

            return true;
        }

        internal bool IsAutoConvergeSupported()
        {
            // Field read without the lazy load; the only check here tied to LIBVIRT_VER_71.
            if (this.libVersion == null || this.libVersion < LibvirtWrapperBase.LIBVIRT_VER_71)
                return false;

            return true;
        }

        /// <summary>
        /// Obtain list of VM(Not include information)
        /// </summary>
        /// <returns></returns>
        internal List<LibvirtDomain> GetVMList()
        {
            // Collects running domains by numeric id first, then defined but inactive domains by
            // name. A domain that fails to construct is logged and skipped; one that fails its
            // info update is dropped inside UpdateDomain. Free is called on every created domain
            // in the finally blocks, including those added to the list, so the returned objects
            // have already had Free run and serve as carriers of the collected information.
            List<LibvirtDomain> list = new List<LibvirtDomain>();

            int[] ids = this.GetVMIds();
            if (ids != null)
            {
                foreach (int id in ids)
                {
                    LibvirtDomain domain = null;
                    try
                    {
                        domain = new LibvirtDomain(this, id);
                        UpdateDomain(list, domain);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to create a domain:id({0}) {1}", id, e.Message);
                        // The continue still runs the finally block, so a partly constructed
                        // domain is freed.
                        continue;
                    }
                    finally
                    {
                        if (domain != null)
                            domain.Free();
                    }
                }
            }

            // A null result means no inactive domains or a failed list call; both are treated as
            // nothing to add.
            List<string> names = this.GetVMNames();
            if (names != null)
            {
                foreach (string name in names)
                {
                    LibvirtDomain domain = null;
                    try
                    {
                        domain = new LibvirtDomain(this, name);
                        UpdateDomain(list, domain);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to create a domain:name({0}) {1}", name, e.Message);
                        continue;
                    }
                    finally
                    {
                        if (domain != null)
                            domain.Free();
                    }
                }
            }

            return list;
        }

        private void UpdateDomain(List<LibvirtDomain> list, LibvirtDomain d)
        {
            // A domain is added only after its Collect update succeeds, so every listed entry has
            // collected info. Failures are logged by name and swallowed, so one bad domain does
            // not abort the listing.
            try
            {
                // set DomainInfo.
                d.Update(RequiredDomainInfo.Collect);

                // Add a domain.
                list.Add(d);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to update a domain:{0} {1}", d.Name, e.Message);
            }
        }

        private int[] GetVMIds()
        {
            // Returns null instead of an empty array when there are no active domains or the list
            // call fails, so callers must test for null.
            int num = LibvirtWrapperBase.virConnectNumOfDomains(this.conn);
            Debug.Log("Num of active domains:" + num);

            if (num < 1)
            {
                return null;
            }

            int[] ids = new int[num];
            // The array is sized from the earlier count; the list call returns how many ids it
            // actually filled, and only -1 is treated as failure here.
            int max = LibvirtWrapperBase.virConnectListDomains(this.conn, ids, num);
            if (max == -1)
            {
                return null;
            }

            return ids;
        }

        private List<string> GetVMNames()
        {
            List<string> names = new List<string>();

            // Returns null for zero inactive domains or a failed list call; otherwise a list of
            // the converted names.
            int num = LibvirtWrapperBase.virConnectNumOfDefinedDomains(this.conn);
            Debug.Log("Num of inactive domains:" + num);

            if(num < 1)
            {
                return null;
            }

            IntPtr[] names_ptr = new IntPtr[num];
            int max = LibvirtWrapperBase.virConnectListDefinedDomains(this.conn, names_ptr, num);
            if (max == -1)
            {
                return null;
            }

            // Each native name pointer is converted to a managed string; entries that convert to
            // an empty string are skipped instead of added.
            foreach (IntPtr ptr in names_ptr)
            {
                string name = Convert(ptr);
                if(!name.Equals(string.Empty))
                    names.Add(name);
            }

            return names;
        }

        /// <summary>
        /// Returns the raw lookup handle without checking it; the caller must test it with
        /// IsInvalid and free it.
        /// </summary>
        internal VirDomainPtr GetDomainById(int id)
        {
            return LibvirtWrapperBase.virDomainLookupByID(conn, id);
        }

        internal VirDomainPtr GetDomainByName(string name)
        {
            // Name is passed as UTF-8 bytes. The handle is returned unchecked and the caller owns
            // it.
            return LibvirtWrapperBase.virDomainLookupByName(this.conn, StrToByteUtf8(name));
        }

        internal LibvirtDomain GetDomain(string name, RequiredDomainInfo r)
        {
            // On success the caller owns the returned domain and must free it; if the update
            // throws, the domain is freed here before the exception is rethrown, so nothing leaks.
            LibvirtDomain d = new LibvirtDomain(this, name);
            try
            {
                d.Update(r);
                return d;
            }
            catch
            {
                d.Free();
                throw;
            }
        }

        internal VirDomainPtr DomainLookupByUuid(string uuid)
        {
            // UUID string lookup; the caller checks and frees the returned handle.
            return LibvirtWrapperBase.virDomainLookupByUUIDString(this.conn, StrToByteUtf8(uuid));
        }

        internal LibvirtDomain GetDomain(Guid uuid, RequiredDomainInfo r)
        {
            // The constructor itself receives the required info, so no separate Update call or
            // cleanup path is needed here.
            LibvirtDomain d = new LibvirtDomain(this, uuid, r);
            return d;
        }

        internal bool ExistsVMName(string name)
        {
            // Existence is decided by whether a lookup by name yields a valid handle; a valid
            // handle is freed at once because only the yes/no answer is needed.
            VirDomainPtr ptr = this.GetDomainByName(name);
            if (IsInvalid(ptr))
            {
                return false;
            }
            ptr.Free();
            return true;
        }

        internal VirDomainPtr Migrate(LibvirtWrapper dest, VirDomainPtr dom, VirDomainMigrateFlag flag)
        {
            // Migrates over the destination wrapper's connection with no new name, no URI and
            // bandwidth 0. On failure AssertPointer throws before the source handle is freed, so
            // the caller still owns it. On success the source handle is freed and the new handle,
            // which belongs to the destination connection, is returned.
            VirDomainPtr ptr =
                LibvirtWrapperBase.virDomainMigrate(dom, dest.conn, flag, null, null, 0);

            AssertPointer(ptr, Resources.MSG_FAIL_MIGRATE);

            dom.Free();

            return ptr;
        }

        internal VirDomainPtr DefineDomain(string xml)
        {
            // Defines the domain from XML without starting it; an invalid handle throws with the
            // define-failure message, and the caller owns a valid one.
            VirDomainPtr ptr = LibvirtWrapperBase.virDomainDefineXML(this.conn, StrToByteUtf8(xml));
            AssertPointer(ptr, Resources.MSG_FAIL_DOMAIN_DEFINE);
            return ptr;
        }

        internal void UpdateNode(RequiredNodeInfo r)
        {
            // Locking the node serializes this refresh with every cache reader in this class,
            // which all lock the same object.
            lock (this.Node)
            {
                this.Node.Update(r);
            }
        }

        internal void UpdateNodeVerbose(RequiredNodeInfo r)
        {
            lock (this.Node)
            {
                // The verbose option is reached through the base type, not this instance, and is
                // switched on only for the length of this update.
                LibvirtWrapperBase.Verbose.SetOption(true);
                this.Node.Update(r);
                LibvirtWrapperBase.Verbose.SetOption(false);
            }
        }

        internal void UpdateStoragePool(string poolName)
        {
            lock (this.Node)
            {
                // When the volume list was missing, CheckVolumeList has just done a full disk
                // update, so the per-pool refresh is needed only when a cached list already
                // existed.
                if (CheckVolumeList())
                {
                    // refresh pool's volume lists
                    this.Node.UpdateDisk(poolName);
                }
            }
        }

        internal LibvirtStoragePool GetStoragePool(string poolName)
        {
            // Returns null when no active pool has that name. The volume-list check doubles as the
            // trigger that loads the pool list.
            lock (this.Node)
            {
                this.CheckVolumeList();
                return this.Node.PoolList.Find(p => p.Name.Equals(poolName));
            }
        }

        internal LibvirtStoragePool GetInactiveStoragePool(string poolName)
        {
            lock (this.Node)
            {
                // Inactive pools live in their own cache, loaded separately with the DiskInactive
                // update.
                this.CheckInactivePoolList();
                return this.Node.InactivePoolList.Find(p => p.Name.Equals(poolName));
            }
        }

        internal List<LibvirtStoragePool> GetPoolList()
        {
            List<LibvirtStoragePool> list;
            lock (this.Node)
            {
                CheckVolumeList();
                // The copy lets callers iterate without holding the node lock, while the pool
                // objects themselves stay shared with the cache.
                list = new List<LibvirtStoragePool>(this.Node.PoolList);
            }
            return list;
        }

        /// <summary>
        /// Looks up the cache keyed by volume path; a null path, or a path not in the cache, gives
        /// null.
        /// </summary>
        internal LibvirtStorageVolume GetVolume(string path)
        {
            if (path == null)
                return null;

            LibvirtStorageVolume volume = null;
            lock (this.Node)
            {
                CheckVolumeList();
                if (this.Node.VolumeList.TryGetValue(path, out volume))
                {
                    return volume;
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the backing-store chain from the given path. For example, an overlay at /p/a.img
        /// whose BackingStore is /p/base.img, which has no backing store, gives [a, base]. A path
        /// missing from the cache logs a warning and ends the walk, returning the volumes found so
        /// far; a null path gives an empty list.
        /// </summary>
        internal List<LibvirtStorageVolume> GetVolumeList(string path)
        {
            List<LibvirtStorageVolume> list = new List<LibvirtStorageVolume>();
            if (path == null)
                return list;

            LibvirtStorageVolume volume;
            lock (this.Node)
            {
                CheckVolumeList();
                do
                {
                    if (this.Node.VolumeList.TryGetValue(path, out volume))
                    {
                        list.Add(volume);
                        path = volume.BackingStore;
                    }
                    else
                    {
                        Logger.Warning.Log("Failed to obtain Volume for disk[{0}].", path);
                        break;
                    }
                }
                while (path != null);
            }
            return list;
        }

        internal List<LibvirtStorageVolume> GetVolumeList(LibvirtStoragePool pool)
        {
            lock (this.Node)
            {
                CheckVolumeList();
                // Filters by exact, case-sensitive pool name; the result is a new list, so callers
                // may change it freely.
                return this.Node.VolumeList.Values.Where(x => x.PoolName.Equals(pool.Name)).ToList();
            }
        }

        /// <summary>
        /// Adds the volume to the node cache only when its path is not already a key; an existing
        /// entry is never replaced. A null volume or path is ignored.
        /// </summary>
        internal void SetVolume(LibvirtStorageVolume sv)
        {
            if (sv == null || sv.Path == null)
                return;

            lock (this.Node)
            {
                CheckVolumeList();
                if (!this.Node.VolumeList.ContainsKey(sv.Path))
                    this.Node.VolumeList.Add(sv.Path, sv);
            }
        }

        /// <summary>
        /// Check VolumeList is null, if it is then refresh.
        /// </summary>
        /// <returns>false:VolumeList is null, In this case 'VolumeList is false' is designed way.</returns>
        private bool CheckVolumeList()
        {
            // A false result means the list was missing and a disk update was just made, not that
            // the update failed.
            if (this.Node.VolumeList == null)
            {
                this.Node.Update(RequiredNodeInfo.Disk);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Check InactivePoolList is null, if it is then refresh.
        /// </summary>
        private void CheckInactivePoolList()
        {
            // Loads the inactive pool list only on first use; an existing list is not refreshed
            // here.
            if (this.Node.InactivePoolList == null)
                this.Node.Update(RequiredNodeInfo.DiskInactive);
        }

        internal LibvirtNetwork GetNetwork(string networkName)
        {
            lock (this.Node)
            {
                // Returns null when no active network has that name. The Network update that loads
                // this list also serves the interface and node-device getters below.
                this.CheckNetworkList();
                return this.Node.NetworkList.Find(n => n.Name.Equals(networkName));
            }
        }

        internal LibvirtNetwork GetInactiveNetwork(string networkName)
        {
            lock (this.Node)
            {
                // Uses the separate inactive-network cache loaded by the NetworkInactive update.
                this.CheckInactiveNetworkList();
                return this.Node.InactiveNetworkList.Find(n => n.Name.Equals(networkName));
            }
        }

        internal List<LibvirtNetwork> GetNetworkList()
        {
            List<LibvirtNetwork> list;
            lock (this.Node)
            {
                CheckNetworkList();
                // A copy of the list is returned so callers can iterate outside the node lock.
                list = new List<LibvirtNetwork>(this.Node.NetworkList);
            }
            return list;
        }

        internal LibvirtInterface GetInterface(string interfaceName)
        {
            lock (this.Node)
            {
                // Only NetworkList is tested before the interface list is read, so that list is
                // expected to be filled by the same Network update.
                this.CheckNetworkList();
                return this.Node.InterfaceList.Find(i => i.Name.Equals(interfaceName));
            }
        }

        internal LibvirtInterface GetInactiveInterface(string interfaceName)
        {
            lock (this.Node)
            {
                // The inactive-interface list is read after the inactive-network check, so it
                // relies on the NetworkInactive update to fill it.
                this.CheckInactiveNetworkList();
                return this.Node.InactiveInterfaceList.Find(i => i.Name.Equals(interfaceName));
            }
        }

        internal bool ExistsInterface(string name)
        {
            return GetInterface(name) != null;
        }

        internal bool ExistsNetwork(string name)
        {
            return GetNetwork(name) != null;
        }

        /// <summary>
        /// A null portgroup means the network alone settles the answer; otherwise the named network
        /// must exist and contain that portgroup.
        /// </summary>
        internal bool Exists(string network, string portgroup)
        {
            LibvirtNetwork n = GetNetwork(network);
            if (n == null)
                return false;

            if (portgroup == null)
                return true;

            return n.HasPortGroup(portgroup);
        }

        /// <summary>
        /// Obtain Network Name by Portgroup
        /// </summary>
        /// <param name="portgroup">Portgroup Name</param>
        /// <returns>Network Name If the portgroup is found, Otherwize null.</returns>
        internal string GetNetworkByPortGroup(string portgroup)
        {
            // Searches only active networks. When several contain the portgroup, a warning is
            // logged and the first in cache order wins; none gives null.
            List<LibvirtNetwork> list;
            lock (this.Node)
            {
                CheckNetworkList();
                list = this.Node.NetworkList.FindAll(x => x.HasPortGroup(portgroup));
                if (list == null || list.Count == 0)
                    return null;

                if (1 < list.Count)
                    Warning.Log("{0} networks have portgroup named {1}.", list.Count, portgroup);

                return list.ElementAt(0).Name;
            }
        }

        internal List<LibvirtInterface> GetInterfaceList()
        {
            List<LibvirtInterface> list;
            lock (this.Node)
            {
                CheckNetworkList();
                list = new List<LibvirtInterface>(this.Node.InterfaceList);
            }
            return list;
        }

        internal List<LibvirtNodeDevice> GetNodeDeviceList()
        {
            List<LibvirtNodeDevice> list;
            lock (this.Node)
            {
                // Node devices are read after the network-list check, so they share the Network
                // update's loading.
                CheckNetworkList();
                list = new List<LibvirtNodeDevice>(this.Node.NodeDeviceList);
            }
            return list;
        }

        private void CheckNetworkList()
        {
            if (this.Node.NetworkList == null)
                this.Node.Update(RequiredNodeInfo.Network);
        }

        private void CheckInactiveNetworkList()
        {
            if (this.Node.InactiveNetworkList == null)
                this.Node.Update(RequiredNodeInfo.NetworkInactive);
        }

        internal uint GetCpuNum()
        {
            lock (this.Node)
            {
                // Basic node information is loaded only if it is missing; CpuNum is then read
                // under the same lock.
                if (this.Node.NodeInfo == null)
                    this.Node.Update(RequiredNodeInfo.NodeInfo);

                return this.Node.CpuNum;
            }
        }

        internal string GetCpuSignature(uint index)
        {
            // Without sysinfo support no CPU data is read and the result is an empty string, as it
            // is for an index past the array or a null entry.
            if (!IsSysinfoSupported())
                return string.Empty;

            lock (this.Node)
            {
                CheckCpuList();
                if (this.Node.CpuSignatures == null
                    || this.Node.CpuSignatures.Length <= index || this.Node.CpuSignatures[index] == null)
                    return string.Empty;

                return this.Node.CpuSignatures[index];
            }
        }

        internal string GetCpuVersion(uint index)
        {
            // Same fallback rules as the signature lookup: unsupported, out of range and null
            // entries all give an empty string.
            if (!IsSysinfoSupported())
                return string.Empty;

            lock (this.Node)
            {
                CheckCpuList();
                if (this.Node.CpuVersions == null
                    || this.Node.CpuVersions.Length <= index || this.Node.CpuVersions[index] == null)
                    return string.Empty;
                return this.Node.CpuVersions[index];
            }
        }

        internal float GetCpuRatedFrequency(uint index)
        {
            // Returns 0 when sysinfo is unsupported, the array is missing, or the index is past
            // its end; GetCpuFrequency treats 0 as no rated value.
            if (!IsSysinfoSupported())
                return 0;

            lock (this.Node)
            {
                CheckCpuList();
                if (this.Node.CpuRatedFrequency == null
                    || this.Node.CpuRatedFrequency.Length <= index)
                    return 0;
                return this.Node.CpuRatedFrequency[index];
            }
        }

        internal double GetCpuRatedFrequencyAverage()
        {
            // Returns 0 only for unsupported sysinfo or a null array; a non-null but empty array
            // reaches Average, which throws InvalidOperationException on an empty sequence.
            if (!IsSysinfoSupported())
                return 0;

            lock (this.Node)
            {
                CheckCpuList();
                if (this.Node.CpuRatedFrequency == null)
                    return 0;

                return this.Node.CpuRatedFrequency.Average();
            }
        }

        internal float GetCpuRatedFrequencyMax()
        {
            // Same limits as the average: Max is applied to any non-null array, and an empty one
            // makes it throw.
            if (!IsSysinfoSupported())
                return 0;

            lock (this.Node)
            {
                CheckCpuList();
                if (this.Node.CpuRatedFrequency == null)
                    return 0;

                return this.Node.CpuRatedFrequency.Max();
            }
        }

        private void CheckCpuList()
        {
            // The CPU data is loaded with the base node update when the signatures are missing;
            // the versions and frequencies are then read on the assumption that the same update
            // filled them.
            if (this.Node.CpuSignatures == null)
                this.Node.Update(RequiredNodeInfo.Base);
        }

        internal int GetCpuFrequency(uint index)
        {
            // A rated value is scaled by 1024, e.g. 2.5 gives 2560 after truncation to int. A
            // rated value of 0 falls back to the node's own CpuFrequency, which is read without
            // the node lock.
            float freq = GetCpuRatedFrequency(index);
            if(freq == 0)
                return (int)(float)this.Node.CpuFrequency;

            return (int)(freq * 1024);
        }

        internal VirNodeInfo GetNodeInfo()
        {
            // The info object is passed for libvirt to fill; null is returned on failure so
            // callers can tell a missing result from a filled one.
            VirNodeInfo info = new VirNodeInfo();
            if (!LibvirtError.IsSuccess(LibvirtWrapperBase.virNodeGetInfo(this.conn, info)))
            {
                Warning.Log("Obtaining NodeInfo failed.");
                return null;
            }

            return info;
        }

        internal string GetCapabilities()
        {
            // Capabilities come back as a native string that Convert turns into managed text.
            return Convert(LibvirtWrapperBase.virConnectGetCapabilities(this.conn));
        }

        internal string GetSysinfo()
        {
            // Flags 0; the result is converted to a managed string like the capabilities.
            return Convert(LibvirtWrapperBase.virConnectGetSysinfo(this.conn, 0));
        }

        internal string GetVersion()
        {
            // libvirt encodes versions as major*1000000 + minor*1000 + release. For example
            // 4005012 gives "4.5.12", with no zero padding in any part. A failed call or a value
            // of 0 both give null.
            UInt64 version = 0;
            if (LibvirtWrapperBase.virConnectGetVersion (this.conn, ref version) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain version. {0}", GetError().Message);
                return null;
            }

            if (version == 0)
                return null;

            // rev. e.g. Convert 1002003 to 1.2.3
            return (version / 1000000).ToString() 
                + "." + ((version % 1000000)/1000).ToString()
                + "." +  ((version % 1000)).ToString();
        }

        internal string GetLibVersion()
        {
            // Same decoding as GetVersion, for the library version instead of the hypervisor
            // version; for example 7001000 gives "7.1.0".
            UInt64 version = 0;
            if (LibvirtWrapperBase.virConnectGetLibVersion(this.conn, ref version) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain lib version. {0}", GetError().Message);
                return null;
            }

            if (version == 0)
                return null;

            // rev. e.g. Convert 1002003 to 1.2.3
            return (version / 1000000).ToString() 
                + "." + ((version % 1000000)/1000).ToString()
                + "." +  ((version % 1000)).ToString();
        }

        /// <summary>
        /// Obtain Hostname in Libvirt
        /// </summary>
        /// <returns></returns>
        internal string GetHostname()
        {
            // An empty converted name counts as failure, and the configured host name from the
            // manager is returned instead, so the result is never empty unless that is.
            IntPtr ptr = LibvirtWrapperBase.virConnectGetHostname(this.conn);
            string hostname = Convert(ptr);
            if (hostname.Equals(string.Empty))
            {
                Debug.Log("Failed to obtain HostName.");
                return this.HostName;
            }

            Trace.Log("Hostname:{0}", hostname);
            return hostname;
        }

        internal VirNodeCPUStats[] GetCpuStats()
        {
            // Two-call pattern: the first call passes a null buffer so libvirt only reports the
            // parameter count, and the second fills an array of that size. Either failure logs and
            // returns null; the array keeps the size from the first call.
            int nparams = 0;

            // Obtain Parms number
            if (LibvirtWrapperBase.virNodeGetCPUStats(this.conn, LibvirtWrapperBase.VirNodeGetCPUStatsAllCPUs, 
                                                      null, ref nparams, 0) == LibvirtError.FAIL)
            {
                Error.Log("Failed to obtain Node CPU Stats param number.");
                return null;
            }
            VirNodeCPUStats[] info = new VirNodeCPUStats[nparams];

            if (LibvirtWrapperBase.virNodeGetCPUStats(this.conn, LibvirtWrapperBase.VirNodeGetCPUStatsAllCPUs, 
                                                      info, ref nparams, 0) == LibvirtError.FAIL)
            {
                Error.Log("Failed to obtain Node CPU Stats.");
                return null;
            }

            return info;
        }

        internal VirNodeMemoryStats [] GetMemoryStats()
        {
            // Same two-call pattern as the CPU stats, across all memory cells; null on either
            // failure.
            int nparams = 0;
            // Obtain Parms number
            if (LibvirtWrapperBase.virNodeGetMemoryStats(this.conn, LibvirtWrapperBase.VirNodeGetMemoryStatsAllCells,
                                                         null, ref nparams, 0) == LibvirtError.FAIL)
            {
                Error.Log("Failed to obtain Node Memory Stats param number.");
                return null;
            }
            VirNodeMemoryStats [] info = new VirNodeMemoryStats[nparams];

            if (LibvirtWrapperBase.virNodeGetMemoryStats(this.conn, LibvirtWrapperBase.VirNodeGetMemoryStatsAllCells,
                                                         info, ref nparams, 0) == LibvirtError.FAIL)
            {
                Error.Log("Failed to obtain Node Memory Stats.");
                return null;
            }

            return info;
        }

        internal List<LibvirtStoragePool> GetStoragePoolList()
        {
            // Returns an empty list, never null, when there are no active pools or the name list
            // call fails.
            return ToPoolList(GetStoragePoolNames());
        }

        private List<string> GetStoragePoolNames()
        {
            // Returns null for zero pools or a failed list call; ToPoolList turns null into an
            // empty list.
            int num = LibvirtWrapperBase.virConnectNumOfStoragePools(this.conn);
            Trace.Log("Num of active storage pools:" + num);

            if (num < 1)
                return null;

            IntPtr[] pools = new IntPtr[num];
            if (LibvirtWrapperBase.virConnectListStoragePools(this.conn, pools, num) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain storage pool list.");
                return null;
            }

            List<string> names = new List<string>();

            // Names that convert to an empty string are skipped.
            foreach (IntPtr p in pools)
            {
                string name = Convert(p);
                if (!name.Equals(string.Empty))
                    names.Add(name);
            }

            return names;
        }

        internal List<LibvirtStoragePool> GetInactiveStoragePoolList()
        {
            return ToPoolList(GetInactiveStoragePoolNames());
        }

        private List<string> GetInactiveStoragePoolNames()
        {
            // Inactive, defined pools use their own count and list calls; the null and empty-name
            // rules match the active version.
            int num = LibvirtWrapperBase.virConnectNumOfDefinedStoragePools(this.conn);
            Trace.Log("Num of inactive storage pools:" + num);

            if (num < 1)
                return null;

            IntPtr[] pools = new IntPtr[num];
            if (LibvirtWrapperBase.virConnectListDefinedStoragePools(this.conn, pools, num) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain storage pool list.");
                return null;
            }

            List<string> names = new List<string>();

            foreach (IntPtr p in pools)
            {
                string name = Convert(p);
                if (!name.Equals(string.Empty))
                    names.Add(name);
            }

            return names;
        }

        private List<LibvirtStoragePool> ToPoolList(List<string> poolNames)
        {
            // Each name is resolved to a native pool handle; names that no longer resolve, for
            // example pools removed since the listing, are logged and skipped. Each resolved
            // handle is handed to the new LibvirtStoragePool.
            List<LibvirtStoragePool> pools = new List<LibvirtStoragePool>();
            if (poolNames == null)
                return pools;

            foreach (string name in poolNames)
            {
                VirStoragePoolPtr ptr = LibvirtWrapperBase.virStoragePoolLookupByName(this.conn, StrToByteUtf8(name));
                if (IsInvalid(ptr))
                {
                    Warning.Log("Failed to obtain pool pointer for {0}.", name);
                    continue;
                }

                LibvirtStoragePool pool = new LibvirtStoragePool(name, ptr);
                pools.Add(pool);
            }

            return pools;
        }

        internal LibvirtStoragePool ToPool(string poolName)
        {
            // Single-pool form of ToPoolList: a null name or a failed lookup gives null instead of
            // an exception.
            if (poolName == null)
                return null;

            VirStoragePoolPtr ptr = LibvirtWrapperBase.virStoragePoolLookupByName(this.conn, StrToByteUtf8(poolName));
            if (IsInvalid(ptr))
            {
                Warning.Log("Failed to obtain pool pointer for {0}.", poolName);
                return null;
            }

            LibvirtStoragePool pool = new LibvirtStoragePool(poolName, ptr);
            return pool;
        }

        internal LibvirtStorageVolume CloneVolume (string baseName, bool allocate,
                                                   LibvirtStoragePool sourcePool, LibvirtStorageVolume sourceVolume,
                                                   LibvirtStoragePool targetPool)
        {
            // Clones sourceVolume into targetPool and returns a description built locally. Format
            // choice: a block source into a file pool becomes raw; a file source into a file pool
            // keeps the source's format; any target that is not a file pool gets a null format.
            // For example, a qcow2 file volume cloned into a file pool stays qcow2.
            if (!targetPool.IsCreateVolumeSupported())
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORTED_CREATE_VOL, targetPool.Type));

            string type = null;
            if (sourcePool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_BLOCK)
            {
                // source is LVM or Disk.
                if (targetPool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_FILE)
                    type = STORAGE_VOL_FORMAT_RAW;
            }
            else
            {
                // source is File
                if (targetPool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_FILE)
                    type = sourceVolume.FormatType;
            }

            // The name is unique only against the node's cached volume paths, not against a fresh
            // listing from libvirt.
            string name = GetAvailableDiskName(baseName, targetPool);

            string xml = sourceVolume.CreateXml(name, allocate, type, targetPool);

            Debug.Log("Source Pool[{0}] Volume[{1}] -> Target Pool[{2}] Volume[{3}]", 
                      sourceVolume.PoolName, sourceVolume.Name, targetPool.Name, name);

            // The source pool is refreshed so the lookup of the source volume by name sees its
            // current state; a failed refresh only logs a warning and the lookup proceeds.
            VirStoragePoolPtr p1 = LibvirtWrapperBase.virStoragePoolLookupByName(conn, StrToByteUtf8(sourceVolume.PoolName));
            if (!LibvirtError.IsSuccess(LibvirtWrapperBase.virStoragePoolRefresh(p1, 0)))
            {
                Warning.Log("Failed to refresh pool.");
            }
            VirStorageVolPtr v = LibvirtWrapperBase.virStorageVolLookupByName(p1, StrToByteUtf8(sourceVolume.Name));

            VirStoragePoolPtr p2 = LibvirtWrapperBase.virStoragePoolLookupByName(conn, StrToByteUtf8(targetPool.Name));
            // Neither lookup handle is checked before this call; a failed lookup shows up as an
            // invalid result, which AssertPointer turns into an exception.
            VirStorageVolPtr ptr = LibvirtWrapperBase.virStorageVolCreateXMLFrom(p2, StrToByteUtf8(xml), v, 0);

            try
            {
                // The target pool is refreshed after a successful create so libvirt's view of it
                // includes the new volume; a failed refresh also throws.
                AssertPointer(ptr, Resources.MSG_FAIL_VOL_CREATE);
                AssertResult(LibvirtWrapperBase.virStoragePoolRefresh(p2, 0), string.Format(Resources.MSG_FAIL_POOL_REFRESH, targetPool.Name));
            }
            finally
            {
                // All four handles are freed whether creation succeeded or not.
                Free(p1);
                Free(v);
                Free(p2);
                Free(ptr);
            }

            // The path is built locally, e.g. pool path /pool and name vm_000.img give
            // /pool/vm_000.img. The node's volume cache is not updated here; SetVolume adds an
            // entry.
            return new LibvirtStorageVolume(name, targetPool.Path + "/" + name, type, targetPool.Name);
        }

        internal LibvirtStorageVolume CreateDiffVolume(string baseName,
                                                       LibvirtStoragePool sourcePool, LibvirtStorageVolume sourceVolume,
                                                       LibvirtStoragePool targetPool)
        {
            // Creates a volume backed by sourceVolume instead of copying it. The format is qcow2
            // only when the source pool holds files; otherwise it stays null and CreateDiffXml
            // decides.
            if (!targetPool.IsCreateVolumeSupported())
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORTED_CREATE_VOL, targetPool.Type));

            string type = null;
            if (sourcePool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_FILE)
                type = STORAGE_VOL_FORMAT_QCOW2;

            string name = GetAvailableDiskName(baseName, targetPool);
            string xml = sourceVolume.CreateDiffXml(name, type, targetPool);

            Debug.Log("Source Pool[{0}] Volume[{1}] -> Target Pool[{2}] Volume[{3}]",
                      sourceVolume.PoolName, sourceVolume.Name, targetPool.Name, name);

            // Creation and the target pool refresh both throw on failure; only on success is the
            // returned description built.
            CreateVolume(xml, targetPool);

            return new LibvirtStorageVolume(name, targetPool.Path + "/" + name, type, targetPool.Name);
        }

        internal LibvirtStorageVolume CreateVolume(string baseName, string format, ulong capacity, ulong allocation, LibvirtStoragePool targetPool)
        {
            // Creates an empty volume with the given capacity and allocation; a pool that does not
            // support volume creation is rejected before any name is picked.
            if (!targetPool.IsCreateVolumeSupported())
                throw new LibvirtOperationException(string.Format(Resources.MSG_NOT_SUPPORTED_CREATE_VOL, targetPool.Type));

            string name = GetAvailableDiskName(baseName, targetPool);

            Debug.Log("Creating volume[{0}] pool[{1}] format[{2}] capacity[{3}] allocation[{4}]", 
                      name, targetPool.Name, format, capacity, allocation);

            string xml = LibvirtStorageVolume.CreateXml(name, capacity, allocation, format, targetPool);

            CreateVolume(xml, targetPool);

            return new LibvirtStorageVolume(name, targetPool.Path + "/" + name, format, targetPool.Name);
        }

        private void CreateVolume(string xml, LibvirtStoragePool targetPool)
        {
            // Neither the pool lookup nor the XML is checked beforehand; any failure leads to an
            // invalid volume handle and the creation-failure exception.
            VirStoragePoolPtr p2 = LibvirtWrapperBase.virStoragePoolLookupByName(conn, StrToByteUtf8(targetPool.Name));
            VirStorageVolPtr ptr = LibvirtWrapperBase.virStorageVolCreateXML(p2, StrToByteUtf8(xml), 0);

            try
            {
                AssertPointer(ptr, Resources.MSG_FAIL_VOL_CREATE);
                AssertResult(LibvirtWrapperBase.virStoragePoolRefresh(p2, 0), string.Format(Resources.MSG_FAIL_POOL_REFRESH, targetPool.Name));
            }
            finally
            {
                // Both handles are freed even when an assertion throws.
                Free(p2);
                Free(ptr);
            }
        }

        /// <summary>
        /// Debug print
        /// </summary>
        /// <param name="xml"></param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugXmlOutput(string xml)
        {
            // Because of the Conditional attribute, calls to this method and the evaluation of
            // their arguments exist only in builds that define DEBUG.
            TraceAll.Log("\r\n{0}", xml.ToString());
        }

        private string GetAvailableDiskName(string baseName, LibvirtStoragePool targetPool)
        {
            uint id = 0;
            // Block pools take bare names, while every other pool type gets an ".img" suffix.
            string extention = targetPool.GetVolType() == VirStorageVolType.VIR_STORAGE_VOL_BLOCK ? string.Empty : ".img";

            string name;
            lock (this.Node)
            {
                do
                {
                    // Tries three-digit counters in order. For example, with base "vm", pool path
                    // /pool and /pool/vm_000.img already cached, the result is vm_001.img. The
                    // cache is keyed by full path, so the same name in another pool does not count
                    // as taken.
                    name = baseName + "_" + (id++).ToString("D3") + extention;
                } while (this.Node.VolumeList.ContainsKey(targetPool.Path + "/" + name));
            }
            return name;
        }

        internal void DeleteVolume(string path)
        {
            Debug.Log("Delete disk:{0}", path);

            // A missing volume throws with the lookup message, and a failed delete throws with the
            // delete message. The node's volume cache is not changed here.
            VirStorageVolPtr ptr = LibvirtWrapperBase.virStorageVolLookupByPath(conn, StrToByteUtf8(path));
            try
            {
                AssertPointer(ptr, string.Format(Resources.MSG_FAIL_VOL_LOOKUP, path));
                AssertResult(LibvirtWrapperBase.virStorageVolDelete(ptr, 0), string.Format(Resources.MSG_FAIL_VOL_DELETE, path));
            }
            finally
            {
                Free(ptr);
            }
        }

        internal void TryDeleteVolume(string path)
        {
            Debug.Log("Trying to delete disk:{0}", path);

            // A volume that is already gone counts as nothing to do; a volume that exists but
            // cannot be deleted still throws.
            VirStorageVolPtr ptr = LibvirtWrapperBase.virStorageVolLookupByPath(conn, StrToByteUtf8(path));
            try
            {
                if (IsInvalid(ptr))
                {
                    Warning.Log("Volume not found. Skip delete.");
                    return;
                }
                AssertResult(LibvirtWrapperBase.virStorageVolDelete(ptr, 0), string.Format(Resources.MSG_FAIL_VOL_DELETE, path));
            }
            finally
            {
                Free(ptr);
            }
        }

        internal void ResizeVolume(string path, UInt64 capacity)
        {
            Debug.Log("Resize disk:{0} to {1}B.", path, capacity);
            // Capacity is the new size in bytes with flags 0. The lookup is asserted before the
            // resize, and the resize error carries only the libvirt error text because no message
            // is given.
            VirStorageVolPtr ptr = LibvirtWrapperBase.virStorageVolLookupByPath(conn, StrToByteUtf8(path));
            try
            {
                AssertPointer(ptr, string.Format(Resources.MSG_FAIL_VOL_LOOKUP, path));
                AssertResult(LibvirtWrapperBase.virStorageVolResize(ptr, capacity, 0));
            }
            finally
            {
                Free(ptr);
            }
        }

        internal void CreateNfsPool(string name, string host, string source, string target)
        {
            // Without a target path, the mount point is the default path with the pool name
            // appended directly, with no separator added.
            if (string.IsNullOrEmpty(target))
                target = STORAGE_POOL_DEFAULT_PATH + name;

            string xml = LibvirtStoragePool.CreateNfsXml(name, host, source, target);
            Debug.Log("Creating Storage Pool\r\n{0}", xml);

            // A define failure throws here, before the try block, so no undefine is attempted and
            // nothing is freed because no valid pool exists.
            VirStoragePoolPtr ptr = LibvirtWrapperBase.virStoragePoolDefineXML(this.conn, StrToByteUtf8(xml), 0);
            AssertPointer(ptr, string.Format(Resources.MSG_FAIL_STORAGE_POOL_DEFINE, name));

            try
            {
                // Build with the NEW flag prepares the pool's target before the pool is started
                // below.
                AssertResult (
                    LibvirtWrapperBase.virStoragePoolBuild(ptr, VirStoragePoolBuildFlags.VIR_STORAGE_POOL_BUILD_NEW),
                    string.Format(Resources.MSG_FAIL_STORAGE_POOL_BUILD, name)
                );

                // Failing to mark the pool to start automatically only logs a warning; the pool is
                // still started.
                if (LibvirtWrapperBase.virStoragePoolSetAutostart(ptr, 1) == LibvirtError.FAIL)
                {
                    Warning.Log(string.Format(Resources.MSG_FAIL_STORAGE_POOL_AUTOSTART, name));
                }

                AssertResult(
                    LibvirtWrapperBase.virStoragePoolCreate(ptr, 0), 
                    string.Format(Resources.MSG_FAIL_STORAGE_POOL_CREATE, name)
                );
            }
            catch (Exception)
            {
                // If build or start fails, the just-defined pool is undefined so no half-created
                // definition is left. The original exception is rethrown.
                if (LibvirtError.IsFail( LibvirtWrapperBase.virStoragePoolUndefine(ptr) ) )
                {
                    Error.Log("Failed to undefine storage pool({0}).", name);
                }
                throw;
            }
            finally
            {
                Free(ptr);
            }
        }

        internal void DeleteStoragePool(LibvirtStoragePool pool)
        {
            Debug.Log("Deleting Storage Pool({0})", pool.Name);

            VirStoragePoolPtr ptr = LibvirtWrapperBase.virStoragePoolLookupByName(this.conn, StrToByteUtf8(pool.Name));
            // A pool that cannot be found throws before any change is made.
            AssertPointer(ptr, string.Format(Resources.MSG_NOT_FOUND_POOL, pool.Name));

            try
            {
                // Only a result of 1 (active) leads to a stop first; 0 and the error value -1 both
                // go straight to undefine.
                if (LibvirtWrapperBase.virStoragePoolIsActive(ptr) == 1)
                {
                    AssertResult(LibvirtWrapperBase.virStoragePoolDestroy(ptr), string.Format(Resources.MSG_FAIL_STORAGE_POOL_DESTROY, pool.Name));
                }

                // Undefine removes the pool definition; a failure throws with the undefine
                // message, and the handle is still freed.
                AssertResult(LibvirtWrapperBase.virStoragePoolUndefine(ptr), string.Format(Resources.MSG_FAIL_STORAGE_POOL_UNDEFINE, pool.Name));
            }
            finally
            {
                Free(ptr);
            }
        }

        internal List<LibvirtNetwork> GetNetworks()
        {
            // Unlike the pool-name helpers, this returns an empty list instead of null when there
            // are no networks or listing fails.
            List<LibvirtNetwork> list = new List<LibvirtNetwork>();

            int num = LibvirtWrapperBase.virConnectNumOfNetworks(conn);
            Trace.Log("Num of active network:" + num);

            if (num < 1)
            {
                return list;
            }

            IntPtr[] networks = new IntPtr[num];
            if (LibvirtWrapperBase.virConnectListNetworks(conn, networks, num) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain network list.");
                return list;
            }

            foreach (IntPtr p in networks)
            {
                string name = string.Empty;

                try
                {
                    name = Convert(p);
                    // The lookup handle is passed to LibvirtNetwork without a validity check; any
                    // exception from conversion, lookup or construction is logged and that network
                    // skipped.
                    VirNetworkPtr ptr = LibvirtWrapperBase.virNetworkLookupByName(conn, StrToByteUtf8(name));

                    list.Add(new LibvirtNetwork(name, ptr));
                    Trace.Log("Network[{0}] added.", name);
                }
                catch (Exception e)
                {
                    Warning.Log("Failed to create network[{0}]. {1}", name, e);
                    continue;
                }
            }

            return list;
        }

        internal List<LibvirtNetwork> GetInactiveNetworks()
        {
            // Same flow as GetNetworks, for defined but inactive networks.
            List<LibvirtNetwork> list = new List<LibvirtNetwork>();

            int num = LibvirtWrapperBase.virConnectNumOfDefinedNetworks(conn);
            Trace.Log("Num of inactive network:" + num);

            if (num < 1)
            {
                return list;
            }

            IntPtr[] networks = new IntPtr[num];
            if (LibvirtWrapperBase.virConnectListDefinedNetworks(conn, networks, num) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain network list.");
                return list;
            }

            foreach (IntPtr p in networks)
            {
                string name = string.Empty;

                try
                {
                    name = Convert(p);
                    VirNetworkPtr ptr = LibvirtWrapperBase.virNetworkLookupByName(conn, StrToByteUtf8(name));

                    list.Add(new LibvirtNetwork(name, ptr));
                    Trace.Log("Network[{0}] added.", name);
                }
                catch (Exception e)
                {
                    Warning.Log("Failed to create network[{0}]. {1}", name, e);
                    continue;
                }
            }

            return list;
        }

        internal List<LibvirtInterface> GetInterfaces()
        {
            // Same count, list and lookup flow as the networks, over active host interfaces;
            // failures are logged per interface and skipped.
            List<LibvirtInterface> list = new List<LibvirtInterface>();

            int num = LibvirtWrapperBase.virConnectNumOfInterfaces(conn);
            Trace.Log("Num of active interface:" + num);

            if (num < 1)
            {
                return list;
            }

            IntPtr[] interfaces = new IntPtr[num];
            if (LibvirtWrapperBase.virConnectListInterfaces(conn, interfaces, num) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain interface list.");
                return list;
            }

            foreach (IntPtr p in interfaces)
            {
                string name = string.Empty;

                try
                {
                    name = Convert(p);
                    VirInterfacePtr ptr = LibvirtWrapperBase.virInterfaceLookupByName(conn, StrToByteUtf8(name));

                    list.Add(new LibvirtInterface(name, ptr));
                    Trace.Log("Interface[{0}] added.", name);
                }
                catch (Exception e)
                {
                    Warning.Log("Failed to create network[{0}]. {1}", name, e);
                    continue;
                }
            }

            return list;
        }

        internal List<LibvirtInterface> GetInactiveInterfaces()
        {
            // Inactive, defined interfaces, handled like the active ones with their own count and
            // list calls.
            List<LibvirtInterface> list = new List<LibvirtInterface>();

            int num = LibvirtWrapperBase.virConnectNumOfDefinedInterfaces(conn);
            Trace.Log("Num of inactive interface:" + num);

            if (num < 1)
            {
                return list;
            }

            IntPtr[] interfaces = new IntPtr[num];
            if (LibvirtWrapperBase.virConnectListDefinedInterfaces(conn, interfaces, num) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain interface list.");
                return list;
            }

            foreach (IntPtr p in interfaces)
            {
                string name = string.Empty;

                try
                {
                    name = Convert(p);
                    VirInterfacePtr ptr = LibvirtWrapperBase.virInterfaceLookupByName(conn, StrToByteUtf8(name));

                    list.Add(new LibvirtInterface(name, ptr));
                    Trace.Log("Interface[{0}] added.", name);
                }
                catch (Exception e)
                {
                    Warning.Log("Failed to create network[{0}]. {1}", name, e);
                    continue;
                }
            }

            return list;
        }

        internal List<LibvirtNodeDevice> GetNodeDevices()
        {
            List<LibvirtNodeDevice> list = new List<LibvirtNodeDevice>();

            // Only node devices with the network capability are counted and listed;
            // NODE_DEVICE_NET is passed as a UTF-8 filter to both calls.
            int num = LibvirtWrapperBase.virNodeNumOfDevices(conn, StrToByteUtf8(NODE_DEVICE_NET), 0);
            Trace.Log("Num of network devices:" + num);

            if (num < 1)
            {
                return list;
            }

            IntPtr[] devices = new IntPtr[num];
            if (LibvirtWrapperBase.virNodeListDevices(conn, StrToByteUtf8(NODE_DEVICE_NET), devices, num, 0) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain network device list.");
                return list;
            }

            foreach (IntPtr p in devices)
            {
                string name = string.Empty;

                try
                {
                    name = Convert(p);
                    VirNodeDevicePtr ptr = LibvirtWrapperBase.virNodeDeviceLookupByName(conn, StrToByteUtf8(name));

                    list.Add(new LibvirtNodeDevice(name, ptr));
                    Trace.Log("Network device[{0}] added.", name);
                }
                catch (Exception e)
                {
                    Warning.Log("Failed to create network device[{0}]. {1}", name, e);
                    continue;
                }
            }

            return list;
        }

        internal LibvirtInterface CreateBridge(LibvirtInterface iface, string name)
        {
            // A requested name that is empty or already used by any active or inactive interface
            // or network is replaced by a generated one from the bridge base name, so the bridge
            // is still created under another name.
            if (String.IsNullOrEmpty(name) || GetInterface(name) != null
                || GetNetwork(name) != null
                || GetInactiveInterface(name) != null
                || GetInactiveNetwork(name) != null)
            {
                Warning.Log("Specified interface name({0}) is invalid.", name);
                name = GetAvailableInterfaceName(BRIDGE_NAME_BASE);
            }

            // The existing interface must be found (otherwise this throws); its handle is needed
            // only to produce the bridge XML and is freed before the bridge is created.
            VirInterfacePtr ptr = GetInterfacePtr(iface.Name);
            string xml = null;
            try
            {
                xml = iface.CreateBridgeXml(ptr, name);
            }
            finally
            {
                Free(ptr);
            }

            return CreateInterface(name, xml);
        }

        private string GetAvailableInterfaceName(string baseName)
        {
            uint id = 0;
            // Tries the base name plus a counter until the name is absent from all four cached
            // lists. For example, if br0 and br1 are taken, the result is br2. The lists are read
            // directly, so they must already be loaded, as the Get calls in the callers ensure.
            string name = baseName + id;

            lock (this.Node)
            {
                while (this.Node.InterfaceList.Exists(x => x.Name.Equals(name))
                       || this.Node.NetworkList.Exists(x => x.Name.Equals(name))
                       || this.Node.InactiveInterfaceList.Exists(x => x.Name.Equals(name))
                       || this.Node.InactiveNetworkList.Exists(x => x.Name.Equals(name)))
                {
                    name = baseName + (id++);
                }
            }
            return name;
        }

        internal LibvirtInterface CreateBridgeVlan(LibvirtInterface iface, string name, int tag)
        {
            // Unlike CreateBridge, the given name is not checked or replaced before the VLAN
            // bridge is defined.
            return CreateInterface(name, iface.CreateBridgeVlanXml(name, tag));
        }

        internal LibvirtInterface UpdateBridgeVlan(LibvirtInterface iface, int tag)
        {
            // Destroy Bridge Vlan interface.
            VirInterfacePtr ptr = GetInterfacePtr(iface.Name);
            string xml = null;
            try
            {
                // The running VLAN bridge is stopped first; if that fails, nothing is changed. If
                // recreation later fails, the interface stays stopped.
                this.AssertResult(LibvirtWrapperBase.virInterfaceDestroy(ptr, 0),
                                   string.Format(Resources.MSG_FAIL_IFACE_DESTROY, iface.Name));
                // The new XML is made from the stopped interface's handle plus the new tag, then
                // redefined and started under the same name.
                xml = iface.CreateBridgeVlanXml(ptr, tag);
            }
            finally
            {
                Free(ptr);
            }

            return CreateInterface(iface.Name, xml);
        }

        internal LibvirtInterface CreateBridgeBond(List<LibvirtInterface> iflist, string bridgeName)
        {
            // Same name rules as CreateBridge, but an invalid name is logged at debug level and
            // replaced from the bond-bridge base name.
            if (String.IsNullOrEmpty(bridgeName) || GetInterface(bridgeName) != null
                || GetNetwork(bridgeName) != null
                || GetInactiveInterface(bridgeName) != null
                || GetInactiveNetwork(bridgeName) != null)
            {
                Debug.Log("Specified interface name({0}) is invalid.", bridgeName);
                bridgeName = GetAvailableInterfaceName(BRIDGE_BOND_NAME_BASE);
            }

            // The bond's own name must also be free, so it is generated separately from the bridge
            // name.
            string bondName = GetAvailableBondName("bond");

            string xml = LibvirtInterface.CreateBridgeBondXml(bridgeName,
                                                              bondName,
                                                              iflist);
            return CreateInterface(bridgeName, xml);
        }

        private string GetAvailableBondName(string baseName)
        {
            uint id = 0;
            string name = baseName + id;

            lock (this.Node)
            {
                // A bond name counts as taken if it is an active interface name, the bond name
                // inside any active bond bridge, or an inactive interface name. For example, with
                // bond0 used inside a bond bridge, the result is bond1.
                while (this.Node.InterfaceList.Exists(x => x.Name.Equals(name))
                       || this.Node.InterfaceList.Exists(x => x.IsBondBridge() && name.Equals(x.GetBondName()))
                       || this.Node.InactiveInterfaceList.Exists(x => x.Name.Equals(name)))
                {
                    name = baseName + (id++);
                }
            }
            return name;
        }

        private VirInterfacePtr GetInterfacePtr(string name)
        {
            // Lookup by name that throws when the interface does not exist; callers must free the
            // returned handle.
            VirInterfacePtr ptr = LibvirtWrapperBase.virInterfaceLookupByName(conn, StrToByteUtf8(name));
            AssertPointer(ptr, string.Format(Resources.MSG_FAIL_IFACE_LOOKUP, name));
            return ptr;
        }

        private LibvirtInterface CreateInterface(string name, string xml)
        {
            Debug.Log("Creating Interface\r\n{0}", xml);

            // Defining and then starting are separate steps; a define failure throws before the
            // try block, and nothing is undefined afterwards.
            VirInterfacePtr ptr = LibvirtWrapperBase.virInterfaceDefineXML(this.conn, StrToByteUtf8(xml), 0);
            AssertPointer(ptr, string.Format(Resources.MSG_FAIL_IFACE_DEFINE, name));

            try
            {
                AssertResult(
                    LibvirtWrapperBase.virInterfaceCreate(ptr, 0),
                    string.Format(Resources.MSG_FAIL_IFACE_CREATE, name)
                );

                // The interface object is built from the handle before the finally block frees it,
                // so the constructor must take what it needs at that point.
                return new LibvirtInterface(name, ptr);
            }
            finally
            {
                Free(ptr);
            }
        }

        internal void DeleteInterface(LibvirtInterface iface)
        {
            VirInterfacePtr ptr = GetInterfacePtr(iface.Name);
            Debug.Log("Deleting Interface({0}).", iface.Name);

            try
            {
                // The interface is stopped before its definition is removed; if stopping fails,
                // the definition is left in place.
                AssertResult(
                    LibvirtWrapperBase.virInterfaceDestroy(ptr, 0),
                    string.Format(Resources.MSG_FAIL_IFACE_DESTROY, iface.Name)
                );

                AssertResult(LibvirtWrapperBase.virInterfaceUndefine(ptr),
                             string.Format(Resources.MSG_FAIL_IFACE_UNDEFINE, iface.Name));
            }
            finally
            {
                Free(ptr);
            }
        }

        internal void StartInterface(LibvirtInterface iface)
        {
            VirInterfacePtr ptr = GetInterfacePtr(iface.Name);
            Debug.Log("Starting Interface({0}).", iface.Name);

            try
            {
                // Starts an already defined interface by name; a missing interface throws from the
                // lookup and a failed start throws with the create message.
                AssertResult(LibvirtWrapperBase.virInterfaceCreate(ptr, 0),
                             string.Format(Resources.MSG_FAIL_IFACE_CREATE, iface.Name));
            }
            finally
            {
                Free(ptr);
            }
        }
    }
}
