/*
 * Builds the create-VM placement engine from an array of templates that is paired, index by index,
 * with an array of images. Validation requires at least one template and an images array of the
 * same length. CreateEngine takes each template in turn and finds its source host. It then
 * collects the candidate resource pools that are not ruled out by the scope checks, sorted by
 * score, and adds them and the template to the engine. A template with no source host or no usable
 * target is skipped with a warning. If every template is skipped, the operation fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using Resource = ZenvoNor.ActionSequence.Resource;


namespace ZenvoNor.ActionSequence.Parts {
    [Accessible]
    public class OptimizedCreateVM : OptimizedCreateMachineParts {
        public const string keyTemplates = "Templates";
        public const string keyImages = "Images";
        public const string keyAutoOn = "AutoOn";

        private Scenario[] templates;
        private ScenarioImage[] images;
        private bool autoOn;

        private IEngine_CreateVM engine;
        protected override IEngine_CreateMachine Engine {
            get { return engine; }
        }

        /// <summary>
        /// Cache of IsHopeless results, keyed by template Identifier and then by VM server group
        /// Identifier. It lives as long as this instance, so a repeated pair returns early and logs
        /// no second warning. The source host is not part of the key.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, bool>> hopelessResultCache = new Dictionary<Guid, Dictionary<Guid, bool>>(); 

        public OptimizedCreateVM() {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTemplates, typeof(Scenario[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyImages, typeof(ScenarioImage[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMModelGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMServer, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyStorage, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyResourcePool, typeof(ResourcePoolCompound)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyAutoOn, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyInstanceVM, typeof(Machine)));
            PartsDescription = Resource.PartsDescription_CreateVM;
        }

        protected override void ValidatePartsParams() {
            base.ValidatePartsParams();

            // If the Templates key is absent, ThrowArgumentException is called with the key name.
            if (!TryGetParameter(keyTemplates, out templates)) {
                ThrowArgumentException(keyTemplates);
            }
            // An empty templates array is rejected with its own message rather than the generic
            // argument error.
            if (0 >= templates.Length) {
                throw new ArgumentException(Resource.CreateVM_NoTemplates);
            }
            if (!TryGetParameter(keyImages, out images)) {
                ThrowArgumentException(keyImages);
            }
            // templates[i] is paired with images[i], so the lengths must match. For example, 2
            // templates with 1 image is reported under "Templates/Images".
            if (templates.Length != images.Length) {
                ThrowArgumentException(string.Format("{0}/{1}", keyTemplates, keyImages));
            }

            // The return value is ignored, so AutoOn is optional.
            TryGetValueParameter(keyAutoOn, out autoOn, true);
        }

        protected sealed override IEngine_Create CreateEngine() {
            engine = EngineFactory.CreateVM();
            SetupEngine(engine);

            // 使用する配置用データを確定させる
            var appliedTemplate = false;
            // Holds only the most recent exclusion reason. It is used in the failure message only
            // when exactly one template was given.
            string detailTemplateExcluded = null;
            for (var i = 0; i < templates.Length; i++) {
                var template = templates[i];
                // Null entries are skipped without a warning but still count toward
                // templates.Length. With [null, t] where t is excluded, the length is 2, so the
                // failure message uses the generic detail.
                if (null == template) {
                    continue;
                }
                var image = images[i];
                // The image is used only when the template type carries the Vm flag and an image
                // exists at the same index. Otherwise the template's own host is looked up.
                var useImage = IsVMScenario(template) && null != image;
                OptimalPlacementParts.Trace.Log("{0} : scope={1}, policy={2}, type={3}", template.Name,
                    template.TargetScope, template.ScenarioPolicy, template.Type);

                // 取込データの取込前ホスト確認
                var sourceHost = useImage ? Cmdb.GetImageHost(image) : Cmdb.GetTemplateHost(template);
                // With no source host, none of the scope checks in IsHopeless can run, so the
                // template is excluded.
                if (null == sourceHost) {
                    detailTemplateExcluded = DetailTemplateExcludedNoSourceHost(template, image, useImage);
                    NotifyTemplateExcluded(template, detailTemplateExcluded);
                    continue;
                }

                // 配置するリソースプールの選定
                var candidateRPs = GetCandidateResourcePools(template, sourceHost);
                // Either the scored pools or, as a fallback, the source host itself are added. If
                // both fail, the template is dropped.
                if (!AddCandidatesToEngine(candidateRPs, sourceHost)) {
                    detailTemplateExcluded = Resource.CreateVM_Detail_NoDestinationCandidates;
                    NotifyTemplateExcluded(template, detailTemplateExcluded);
                    continue;
                }
                
                // A template reaches the engine only after its candidates were added successfully.
                engine.AddTemplate(template, image);
                appliedTemplate = true;
            }

            // Example: one template with no source host gives a message naming that source. Two
            // templates that both fail give the generic no-destination detail.
            if (!appliedTemplate) {
                ThrowFailOperationException(string.Format(Resource.Create_Failed,
                    CreateType, VMName, (1 == templates.Length && null != detailTemplateExcluded
                        ? detailTemplateExcluded
                        : Resource.CreateVM_Detail_NoDestinationCandidates)));
            }
            engine.AutoOn = autoOn;
            return engine;
        }

        /// <summary>
        /// Pools that are null or empty count as no candidates. In that case the source host is
        /// used only when RequiredResourcePool is false. Otherwise the result is false.
        /// </summary>
        private bool AddCandidatesToEngine(List<ResourcePoolSummary> candidateRPs, Machine sourceHost) {
            if (null != candidateRPs && 0 < candidateRPs.Count) {
                return AddCandidatesToEngine(candidateRPs);
            }

            // テンプレートの登録先が取得できなかった場合はリソースプールの指定はできない                
            return !RequiredResourcePool && AddCandidatesToEngine(sourceHost);
        }

        /// <summary>
        /// Chooses the source wording from useImage, so the message names the image when the
        /// image's host was looked up and the template otherwise.
        /// </summary>
        private string DetailTemplateExcludedNoSourceHost(Scenario template, ScenarioImage image, bool useImage) {
            return string.Format(Resource.CreateVM_Detail_NotFoundSourceHost, useImage ?
                string.Format(Resource.CreateVM_Source_Image, image.Name)
                : string.Format(Resource.CreateVM_Source_Template, template.Name));
        }

        private void NotifyTemplateExcluded(Scenario template, string detail) {
            NotifyAndLog(EventHistoryLevel.Warning, Resource.CreateVM_TemplateExcluded, template.Name, detail);
        }

        /// <summary>
        /// Bit test, so a combined type that includes the Vm flag also counts.
        /// </summary>
        private bool IsVMScenario(Scenario template) {
            return ScenarioType.Vm == (template.Type & ScenarioType.Vm);
        }

        /// <summary>
        /// Returns null when there are no resource pools at all, and an empty list when every pool
        /// is hopeless. AddCandidatesToEngine treats both cases the same way.
        /// </summary>
        private List<ResourcePoolSummary> GetCandidateResourcePools(Scenario template, Machine sourceHost) {
            if (0 >= ResourcePools.Count) {
                return null;
            }
            
            var candidateRPs = new List<ResourcePoolSummary>();
            foreach (var rp in ResourcePools) {
                if (IsHopeless(rp, template, sourceHost)) {
                    continue;
                }

                candidateRPs.Add(rp);
                OptimalPlacementParts.Trace.Log("{0} : candidate for {1}", rp.Name, template.Name);
            }

            // ソート
            if (1 < candidateRPs.Count) {
                // Orders the pools by descending Score, so scores 3, 7, 5 become 7, 5, 3.
                // List.Sort is not stable, so pools with equal scores may end up in any order.
                candidateRPs.Sort(delegate(ResourcePoolSummary rp1, ResourcePoolSummary rp2) {
                    return rp1.Score < rp2.Score ? 1 : (rp1.Score > rp2.Score ? -1 : 0);
                });
            }
            return candidateRPs;
        }

        private bool IsHopeless(ResourcePoolSummary resourcePool, Scenario template, Machine sourceHost) {
            // A pool whose model has no VM server group is always excluded. This result is not
            // cached and logs no warning.
            var vmsGroup = Cmdb.GetVMServerGroup(resourcePool.Model);
            if(null==vmsGroup) {
                return true;
            }
            bool result;
            Dictionary<Guid, bool> sub;
            if (hopelessResultCache.TryGetValue(template.Identifier, out sub)) {
                if (sub.TryGetValue(vmsGroup.Identifier,out result)) {
                    return result;
                }
            }
            else {
                sub = new Dictionary<Guid, bool>();
                hopelessResultCache[template.Identifier] = sub;
            }

            // Any target scope not tested below leaves the result false, so the pool stays a
            // candidate.
            result = false;
            if ((TargetScope.Vms == template.TargetScope
                 || TargetScope.VmsGroup == template.TargetScope)) {
                // Vms and VmsGroup scopes require some host in the group to have the same manager
                // as the source host.
                result = !BelongsTo(vmsGroup, Cmdb.GetManager(sourceHost));
                if (result) {
                    NotifyAndLog(EventHistoryLevel.Warning, Resource.CreateVM_VmsGroupOutOfScopeManager,
                        vmsGroup.Name, template.Name);
                }
            }
            else if (TargetScope.Datacenter == template.TargetScope) {
                // Datacenter scope requires some host in the group to be in the source host's
                // datacenter.
                result = !BelongsTo(vmsGroup, Cmdb.GetDatacenter(sourceHost));
                if (result) {
                    NotifyAndLog(EventHistoryLevel.Warning, Resource.CreateVM_VmsGroupOutOfScopeDatacenter,
                         vmsGroup.Name, template.Name);
                }
            }
            else if (TargetScope.VmHost == template.TargetScope
                     || TargetScope.Cluster == template.TargetScope) {
                // VmHost and Cluster scopes require the group itself to contain the source host.
                result = !Cmdb.Contains(vmsGroup,sourceHost);
                if (result) {
                    NotifyAndLog(EventHistoryLevel.Warning, Resource.CreateVM_VmsGroupOutOfScopeHost,
                        vmsGroup.Name, template.Name, sourceHost.Name);
                }
            }

            // Both true and false results are stored, so later calls for the same template and
            // group skip the checks and the warning.
            sub[vmsGroup.Identifier] = result;
            return result;
        }

        /// <summary>
        /// True as soon as any host in the group has a manager whose Identifier matches. A null
        /// manager, or a group with no hosts, gives false, which makes the pool hopeless.
        /// </summary>
        private bool BelongsTo(ServerGroup vmsGroup, Manager manager) {
            if (null == manager) {
                return false;
            }
            var vmHosts = Cmdb.GetHosts(vmsGroup);
            if (null == vmHosts || 0 >= vmHosts.Length) {
                return false;
            }
            Manager myManager;
            foreach (var machine in vmHosts) {
                myManager = Cmdb.GetManager(machine);
                if (null != myManager && myManager.Identifier == manager.Identifier) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like the manager overload, but compares datacenter Identifiers. A null datacenter
        /// or an empty group gives false.
        /// </summary>
        private bool BelongsTo(ServerGroup vmsGroup, PhysicalGroup datacenter) {
            if (null == datacenter) {
                return false;
            }
            var vmHosts = Cmdb.GetHosts(vmsGroup);
            if (null == vmHosts || 0 >= vmHosts.Length) {
                return false;
            }
            PhysicalGroup myDatacenter;
            foreach (var machine in vmHosts) {
                myDatacenter = Cmdb.GetDatacenter(machine);
                if (null != myDatacenter && myDatacenter.Identifier == datacenter.Identifier) {
                    return true;
                }
            }
            return false;
        }
    }
}
