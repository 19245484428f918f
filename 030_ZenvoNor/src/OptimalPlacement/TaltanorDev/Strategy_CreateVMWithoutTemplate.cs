/*
 * Chooses and reserves a destination for a VM created without a template, using a single
 * sub-strategy. To qualify, a host must also hold every listed image file. Scoring ranks the
 * active-or-maintenance cost term above estimated-cost headroom. SearchAndReserveDestination sorts
 * the candidates, checks the first one and reserves cost and disk resources on it. When it stops
 * early, it leaves the reason in Error rather than in per-template exclusions.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    class Strategy_CreateVMWithoutTemplate : Strategy_CreateMachine
    {
        SubStrategy_Create substrategy;
        HostMachinePerformance reservedHost;
        const int baseHostScore1 = 40, baseHostScore2 = 23, baseHostScore3 = 0;//host score = min1 << baseScore1 + min2 << baseScore2 + min3 << baseScore3
        /// <summary>
        /// Here the first field takes bits 40 to 62 (23 bits), the second bits 23 to 39 (17 bits)
        /// and the third bits 0 to 22. The sum of the maxima is again exactly long.MaxValue.
        /// </summary>
        const long maxHostScore1 = (1 << 23) - 1, maxHostScore2 = (1 << 17) - 1, maxHostScore3 = (1 << 23) - 1;

        /// <summary>
        /// Set only by SearchAndReserveDestination when it stops before reserving; otherwise it
        /// stays null.
        /// </summary>
        string error;

        public string Error
        {
            get
            {
                return error;
            }
        }

        DatastoreFile[] imageFiles;

        public DatastoreFile[] ImageFiles
        {
            get
            {
                return imageFiles;
            }
            set
            {
                imageFiles = value;
            }
        }

        /// <summary>
        /// These accessors return empty results, or null for the system-disk storage, while no
        /// sub-strategy exists, which is until SearchAndReserveDestination has run.
        /// </summary>
        public List<HostMachinePerformance> GetCandidateHosts()
        {
            if (substrategy == null) return new List<HostMachinePerformance>();

            return substrategy.CandidateHosts;
        }

        public StoragePerformance GetBestStorageForSystemDisk(HostMachinePerformance host)
        {
            if (substrategy == null) return null;

            return substrategy.GetBestStorageForSystemDisk(host);
        }

        public List<StoragePerformance> GetBestStorages(HostMachinePerformance host)
        {
            if (substrategy == null) return new List<StoragePerformance>();

            return substrategy.GetBestStorages(host);
        }

        public List<StoragePerformance> GetCapacityOverDatastores(HostMachinePerformance host)
        {
            if (substrategy == null) return new List<StoragePerformance>();

            return substrategy.GetCapacityOverDatastores(host);
        }

        public List<StoragePerformance> GetUsageOverDatastores(HostMachinePerformance host)
        {
            if (substrategy == null) return new List<StoragePerformance>();

            return substrategy.GetUsageOverDatastores(host);
        }

        protected override bool IsQualified(HostMachinePerformance host)
        {
            if (base.IsQualified(host) == false) return false;

            // Entries that are null or have an empty identifier are ignored. The first image file
            // missing on the host excludes it, with that file's name in the reason.
            if (imageFiles != null && imageFiles.Length > 0)
            {
                foreach (DatastoreFile imageFile in imageFiles)
                {
                    if (imageFile == null) continue;
                    if (imageFile.Identifier == Guid.Empty) continue;

                    if (Cmdb.FileExists(host, imageFile) == false)
                    {
                        Trace1.Log("{0} : not found image file ({1})", host.Name, imageFile.Name);
                        ExcludedHosts[host] = string.Format(Resource.CreateVM_Detail_HostNotFoundImageFile, host.Name, imageFile.Name);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same offset-and-clamp scheme in a different order. The costActiveOrMaintenance
        /// term (0..8388607) is most significant, then capacity minus estimated cost (0..131071),
        /// then the costActiveOrRunning term. Example: Capacity 1000, EstimatedCost 400 and costs
        /// 300 and 200 give 4195003, 600 and 4195103.
        /// </summary>
        protected override void SetScore(HostMachinePerformance host, int costActiveOrMaintenance, int costActiveOrRunning)
        {
            long score1 = ((1L << 22) - 1) + host.Capacity - costActiveOrMaintenance;
            if (score1 > maxHostScore1) score1 = maxHostScore1;
            else if (score1 < 0) score1 = 0;

            long score2 = host.Capacity - host.EstimatedCost;
            if (score2 > maxHostScore2) score2 = maxHostScore2;
            else if (score2 < 0) score2 = 0;

            long score3 = ((1L << 22) - 1) + host.Capacity - costActiveOrRunning;
            if (score3 > maxHostScore3) score3 = maxHostScore3;
            else if (score3 < 0) score3 = 0;

            host.Score = (score1 << baseHostScore1) + (score2 << baseHostScore2) + (score3 << baseHostScore3);
            if (HostBalancing == false) host.Score = long.MaxValue - host.Score;

            Trace1.Log("{0} : score={1}({2},{3},{4})", host.Name, host.Score, score1, score2, score3);
        }

        /// <summary>
        /// There is no fallback: only the first sorted candidate is checked and reserved, and a
        /// failed check ends the search with that check's error.
        /// </summary>
        protected override void SearchAndReserveDestination()
        {
            substrategy = SubStrategy();
            if (substrategy.HasContradiction)
            {
                error = substrategy.ContradictionDetail;
                return;
            }

            foreach (HostMachinePerformance host in QualifiedHosts) substrategy.AddCandidate(host);

            if (substrategy.CandidateHosts.Count <= 0)
            {
                error = Resource.CreateVM_Detail_NoDestinationCandidates;
                return;
            }

            substrategy.SortCandidateHosts();

            HostMachinePerformance host2 = substrategy.CandidateHosts[0];
            string checkError;
            if (substrategy.CheckResult(host2, out checkError) == false)
            {
                this.error = checkError;
                return;
            }

            // The cost comes from the profile's computer system profile, or is 0 when there is no
            // profile. It goes to HostReservation, and reservedHost is set there.
            ReserveCost(host2, VMProfile != null ? VMProfile.ComputerSystemProfile.Cost : 0);

            ReserveResources(host2, substrategy);
        }

        private void ReserveCost(HostMachinePerformance host, int cost)
        {
            HostReservation.Instance.Reserve(host.Manager, this.VMDefinition, cost);
            reservedHost = host;
            Trace1.Log("reserve cost {0} at {1}", cost, host.Name);
        }

        public override void UnreserveResources()
        {
            // After the base unreservation, the host reservation made by ReserveCost is released.
            base.UnreserveResources();

            if (reservedHost != null) HostReservation.Instance.Unreserve(reservedHost.Manager, this.VMDefinition);
        }
    }
}
