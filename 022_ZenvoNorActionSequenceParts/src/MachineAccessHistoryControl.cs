/*
 * Applies machine access changes to the configuration database through its Machine DAO: Attach
 * writes a machine with its before profile, Reconstruct rebuilds a machine's record, and Modify
 * writes the after profile as a spec change. Each operation opens its own transaction, calls one
 * DAO method, commits, and then logs through the calling part. Which profiles must be set depends
 * on the operation, so callers pick the matching constructor: Attach needs the before profile,
 * Modify needs both, Reconstruct needs neither. Modify first compares the two profiles area by
 * area and skips the write when nothing differs.
 */
using System;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 装置アクセス情報変更部品の制御クラスです。
    /// </summary>
    /// <remarks>
    /// 装置アクセス情報変更部品専用の制御クラスです。
    /// 本クラスでは装置アクセス情報変更部品の作成、更新、アンデプロイ、変更を行います。
    /// 装置アクセス情報変更部品はGUIから起動することはなく、マ管API、アクションパーツから起動し利用します。
    /// 
    /// 本クラスに格納している処理は単純なもので、
    /// アクションパーツで本クラスを利用する必要はなく、装置アクセス情報変更部品を直接利用してください。
    /// アクションパーツで装置アクセス情報変更部品を利用する場合、否定系で装置アクセス情報変更部品を動作させることが可能です。
    /// </remarks>
    internal class MachineAccessHistoryControl
    {
        private Machine machine;
        private MachineProfile beforeProfile;
        private MachineProfile afterProfile;
        /// <summary>
        /// The part whose Logger receives every message; no constructor checks it for null, and
        /// each operation and each detected difference logs through it.
        /// </summary>
        private PartBase caller;

        public Machine Machine
        {
            get
            {
                return this.machine;
            }
        }

        public MachineProfile BeforeProfile
        {
            get
            {
                return this.beforeProfile;
            }
        }

        public MachineProfile AfterProfile
        {
            get
            {
                return this.afterProfile;
            }
        }

        /// <summary>
        /// 本クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">対象の装置。</param>
        public MachineAccessHistoryControl(PartBase caller, Machine machine)
        {
            this.caller = caller;
            this.machine = machine;
        }

        /// <summary>
        /// 本クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">対象の装置。</param>
        /// <param name="before">変更前の装置プロファイル情報。</param>
        public MachineAccessHistoryControl(PartBase caller, Machine machine, MachineProfile before)
        {
            this.caller = caller;
            this.machine = machine;
            this.beforeProfile = before;
        }

        /// <summary>
        /// Full form needed by Modify, which reads both profiles.
        /// </summary>
        public MachineAccessHistoryControl(PartBase caller, Machine machine, MachineProfile before, MachineProfile after)
        {
            this.caller = caller;
            this.machine = machine;
            this.beforeProfile = before;
            this.afterProfile = after;
        }

        /// <summary>
        /// 新規装置アクセス情報を書き込みます。
        /// </summary>
        /// <exception cref="System.ArgumentException"></exception>
        /// <exception cref="ZenvoNor.TryCatchTransactionException"></exception>
        public void Attach()
        {
            // These checks run before any transaction is opened, so a missing machine or profile
            // causes no database access.
            if (this.machine == null)
                throw new ArgumentException("machine is invalid.");

            if (this.beforeProfile == null)
                throw new ArgumentException("profile is invalid.");

            // The using block disposes the transaction; if the DAO call throws, Commit is not
            // reached and the log line after the block is not written.
            using(Transaction trans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine cmdb = trans.GetDao<ConfigurationManagement.Dao.Machine>();
                cmdb.Attach(this.machine, this.beforeProfile);
                trans.Commit();
            }
            this.caller.Logger(DLevel.INFO, "Attaching was executed.({0})", this.machine.Name);
        }

        /// <summary>
        /// 装置アクセス情報を変更します。
        /// </summary>
        /// <exception cref="System.ArgumentException"></exception>
        /// <exception cref="ZenvoNor.TryCatchTransactionException"></exception>
        public void Reconstruct()
        {
            if (this.machine == null)
                throw new ArgumentException("machine is invalid.");

            // Needs only the machine; profiles given to the constructor are not read here.
            using(Transaction trans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine cmdb = trans.GetDao<ConfigurationManagement.Dao.Machine>();
                cmdb.Reconstruct(this.machine);
                trans.Commit();
            }
            this.caller.Logger(DLevel.INFO, "Reconstruct was executed.({0})", this.machine.Name);
        }

        /// <summary>
        /// スペック情報を変更します。
        /// </summary>
        /// <exception cref="System.ArgumentException"></exception>
        /// <exception cref="ZenvoNor.TryCatchTransactionException"></exception>
        public void Modify()
        {
            if (this.machine == null)
                throw new ArgumentException("machine is invalid.");

            if (this.beforeProfile == null || this.afterProfile == null)
                throw new ArgumentException("profile is invalid.");

            // When every compared field matches, the method only logs a warning and returns, so no
            // transaction is opened.
            if (this.IsChangeSpec() == false)
            {
                this.caller.Logger(DLevel.WARN, "The spec of machine({0}) is same.", this.machine.Name);
                return;
            }

            using(Transaction trans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine cmdb = trans.GetDao<ConfigurationManagement.Dao.Machine>();
                // Only the after profile is written; the before profile serves solely for the
                // comparison.
                cmdb.ModifySpec(this.machine, this.afterProfile);
                trans.Commit();
            }
            this.caller.Logger(DLevel.INFO, "ModifySpec was executed.({0})", this.machine.Name);
        }

        /// <summary>
        /// Calls all four checks without stopping at the first true one, so each area that changed
        /// writes its own log line before the single result is returned.
        /// </summary>
        private bool IsChangeSpec()
        {
            bool isChange = false;
            if (this.IsChangeCpu())
                isChange = true;
            if (this.IsChangeMemory())
                isChange = true;
            if (this.IsChangeNetwork())
                isChange = true;
            if (this.IsChangeStorage())
                isChange = true;
            return isChange;
        }

        private bool IsChangeCpu()
        {
            // A CPU section missing from either profile counts as unchanged rather than as a
            // difference.
            if (this.beforeProfile.CpuProfile != null && this.afterProfile.CpuProfile != null)
            {
                // Any one of the four fields differing counts; the log then shows every field as
                // before->after, unchanged ones included, e.g. cpu 2->4 alongside weight
                // 1000->1000.
                if (this.beforeProfile.CpuProfile.VirtualQuantity != this.afterProfile.CpuProfile.VirtualQuantity
                    || this.beforeProfile.CpuProfile.Weight != this.afterProfile.CpuProfile.Weight
                    || this.beforeProfile.CpuProfile.Limit != this.afterProfile.CpuProfile.Limit
                    || this.beforeProfile.CpuProfile.Reservation != this.afterProfile.CpuProfile.Reservation)
                {
                    string cpu = string.Format("{0}->{1}", this.beforeProfile.CpuProfile.VirtualQuantity, this.afterProfile.CpuProfile.VirtualQuantity);
                    string weight = string.Format("{0}->{1}", this.beforeProfile.CpuProfile.Weight, this.afterProfile.CpuProfile.Weight);
                    string limit = string.Format("{0}->{1}", this.beforeProfile.CpuProfile.Limit, this.afterProfile.CpuProfile.Limit);
                    string reservation = string.Format("{0}->{1}", this.beforeProfile.CpuProfile.Reservation, this.afterProfile.CpuProfile.Reservation);

                    this.caller.Logger(DLevel.INFO
                        , "{0} cpu number({1}) Weight({2}) Limit({3}) Reservation({4})"
                        , this.machine.Name
                        , cpu
                        , weight
                        , limit
                        , reservation);
                    return true;
                }
            }
            return false;
        }

        private bool IsChangeMemory()
        {
            // Same rule as the CPU check, applied to the memory section.
            if (this.beforeProfile.MemoryProfile != null && this.afterProfile.MemoryProfile != null)
            {
                if (this.beforeProfile.MemoryProfile.VirtualQuantity != this.afterProfile.MemoryProfile.VirtualQuantity
                    || this.beforeProfile.MemoryProfile.Weight != this.afterProfile.MemoryProfile.Weight
                    || this.beforeProfile.MemoryProfile.Limit != this.afterProfile.MemoryProfile.Limit
                    || this.beforeProfile.MemoryProfile.Reservation != this.afterProfile.MemoryProfile.Reservation)
                {
                    string memory = string.Format("{0}->{1}", this.beforeProfile.MemoryProfile.VirtualQuantity, this.afterProfile.MemoryProfile.VirtualQuantity);
                    string weight = string.Format("{0}->{1}", this.beforeProfile.MemoryProfile.Weight, this.afterProfile.MemoryProfile.Weight);
                    string limit = string.Format("{0}->{1}", this.beforeProfile.MemoryProfile.Limit, this.afterProfile.MemoryProfile.Limit);
                    string reservation = string.Format("{0}->{1}", this.beforeProfile.MemoryProfile.Reservation, this.afterProfile.MemoryProfile.Reservation);

                    this.caller.Logger(DLevel.INFO
                        , "{0} memory size({1}) Weight({2}) Limit({3}) Reservation({4})"
                        , this.machine.Name
                        , memory
                        , weight
                        , limit
                        , reservation);
                    return true;
                }
            }
            return false;
        }

        private bool IsChangeNetwork()
        {
            if (this.beforeProfile.NetworkProfiles != null && this.afterProfile.NetworkProfiles != null)
            {
                // Walks the after NICs and pairs each with the first before NIC of the same
                // IndexId; NICs present on only one side are not compared, so adding or removing a
                // NIC alone does not count as a change here.
                foreach (NetworkProfile after in this.afterProfile.NetworkProfiles)
                {
                    NetworkProfile before = this.beforeProfile.NetworkProfiles.FirstOrDefault(((NetworkProfile s) => s.IndexId == after.IndexId));
                    if (before != null)
                    {
                        // Returns at the first NIC whose shaping changed, so later NICs are
                        // neither compared nor logged.
                        if (this.IsChagneTrafficShaping(before, after))
                            return true;
                    }
                }
            }
            return false;
        }

        private bool IsChagneTrafficShaping(NetworkProfile before, NetworkProfile after)
        {
            // Only the first IN policy and the first OUT policy of each NIC are compared; IN is
            // checked first, and a change there skips the OUT check.
            TrafficShapingPolicy bIn = before.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.IN);
            TrafficShapingPolicy aIn = after.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.IN);
            if (this.IsChagneTrafficShaping(bIn, aIn))
                return true;

            TrafficShapingPolicy bOut = before.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.OUT);
            TrafficShapingPolicy aOut = after.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.OUT);
            if (this.IsChagneTrafficShaping(bOut, aOut))
                return true;
            return false;
        }

        private bool IsChagneTrafficShaping(TrafficShapingPolicy before, TrafficShapingPolicy after)
        {
            // Absent on both sides means no change; a policy present on only one side is a change,
            // logged as Enable when added and None when removed.
            if (before == null && after == null)
                return false;

            if (before == null)
            {
                this.caller.Logger(DLevel.INFO, "{0} nic traffic shaping ({1})", this.machine.Name, "Enable");
                return true;
            }
            if (after == null)
            {
                this.caller.Logger(DLevel.INFO, "{0} nic traffic shaping ({1})", this.machine.Name, "None");
                return true;
            }

            // Compares the three bandwidth values; for example an average of 100 before and 200
            // after counts as a change and logs both triples.
            if (before.AverageBandwidth != after.AverageBandwidth
                || before.PeakBandwidth != after.PeakBandwidth
                || before.BurstSize != after.BurstSize)
            {
                this.caller.Logger(DLevel.INFO
                    , "{0} nic traffic shaping({1},{2},{3} -> {4},{5},{6})"
                    , this.machine.Name
                    , before.AverageBandwidth
                    , before.PeakBandwidth
                    , before.BurstSize
                    , after.AverageBandwidth
                    , after.PeakBandwidth
                    , after.BurstSize);
                return true;
            }
            return false;
        }

        private bool IsChangeStorage()
        {
            // Storage is compared in two passes: first the total disk size, then per-disk values
            // of matching disks. A null list on either side counts as unchanged.
            if (this.beforeProfile.StorageProfiles != null && this.afterProfile.StorageProfiles != null)
            {
                int diskBeforeTotalSize = 0;
                for (int index = 0; index < this.beforeProfile.StorageProfiles.Count; index++)
                {
                    // Only entries with a positive Size and a disk type are summed. Example:
                    // before disks of 40 and 60 total 100, after disks of 40 and 80 total 120, so
                    // the totals differ and the method returns true without the second pass.
                    if (this.beforeProfile.StorageProfiles[index].Size > 0 && IsDiskProfile(this.beforeProfile.StorageProfiles[index]))
                        diskBeforeTotalSize += this.beforeProfile.StorageProfiles[index].Size;
                }
                int diskAfterTotalSize = 0;
                for (int index = 0; index < this.afterProfile.StorageProfiles.Count; index++)
                {
                    if (this.afterProfile.StorageProfiles[index].Size > 0 && IsDiskProfile(this.afterProfile.StorageProfiles[index]))
                        diskAfterTotalSize += this.afterProfile.StorageProfiles[index].Size;
                }
                if (diskBeforeTotalSize != diskAfterTotalSize)
                {
                    this.caller.Logger(DLevel.INFO
                        , "{0} disk total size({1}->{2})"
                        , this.machine.Name
                        , diskBeforeTotalSize
                        , diskAfterTotalSize);
                    return true;
                }

                // Reached only when the totals are equal. Disks are paired by BusNumber and
                // Location, taking the first before match; after entries with no match are
                // skipped.
                foreach (StorageProfile after in this.afterProfile.StorageProfiles)
                {
                    StorageProfile before = this.beforeProfile.StorageProfiles.FirstOrDefault(s =>
                        s.BusNumber == after.BusNumber && s.Location == after.Location);
                    if (before != null)
                    {
                        // The first pair differing in Weight, Reservation or Limit is logged and
                        // ends the check.
                        if (before.Weight != after.Weight
                            || before.Reservation != after.Reservation
                            || before.Limit != after.Limit)
                        {
                            this.caller.Logger(DLevel.INFO
                                , "{0} disk sioc({1},{2},{3} -> {4},{5},{6})"
                                , this.machine.Name
                                , before.Weight
                                , before.Reservation
                                , before.Limit
                                , after.Weight
                                , after.Reservation
                                , after.Limit);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool IsDiskProfile(StorageProfile profile)
        {
            // Counts HARDDISK and DATA_CENTER_SHARED as disks; other storage types are left out of
            // the size totals, though they still take part in the per-disk pass.
            return (profile.Type == StorageType.HARDDISK || profile.Type == StorageType.DATA_CENTER_SHARED);
        }
    }
}
