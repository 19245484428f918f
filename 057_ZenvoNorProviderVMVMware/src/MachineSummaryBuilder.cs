/*
 * Assembles a MachineSummary for one machine through a template. Create calls seven wrappers, and
 * each runs an abstract Impl method supplied by a subclass, logs any exception with the machine
 * name as a prefix and substitutes null. A failing section therefore leaves only its own property
 * null while the others are still filled. Subclasses also supply the managed entity and the scan
 * methods, and the protected helpers normalise numbers, uptime, disk paths and address lists for
 * their Impl methods.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using ZenvoNor.Model;

    /// <summary>
    /// MachineSummayビルダークラス
    /// </summary>
    internal abstract class MachineSummaryBuilder
    {
        protected Machine targetMachine;
        protected string ParamString = string.Empty;
        private MachineSummaryScopeUtils scope;

        internal MachineSummaryBuilder(Machine targetMachine, MachineSummaryScopeUtils scope)
        {
            this.targetMachine = targetMachine;
            this.scope = scope;
            // This is the log prefix shared by every wrapper; a null targetMachine makes the
            // constructor throw here.
            ParamString = targetMachine.Name + " : ";
        }

        internal Machine TargetMachine
        {
            get { return targetMachine; }
        }

        internal MachineSummaryScopeUtils Scope
        {
            get { return scope; }
        }

        internal abstract ManagedEntity Self { get; }

        /// <summary>
        /// Sections are evaluated in initializer order: addresses, basic data, memory, physical
        /// CPU, quick stats, storages and virtual CPU.
        /// </summary>
        internal MachineSummary Create()
        {
            return new MachineSummary()
            {
                IPAddresses = GetIPAddresses(),
                MachineBasic = GetMachineBasic(),
                Memory = GetMemory(),
                PhysicalCpu = GetPhysicalCpu(),
                QuickStats = GetQuickStats(),
                Storages = GetStorages(),
                VirtualCpu = GetVirtualCpu()
            };
        }

        /// <summary>
        /// All seven wrappers share this pattern: an exception of any type is logged at trace level
        /// and swallowed.
        /// </summary>
        private IPAddress[] GetIPAddresses()
        {
            try
            {
                return GetIPAddressesImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }

            return null;
        }

        protected abstract IPAddress[] GetIPAddressesImpl();

        private MachineBasic GetMachineBasic()
        {
            try
            {
                return GetMachineBasicImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }

            return null;
        }

        protected abstract MachineBasic GetMachineBasicImpl();


        private HardwareResource GetMemory()
        {
            try
            {
                return GetMemoryImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }

            return null;
        }

        protected abstract HardwareResource GetMemoryImpl();


        private PhysicalProcessor GetPhysicalCpu()
        {
            try
            {
                return GetPhysicalCpuImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }

            return null;
        }

        protected abstract PhysicalProcessor GetPhysicalCpuImpl();


        private QuickStats GetQuickStats()
        {
            try
            {
                return GetQuickStatsImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }
            return null;
        }

        protected abstract QuickStats GetQuickStatsImpl();


        private Storage[] GetStorages()
        {
            try
            {
                return GetStoragesImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }

            return null;
        }

        protected abstract Storage[] GetStoragesImpl();


        private HardwareResource GetVirtualCpu()
        {
            try
            {
                return GetVirtualCpuImpl();
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(ParamString + e.Message);
            }

            return null;
        }

        protected abstract HardwareResource GetVirtualCpuImpl();

        internal abstract void ScanVirtualMachines(ManagedObjectPack pack);
        internal abstract void ScanHostSystems(ManagedObjectPack pack);
        internal abstract void ScanDatastores(ManagedObjectPack pack);

        /// <summary>
        /// Non-positive results are mapped to -1; for example, 0 becomes -1 and 2048 stays 2048.
        /// </summary>
        protected int ConvertInt(long value)
        {
            try
            {
                int ret = (int)value;
                return ret > 0 ? ret : -1;
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(e.Message);
            }

            return -1;
        }

        protected float ConvertFloat(int value)
        {
            try
            {
                return value;
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(e.Message);
            }

            return 0;
        }

        /// <summary>
        /// Large values lose precision in the conversion, because a float keeps 24 significant
        /// bits; for example, 16777217 becomes 16777216.
        /// </summary>
        protected float ConvertFloat(long value)
        {
            try
            {
                return value;
            }
            catch (Exception e)
            {
                VMwareLogger.Trace1.Log(e.Message);
            }

            return 0;
        }

        /// <summary>
        /// Clamps to the range 0 to 100; for example, -5 becomes 0 and 130 becomes 100.
        /// </summary>
        protected float Round100(float value)
        {
            return (value < 0) ? 0 : (value > 100) ? 100 : value;
        }

        /// <summary>
        /// Returns zero unless the machine is powered on and its boot time is set and not in the
        /// future. The subtraction uses UtcNow, so BootTime is expected in UTC; a machine booted
        /// two hours ago gives 02:00:00.
        /// </summary>
        protected TimeSpan GetUpTime(MachineBasic basic)
        {
            if (basic.PowerStatus != PowerStatus.On) return new TimeSpan(0);
            if (basic.BootTime == DateTime.MinValue) return new TimeSpan(0);
            if (basic.BootTime > DateTime.UtcNow) return new TimeSpan(0);
            return DateTime.UtcNow - basic.BootTime;
        }

        /// <summary>
        /// Takes the first element of the path array; any exception, including one from an empty
        /// array, turns into null.
        /// </summary>
        protected string GetVmdkLocation(string file)
        {
            try
            {
                String[] vmdk = SdkUtils.GetVmdkPath(file);
                return vmdk[0];
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Puts an IPv4 address into the ipv4 list and an address of any other family, such as
        /// IPv6, into the other list.
        /// </summary>
        protected void SetIPAddress(IPAddress ipAddress, List<IPAddress> ipv4, List<IPAddress> other)
        {
            if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                ipv4.Add(ipAddress);
            }
            else
            {
                other.Add(ipAddress);
            }
        }
    }
}
