/*
 * Wraps a VM snapshot managed object whose one registered property, config, holds the snapshot's
 * VM configuration. Static helpers flatten a VM's snapshot tree into references, refresh many
 * wrappers in a single RetrieveProperties call, and gather devices from the configs already
 * cached. Instance operations call VimService directly, rethrow ThreadAbortException unchanged,
 * wrap any other exception in OperationException, and return Task or HttpNfcLease wrappers around
 * the references the service hands back. GetInstance keeps one wrapper per reference within a
 * ManagedObjectPack.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VirtualMachineSnapshot : ManagedObject
    {
        #region Static Methods

        /// <summary>
        /// info must not be null. The result lists each subtree's descendants before its own
        /// snapshot; e.g. root A with child B and grandchild C gives C, B, A.
        /// </summary>
        internal static VimApi.ManagedObjectReference[] GetSnapshotInfos( VimApi.VirtualMachineSnapshotInfo info )
        {
            List<VimApi.ManagedObjectReference> result = new List<VimApi.ManagedObjectReference>();
            GetSnapshotInfos( info.rootSnapshotList, ref result );
            return result.ToArray();
        }

        private static void GetSnapshotInfos( VimApi.VirtualMachineSnapshotTree[] trees, ref List<VimApi.ManagedObjectReference> mors )
        {
            // A null or empty level ends the recursion and adds nothing.
            if ( trees == null || trees.Length == 0 )
                return;

            foreach ( VimApi.VirtualMachineSnapshotTree tree in trees )
            {
                GetSnapshotInfos( tree, ref mors );
            }
        }

        private static void GetSnapshotInfos( VimApi.VirtualMachineSnapshotTree tree, ref List<VimApi.ManagedObjectReference> mors )
        {
            // Children are collected first, which is what puts descendants ahead of their parent
            // in the result.
            if ( tree.childSnapshotList != null && tree.childSnapshotList.Length != 0 )
                GetSnapshotInfos( tree.childSnapshotList, ref mors );

            // A node without a snapshot reference contributes nothing itself, but its children
            // were still visited above.
            if ( tree.snapshot != null )
                mors.Add( tree.snapshot );
        }

        /// <summary>
        /// Fetches properties for all snapshots in one round trip and writes them back into the
        /// matching wrappers; null or empty input makes no call.
        /// </summary>
        internal static void Refresh( Connection conn, VirtualMachineSnapshot[] snapshots )
        {
            if ( snapshots == null || snapshots.Length == 0 )
                return;

            List<VimApi.ObjectSpec> oss = new List<VimApi.ObjectSpec>();
            VimApi.PropertySpec ps = new VimApi.PropertySpec();

            foreach ( VirtualMachineSnapshot h in snapshots )
            {
                VimApi.ObjectSpec os = new VimApi.ObjectSpec();
                os.obj = h.Self;
                oss.Add( os );
            }

            ps.type = CLASS;
            // The property list comes from the first snapshot and is applied to every object spec,
            // since all entries are of this one class.
            ps.pathSet = snapshots[0].GetAllPropertyNames();

            VimApi.ObjectContent[] ocs = conn.RetrieveProperties( new VimApi.PropertySpec[] { ps }, oss.ToArray() );

            foreach ( VimApi.ObjectContent oc in ocs )
            {
                // Missing properties are only logged; the properties that did arrive are still
                // applied below.
                if ( oc.missingSet != null )
                {
                    foreach ( VimApi.MissingProperty prop in oc.missingSet )
                    {
                        ManagedClass.Trace.Log( "missing : " + prop.path );
                    }
                }

                // Each result is matched against every wrapper by reference, so duplicate wrappers
                // for one snapshot are all updated.
                foreach ( VirtualMachineSnapshot s in snapshots )
                {
                    if ( !s.MorEquals( oc.obj ) )
                        continue;

                    s.UpdateProperties( oc.propSet );
                }
            }
        }

        /// <summary>
        /// Reads the cached Config of each snapshot without refreshing it, skipping snapshots with
        /// no config, hardware or devices. Always returns an array, empty for null or empty input,
        /// and a device present in several snapshots appears once per snapshot.
        /// </summary>
        internal static VimApi.VirtualDevice[] GetDevices( VirtualMachineSnapshot[] snapshots )
        {
            List<VimApi.VirtualDevice> devices = new List<VimApi.VirtualDevice>();

            if ( snapshots == null || snapshots.Length == 0 )
                return devices.ToArray();

            foreach ( VirtualMachineSnapshot snapshot in snapshots )
            {
                if ( snapshot.Config == null || snapshot.Config.hardware == null || snapshot.Config.hardware.device == null )
                    continue;
                if ( snapshot.Config.hardware.device.Length == 0 )
                    continue;

                devices.AddRange( snapshot.Config.hardware.device );
            }

            return devices.ToArray();
        }

        #endregion

        #region Operations

        /// <summary>
        /// Only starts the removal; the returned Task wraps the reference the service gives back.
        /// </summary>
        internal Task RemoveSnapshot( bool removeChildren )
        {
            VimApi.ManagedObjectReference mor = null;
            try
            {
                mor = Conn.VimService.RemoveSnapshot_Task( Self, removeChildren, true, false );
            }
            catch ( System.Threading.ThreadAbortException )
            {
                throw;
            }
            catch ( Exception e )
            {
                string msg = string.Format( Resource.VimApiExecutionError, e.Message );
                throw new OperationException( msg, e );
            }

            // The returned reference is checked before it is wrapped in a Task.
            ManagedClass.Trace.AssertNotNull( mor, string.Format( Resource.VimApiNullReturnError, Task.CLASS, "RemoveSnapshot_Task" ) );

            return new Task( Conn, mor );
        }

        /// <summary>
        /// A null host sends a null host reference.
        /// </summary>
        internal Task RevertToSnapshot( HostSystem host, bool suppressPowerOn )
        {
            VimApi.ManagedObjectReference mor = null;
            try
            {
                VimApi.ManagedObjectReference hostRef = ( host != null ) ? host.Self : null;
                bool hostRefFlag = suppressPowerOn;

                mor = Conn.VimService.RevertToSnapshot_Task( Self, hostRef, suppressPowerOn, hostRefFlag );
            }
            catch ( System.Threading.ThreadAbortException )
            {
                throw;
            }
            catch ( Exception e )
            {
                string msg = string.Format( Resource.VimApiExecutionError, e.Message );
                throw new OperationException( msg, e );
            }

            ManagedClass.Trace.AssertNotNull( mor, string.Format( Resource.VimApiNullReturnError, Task.CLASS, "RevertToSnapshot_Task" ) );

            return new Task( Conn, mor );
        }

        /// <summary>
        /// Runs synchronously and returns nothing; failures surface as OperationException.
        /// </summary>
        internal void RenameSnapshot( string name, string description )
        {
            try
            {
                Conn.VimService.RenameSnapshot( Self, name, description );
            }
            catch ( System.Threading.ThreadAbortException )
            {
                throw;
            }
            catch ( Exception e )
            {
                string msg = string.Format( Resource.VimApiExecutionError, e.Message );
                throw new OperationException( msg, e );
            }
        }

        /// <summary>
        /// The returned lease wrapper is built around the reference from ExportSnapshot.
        /// </summary>
        internal HttpNfcLease ExportSnapshot()
        {
            ManagedClass.Info.Log( "called" );
            VimApi.ManagedObjectReference mor = null;

            try
            {
                mor = Conn.VimService.ExportSnapshot( Self );
            }
            catch ( System.Threading.ThreadAbortException )
            {
                throw;
            }
            catch ( Exception e )
            {
                string msg = string.Format( Resource.VimApiExecutionError, e.Message );
                throw new OperationException( msg, e );
            }

            ManagedClass.Trace.AssertNotNull( mor, "leaseRef" );

            return new HttpNfcLease( Conn, mor );
        }

        /// <summary>
        /// Returns the wrapper already held in pack for this reference, or creates one and adds it
        /// to pack, so callers share one instance per snapshot; a null reference gives null.
        /// </summary>
        internal static VirtualMachineSnapshot GetInstance( ManagedObjectPack pack, Connection conn, VimApi.ManagedObjectReference mor )
        {
            if ( mor == null )
                return null;

            if ( pack.Contains( mor ) )
            {
                return (VirtualMachineSnapshot)pack.Get( mor );
            }

            VirtualMachineSnapshot dm = new VirtualMachineSnapshot( conn, mor );
            pack.Add( dm );
            return dm;
        }

        #endregion
        #region Constructors

        public static string CLASS
        {
            get { return "VirtualMachineSnapshot"; }
        }

        public VirtualMachineSnapshot( Connection conn, VimApi.ManagedObjectReference mor )
            : base( conn, mor )
        {
        }

        public VirtualMachineSnapshot( Connection conn, VimApi.ObjectContent oc )
            : base( conn, oc.obj )
        {
            UpdateProperties( oc.propSet );
        }

        /// <summary>
        /// Registers config with its type on top of the base table; it is the name that Config,
        /// RefreshConfig and TouchConfig use.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> r = base.CreatePropertyTable();

            r.Add( "config", typeof( VimApi.VirtualMachineConfigInfo ) );

            return r;
        }

        /// <summary>
        /// Each reference goes through conn.CreateVirtualMachineSnapshot; Array.ConvertAll rejects
        /// a null array.
        /// </summary>
        public static VirtualMachineSnapshot[] CreateArray( Connection conn, VimApi.ManagedObjectReference[] mors )
        {
            return Array.ConvertAll( mors, new Converter<VimApi.ManagedObjectReference, VirtualMachineSnapshot>( conn.CreateVirtualMachineSnapshot ) );
        }

        public static VirtualMachineSnapshot[] CreateArray( Connection conn, VimApi.ObjectContent[] ocs )
        {
            return Array.ConvertAll( ocs, new Converter<VimApi.ObjectContent, VirtualMachineSnapshot>( conn.CreateVirtualMachineSnapshot ) );
        }

        #endregion

        #region Properties

        public static string PROP_Config
        {
            get { return "config"; }
        }

        /// <summary>
        /// Returns the cached value; RefreshConfig fetches a current one instead.
        /// </summary>
        public VimApi.VirtualMachineConfigInfo Config
        {
            get { return (VimApi.VirtualMachineConfigInfo)GetProperty( "config" ); }
        }

        public VimApi.VirtualMachineConfigInfo RefreshConfig()
        {
            return (VimApi.VirtualMachineConfigInfo)Refresh( "config" );
        }

        public void TouchConfig()
        {
            Touch( "config" );
        }


        #endregion
    }
}
