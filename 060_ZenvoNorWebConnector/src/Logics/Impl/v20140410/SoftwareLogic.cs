/*
 * Builds this version's software and deploy-history API models from configuration records.
 * Software takes its name and deployment manager from a parsed designator and its type from the
 * scenario record. Deploy history parses the scenario name the same way and reads the deployed
 * machine through the session. It then converts the deploy date to RFC 3339 text and attaches the
 * host's designator.
 */
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    internal class SoftwareLogic: LogicBase, ILogic
    {
        /// <summary>
        /// The software as the API shows it: its name, type and deployment manager.
        /// </summary>
        internal Models.Responses.v20140410.Software CreateSoftwareFromCmdbModel(SoftwareDesignator designator, ZenvoNor.Model.Scenario software)
        {
            return new Models.Responses.v20140410.Software
            {
                Name = designator.SoftwareName,
                Type = software.Type.ToWebSoftwareType().ToString(),
                DeploymentManager = designator.DeploymentManager,
            };
        }

        /// <summary>
        /// One deployment: the software, when it was deployed, its image generation and the host.
        /// </summary>
        internal Models.Responses.v20140410.DeployHistory CreateDeployHistoryFromCmdbModel(ZenvoNor.ConfigurationManagement.Transaction session, ZenvoNor.Model.DeployHistory history)
        {
            SoftwareDesignator designator;
            // If the scenario name does not parse, the whole name is used as the software name and
            // the deployment manager is null.
            if (!SoftwareDesignator.TryParse(history.ScenarioName, out designator))
            {
                designator = new SoftwareDesignator(history.ScenarioName, null);
            }
            var hostLogic = LogicFactory.Get<IHostLogic>();
            // The machine is read by the history's MachineId and passed to the host logic; a null
            // host result gives a null Host below.
            var host = hostLogic.GetHostDetail(session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().Read(history.MachineId));
            // DeployTime is null when there is no deploy date; otherwise it is the date as RFC
            // 3339 text.
            return new Models.Responses.v20140410.DeployHistory
            {
                Name = designator.SoftwareName,
                Type = history.ScenarioType.ToWebSoftwareType().ToString(),
                DeploymentManager = designator.DeploymentManager,
                DeployTime = history.DeployDate.HasValue ? history.DeployDate.Value.ToRfc3339String() : null,
                Generation = history.GenerationNumber,
                Host = host == null ? null : hostLogic.GetHostDesignator(session, host),
            };
        }
    }
}
