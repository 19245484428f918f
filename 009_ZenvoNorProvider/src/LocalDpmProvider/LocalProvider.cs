/*
 * Acts as the local-script provider module, handing out new operation objects for running
 * scenarios, collecting and refreshing, and claiming only managers of the local provider type
 * whose host name equals the fixed provider name.
 */
namespace ZenvoNor.Provider.LocalDpmProvider
{
    using Core;
    using DpmProvider;
    using Model;
    using System;

    [Module("LocalProvider", RequiredLicenses = OptionLicenses.LocalScript)]
    public class LocalProvider : ProviderBase, IRunScenarioFactory, ICollectAllFactory, IRefreshAllFactory, ICollectSoftwareFactory, IOperationFactory
    {
        internal static string ProviderName
        {
            get
            {
                return "LocalProvider";
            }
        }

        public IRunScenario RunScenario(Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup)
        {
            return new RunScenario(manager, machine, scenario, customProfile, serverGroup);
        }

        public ICollectAll CollectAll()
        {
            return new CollectAll();
        }

        public IRefreshAll RefreshAll()
        {
            return new RefreshAll();
        }

        public ICollectSoftware CollectSoftware(ScenarioType scenarioType)
        {
            // Non-local scenario types get null instead of an operation, so callers must check the
            // result; zero and any value carrying the LocalScript flag get a CollectSoftware.
            if(scenarioType != 0 && (scenarioType & ScenarioType.LocalScript) == 0)
            {
                return null;
            }
            return new CollectSoftware(scenarioType);
        }

        public override bool IsResponsible(Manager manager)
        {
            if(manager.Type == ManagerType.LocalProvider)
            {
                return(manager.HostName == ProviderName);
            }
            return false;
        }
    }
}
