using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// The class represents a virtual machine snapshot.
    /// </summary>
    internal class VirtualMachineSnapshotObject
    {
        #region fields
        /// <summary>
        /// VmwSnapshot
        /// </summary>
        private VirtualMachineSnapshot snapshot;

        /// <summary>
        /// Name
        /// </summary>
        private string name;

        /// <summary>
        /// CreateTime
        /// </summary>
        private DateTime createTime = DateTime.MinValue;

        /// <summary>
        /// Path
        /// </summary>
        private string path;

        /// <summary>
        /// current snapshot whether it is
        /// </summary>
        private bool current;

        /// <summary>
        /// Size
        /// </summary>
        private int size = -1;

        /// <summary>
        /// Description
        /// </summary>
        private string description;

        /// <summary>
        /// power state
        /// </summary>
        private VirtualMachinePowerState powerState;
        #endregion

        #region properties
        internal VirtualMachineSnapshot Snapshot
        {
            get { return snapshot; }
        }

        internal string Name
        {
            get { return name; }
        }

        internal DateTime CreateTime
        {
            get { return createTime; }
        }

        internal string Path
        {
            get { return path; }
        }

        internal bool Current
        {
            get { return current; }
        }

        internal int Size
        {
            get { return size; }
        }

        internal string Description
        {
            get { return description; }
        }

        internal VirtualMachinePowerState PowerState
        {
            get { return powerState; }
        }
        #endregion

        #region methods
        /// <summary>
        /// VirtualMachineSnapshotInfo to VirtualMachineSnapshotObject[]
        /// </summary>
        private static VirtualMachineSnapshotObject[] CreateSnapshotObject(Connection conn,
                                                                           VirtualMachineSnapshotTree tree,
                                                                           string path,
                                                                           ManagedObjectReference currentSnapshot)
        {
            if (tree == null || path == null)
                return null;

            // A node with an empty name is dropped together with its whole subtree.
            if (string.IsNullOrEmpty(tree.name))
            {
                return null;
            }

            VirtualMachineSnapshotObject vmShObject = new VirtualMachineSnapshotObject();
            vmShObject.snapshot = new VirtualMachineSnapshot(conn, tree.snapshot);
            vmShObject.name = tree.name;
            // Times are kept in UTC so they compare the same whatever the local time zone is.
            vmShObject.createTime = tree.createTime.ToUniversalTime();
            vmShObject.path = string.Format("{0}/{1}", path, tree.name);
            // With no current snapshot, every object keeps Current false.
            if (currentSnapshot != null)
            {
                vmShObject.current = vmShObject.snapshot.MorEquals(currentSnapshot);
            }
            vmShObject.description = tree.description;
            vmShObject.powerState = tree.state;

            List<VirtualMachineSnapshotObject> objects = new List<VirtualMachineSnapshotObject>();
            objects.Add(vmShObject);
            if (tree.childSnapshotList != null && tree.childSnapshotList.Length != 0)
            {
                foreach (var item in tree.childSnapshotList)
                {
                    var childObjects = CreateSnapshotObject(conn, item, vmShObject.path, currentSnapshot);
                    if (childObjects != null && 0 < childObjects.Length)
                        Array.ForEach(childObjects, objects.Add);
                }
            }
            return objects.ToArray();
        }

        /// <summary>
        /// Flattens all root trees into one array. Returns null when conn, the info or the root
        /// list is missing or empty.
        /// </summary>
        internal static VirtualMachineSnapshotObject[] CreateSnapshotObject(Connection conn, VirtualMachineSnapshotInfo SnapshotInfo)
        {
            if (conn == null || SnapshotInfo == null)
                return null;

            ManagedObjectReference currentSnapshot = SnapshotInfo.currentSnapshot;
            if (currentSnapshot == null)
            {
                VMwareLogger.Trace1.Log("Not Exist Current Snapshot.");
            }

            VirtualMachineSnapshotTree[] treeList = SnapshotInfo.rootSnapshotList;
            if (treeList == null || treeList.Length == 0)
                return null;

            List<VirtualMachineSnapshotObject> objects = new List<VirtualMachineSnapshotObject>();
            foreach (var item in treeList)
            {
                // Root paths start from an empty string, so every path begins with "/".
                var childObjects = CreateSnapshotObject(conn, item, "", currentSnapshot);
                if (childObjects != null && 0 < childObjects.Length)
                    Array.ForEach(childObjects, objects.Add);
            }
            return objects.ToArray();
        }

        /// <summary>
        /// Find the VmwSnapshot with the specified name.
        /// </summary>
        internal static VirtualMachineSnapshotObject[] FindAllByName(Connection conn, VirtualMachine vm, string name)
        {
            // Throws ArgumentException on a null connection, a null VM or an empty name. Throws
            // OperationException when the VM has no snapshots or none has the name.
            if (conn == null || vm == null || string.IsNullOrEmpty(name))
                throw new ArgumentException();

            // The name and snapshot properties are fetched again only when either is missing.
            if (vm.Name == null || vm.Snapshot == null)
            {
                vm.Refresh(new string[] { ManagedEntity.PROP_Name, VirtualMachine.PROP_Snapshot });
            }

            VirtualMachineSnapshotObject[] all = CreateSnapshotObject(conn, vm.Snapshot);
            if (all == null || all.Length == 0)
            {
                throw new OperationException(string.Format(Resource.VmHasNoSnapshot, vm.Name));
            }
            VirtualMachineSnapshotObject[] snapshotList
                = Array.FindAll(all, (snapshotObject) => { return 0 == String.Compare(name, snapshotObject.Name, true); });
            if (null == snapshotList || 0 == snapshotList.Length)
                throw new OperationException(string.Format(Resource.SnapshotNotFoundWithName, name));
            return snapshotList;
        }

        /// <summary>
        /// Find the unique VmwSnapshot with the specified name.
        /// </summary>
        internal static VirtualMachineSnapshotObject FindByName(Connection conn, VirtualMachine vm, string name)
        {
            // Throws DuplicateNameException when more than one snapshot has the name.
            VirtualMachineSnapshotObject[] snapshotObjects = FindAllByName(conn, vm, name);
            if (snapshotObjects.Length != 1)
                throw new DuplicateNameException(string.Format(Resource.VmHasDuplicateNameSnapshot, name));
            return snapshotObjects[0];
        }

        /// <summary>
        /// check the specified name is unique.
        /// </summary>
        internal static void CheckDuplicateName(Connection conn, VirtualMachine vm, string name)
        {
            try
            {
                VirtualMachineSnapshotObject.FindAllByName(conn, vm, name);
                throw new DuplicateNameException(string.Format(Resource.DuplicateName, name));
            }
            catch (DuplicateNameException)
            {
                throw;
            }
            catch (OperationException)
            {
            }
        }
        #endregion
    }


    /// <summary>
    /// VirtualMachineSnapshotTreeObject
    /// </summary>
    public class VirtualMachineSnapshotTreeObject
    {
        #region field
        /// <summary>
        /// VirtualMachineSnapshotTreeObject
        /// </summary>
        private VirtualMachineSnapshotTreeObject parent;

        /// <summary>
        /// VirtualMachineSnapshotTreeObject
        /// </summary>
        private List<VirtualMachineSnapshotTreeObject> children = new List<VirtualMachineSnapshotTreeObject>();

        /// <summary>
        /// VmwSnapshot
        /// </summary>
        private VirtualMachineSnapshot snapshot;

        /// <summary>
        /// Vm
        /// </summary>
        private VirtualMachine vm;

        /// <summary>
        /// Name
        /// </summary>
        private string name;
        #endregion

        #region property
        internal VirtualMachineSnapshotTreeObject Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the tree's child list.
        /// </summary>
        internal VirtualMachineSnapshotTreeObject[] Children
        {
            get { return children.ToArray(); }
        }

        internal VirtualMachineSnapshot Snapshot
        {
            get { return snapshot; }
        }

        internal VirtualMachine Vm
        {
            get { return vm; }
        }

        internal string Name
        {
            get
            {
                // A node with an empty name stands for the VM's current state and shows the VM's
                // name instead.
                if (!string.IsNullOrEmpty(name))
                    return name;
                if (this.Vm != null)
                    return this.Vm.Name;
                return null;
            }
        }
        #endregion

        #region constructor & create

        internal VirtualMachineSnapshotTreeObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Builds the path from the root down, e.g. "/base/VMname" for the current state under
        /// snapshot base.
        /// </summary>
        public sealed override string ToString()
        {
            string parentPath = this.Parent != null ? this.Parent.ToString() : string.Empty;
            return string.Format("{0}/{1}", parentPath, this.Name);
        }

        /// <summary>
        /// A VM without snapshots gives a single node for its current state. When snapshots exist
        /// but none is current, that node is added as a root ahead of the snapshot trees.
        /// </summary>
        internal static VirtualMachineSnapshotTreeObject[] Create(ManagedObjectPack pack, VirtualMachine vm)
        {
            List<VirtualMachineSnapshotTreeObject> objects = new List<VirtualMachineSnapshotTreeObject>();
            if (!vm.IsSnapshoted)
            {
                VirtualMachineSnapshotTreeObject current = new VirtualMachineSnapshotTreeObject(null);
                current.vm = vm;
                objects.Add(current);
                return objects.ToArray();
            }

            if (vm.Snapshot.currentSnapshot == null)
            {
                VirtualMachineSnapshotTreeObject current = new VirtualMachineSnapshotTreeObject(null);
                current.vm = vm;
                objects.Add(current);
            }
            if (vm.Snapshot.rootSnapshotList != null)
            {
                foreach (var item in vm.Snapshot.rootSnapshotList)
                {
                    VirtualMachineSnapshotTreeObject child = Create(pack, vm, null, item);
                    objects.Add(child);
                }
            }
            return objects.ToArray();
        }

        private static VirtualMachineSnapshotTreeObject Create(ManagedObjectPack pack,
                                                               VirtualMachine vm,
                                                               VirtualMachineSnapshotTreeObject parent,
                                                               VirtualMachineSnapshotTree tree)
        {
            VirtualMachineSnapshotTreeObject obj = new VirtualMachineSnapshotTreeObject(tree.name);
            obj.parent = parent;
            obj.snapshot = VirtualMachineSnapshot.GetInstance(pack, vm.Conn, tree.snapshot);
            obj.vm = vm;
            // The node for the VM's current state is added under the current snapshot, before that
            // snapshot's real children.
            if (obj.snapshot != null && vm.Snapshot.currentSnapshot != null
                && obj.snapshot.MorEquals(vm.Snapshot.currentSnapshot))
            {
                VirtualMachineSnapshotTreeObject current = new VirtualMachineSnapshotTreeObject(null);
                current.vm = vm;
                current.parent = obj;
                obj.children.Add(current);
            }
            if (tree.childSnapshotList != null)
            {
                foreach (var item in tree.childSnapshotList)
                {
                    VirtualMachineSnapshotTreeObject child = Create(pack, vm, obj, item);
                    obj.children.Add(child);
                }
            }
            return obj;
        }
        #endregion
    }
}
