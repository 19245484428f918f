/*
 * Answers datastore, LUN and VM queries by reading from the management client and the
 * configuration database and converting the results into versioned response collections. A
 * datastore name is taken from a VM's path by one of two regexes and joined to the normalized
 * virtual view path of its VM server to form a full path. Datastore lists are sorted by name and
 * converted by a version-specific detail logic obtained from LogicFactory; the v20131013 logic has
 * its view path set before conversion. Datastore tags come from the disk volume behind a storage
 * profile, looked up by partition name or else by volume unique id, each lookup in its own
 * transaction.
 */
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK = ZenvoNor.WebConnector.Models.Common;
using NSCb = ZenvoNor.WebConnector.Models.Base;
using NSCv20121020 = ZenvoNor.WebConnector.Models.Common.v20121020;
using LogicV20121020 = ZenvoNor.WebConnector.Logics.Impl.v20121020;
using LogicV20131013 = ZenvoNor.WebConnector.Logics.Impl.v20131013;
using NSCv20131013 = ZenvoNor.WebConnector.Models.Common.v20131013;
using System.Text.RegularExpressions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Utils;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.ConfigurationManagement;

// M4.4対応
namespace ZenvoNor.WebConnector.Logics
{
    public partial class DatastoreLogic : LogicBase, IDatastoreLogic
    {
        /// <summary>
        /// Matches the bracket form: the lazy group stops at the first "]" that is followed by one
        /// or more spaces, and at least one character must follow them; e.g. "[ds01] vm1/vm1.vmx"
        /// captures "ds01", while "[ds01]" alone fails.
        /// </summary>
        private static readonly Regex DatastorePathRegex = new Regex(@"\A\[(.+?)\] +.+\z");

        // M4.5対応
        // ユーザーストレージの場合には文字列の先頭が"/"で始まるのでそれによる判定を追加
        private static readonly Regex DatastorePathRegexKvm = new Regex(@"\A/([^/]+)/.+\z");

        /// <summary>
        /// Full datastore path of a VM; null when the view path or the VM path is blank, or when
        /// the VM path has neither datastore form.
        /// </summary>
        public string GetDatastoreFullPath(
            HostModels vms,
            string vmsVirtualViewPath,
            Machine vm)
        {
            if (vmsVirtualViewPath.IsBlank())
            {
                return null;
            }

            if (vm.Path.IsBlank())
            {
                return null;
            }

            var datastoreName = this.GetDatastoreName(vms.Machine, vm.Path);
            if (datastoreName == null)
            {
                return null;
            }

            return this.GetDatastoreFullPath(vmsVirtualViewPath, datastoreName);
        }

        /// <summary>
        /// The normalized view path and the name are joined by one '/', so the result depends on
        /// what PathUtils.Normalize does to the view path; a blank part gives null instead.
        /// </summary>
        public string GetDatastoreFullPath(
            string vmsVirtualViewPath,
            string datastoreName)
        {
            if (vmsVirtualViewPath.IsBlank())
            {
                return null;
            }

            if (datastoreName.IsBlank())
            {
                return null;
            }

            return string.Concat(PathUtils.Normalize(vmsVirtualViewPath), '/', datastoreName);
        }

        /// <summary>
        /// Never returns null: a null profile, a profile with neither name nor unique id, or a
        /// volume that can't be found all give an empty collection.
        /// </summary>
        public NSCb.StringCollection GetDatastoreTags(StorageProfile profile)
        {
            var tags = this.GetDatastoreTagsInternal(profile);
            return (tags ?? new NSCb.StringCollection());
        }

        /// <summary>
        /// The name takes precedence: when Name is set, the unique id is not tried even if the name
        /// lookup finds nothing.
        /// </summary>
        internal NSCb.StringCollection GetDatastoreTagsInternal(StorageProfile profile)
        {
            if (profile == null)
            {
                return null;
            }

            if (profile.Name.IsNotBlank())
            {
                return this.GetDatastoreTagsByDiskPartitionName(profile.Name);
            }

            if (profile.UniqueId.IsNotBlank())
            {
                return this.GetDatastoreTagsByDiskVolumeUniqueId(profile.UniqueId);
            }

            return null;
        }

        /// <summary>
        /// Reads through the CMDB cache with the caller's session, so the caller owns the
        /// transaction and its lifetime.
        /// </summary>
        internal IEnumerable<Model.DiskPartitionRelation> EnumerateDiskPartitionRelation(Transaction session)
        {
            return CmdbCache.Of<Cache.DiskPartitionRelation>().GetList(session);
        }

        /// <summary>
        /// Datastores are those the client returns for the pool's owner id, converted with the
        /// v20121020 detail logic.
        /// </summary>
        public NSCv20121020.DatastoreDetails EnumerateDatastores(
            ResourcePoolCompound pool)
        {
            var conv = this.LogicFactory.Get<LogicV20121020.DatastoreDetailLogic>();
            return this.ConvertDatastoreDetails<NSCv20121020.DatastoreDetails, NSCv20121020.DatastoreDetail>(
                Client.EnumerateStoragePool(pool.OwnerId), conv);
        }

        public NSCv20121020.DatastoreDetails EnumerateDatastores(
            Machine vms)
        {
            var conv = this.LogicFactory.Get<LogicV20121020.DatastoreDetailLogic>();
            return this.ConvertDatastoreDetails<NSCv20121020.DatastoreDetails, NSCv20121020.DatastoreDetail>(
                this.EnumerateDatastoreDetailByVMS(vms), conv);
        }

        /// <summary>
        /// The view path is set on the logic instance before conversion, because the conversion
        /// reads it for every detail.
        /// </summary>
        public NSCv20131013.DatastoreDetails EnumerateDatastores2(
            Machine vms,
            string vmsVirtualViewPath)
        {
            var conv = this.LogicFactory.Get<LogicV20131013.DatastoreDetailLogic>();
            conv.VMServerVirtualViewPath = vmsVirtualViewPath;
            return this.ConvertDatastoreDetails<NSCv20131013.DatastoreDetails, NSCv20131013.DatastoreDetail>(
                this.EnumerateDatastoreDetailByVMS(vms), conv);
        }

        /// <summary>
        /// Sorts by datastore name, converts each item with conv, and casts to E; the cast throws
        /// if conv returns a type other than E, so the logic passed must match the requested
        /// collection version.
        /// </summary>
        internal T ConvertDatastoreDetails<T, E>(
            IEnumerable<DatastoreDetail> datastores,
            LogicV20121020.DatastoreDetailLogic conv)
            where T : List<E>, new()
            where E : NSCv20121020.DatastoreDetail
        {
            return (
                from   e
                in     datastores
                orderby e.Datastore.Name
                select conv.CreateDetastoreDetailFromCmdbModel(e)
            ).Cast<E>().ToCollection<T, E>();
        }

        /// <summary>
        /// LUNs of the pool's owner, sorted by name, each converted with the tenant group added.
        /// </summary>
        public NSCv20121020.LUNDetails2 EnumerateLUNs(
            Model.ResourcePoolCompound pool)
        {
            var details =
                from   s
                in     Client.EnumerateLunSetting(pool.OwnerId)
                orderby s.Name
                select this.ConvertLunSetting2(s);
            return details.ToCollection<NSCv20121020.LUNDetails2, NSCv20121020.LUNDetail2>();
        }

        /// <summary>
        /// Shared by both LUN shapes: the status enum becomes its lower-case string and TagName
        /// becomes a tag collection.
        /// </summary>
        internal T ConvertLunSetting<T>(
            Model.LunSetting obj)
            where T : NSCv20121020.LUNDetail, new()
        {
            var lun = new T();
            lun.Name = obj.Name;
            lun.UniqueId = obj.UniqueId;
            lun.DiskArray = obj.DiskArrayName;
            lun.Size = obj.Size;
            lun.Status = obj.LunStatus.ToLowerString();
            lun.Tags = obj.TagName.ToTagCollection();
            return lun;
        }

        internal NSCv20121020.LUNDetail2 ConvertLunSetting2(
            Model.LunSetting obj)
        {
            var lun = this.ConvertLunSetting<NSCv20121020.LUNDetail2>(
                obj);
            // Group is "/" followed by the tenant, e.g. tenant "t1" gives "/t1"; without a tenant,
            // Group stays unset.
            if (obj.TenantName.IsNotBlank())
            {
                lun.Group = string.Concat('/', obj.TenantName);
            }
            return lun;
        }

        /// <summary>
        /// データストアのパス ("[name] path" 、KVMのユーザーストレージでは "/name/path") からデータストア名を取り出す。
        /// Returns null when the path has neither form.
        /// </summary>
        public string GetDatastoreName(Machine vms, string datastorePath)
        {
            if (datastorePath.IsBlank())
            {
                return null;
            }
            // The bracket form is tried first and the slash form only when it fails, so a path
            // such as "[a] /b/c" yields "a".
            var m = DatastorePathRegex.Match(datastorePath);
            if (!m.Success)
            {
                m = DatastorePathRegexKvm.Match(datastorePath);
            }
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>
        /// Same as the pool variant but keyed by the VM server identifier and without Group.
        /// </summary>
        public NSCv20121020.LUNDetails EnumerateLUNs(
            Machine vms)
        {
            var details =
                from   s
                in     Client.EnumerateLunSetting(vms.Identifier)
                orderby s.Name
                select this.ConvertLunSetting<NSCv20121020.LUNDetail>(s);
            return details.ToCollection<NSCv20121020.LUNDetails, NSCv20121020.LUNDetail>();
        }

        public IEnumerable<Machine> EnumerateVM(
            DiskPartition datastore)
        {
            // The lookup asks for a single id; a missing map, a missing key or a null entry all
            // give an empty array.
            var map = Client.EnumerateVirtualMachineByDiskPartitionId(new[] { datastore.Identifier });
            MachineDetail[] details;
            if (map == null || !map.TryGetValue(datastore.Identifier, out details) || details == null)
            {
                return new Machine[0];
            }
            // ToList materializes the machines, so the result doesn't re-enumerate details.
            return details.Select(e => e.Machine).ToList();
        }

        /// <summary>
        /// The datastore of that name.
        /// </summary>
        public DiskPartition GetDatastore(string datastore)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                // Scans all partitions for the first one with an exact name that is also marked
                // VM-available; the not-found exception leaves the using block, so the session is
                // still disposed.
                var r = session.GetDao<ConfigurationManagement.Dao.DiskPartition>().Enumerate()
                    .FirstOrDefault(e => e.Name == datastore && e.VmAvailable);
                if (r == null)
                {
                    throw new HttpDatastoreNotFoundException(datastore);
                }
                return r;
            }
        }

        /// <summary>
        /// The datastore of that name among the VM server's datastores.
        /// </summary>
        public DiskPartition GetDatastore(Machine vms, string datastore)
        {
            // Entries without a datastore are skipped, and the name must match exactly; otherwise
            // a not-found exception is thrown.
            var r = this.EnumerateDatastoreDetailByVMS(vms).Select(e => e.Datastore).FirstOrDefault(e => e != null && e.Name == datastore);
            if (r == null)
            {
                throw new HttpDatastoreNotFoundException(datastore);
            }
            return r;
        }

        internal IEnumerable<DatastoreDetail> EnumerateDatastoreDetailByVMS(
            Machine vms)
        {
            // Never null, so callers can enumerate without a check.
            return Client.EnumerateDatastoreDetailByVMServerMachineId(vms.Identifier) ?? new DatastoreDetail[0];
        }

        /// <summary>
        /// The tags of the disk volume behind the datastore of that name (null when none).
        /// </summary>
        internal NSCb.StringCollection GetDatastoreTagsByDiskPartitionName(string name)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var partition = session.GetDao<ConfigurationManagement.Dao.DiskPartition>().Enumerate()
                    .FirstOrDefault(e => e.Name == name);
                // Guid.Empty marks a partition with no disk volume linked, so there are no tags to
                // read.
                if (partition == null || partition.DiskVolumeId == Guid.Empty)
                {
                    return null;
                }
                var dao = session.GetDao<ConfigurationManagement.Dao.DiskVolume>();
                var volume = dao.Read(partition.DiskVolumeId);
                // AppendTagToModel fills the volume's Tag before it is split into a tag
                // collection.
                return volume == null ? null : dao.AppendTagToModel(volume).Tag.ToTagCollection();
            }
        }

        /// <summary>
        /// The tags of the disk volume with that unique id (null when none).
        /// </summary>
        internal NSCb.StringCollection GetDatastoreTagsByDiskVolumeUniqueId(string uniqueId)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var dao = session.GetDao<ConfigurationManagement.Dao.DiskVolume>();
                var volume = dao.ReadOfStorageVolumeByUniqueId(uniqueId);
                return volume == null ? null : dao.AppendTagToModel(volume).Tag.ToTagCollection();
            }
        }

        /// <summary>
        /// Finds the VMs on the datastore and passes them to the host logic to build their host
        /// details.
        /// </summary>
        public IEnumerable<HostModels> EnumerateVMDetail(
            DiskPartition datastore)
        {
            var conv = this.LogicFactory.Get<IHostLogic>();
            var vmss = this.EnumerateVM(datastore);
            return conv.EnumerateHostDetail(vmss);
        }
    }
}
