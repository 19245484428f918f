/*
 * Wraps the host's vMotion system so callers can select or clear the virtual NIC used for vMotion
 * and set that interface's IP configuration. It also exposes the system's ipConfig and netConfig
 * properties. Each operation is a synchronous VimService call against Self, and any failure other
 * than a thread abort is rethrown as OperationException without being logged. The property names
 * registered in CreatePropertyTable are the same strings that the accessors read and the PROP_
 * getters return.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using VimApi;

    public class HostVMotionSystem : ManagedObject
    {
        internal void SelectVnic(String vnicDeviceName)
        {
            try
            {
                // The device name is passed through as given, with no local check.
                Conn.VimService.SelectVnic(Self, vnicDeviceName);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        internal void DeselectVnic()
        {
            try
            {
                Conn.VimService.DeselectVnic(Self);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        /// <summary>
        /// A null ipAddr selects DHCP and ignores subnetMask; any other value sends a static
        /// configuration. For example, (null, mask) sends dhcp=true with no address or mask, while
        /// (addr, mask) sends dhcp=false with both values.
        /// </summary>
        internal void UpdateIpConfig(String ipAddr, String subnetMask)
        {
            var ipConfig = new HostIpConfig();
            if (ipAddr == null)
            {
                ipConfig.dhcp = true;
            }
            else
            {
                ipConfig.dhcp = false;
                ipConfig.ipAddress = ipAddr;
                // subnetMask is copied even when it is null; only ipAddr decides between DHCP and
                // a static address.
                ipConfig.subnetMask = subnetMask;
            }
            try
            {
                Conn.VimService.UpdateIpConfig(Self, ipConfig);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        public static string CLASS
        {
            get { return "HostVMotionSystem"; }
        }

        public HostVMotionSystem(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public HostVMotionSystem(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// Registers the two property names with the VimApi types that the IpConfig and NetConfig
        /// accessors cast to, so each key and type here must match its accessor.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> table = base.CreatePropertyTable();
            table.Add("ipConfig", typeof(HostIpConfig));
            table.Add("netConfig", typeof(HostVMotionNetConfig));
            return table;
        }

        public static HostVMotionSystem[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, HostVMotionSystem>(mors, conn.CreateHostVMotionSystem);
        }

        public static HostVMotionSystem[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, HostVMotionSystem>(ocs, conn.CreateHostVMotionSystem);
        }

        public static string PROP_IpConfig
        {
            get { return "ipConfig"; }
        }

        /// <summary>
        /// Returns whatever GetProperty holds for ipConfig, cast to HostIpConfig. RefreshIpConfig
        /// uses Refresh and TouchIpConfig uses Touch for the same key.
        /// </summary>
        public HostIpConfig IpConfig
        {
            get { return (HostIpConfig)GetProperty("ipConfig"); }
        }

        public HostIpConfig RefreshIpConfig()
        {
            return (HostIpConfig)Refresh("ipConfig");
        }

        public void TouchIpConfig()
        {
            Touch("ipConfig");
        }

        public static string PROP_NetConfig
        {
            get { return "netConfig"; }
        }

        public HostVMotionNetConfig NetConfig
        {
            get { return (HostVMotionNetConfig)GetProperty("netConfig"); }
        }

        public HostVMotionNetConfig RefreshNetConfig()
        {
            return (HostVMotionNetConfig)Refresh("netConfig");
        }

        public void TouchNetConfig()
        {
            Touch("netConfig");
        }
    }
}
