/*
 * Chooses and reserves a destination host and datastores for a VM that can come from one of
 * several templates or images. For each template, SearchDestination resolves the source host and
 * datastore, builds a SubStrategy_Create, gives it the qualified hosts and checks the top
 * candidate. Templates that fail are recorded in ExcludedTemplates. ReserveDestination then walks
 * the surviving sub-strategies in template order. It first avoids hosts with over-limit datastores
 * and then retries with them allowed, reserving cost through CostReservation and CPU/memory
 * through HostReservation. The per-template queries read the sub-strategy map, so they return
 * results only after Search, and Cleanup and UnreserveResources release the reservations.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    class Strategy_CreateVM : Strategy_CreateMachine
    {
        /// <summary>
        /// Ticket from the most recent CostReservation.Reserve call, which Cleanup releases.
        /// </summary>
        CostReservationTicket costReservationTicket;
        /// <summary>
        /// Host on which resources were reserved. It stays null until a reservation succeeds, and
        /// UnreserveResources checks it.
        /// </summary>
        HostMachinePerformance reservedHost;
        const int baseHostScore1 = 46, baseHostScore2 = 23, baseHostScore3 = 0;//host score = min1 << baseScore1 + min2 << baseScore2 + min3 << baseScore3
        /// <summary>
        /// The first field takes bits 46 to 62 (17 bits), the second bits 23 to 45 and the third
        /// bits 0 to 22 (23 bits each). With these maxima the fields never overlap and their sum is
        /// exactly long.MaxValue, so hosts compare by the first field, then the second, then the
        /// third.
        /// </summary>
        const long maxHostScore1 = (1 << 17) - 1, maxHostScore2 = (1 << 23) - 1, maxHostScore3 = (1 << 23) - 1;

        public CostReservationTicket CostReservationTicket
        {
            get
            {
                return costReservationTicket;
            }
        }

        /// <summary>
        /// Templates keep the order in which they were added, which is also the order tried for
        /// reservation. Each template may have an image, and after SearchDestination it may have a
        /// sub-strategy.
        /// </summary>
        List<Scenario> templates = new List<Scenario>();
        Dictionary<Scenario, ScenarioImage> images = new Dictionary<Scenario, ScenarioImage>();
        Dictionary<Scenario, SubStrategy_Create> substrategies = new Dictionary<Scenario, SubStrategy_Create>();

        public List<Scenario> Templates
        {
            get
            {
                return templates;
            }
        }

        /// <summary>
        /// Returns null for a template that was added without an image or was never added.
        /// </summary>
        public ScenarioImage GetImage(Scenario template)
        {
            if (images.ContainsKey(template) == false) return null;

            return images[template];
        }

        /// <summary>
        /// Filled by SearchAndReserveDestination: the reserved template first, then every other
        /// template not in ExcludedTemplates.
        /// </summary>
        List<Scenario> qualifiedTemplates = new List<Scenario>();
        public List<Scenario> QualifiedTemplates
        {
            get
            {
                return qualifiedTemplates;
            }
        }

        /// <summary>
        /// Adding the same template twice lists it twice in Templates but keeps only one image, the
        /// last one given.
        /// </summary>
        public void AddTemplate(Scenario template, ScenarioImage image)
        {
            templates.Add(template);
            images[template] = image;
        }

        /// <summary>
        /// Returns a new empty dictionary for a template without a sub-strategy. Sub-strategies are
        /// stored even for templates excluded later, so their host reasons can still be read.
        /// </summary>
        public Dictionary<HostMachinePerformance, string> GetExcludedHosts(Scenario template)
        {
            SubStrategy_Create substrategy;
            if (substrategies.TryGetValue(template, out substrategy) == false)
            {
                return new Dictionary<HostMachinePerformance, string>();
            }

            return substrategy.ExcludedHosts;
        }

        Dictionary<Scenario, string> excludedTemplates = new Dictionary<Scenario, string>();
        public Dictionary<Scenario, string> ExcludedTemplates
        {
            get
            {
                return excludedTemplates;
            }
        }

        /// <summary>
        /// This accessor and the ones below delegate to the template's sub-strategy. When there is
        /// none, they return an empty list, or null for the system-disk storage.
        /// </summary>
        public List<HostMachinePerformance> GetCandidateHosts(Scenario template)
        {
            SubStrategy_Create substrategy;
            if (substrategies.TryGetValue(template, out substrategy) == false)
            {
                return new List<HostMachinePerformance>();
            }

            return substrategy.CandidateHosts;
        }

        public StoragePerformance GetBestStorageForSystemDisk(Scenario template, HostMachinePerformance host)
        {
            SubStrategy_Create substrategy;
            if (substrategies.TryGetValue(template, out substrategy) == false)
            {
                return null;
            }

            return substrategy.GetBestStorageForSystemDisk(host);
        }

        public List<StoragePerformance> GetBestStorages(Scenario template, HostMachinePerformance host)
        {
            SubStrategy_Create substrategy;
            if (substrategies.TryGetValue(template, out substrategy) == false)
            {
                return new List<StoragePerformance>();
            }

            return substrategy.GetBestStorages(host);
        }

        public List<StoragePerformance> GetCapacityOverDatastores(Scenario template, HostMachinePerformance host)
        {
            SubStrategy_Create substrategy;
            if (substrategies.TryGetValue(template, out substrategy) == false)
            {
                return new List<StoragePerformance>();
            }

            return substrategy.GetCapacityOverDatastores(host);
        }

        public List<StoragePerformance> GetUsageOverDatastores(Scenario template, HostMachinePerformance host)
        {
            SubStrategy_Create substrategy;
            if (substrategies.TryGetValue(template, out substrategy) == false)
            {
                return new List<StoragePerformance>();
            }

            return substrategy.GetUsageOverDatastores(host);
        }

        /// <summary>
        /// Base initialization, meaning storage validation and host qualification, runs before the
        /// template check, so an empty template list throws ArgumentException only after that work.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (templates.Count <= 0) throw new ArgumentException(Resource.CreateVM_NoTemplates);
        }

        /// <summary>
        /// Builds the packed score. The top field is capacity minus estimated cost, clamped to
        /// 0..131071. The other two fields add 4194303 (2^22 - 1) to capacity minus each passed
        /// cost, so moderate negative differences stay positive, and are clamped to 0..8388607.
        /// Example: Capacity 1000, EstimatedCost 400, costActiveOrMaintenance 300 and
        /// costActiveOrRunning 200 give 600, 4195003 and 4195103. With HostBalancing off, the score
        /// is subtracted from long.MaxValue, which reverses the order among hosts.
        /// </summary>
        protected override void SetScore(HostMachinePerformance host, int costActiveOrMaintenance, int costActiveOrRunning)
        {
            long score1 = host.Capacity - host.EstimatedCost;
            if (score1 > maxHostScore1) score1 = maxHostScore1;
            else if (score1 < 0) score1 = 0;

            long score2 = ((1L << 22) - 1) + host.Capacity - costActiveOrMaintenance;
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
        /// Every template is searched before any reservation, so ExcludedTemplates and the
        /// sub-strategy map cover all templates. Reservation then stops at the first template that
        /// gets a host.
        /// </summary>
        protected override void SearchAndReserveDestination()
        {
            List<SubStrategy_Create> substrategyList = new List<SubStrategy_Create>();

            foreach (Scenario template in templates)
            {
                SubStrategy_Create substrategy = SearchDestination(template);
                if (substrategy != null) substrategyList.Add(substrategy);
            }

            SubStrategy_Create reservedStrategy = ReserveDestination(substrategyList);
            // When nothing was reserved, QualifiedTemplates stays empty.
            if (reservedStrategy == null) return;

            qualifiedTemplates.Add(reservedStrategy.Template);

            // Templates that passed the search but were never tried, because an earlier one was
            // reserved, also count as qualified since they are not excluded.
            foreach (Scenario template in templates)
            {
                if (template == reservedStrategy.Template) continue;
                if (excludedTemplates.ContainsKey(template)) continue;

                qualifiedTemplates.Add(template);
            }
        }

        /// <summary>
        /// Only VM-type templates use their image; other templates act as their own source. Each
        /// failure records a reason in ExcludedTemplates and returns null. The failures are: no
        /// source host, no source datastore on that host, a contradictory sub-strategy, no
        /// candidate host, or a failed check of the first sorted candidate.
        /// </summary>
        private SubStrategy_Create SearchDestination(Scenario template)
        {
            ScenarioImage image = IsVMScenario(template) ? GetImage(template) : null;
            bool useImage = (image != null);

            HostMachinePerformance sourceHost = useImage ? GetImageHost(image) : GetTemplateHost(template);
            if (sourceHost == null)
            {
                excludedTemplates[template] = string.Format(Resource.CreateVM_Detail_NotFoundSourceHost, GetSourceString(template, image, useImage));
                return null;
            }

            StoragePerformance sourceStorage = sourceHost.GetStorage(useImage ? image.Location : template.Location);
            if (sourceStorage == null)
            {
                excludedTemplates[template] = string.Format(Resource.CreateVM_Detail_NotFoundSourceDatastore, GetSourceString(template, image, useImage));
                return null;
            }

            SubStrategy_Create substrategy = SubStrategy(template, image, sourceHost, sourceStorage);
            // The sub-strategy is stored before the contradiction check, so per-template queries
            // still reach it when the template is excluded.
            substrategies[template] = substrategy;
            if (substrategy.HasContradiction)
            {
                excludedTemplates[template] = substrategy.ContradictionDetail;
                return null;
            }

            foreach (HostMachinePerformance host in QualifiedHosts) substrategy.AddCandidate(host);
            if (substrategy.CandidateHosts.Count <= 0)
            {
                excludedTemplates[template] = Resource.CreateVM_Detail_NoDestinationCandidates;
                return null;
            }

            substrategy.SortCandidateHosts();

            // Only the host at index 0 after sorting is checked. If it fails, the whole template
            // is excluded even when other candidates exist.
            HostMachinePerformance host2 = substrategy.CandidateHosts[0];
            string error;
            if (substrategy.CheckResult(host2, out error) == false)
            {
                excludedTemplates[template] = error;
                return null;
            }

            return substrategy;
        }

        /// <summary>
        /// Runs two passes. The first pass avoids hosts with over-limit datastores. Only
        /// sub-strategies that skipped at least one host for that reason are retried with such
        /// hosts allowed. Example: template A fails only on cost while template B skips a
        /// limit-over host, so A is marked capacity-over and only B is retried.
        /// </summary>
        SubStrategy_Create ReserveDestination(List<SubStrategy_Create> substrategyList)
        {
            List<SubStrategy_Create> skippedList;
            SubStrategy_Create reservedStrategy = ReserveNotAcceptDatastoreLimitOver(substrategyList, out skippedList);
            if (reservedStrategy != null) return reservedStrategy;
            if (skippedList.Count <= 0) return null;

            return ReserveAcceptDatastoreLimitOver(skippedList);
        }

        SubStrategy_Create ReserveNotAcceptDatastoreLimitOver(List<SubStrategy_Create> substrategyList, out List<SubStrategy_Create> skippedList)
        {
            skippedList = new List<SubStrategy_Create>();

            foreach (SubStrategy_Create substrategy in substrategyList)
            {
                bool skippedDatastoreLimitOver;

                if (ReserveDestination(substrategy, false, out skippedDatastoreLimitOver)) return substrategy;

                // A template that found no host and skipped none for datastore limits is marked
                // AllHostsCapacityOver right away.
                if (skippedDatastoreLimitOver) skippedList.Add(substrategy);
                else
                {
                    excludedTemplates[substrategy.Template] = Resource.CreateVM_Detail_AllHostsCapacityOver;
                    Trace1.Log("{0} : no destination", substrategy.Template.Name);
                }
            }

            return null;
        }

        SubStrategy_Create ReserveAcceptDatastoreLimitOver(List<SubStrategy_Create> substrategyList)
        {
            Trace1.Log("retry");

            foreach (SubStrategy_Create substrategy in substrategyList)
            {
                bool skippedDatastoreLimitOver;

                // In this retry pass, every failure is final and marks the template
                // AllHostsCapacityOver.
                if (ReserveDestination(substrategy, true, out skippedDatastoreLimitOver)) return substrategy;

                excludedTemplates[substrategy.Template] = Resource.CreateVM_Detail_AllHostsCapacityOver;
                Trace1.Log("{0} : no destination", substrategy.Template.Name);
            }

            return null;
        }

        bool IsVMScenario(Scenario template)
        {
            // This is a flag test, so a Type that combines VM with other flags still counts as a
            // VM scenario.
            return (template.Type & ScenarioType.VM) == ScenarioType.VM;
        }

        public string GetSourceString(Scenario template, ScenarioImage image, bool useImage)
        {
            if(useImage == false) return string.Format(Resource.CreateVM_Source_Template, template.Name);
            return string.Format(Resource.CreateVM_Source_Image, image.Name);
        }

        /// <summary>
        /// Tries the candidates in list order. When acceptDatastoreLimitOver is false, a host with
        /// any capacity-over or usage-over datastore is skipped and reported through the out flag.
        /// Hosts that refuse the cost reservation are collected in skippedHosts. The first host
        /// that accepts the cost gets disk resources reserved through the sub-strategy and
        /// CPU/memory through HostReservation, and the loop ends.
        /// </summary>
        private bool ReserveDestination(SubStrategy_Create substrategy, bool acceptDatastoreLimitOver, out bool skippedDatastoreLimitOver)
        {
            skippedDatastoreLimitOver = false;

            if (substrategy.CandidateHosts.Count <= 0) return false;

            HostMachinePerformance host;
            List<HostMachinePerformance> skippedHosts = new List<HostMachinePerformance>();
            foreach (HostMachinePerformance h in substrategy.CandidateHosts)
            {
                if (acceptDatastoreLimitOver == false)
                {
                    bool overOk1 = substrategy.GetCapacityOverDatastores(h).Count > 0;
                    bool overOk2 = substrategy.GetUsageOverDatastores(h).Count > 0;
                    if (overOk1 || overOk2)
                    {
                        skippedDatastoreLimitOver = true;
                        Trace1.Log("{0} : datastore limit over at host({1})", substrategy.Template.Name, h.Name);
                        continue;
                    }
                }

                if (ReserveCost(h, VMCost) == false)
                {
                    skippedHosts.Add(h);
                    continue;
                }

                host = h;
                Trace1.Log("{0} : destination={1}", VMDefinition.HostName, host.Name);
                ReserveResources(host, substrategy);
                ReserveHostResource(host);
                reservedHost = host;
                break;
            }
            if (reservedHost == null) return false;

            // The reserved host moves to the head of the candidate list, and the cost-refusing
            // hosts, all tried before it, move to the tail, so the candidate order reflects the
            // outcome.
            substrategy.MoveCandidateHostToHead(reservedHost);
            foreach (HostMachinePerformance h in skippedHosts) substrategy.MoveCandidateHostToTail(h);

            return true;
        }

        private bool ReserveCost(HostMachinePerformance host, int cost)
        {
            // The out argument writes costReservationTicket on every attempt, whether or not the
            // reservation succeeds.
            bool success = CostReservation.Instance.Reserve(host.Manager, cost, out costReservationTicket);
            Trace1.Log("reserve cost {0} at {1} -> {2}", cost, host.Name, success ? "ok" : "ng");
            return success;
        }

        private void ReserveHostResource(HostMachinePerformance host)
        {
            // The CPU increment needed to start the VM is computed from VMCost and the host's
            // target CPU range. It is reserved together with VM memory size and the CPU/memory
            // reservations, under the host's manager and the VM definition.
            HostReservation.Instance.Reserve(host.Manager, VMDefinition, host.GetCpuIncrementToStartupVM(VMCost, Cmdb.GetTargetCpuRange(host)), VMMemorySize, VMCpuReservation, VMMemoryReservation);
        }

        /// <summary>
        /// Uses the performance object from GetHost when there is one. When the template's host is
        /// not among the candidates, a fresh one is built by RetrieveHost. Returns null only when
        /// Cmdb knows no host for the template.
        /// </summary>
        private HostMachinePerformance GetTemplateHost(Scenario template)
        {
            Machine hostMachine = Cmdb.GetTemplateHost(template);
            if (hostMachine == null)
            {
                return null;
            }
            HostMachinePerformance host = GetHost(hostMachine);
            if (host != null)
            {
                return host;
            }
            Trace1.Log("{0} : not found template host ({1}) in candidates", template.Name, hostMachine.Name);
            return RetrieveHost(hostMachine);
        }

        /// <summary>
        /// Same lookup as GetTemplateHost, for the host that holds an image.
        /// </summary>
        private HostMachinePerformance GetImageHost(ScenarioImage image)
        {
            Machine hostMachine = Cmdb.GetImageHost(image);
            if (hostMachine == null)
            {
                return null;
            }
            HostMachinePerformance host = GetHost(hostMachine);
            if (host != null)
            {
                return host;
            }
            Trace1.Log("{0} : not found image host ({1}) in candidates", image.Name, hostMachine.Name);
            return RetrieveHost(hostMachine);
        }

        /// <summary>
        /// Builds a performance object for a host outside the candidates within one transaction.
        /// Manager and datastores are read from the session, and datastores without performance
        /// data are left out of Storages.
        /// </summary>
        private HostMachinePerformance RetrieveHost(Machine hostMachine)
        {
            using (MyTransaction session = MyTransaction.Begin())
            {
                HostMachinePerformance host = new HostMachinePerformance(hostMachine, null, false, false);
                host.Manager = session.GetVMServerManager(hostMachine);
                foreach (DiskPartition dp in session.GetDatastores(hostMachine))
                {
                    StoragePerformance storage = GetStorage(dp, session);
                    if (storage != null) host.Storages.Add(storage);

                }
                return host;
            }
        }

        private StoragePerformance GetStorage(DiskPartition dp, MyTransaction session)
        {
            // The strategy's own storage data is preferred; the session is read only when it has
            // none.
            StoragePerformance perf = GetStorage(dp);
            if (perf == null)
            {
                return RetrieveStorage(dp, session);
            }
            return perf;
        }

        public override void Cleanup()
        {
            // Releases the cost reservation held by the last ticket obtained.
            CostReservation.Instance.Unreserve(costReservationTicket);
        }

        /// <summary>
        /// Base unreservation runs first, then the host CPU/memory reservation is released if a
        /// host was reserved.
        /// </summary>
        public override void UnreserveResources()
        {
            base.UnreserveResources();

            if (reservedHost != null) HostReservation.Instance.Unreserve(reservedHost.Manager, this.VMDefinition);
        }
    }
}
