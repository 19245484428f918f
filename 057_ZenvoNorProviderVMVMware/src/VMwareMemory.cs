/*
 * Builds the memory part of a virtual machine or host and turns it into a memory resource
 * allocation. For a virtual machine the size in megabytes comes straight from the machine, and
 * share level, limit and reservation are read from its memory allocation, with shares rescaled
 * against the size. For a host only the size is derived, from the hardware memory in bytes. The
 * Convert methods wrap construction and give null if it throws.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// class VMwareMemory
    /// </summary>
    public class VMwareMemory : PartsStructure
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="VMwareMemory"/> class from being created.
        /// </summary>
        /// <param name="vm">The vm.</param>
        private VMwareMemory(VirtualMachine vm)
        {
            // Used for both Spec and Quantity, so both hold the machine's memory size in
            // megabytes.
            int memSize = ConvertSizeInMB(vm);

            this.Model.Uuid = Guid.Empty;
            this.Model.Name = "memory";
            this.Model.Product = "VMware Virtual Memory";
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            this.Model.Type = PartsType.Memory;
            this.Model.Spec = memSize;        // MBytes
            this.Model.Location = null;
            this.Model.Address = null;
            this.Model.Quantity = memSize;
            // Runs last so the size fields are already set; its own failures are logged inside and
            // do not stop construction.
            ConvertMetrics(this, vm);
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="VMwareMemory"/> class from being created.
        /// </summary>
        /// <param name="host">The host.</param>
        private VMwareMemory(HostSystem host)
        {
            this.Model.Uuid = Guid.Empty;
            this.Model.Name = "memory";
            // Text rather than a number; only the virtual machine path stores a numeric share
            // value.
            this.Model.ShareValue = "normal";
            this.Model.Product = string.Empty;
            this.Model.Version = string.Empty;
            this.Model.HardwareStatus = HardwareStatus.Unknown;
            this.Model.ManagedStatus = ManagedStatus.Managed;
            // Quantity is left unset on this path; only Spec holds the size.
            this.Model.Spec = ConvertSizeInMB(host);
            this.Model.Type = PartsType.Memory;
            this.Model.Location = null;
            this.Model.Address = null;
        }

        /// <summary>
        /// プロファイルメモリの作成
        /// </summary>
        /// <returns></returns>
        internal ResourceAllocationBase CreateMemoryProfile()
        {
            //メモリプロファイル作成
            ResourceAllocationBase memoryBase = new ResourceAllocationBase();
            memoryBase.ResourceType = ResourceType.Memory;
            // Quantity, Limit and Reservation are copied as the constructor and ConvertMetrics
            // left them.
            memoryBase.VirtualQuantity = this.Model.Quantity;
            int weight = 1000;
            // For a virtual machine ShareValue is the number written by ConvertMetrics, e.g.
            // "1000" for normal shares.
            int.TryParse(this.Model.ShareValue, out weight);
            memoryBase.Weight = weight;
            memoryBase.Limit = this.Model.Limit;
            memoryBase.Reservation = this.Model.Reservation;

            return memoryBase;
        }

        #region convert virtualmachine
        private void ConvertMetrics(VMwareMemory memory, VirtualMachine vm)
        {
            try
            {
                // With no memory size no share value is derived, so ShareValue stays unset.
                if (vm.Memory != 0)
                {
                    // Example for a 4096 MB machine with normal shares: ConvertShare gives 10 ×
                    // 4096 = 40960, and ConvertTaltanorShare gives 40960 × 100 / 4096 = 1000; high
                    // gives 2000 and low 500.
                    int share = ConvertTaltanorShare(ConvertShare(vm.MemoryAllocation.shares, vm.Memory)
                        , vm.Memory);
                    memory.Model.ShareValue = share.ToString();
                }
                // The limit is narrowed to int; vSphere reports no limit as -1, which is stored as
                // 0.
                memory.Model.Limit = (int)vm.MemoryAllocation.limit;
                if (memory.Model.Limit == -1)
                {
                    memory.Model.Limit = 0;
                }
                memory.Model.Reservation = (int)vm.MemoryAllocation.reservation;
            }
            catch (Exception ex)
            {
                // An exception, such as from a missing MemoryAllocation, is only logged; fields
                // set before it keep their values.
                Logger.Information.Error(ex.Message);
            }
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="info"></param>
        /// <param name="memSize"></param>
        /// <returns></returns>
        internal static int ConvertShare(SharesInfo info, int memSize)
        {
            // A null SharesInfo and an unknown level both give 0 shares.
            if (info == null)
            {
                Logger.Information.Trace1("info is null.");
                return 0;
            }
            // Custom levels carry their own share count; the fixed levels scale with memory size
            // at 20, 10 or 5 shares per megabyte.
            if (Object.Equals(info.level, SharesLevel.custom))
            {
                return info.shares;
            }
            else if (Object.Equals(info.level, SharesLevel.high))
            {
                return 20 * memSize;
            }
            else if (Object.Equals(info.level, SharesLevel.normal))
            {
                return 10 * memSize;
            }
            else if (Object.Equals(info.level, SharesLevel.low))
            {
                return 5 * memSize;
            }

            Logger.Information.Trace1("level is unknown.");
            return 0;
        }

        /// <summary>
        /// Converts the Share to StorageStructure Weight.
        /// </summary>
        /// <param name="share"></param>
        /// <param name="memSize"></param>
        /// <returns></returns>
        internal static int ConvertTaltanorShare(int share, int memSize)
        {
            // A zero or negative size gives 0 instead of dividing by it.
            if (memSize <= 0)
            {
                return 0;
            }
            else
            {
                // Integer arithmetic truncates: custom 3000 shares on 4096 MB give 300000 / 4096 =
                // 73.
                return share * 100 / memSize;
            }
        }

        /// <summary>
        /// Converts the size in mb.
        /// </summary>
        /// <param name="vm">The vm.</param>
        /// <returns></returns>
        private static int ConvertSizeInMB(VirtualMachine vm)
        {
            return vm.Memory;
        }
        #endregion

        #region convert hostsystem
        /// <summary>
        /// Converts the size in mb.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <returns></returns>
        private static int ConvertSizeInMB(HostSystem host)
        {
            if (host.Hardware != null)
            {
                // memorySize is in bytes; dividing by 1048576 (1024 × 1024) gives megabytes, e.g.
                // 8589934592 bytes becomes 8192.
                return (int)(host.Hardware.memorySize / 1048576);
            }
            // Without hardware info the size is 0.
            return 0;
        }
        #endregion

        #region convert
        /// <summary>
        /// Converts the specified vm.
        /// </summary>
        /// <param name="vm">The vm.</param>
        /// <returns></returns>
        internal static VMwareMemory Convert(VirtualMachine vm)
        {
            Logger.Information.Trace5("called : " + vm.Name);
            try
            {
                // Any exception from construction is logged and the caller gets null.
                VMwareMemory mem = new VMwareMemory(vm);
                return mem;
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Converts the specified host.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <returns></returns>
        internal static VMwareMemory Convert(HostSystem host)
        {
            Logger.Information.Trace5("called : " + host.Name);
            try
            {
                // Same wrapping for a host: a throwing constructor leads to a logged error and a
                // null result.
                VMwareMemory mem = new VMwareMemory(host);
                return mem;
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
            }
            return null;
        }
        #endregion
    }
}
