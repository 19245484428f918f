/*
 * Lists snapshots for a KVM machine by reading the machine's extended parameters, not the
 * hypervisor. The list, readable through Snapshots, holds at most one entry: the name stored under
 * KEY_SNAPSHOT by CreateSnapshot, marked current.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// Get snapshots operation
    /// </summary>
    internal class GetSnapshots : KvmSnapshotOperation, IGetSnapshots {

        /// <summary>
        /// snapshots
        /// </summary>
        private IList<Snapshot> snapshots;

        /// <summary>
        /// snapshots
        /// </summary>
        public IList<Snapshot> Snapshots {
            get { return snapshots; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="vm">VM</param>
        public GetSnapshots(Manager manager, Machine vm)
            : base(manager, vm) {}

        /// <summary>
        /// Gets the snapshots
        /// </summary>
        protected override void WorkerImpl() {
            CheckPreCondition();
            // A new empty list is built on each run, so a machine with no stored name gets an
            // empty list rather than null.
            snapshots = new List<Snapshot>();
            string snapshot_name = null;
            // A missing key and a key mapped to null both leave the list empty.
            if (Machine.ExtendedParameters.TryGetValue(KEY_SNAPSHOT, out snapshot_name) && snapshot_name != null) {
                Snapshot snapshot = new Snapshot();
                snapshot.Name = snapshot_name;
                snapshot.Current = true;
                // Path is the name with a leading slash, so "snap1" becomes "/snap1".
                snapshot.Path = "/" + snapshot_name;
                snapshot.Description = "This snapshot exists only in DB entry.";
                // Creation time and identifier are not stored, so the time is the moment of this
                // call and the identifier is a default Guid.
                snapshot.CreateTime = System.DateTime.Now;
                snapshot.Identifier = new Guid();
                snapshots.Add(snapshot);
            }
        }        
    }
}
