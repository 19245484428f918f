/*
 * Places a machine without a template by giving the engine candidate hosts from its resource
 * pools, or, when no pool applies, from the hosts of matching templates; it fails if neither
 * yields a host.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class OptimizedCreateVMWithoutTemplateParts : OptimizedCreateMachineParts
    {
        protected override void SetupEngine(IEngine_CreateMachine engine)
        {
            base.SetupEngine(engine);

            // Runs after the base setup, so the engine already holds the machine's fields when
            // candidates are added.
            if (!AddCandidatesToEngine(ResourcePools, VMDefinition, VMModelGroup))
            {
                ThrowFailOperationException(string.Format(Resource.Create_Failed, CreateType, VMName, Resource.CreateVM_Detail_NoDestinationCandidates));
            }
        }
        
        bool AddCandidatesToEngine(List<ResourcePoolSummary> resourcePools, ServerDefinition definition, ServerGroup modelGroup)
        {
            if (resourcePools == null || resourcePools.Count <= 0)
            {
                // An empty pool list falls back to templates only when pools are not required.
                return !RequiredResourcePool && AddCandidatesToEngine(definition, modelGroup);
            }
            return AddCandidatesToEngine(resourcePools);
        }

        bool AddCandidatesToEngine(ServerDefinition definition, ServerGroup modelGroup)
        {
            List<Scenario> templates, modelTemplates, ownerTemplates;
            using (MyTransaction t = MyTransaction.Begin())
            {
                templates = t.GetTemplates(definition);
                modelTemplates = t.GetTemplates(modelGroup);
                ServerGroup ownerGroup = t.GetOwnerGroup(definition);
                ownerTemplates = ownerGroup == null ? new List<Scenario>() : t.GetTemplates(ownerGroup);
            }

            // Tiers are tried in order: definition, then model group, then owner group. The first
            // tier that yields any candidate wins, and later tiers go unused.
            if (AddCandidatesToEngine(templates))
            {
                return true;
            }
            if (AddCandidatesToEngine(modelTemplates))
            {
                return true;
            }
            if (AddCandidatesToEngine(ownerTemplates))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Every template in the tier is tried, and each adds its host's datacenter candidates;
        /// returns true if any did.
        /// </summary>
        bool AddCandidatesToEngine(List<Scenario> templates)
        {
            bool succeeded = false;
            foreach (Scenario template in templates)
            {
                if (AddCandidatesToEngine(Cmdb.GetTemplateHost(template)))
                {
                    succeeded = true;
                }
            }
            return succeeded;
        }
    }
}
