/*
 * Assembles a machine summary for one Xen machine by calling a fixed sequence of per-section
 * getters. Each getter runs only when its bit is set in the scope passed to the constructor.
 * Subclasses supply the data through the abstract Impl methods, using the session, factory and
 * machine held here and the helpers for uptime, percentage clamping and IP sorting. A XenAPI
 * Failure in one section is logged and that section gets null (or, for basic information, a
 * conversion of the stored machine), so the other sections still run. Any other exception stops
 * the sequence and is logged and kept in Exception, and the partly filled summary is still
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Net;
using XenAPI;
using SummaryModel = ZenvoNor.Model.MachineSummary;
using Model = ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Machine summary builder.
    /// </summary>
    internal abstract class MachineSummaryBuilder
    {
        /// <summary>
        /// format string
        /// </summary>
        private const string FailureMassageString = "Failure has occurred. -> target:[{0}] message:{1}";
        /// <summary>
        /// Session, factory and machine are set once by the constructor and are exposed to
        /// subclasses only read-only, through the protected properties.
        /// </summary>
        private XenAPI.Session session;
        private XenApiFactory factory;
        private Model.Machine machine;
        /// <summary>
        /// Stays null unless Create catches an exception; after Create returns, callers read it
        /// through Exception to tell a partial summary from a complete one.
        /// </summary>
        private Exception exception;
        private MachineSummaryScope scope;

        /// <returns>
        /// IP addresses.
        /// </returns>
        protected abstract IPAddress[] GetIPAddressesImpl();

        /// <returns>
        /// Basic information of machine.
        /// </returns>
        protected abstract Model.MachineBasic GetMachineBasicImpl();

        /// <returns>
        /// Memory.
        /// </returns>
        protected abstract Model.HardwareResource GetMemoryImpl();

        /// <returns>
        /// Physical CPU.
        /// </returns>
        protected abstract Model.PhysicalProcessor GetPhysicalCpuImpl();

        /// <returns>
        /// Quick statistics.
        /// </returns>
        protected abstract Model.QuickStats GetQuickStatsImpl();

        /// <returns>
        /// Storages.
        /// </returns>
        protected abstract Model.Storage[] GetStoragesImpl();

        /// <returns>
        /// Virtual CPU.
        /// </returns>
        protected abstract Model.HardwareResource GetVirtualCpuImpl();

        /// <summary>
        /// XenApi.Session instance.
        /// </summary>
        protected XenAPI.Session Session
        {
            get { return session; }
        }

        /// <summary>
        /// XenApiFactory instance.
        /// </summary>
        protected XenApiFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// Information of machine.
        /// </summary>
        protected Model.Machine Machine
        {
            get { return machine; }
        }

        internal Exception Exception 
        {
            get { return exception; }
        }

        /// <summary>
        /// Default instance constructor.
        /// </summary>
        /// <param name="session">XenApiSession instance.</param>
        /// <param name="factory">XenApiFactory instance.</param>
        /// <param name="machine">Information of machine.</param>
        public MachineSummaryBuilder(XenAPI.Session session, XenApiFactory factory, Model.Machine machine, MachineSummaryScope scope)
        {
            this.session = session;
            this.factory = factory;
            this.machine = machine;
            this.scope = scope;
        }
        /// <summary>
        /// Each Is property tests whether all bits of one MachineSummaryScope value are present in
        /// scope; for example, a scope of MachineBasic | Storage makes IsMachineBasic and IsStorage
        /// true and the others false.
        /// </summary>
        protected bool IsMachineBasic
        {
            get { return (scope & MachineSummaryScope.MachineBasic) == MachineSummaryScope.MachineBasic; }
        }
        protected bool IsMachineResource
        {
            get { return (scope & MachineSummaryScope.MachineResource) == MachineSummaryScope.MachineResource; }
        }
        protected bool IsIPAddress
        {
            get { return (scope & MachineSummaryScope.IPAddress) == MachineSummaryScope.IPAddress; }
        }
        protected bool IsStorage
        {
            get { return (scope & MachineSummaryScope.Storage) == MachineSummaryScope.Storage; }
        }
        protected bool IsQuickStatsStandard
        {
            get { return (scope & MachineSummaryScope.QuickStatsStandard) == MachineSummaryScope.QuickStatsStandard; }
        }
        protected bool IsQuickStatsAdvanced
        {
            get { return (scope & MachineSummaryScope.QuickStatsAdvanced) == MachineSummaryScope.QuickStatsAdvanced; }
        }


        /// <summary>
        /// Execute GetIPAddression.
        /// </summary>
        /// <returns>
        /// IP addresses.
        /// </returns>
        private IPAddress[] GetIPAddresses()
        {
            // A section outside the scope returns null without calling the subclass, so its
            // summary field stays empty and no error is logged.
            if (!IsIPAddress)
            {
                return null;
            }

            try
            {
                return GetIPAddressesImpl();
            }
            catch (Failure e)
            {
                // Only XenAPI Failure is handled here: it is logged with the machine name and the
                // section yields null, while other exception types propagate up to Create.
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            return null;
        }

        /// <summary>
        /// Execute GetMachineBasic.
        /// </summary>
        /// <returns>
        /// Information of machine-basic.
        /// </returns>
        private Model.MachineBasic GetMachineBasic()
        {
            if (!IsMachineBasic)
            {
                return null;
            }

            try
            {
                return GetMachineBasicImpl();
            }
            catch (Failure e)
            {
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            // Unlike the other sections, a failed basic query does not yield null; the summary
            // instead gets basic information converted from the machine passed to the constructor.
            return Converter.ToMachineBasic(machine);
        }

        /// <summary>
        ///  Execute GetMemory.
        /// </summary>
        /// <returns>
        /// Informaiton of meomory.
        /// </returns>
        private Model.HardwareResource GetMemory()
        {
            // Memory, physical CPU and virtual CPU share the MachineResource bit, so all three are
            // attempted or all three are skipped.
            if (!IsMachineResource)
            {
                return null;
            }

            try
            {
                return GetMemoryImpl();
            }
            catch (Failure e)
            {
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            return null;
        }

        /// <summary>
        /// Execute GetPhysicalCpu.
        /// </summary>
        /// <returns>
        /// Information of physical CPU.
        /// </returns>
        private Model.PhysicalProcessor GetPhysicalCpu()
        {
            if (!IsMachineResource)
            {
                return null;
            }

            try
            {
                return GetPhysicalCpuImpl();
            }
            catch (Failure e)
            {
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            return null;
        }

        /// <summary>
        /// Execute GetQuickStats.
        /// </summary>
        /// <returns>
        /// Information of quick stats.
        /// </returns>
        private Model.QuickStats GetQuickStats()
        {
            if (!IsQuickStatsStandard)
            {
                return null;
            }

            try
            {
                Model.QuickStats stats =  GetQuickStatsImpl();

                // A stats object in which every measured value is NaN is treated as holding no
                // data and is reported as null, just like a null result.
                if (IsInvalidQuickStats(stats))
                {
                    return null;
                }

                return stats;
            }
            catch (Failure e)
            {
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            return null;
        }

        /// <summary>
        /// Check of QuickStats is valid.
        /// </summary>
        /// <param name="stats">QuickStats instance.</param>
        /// <returns>
        /// True if stats are invalid.
        /// </returns>
        private bool IsInvalidQuickStats(Model.QuickStats stats)
        {
            if (stats == null)
            {
                return true;
            }

            // The first field that is not NaN shows the stats hold real data, so the method
            // returns false at once. It returns true only when all ten fields are NaN; for
            // example, stats where only DiskTransferRate is 5.0 still count as valid.
            if (!float.IsNaN(stats.CpuUsage))                  { return false; }
            if (!float.IsNaN(stats.CpuUsageMHz))               { return false; }
            if (!float.IsNaN(stats.HostCpuUsage))              { return false; }
            if (!float.IsNaN(stats.HostCpuUsageMHz))           { return false; }
            if (!float.IsNaN(stats.MemoryUsage))               { return false; }
            if (!float.IsNaN(stats.MemoryUsageMB))             { return false; }
            if (!float.IsNaN(stats.HostMemoryUsage))           { return false; }
            if (!float.IsNaN(stats.HostMemoryUsageMB))         { return false; }
            if (!float.IsNaN(stats.DiskTransferRate))          { return false; }
            if (!float.IsNaN(stats.NetworkTransferRate))       { return false; }

            return true;
        }

        /// <summary>
        /// Execute GetStorages.
        /// </summary>
        /// <returns>
        /// Information of storages.
        /// </returns>
        private Model.Storage[] GetStorages()
        {
            if (!IsStorage)
            {
                return null;
            }

            try
            {
                return GetStoragesImpl();
            }
            catch (Failure e)
            {
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            return null;
        }

        /// <summary>
        /// Execute GetVirtualCpu.
        /// </summary>
        /// <returns>
        /// Information of virtual CPU.
        /// </returns>
        private Model.HardwareResource GetVirtualCpu()
        {
            if (!IsMachineResource)
            {
                return null;
            }

            try
            {
                return GetVirtualCpuImpl();
            }
            catch (Failure e)
            {
                string info = XenApiUtilities.CreateErrorMessage(e);
                Logger.Error.Log(string.Format(FailureMassageString, Machine.Name, info));
            }

            return null;
        }

        /// <summary>
        /// Create summary.
        /// </summary>
        /// <returns>
        /// MachineSummary instance.
        /// </returns>
        internal ZenvoNor.Model.MachineSummary Create()
        {
            // The summary is created before any section runs, so a partly filled object can still
            // be returned after an exception.
            Model.MachineSummary summary = new Model.MachineSummary();

            try
            {
                // Sections run in this fixed order. If one throws something other than a Failure,
                // the sections after it are skipped and keep their default values.
                summary.MachineBasic = GetMachineBasic();
                summary.IPAddresses  = GetIPAddresses();
                summary.Memory       = GetMemory();
                summary.PhysicalCpu  = GetPhysicalCpu();
                summary.QuickStats   = GetQuickStats();
                summary.Storages     = GetStorages();
                summary.VirtualCpu   = GetVirtualCpu();
            }
            catch (Exception e)
            {
                Logger.Error.Log(string.Format("Exception has occurred. -> target:[{0}] message:{1}", machine.Name, e.Message));

                // The exception is stored rather than rethrown, so Create still returns the
                // summary; the caller must check Exception to detect the failure.
                exception = e;
            }

            return summary;
        }

        /// <summary>
        /// Returns TimeSpan.MinValue as a no-value marker when the machine is not powered on, or
        /// when its boot time is DateTime.MinValue or later than the current UTC time. Otherwise it
        /// returns the time since boot, so boot at 10:00 with now at 12:30 gives 2 h 30 min;
        /// BootTime is compared against UtcNow.
        /// </summary>
        protected TimeSpan GetUpTime(Model.MachineBasic basic)
        {
            if (basic.PowerStatus != PowerStatus.PoweredOn)
            {
                return TimeSpan.MinValue;
            }

            if (basic.BootTime == DateTime.MinValue)
            {
                // can't get BootTime
                return TimeSpan.MinValue;
            }

            if (basic.BootTime > DateTime.UtcNow)
            {
                // invalid BootTime
                return TimeSpan.MinValue;
            }

            return DateTime.UtcNow - basic.BootTime;
        }

        /// <summary>
        /// Limit utilisation to the range 0 to 100.
        /// </summary>
        /// <param name="utilisation">data value.</param>
        /// <returns>
        /// Limited value, or NaN if value is invalid.
        /// </returns>
        protected float FormatReturnValue(double utilisation)
        {
            // NaN and infinities become float NaN, the same marker IsInvalidQuickStats looks for.
            // Finite values are clamped, so 123.4 becomes 100, -2 becomes 0 and 57.5 passes
            // through.
            if(!IsValidQueryDataValue(utilisation))
            {
                return Single.NaN;
            }

            if (utilisation > 100.0)
            {
                utilisation = 100.0;
            }

            if (utilisation < 0.0)
            {
                utilisation = 0.0;
            }

            // The cast to float happens only after clamping, so a non-NaN result lies between 0
            // and 100.
            return (float)utilisation;
        }

        protected bool IsValidQueryDataValue(double value)
        {
            if (double.IsNaN(value))
            {
                return false;
            }

            if (double.IsInfinity(value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set machine ip addresses.
        /// </summary>
        /// <param name="ip">Ip address.</param>
        /// <param name="IpV4List">IpV4 address list.</param>
        /// <param name="others">Other ip address list.</param>
        protected void SetIpAddress(IPAddress ip, List<IPAddress> IpV4List, List<IPAddress> others)
        {
            // InterNetwork is the IPv4 family, so IPv6 and every other family go to others. Both
            // lists must be non-null, and they are appended to, not cleared.
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                IpV4List.Add(ip);
            }
            else
            {
                others.Add(ip);
            }
        }
    }
}
