/*
 * Lists deploy histories wrapped in a DeployHistoryList, optionally narrowed by software and
 * deployment manager. InvokeImpl logs the three inputs and hands off to EnumerateDeployHistory.
 * That method builds a software designator only when software is given, then either asks the
 * software logic for all histories or first resolves the host to its machine and asks for that
 * machine's histories.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Models.Responses.v20140410;

namespace ZenvoNor.WebConnector.Api.DeployHistories
{
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal class EnumerateDeployHistoryByHost : WebOperationBase<DeployHistoryList>
    {
        public string Host { get; set; }
        public string Software { get; set; }
        public string DeploymentManager { get; set; }

        public EnumerateDeployHistoryByHost(string host, string software, string dpm)
        {
            Host = host;
            Software = software;
            DeploymentManager = dpm;
        }

        internal override DeployHistoryList InvokeImpl()
        {
            Logger.Info("Host: {0}", Host);
            Logger.Info("Software: {0}", Software);
            Logger.Info("DeploymentManager: {0}", DeploymentManager);
            return new DeployHistoryList { DeployHistories = EnumerateDeployHistory() };
        }
        /// <summary>
        /// An empty host selects the all-histories branch; otherwise the host is resolved through
        /// the host logic, and only its machine reaches the software logic.
        /// </summary>
        internal Models.Responses.v20140410.DeployHistories EnumerateDeployHistory()
        {
            var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
            // The scenario type is None and the manager type is fixed to DpmWinLinux for both
            // branches; with no software given, none is designated (every history is listed).
            var softwareDesignator = Software.IsEmpty() ? null : new SoftwareDesignator(Software, DeploymentManager, ScenarioType.None, ManagerType.DpmWinLinux);
            // Both branches pass the same designator, so the software filter applies whether or
            // not a host is given.
            if (Host.IsEmpty())
            {
                Logger.Info("Enumerate all deploy histories");
                return softwareLogic.EnumerateDeployHistory(softwareDesignator);
            }
            else
            {
                var hostLogic = LogicFactory.Get<IHostLogic>();
                var hostModels = hostLogic.GetHostDetailByHostDesignator(Host, MachineType.None, true, false);
                Logger.Info("Enumerate host's deploy histories: host = {0}", hostModels);
                return softwareLogic.EnumerateDeployHistoryByHost(hostModels.Machine, softwareDesignator);
            }
        }
    }
}
