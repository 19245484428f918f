using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using ZenvoNor.Model;
namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// This class limits numbers of instance by singleton pattern.
    /// </summary>
    /// <remarks>
    /// If the instance creates in constructor, the thread that calls constructor is locked. Because the instance is creted the static constructor.
    /// </remarks>
    internal class AssignMacAddress
    {
        /// <summary>
        /// Instance of The AssignMacAddress class.
        /// </summary>
        private static readonly AssignMacAddress instance = new AssignMacAddress();
        internal List<UInt64> PreallocticationMacs;
        /// <summary>
        /// Constructor of the AssignMacAddress class.
        /// </summary>
        private AssignMacAddress() {
            this.PreallocticationMacs = new List<UInt64>();
        }

        /// <summary>
        /// Gets the instance of the AssignMacAddress class.
        /// </summary>
        /// <returns>The instance of the AssignMacAddress class.</returns>
        public static AssignMacAddress GetInstance() {
            return instance;
        }

        /// <summary>
        /// Returns a free address as a 48-bit integer, or throws OperationException when the pool
        /// has none. A returned value is held in PreallocticationMacs until it shows up in the
        /// inventory or is released, so two calls before the first VM is recorded never get the
        /// same address.
        /// </summary>
        internal UInt64 Allocate() {
            UInt64 result = 0;

            // The outer lock guards PreallocticationMacs; the inner one guards the stored start
            // point. Both are taken in this order, and RemovePreallocatedMacs takes only the outer
            // one.
            lock (this.PreallocticationMacs) {
                UInt64 min = 0;
                UInt64 max = 0;

                // Get Hyper-V and VM Mac Address boundaries
                this.GetHyperVMacBoundaries(out min, out max);

                lock (HyperVMutex.Cmdb) {
                    UInt64 start = this.getMACAddressRangeStart();
                    // A stored start outside the current pool, for example after the configured
                    // range changed, restarts the search at min.
                    if (start < min || start > max) {
                        start = min;
                    }

                    // Zero here means no stored start, because getMACAddressRangeStart returns 0
                    // when the parameter is absent.
                    if (0 != start) {
                        result = this.GetMacAddress(start, max);
                        // If not assigned, try to get from start to last/current
                        if (0 == result) {
                            // Wrap-around pass. With min 0x155D000000, start 0x155D000010 and all
                            // higher addresses taken, this searches 0x155D000000 through
                            // 0x155D000010.
                            result = this.GetMacAddress(min, start);
                        }
                    } else {
                        result = this.GetMacAddress(min, max);
                    }

                    if (0 != result) {
                        try{
                            UInt64 nextStart = result;
                            // The next search begins after the address just handed out; from max
                            // it wraps back to min.
                            if (nextStart < max) {
                                nextStart++;
                            } else {
                                nextStart = min;
                            }
                            this.setMACAddressRangeStart(nextStart);
                        }catch(Exception e){
                            Logger.Debug.Log("Save start mac address is failure. error:{0}", e.Message);
                        }
                    } else {
                        Logger logModel = new Logger(DLevel.Error);
                        logModel.Log("Mac address cann't be Assigned in mac address range.({0}-{1})", min, max);
                        throw new OperationException(string.Format(Resources.MSG_MACRANGE_ENLARGE));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads every MAC recorded in the inventory as an integer, so "00-15-5D-00-00-01" and
        /// "00:15:5D:00:00:01" both become 0x155D000001. Preallocated entries that now appear there
        /// are dropped, because the inventory already covers them.
        /// </summary>
        private List<UInt64> SyncMacInUsed() {
            List<String> pdMACs = DaoUtility.EnumerateMacAddress();
            // Get allocated MAC List (Convert hyphen, colon string to integer)
            List<UInt64> MacInUsedList = pdMACs.ConvertAll<UInt64>(delegate(string mac) {
                return UInt64.Parse(mac.Replace("-", "").Replace(":", ""), NumberStyles.AllowHexSpecifier);
            });

            // If the Mac was allocated in Hyper-V(avoid duplicating mac address),the Mac may be removed from list.
            PreallocticationMacs.RemoveAll(delegate(UInt64 mac) {
                return MacInUsedList.Contains(mac);
            });

            return MacInUsedList;
        }

        /// <summary>
        /// Gets Hyper-V and VM Mac Address boundaries.
        /// </summary>
        /// <param name="min">Minimum of MAC address.</param>
        /// <param name="max">Maximum of MAC address.</param>
        private void GetHyperVMacBoundaries(out UInt64 min, out UInt64 max) {
            // Get Hyper-V Mac Address boundary
            try {
                min = UInt64.Parse(global::ZenvoNor.Provider.VM.HyperV.Properties.Settings.Default.StartMacAddress, NumberStyles.AllowHexSpecifier);
            } catch {
                Logger.Debug.Log("Failed to get the start address of MAC address pool.");
                // Used when the setting is missing or is not valid hex.
                min = 0x155D000000;
            }

            try {
                max = UInt64.Parse(global::ZenvoNor.Provider.VM.HyperV.Properties.Settings.Default.EndMacAddress, NumberStyles.AllowHexSpecifier);
            } catch {
                Logger.Debug.Log("Failed to get the end address of MAC address pool.");
                max = 0x155DFFFFFF;
            }

            // fallback to default settings if configured max mac is less than min mac
            if (max <= min) {
                min = 0x155D000000;
                max = 0x155DFFFFFF;
                Logger.Debug.Log("Use the default MAC address pool.");
            }

            Logger.Debug.Log("MAC Address Pool :{0}-{1}", String.Format("{0:X012}", min), String.Format("{0:X012}", max));
        }

        /// <summary>
        /// Removes from destruction mac address list.
        /// </summary>
        /// <param name="removes">List of Mac address that comes off preallocation list.</param>
        internal void RemovePreallocatedMacs(List<UInt64> removes) {
            lock (this.PreallocticationMacs) {
                removes.ForEach(delegate(UInt64 mac) {
                    this.PreallocticationMacs.Remove(mac);
                });
                Logger.Debug.Log("The Mac address was released (Count:{0}).", removes.Count);
            }
        }

        /// <summary>
        /// Scans from minMac to maxMac inclusive and returns the first address that is not in the
        /// inventory, not preallocated, and not inside any range returned by GetVMSMacBoundaries.
        /// Returns 0 when none is found, so an address of 0 cannot be handed out. The inventory is
        /// read again on every call.
        /// </summary>
        internal UInt64 GetMacAddress(UInt64 minMac, UInt64 maxMac) {

            // Get allocated MAC List (Convert hyphen, colon string to integer)
            var MacInUsedList = this.SyncMacInUsed();
            var VMSMACPools = HyperVWMI.Instance.GetVMSMacBoundaries();

            // Get Mac Address
            for (UInt64 addr = minMac; addr <= maxMac; addr++) {
                // Check whether Duplicat(exept class using DHCP and Cluster setting)
                if (!MacInUsedList.Contains(addr) && !this.PreallocticationMacs.Contains(addr)) {
                    // Check the Mac address is in the Mac address pool of Hyper-V Manager("Virtual Switch Management"). 
                    bool Contains = false;
                    foreach(var VMSMACPool in VMSMACPools) {
                        if (addr >= VMSMACPool.Key && addr <= VMSMACPool.Value) {
                            Contains = true;
                            // Jumps to the end of the Hyper-V range so the loop's increment
                            // resumes just past it, instead of testing each address inside it.
                            addr = VMSMACPool.Value;
                            break;
                        }
                    }

                    if (Contains == false) {

                        // The Mac address that is preallocated was added preallocating Mac address list.
                        this.PreallocticationMacs.Add(addr);
                        Logger.Debug.Log("New MAC address({0}) is allocated.", string.Format("{0:X012}", addr));
                        return addr;
                    }
                }
            }
            return 0;
        }

        internal UInt64 getMACAddressRangeStart() {
            GeneralParameter startAddress = DaoUtility.ReadGeneralParameter("MACAdressRangeStart");
            if (null != startAddress && !string.IsNullOrEmpty(startAddress.Value)) {
                // A stored value that is not valid hex throws here and fails the whole allocation.
                return UInt64.Parse(startAddress.Value, NumberStyles.AllowHexSpecifier);
            }
            Logger.Debug.Log("Getting start mac address from DB is failure.");

            return 0;
        }

        internal void setMACAddressRangeStart(UInt64 macAddress){
            GeneralParameter startMac = DaoUtility.ReadGeneralParameter("MACAdressRangeStart");
            // Written as lowercase hex without leading zeros, which getMACAddressRangeStart parses
            // back with AllowHexSpecifier.
            string hexString = Convert.ToString((Int64)macAddress, 16);
            if (null == startMac) {
                startMac = new GeneralParameter();
                startMac.ParameterKey = "MACAdressRangeStart";
                startMac.Value = hexString;
                startMac.Description = "Mac address range start value";
                DaoUtility.CreateGeneralParameter(startMac);
            } else {
                startMac.Value = hexString;
                DaoUtility.UpdateGeneralParameter(startMac);
            }
        }
    }
}
