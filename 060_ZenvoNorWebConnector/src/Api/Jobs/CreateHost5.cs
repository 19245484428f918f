/*
 * Adds software handling to the CreateHost4 job. GetSoftwares turns the request's software list
 * into scenario models through ISoftwareLogic, and SetSoftwares runs the base step and then, when
 * softwares were requested, updates their options on the created host.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20151201;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20151201, ApiVersion.v20160708)]
    internal class CreateHost5 : CreateHost4
    {
        public CreateHost5(ZenvoNor.WebConnector.Models.Requests.v20151201.CreateHost req)
          : base(req)
        {
        }

        /// <summary>
        /// Gets the software.
        /// </summary>
        /// <returns>
        /// The softwares.
        /// </returns>
        internal override IEnumerable<ScenarioModels> GetSoftwares()
        {
            // An empty software list yields null rather than an empty sequence.
            if (Request.Softwares.IsEmpty())
            {
                return null;
            }

            ISoftwareLogic logic = LogicFactory.Get<ISoftwareLogic>();

            return logic.CreateScenarioModels(Request.Softwares);
        }

        /// <summary>The set software to created host.</summary>
        /// <param name="host">The host.</param>
        /// <param name="template">The template.</param>
        /// <param name="softwares">The softwares.</param>
        internal override void SetSoftwares(ServerDefinition host, Scenario template, IEnumerable<ScenarioModels> softwares)
        {
            // The base step always runs first; the option update below is added only when the
            // request lists softwares.
            base.SetSoftwares(host, template, softwares);

            // Software not found.
            if (Request.Softwares.IsEmpty())
            {
                return;
            }

            ISoftwareLogic logic = LogicFactory.Get<ISoftwareLogic>();

            logic.UpdateSoftwareOptions(host, Request.Softwares);
        }
    }
}
