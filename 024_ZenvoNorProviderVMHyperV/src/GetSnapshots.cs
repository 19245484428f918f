/*
 * Lists a VM's snapshots as model objects, each with a backslash-joined path from its root. The
 * worker first records the current snapshot, then converts every WMI snapshot of the VM to a
 * VMSnapshot keyed by its WMI path. Next it walks the relation objects of the whole scope and sets
 * ParentPath on each child found in that dictionary. SetPath then builds each Path recursively
 * from the parent links, and Converter turns every entry into the result model. currentSnashot
 * must be set before ToSnapshot runs, because ToSnapshot uses it to mark the current snapshot.
 */
namespace ZenvoNor.Provider.VM.HyperV
{
    using System;
    using System.Collections.Generic;

    using ManagementObject = System.Management.ManagementObject;
    using ManagementObjectCollection = System.Management.ManagementObjectCollection;
    using Debug = PvmLogWrapper.Debug;
    using Machine = ZenvoNor.Model.Machine;
    using Manager = ZenvoNor.Model.Manager;
    using Snapshot = ZenvoNor.Model.Snapshot;

    /// <summary>
    /// GetSnapshots
    /// </summary>
    internal class GetSnapshots : HyperVMachineOperation, IGetSnapshots
    {
        /// <summary>
        /// WMI property that holds the creation time in CIM datetime text form.
        /// </summary>
        private const string PROPERTY_CREATION_TIME = "CreationTime";

        /// <summary>
        /// Configuration key for the timeout in seconds; the constructor converts it to
        /// milliseconds.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "GetSnapshotsTimeout";
        private static readonly int defaultTimeout = 160;

        /// <summary>
        /// Result exposed through Snapshots; it is filled with an array once the worker finishes.
        /// </summary>
        private IList<Snapshot> snapshots;
        /// <summary>
        /// May be null when the VM has no current snapshot; in that case no entry is marked
        /// Current.
        /// </summary>
        private ManagementObject currentSnashot;
        /// <summary>
        /// Keyed by the full WMI path string, the same form that the relation objects carry in
        /// Dependent and Antecedent.
        /// </summary>
        private Dictionary<string, VMSnapshot> snapshotList;

        /// <summary>
        /// Gets the VM model.
        /// </summary>
        /// <value>The VM model.</value>
        public Machine VM
        {
            get
            {
                return base.Machine;
            }
        }

        /// <summary>
        /// Gets snapshots list.
        /// </summary>
        /// <value>
        /// Snapshots list
        /// </value>
        public IList<Snapshot> Snapshots
        {
            get
            {
                return this.snapshots;
            }
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="GetSnapshots"/> class.
        /// </summary>
        /// <param name="manager">The Manager Model</param>
        /// <param name="vm">The VM model.</param>
        public GetSnapshots(Manager manager, Machine vm)
            : base(manager, vm, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
        }

        /// <summary>
        /// Process Worker thread.
        /// </summary>
        protected override void WorkerImpl()
        {
            //Search target VM
            HyperVVM vm = SearchVM(RequiredVMInfo.None);

            // Collects the converted models in dictionary order before they are copied into the
            // result array.
            List<Snapshot> tmpList = new List<Snapshot>();

            //Check current snapshot
            currentSnashot = vm.GetCurrentSnapshot();

            // Create snapshot list and snapshot parent path relations
            snapshotList = new Dictionary<string, VMSnapshot>();
            using (ManagementObjectCollection allSnapshot = vm.GetSnapshots())
            {
                foreach (ManagementObject vmSnap in allSnapshot)
                {
                    using (vmSnap)
                    {
                        // Dictionary.Add throws if two snapshots share a path.
                        snapshotList.Add(vmSnap.Path.Path, this.ToSnapshot(vm.Scope, vmSnap));
                    }
                }
            }
            // The relations cover the whole scope, not just this VM, so they are filtered against
            // snapshotList below.
            using (var relations = Scope.GetSnapshotsRelations())
            {
                foreach (ManagementObject r in relations)
                {
                    using (r)
                    {
                        // reset snapshot childs
                        var childpath = (string)r["Dependent"];
                        // Children that belong to other VMs are skipped.
                        if (snapshotList.ContainsKey(childpath))
                        {
                            var parentpath = (string)r["Antecedent"];
                            // Only the parent link is recorded here; paths are resolved
                            // afterwards, once every link is known.
                            snapshotList[childpath].ParentPath = parentpath;
                        }
                    }
                }
            }

            // Make Snapshot list
            foreach (var pair in snapshotList)
            {
                // Computes the path first because the converter reads it; SetPath caches each
                // path, so shared ancestors are resolved only once.
                SetPath(pair.Value);
                Snapshot ss = Converter.ToSnapshot(vm, snapshotList[pair.Key]);
                tmpList.Add(ss);
            }
            // output result
            snapshots = tmpList.ToArray();
        }

        /// <summary>
        /// Set Path
        /// </summary>
        private string SetPath(VMSnapshot snapshot)
        {
            // An empty Path means not yet computed; ToSnapshot sets it to string.Empty for that
            // reason.
            if (string.IsNullOrEmpty(snapshot.Path))
            {
                if (string.IsNullOrEmpty(snapshot.ParentPath))
                {
                    // A snapshot without a parent is a root, and its path is just its name.
                    snapshot.Path = snapshot.Name;
                }
                else
                {
                    VMSnapshot vs;

                    if (snapshotList.TryGetValue(snapshot.ParentPath, out vs))
                    {
                        // Resolves the parent first; for example, root A with child B gives A\B,
                        // and a child C of B gives A\B\C.
                        string parentName = SetPath(vs);

                        snapshot.Path = parentName + "\\" + snapshot.Name;
                    }
                    else
                    {
                        // When the parent is not among this VM's snapshots, the snapshot is
                        // treated as a root.
                        Debug.Log("Unknown Snapshot ID: {0}", snapshot.ParentPath);
                        snapshot.Path = snapshot.Name;
                    }
                }
            }

            // Returned so that a child can prefix its own name with it.
            return snapshot.Path;
        }

        /// <summary>
        /// Execute method
        /// </summary>
        /// <param name="snapshot">Snapshot object</param>
        private VMSnapshot ToSnapshot(HyperVScope scope,ManagementObject snapshot)
        {
            // Create VM snapshot instance
            VMSnapshot vmSnapshot = new VMSnapshot();

            // Set instance identifier
            //"Microsoft:FA23800B-0B25-4C2F-9365-A56BB2A8137C\\380EF464-EC3D-4178-92AD-956F41139619\\0"
            //"Snapshot:3F04529C-E59A-442F-BE0C-F2D7FFDBE7FE"
            vmSnapshot.InstanceID = HyperVWMIBase.GetGuidFromWMIPath((string)snapshot["InstanceID"]);

            //Set create time
            //"20121204065455.5620830000000"
            string dateTime = ((string)snapshot[PROPERTY_CREATION_TIME]).Substring(0, 14);
            // Only the first 14 characters are parsed, so fractional seconds and the UTC offset of
            // the CIM value are dropped.
            string[] inFormats = new string[] { "yyyyMMddHHmmss" };
            vmSnapshot.CreateTime = DateTime.ParseExact(
                dateTime,
                inFormats,
                null,
                System.Globalization.DateTimeStyles.AllowWhiteSpaces);

            // Set path
            vmSnapshot.Path = string.Empty;
            
            // Set name
            //"Snapshot(11/3/2012 15:31:08)"
            vmSnapshot.Name = (string)snapshot["ElementName"];

            //Set description
            if (scope.IsLaterWS2012R2)
            {
                // On newer hosts Notes is a string array and only its first element is used; a
                // null array leaves Description unset.
                string[] strArray = (string[])snapshot["Notes"];
                if (strArray != null)
                {
                    vmSnapshot.Description = strArray[0];
                }
            }
            else
            {
                // On older hosts Notes is a single string.
                vmSnapshot.Description = (string)snapshot["Notes"];
            }
            
            // is current
            if (currentSnashot != null && (string)currentSnashot["InstanceID"] == (string)snapshot["InstanceID"])
            {
                // Set only when InstanceID matches the current snapshot's; otherwise the
                // VMSnapshot default is kept.
                vmSnapshot.Current = true;
            }

            return vmSnapshot;
        }
    }
}
