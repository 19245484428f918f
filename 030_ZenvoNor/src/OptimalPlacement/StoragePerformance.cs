/*
 * Wraps a disk partition and its volume as one storage candidate, holding sizes, usage and running
 * estimates for placement. For datastores, construction first fills negative capacity and
 * desired-max values with defaults on the partition object, then sets Size, which derives
 * DesiredMaxUsage as DesiredMax percent of Size. Callers accumulate EstimatedCost and
 * EstimatedUsage, and the Estimated...Over checks compare a further request against Capacity,
 * DesiredMaxUsage or Size. Reservation state and tags are computed on first read and cached for
 * the object's lifetime. Set refreshes size and usage from a storage summary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
    public class StoragePerformance
    {
        /// <summary>
        /// Stands in for a negative capacity on a datastore partition; desired max below likewise
        /// stands in for a negative DesiredMax.
        /// </summary>
        const int defaultCapacity = 100;
        const int defaultDesiredMax = 80;

        private DiskPartition diskPartition;
        private DiskVolume diskVolume;
        private int desiredMaxUsage;
        private bool reserveChecked;
        private bool isReserved;

        public StoragePerformance(DiskPartition diskPartition, DiskVolume diskVolume)
        {
            this.diskPartition = diskPartition;
            this.diskVolume = diskVolume;
            // Storage that is not a datastore gets no defaults, and its Size, Usage and
            // DesiredMaxUsage stay at zero unless a caller sets them.
            if (this.IsDatastore == false)
            {
                return;
            }

            // The defaults are filled in first, because setting Size computes DesiredMaxUsage
            // from DesiredMax.
            this.ComplementDatastore();
            //size/usageは仮想化管理システム上のdatastoreから取った値に上書きする
            this.Size = diskPartition.Size;
            // Usage is assigned as is; unlike Size it derives nothing.
            this.Usage = diskPartition.Usage;
        }

        private void ComplementDatastore()
        {
            // Only negative values are replaced, so zero stays. The default is written into the
            // DiskPartition object itself, so other holders of that partition see it too.
            if (this.diskPartition.Capacity < 0)
            {
                this.diskPartition.Capacity = defaultCapacity;
                EngineLogger.Trace1.Log("{0} : complement capacity->{1}", this.Name, defaultCapacity);
            }
            if (this.diskPartition.DesiredMax < 0)
            {
                this.diskPartition.DesiredMax = defaultDesiredMax;
                EngineLogger.Trace1.Log("{0} : complement desiredMax->{1}", this.Name, defaultDesiredMax);
            }
        }

        public DiskPartition DiskPartition                       { get { return this.diskPartition; } }
        public string   Name                { get { return this.diskPartition.Name; } }
        public Guid     Id                  { get { return this.diskPartition.Identifier; } }
        public DiskType Type                { get { return this.diskPartition.Type; } }
        public int      Capacity            { get { return this.diskPartition.Capacity; } }
        public int      DesiredMax          { get { return this.diskPartition.DesiredMax; } }
        public LunStatus LunStatus          { get { return this.diskPartition.LunStatus; } }
        public bool     VmAvailable         { get { return this.diskPartition.VmAvailable; } }
        public DiskVolume DiskVolume        { get { return this.diskVolume; } }
        public int      DesiredMaxUsage     { get { return this.desiredMaxUsage; } }

        public bool IsReserved
        {
            get
            {
                // The first read fixes the answer, so a reservation or lock taken afterwards is
                // not reflected by this object.
                if (!reserveChecked)
                {
                    isReserved = CheckReserved();
                    reserveChecked = true;
                }
                return isReserved;
            }
        }
        /// <summary>
        /// Storage counts as reserved when StorageReservation lists it, or when the current job
        /// could not lock either the partition or the volume for update.
        /// </summary>
        private bool CheckReserved()
        {
            if (StorageReservation.Instance.IsReserved(this))
            {
                EngineLogger.Trace1.Log("{0} : reserved", this.Name);
                return true;
            }
            else if (!(ASLockManager.GetInstance().CanLock(ThreadLocal.JobId, this.diskPartition.Identifier, ASLockManager.LockAction.Update) &&
                       ASLockManager.GetInstance().CanLock(ThreadLocal.JobId, this.diskVolume.Identifier, ASLockManager.LockAction.Update)))
            {
                EngineLogger.Trace1.Log("{0} : locked", this.Name);
                return true;
            }
            return false;
        }

        public int Size
        {
            get { return this.size; }
            set { this.size = value; if (this.IsDatastore == true)
                                     {
                                         // The product is formed in long so a large Size does not
                                         // overflow int before dividing, and the result is clamped
                                         // to int.MaxValue. Example: Size 500,000 MB and
                                         // DesiredMax 80 give 40,000,000 / 100 = 400,000.
                                         long maxUsage = (long)this.size * this.DesiredMax / 100;
                                         this.desiredMaxUsage = (maxUsage < int.MaxValue ) ? (int)maxUsage : int.MaxValue;
                                     } }
        }

        public int UnitSize
        { get { return this.unitSize; } set { this.unitSize = value; } }

        public int Usage
        {
            get { return this.usage; }
            set { this.usage = value; }
        }

        public int FreeCapacity
        {
            get { return this.freeCapacity; }
            set { this.freeCapacity = value; }
        }

        public int FreeUsage
        {
            get { return this.freeUsage; }
            set { this.freeUsage = value; }
        }

        public int FreeDiskPercentage
        {
            get { return this.freeDiskPercentage; }
            set { this.freeDiskPercentage = value; }
        }

        public int EstimatedCost
        {
            get { return estimatedCost; }
            set { estimatedCost = value; }
        }
        /// <summary>
        /// True when the capacity left after the estimated cost is smaller than cost. Example:
        /// Capacity 100, EstimatedCost 70 and cost 40 give 30 &lt; 40, so true.
        /// </summary>
        public bool EstimatedCapacityOver(int cost)
        {
            return (Capacity - estimatedCost < cost);
        }

        public int EstimatedUsage
        {
            get { return estimatedUsage; }
            set { estimatedUsage = value; }
        }
        /// <summary>
        /// Same test against DesiredMaxUsage: with DesiredMaxUsage 400 and EstimatedUsage 350, a
        /// usage of 60 leaves 50 &lt; 60 and returns true.
        /// </summary>
        public bool EstimatedMaxUsageOver(int usage)
        {
            return (desiredMaxUsage - estimatedUsage < usage);
        }
        /// <summary>
        /// Checks against the raw Size rather than DesiredMaxUsage, so usage may reach the full
        /// disk before this returns true.
        /// </summary>
        public bool EstimatedDiskSizeOver(int usage)
        {
            return (size - estimatedUsage < usage);
        }

        public bool EstimatedRdmAssigned
        {
            get { return estimatedRdmAssigned; }
            set { estimatedRdmAssigned = value; }
        }

        public Int64 Score
        {
            get { return score; }
            set { score = value; }
        }

        public int SharedCount
        {
            get { return sharedCount; }
            set { sharedCount = value; }
        }

        public bool IsSystemDisk
        { get { return ((this.Type & DiskType.SystemDisk) == DiskType.SystemDisk); } }
        public bool IsDatastore
        { get { return ((this.Type & DiskType.Datastore) == DiskType.Datastore); } }
        public bool IsRdm
        { get { return ((this.Type & DiskType.Rdm) == DiskType.Rdm); } }
        public bool IsRdmClean
        { get { return (this.IsRdm && this.LunStatus == LunStatus.Free); } }

        // Tags
        private HashSet<string> tags;
        public HashSet<string> Tags
        {
            // Tags are loaded on the first read and kept; a tag changed later is not picked up by
            // this object.
            get { return (this.tags = (this.tags ?? RetrieveTags())) ; }
        }
        private HashSet<string> RetrieveTags()
        {
            // Reads the partition's tags in a transaction of its own, collecting keywords into the
            // set and a space-joined string for the trace.
            using (MyTransaction tran = MyTransaction.Begin())
            {
                HashSet<string> tagList = new HashSet<string>();
                StringBuilder sb = new StringBuilder();
                foreach (Tag tag in tran.EnumerateTags(this.diskPartition))
                {
                    tagList.Add(tag.Keyword);
                    sb.Append(tag.Keyword);
                    sb.Append(' ');
                }
                EngineLogger.Trace1.Log("{0} : tag=\"{1}\"", this.diskPartition.Name, sb.ToString().Trim());
                return tagList;
            }
        }
        public bool HasRequiredTags(HashSet<string> requiredTags)
        {
            // An empty requirement matches any storage and never loads the tags.
            if (requiredTags.Count <= 0)
            {
                return true;
            }
            // Every required keyword must be present; the first one missing returns false.
            foreach (string tagKeyword in requiredTags)
            {
                if (!this.Tags.Contains(tagKeyword))
                {
                    return false;
                }
            }
            return true;
        }

        public void Set(Storage storageSummary)
        {
            // Negative summary values are skipped. Assigning through Size recomputes
            // DesiredMaxUsage for datastores.
            if (storageSummary.Size >= 0 && storageSummary.Size != this.Size)
            {
                this.Size = storageSummary.Size;
            }
            if (storageSummary.Usage >= 0.0 && storageSummary.Usage != this.Usage)
            {
                // The double usage is truncated toward zero, so 12.9 becomes 12.
                this.Usage = (int)storageSummary.Usage;
            }
            EngineLogger.Trace1.Log("{0} : usage={1}/{2}", this.Name, storageSummary.Usage, storageSummary.Size);
       }

        private int size;           //MB
        private int unitSize;     //KB
        private int usage;
        private int freeCapacity;
        private int freeUsage;
        private int freeDiskPercentage;
        private int estimatedCost;
        private int estimatedUsage;
        private bool estimatedRdmAssigned;
        /// <summary>
        /// Starts at -1 until a caller assigns a score.
        /// </summary>
        private Int64 score = -1;
        private int sharedCount;
    }
}
