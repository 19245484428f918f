/*
 * Overrides the software handling of the host import so that software comes from the request's
 * Softwares list. GetSoftwares turns that list into scenario models, and SetSoftwares assigns
 * those models to the defined host and then applies the per-software options. Both methods do
 * nothing when the list is empty.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using System.Collections.Generic;

	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models;
	using ZenvoNor.WebConnector.Models.Requests.v20151201;
	using ZenvoNor.WebConnector.Models.Validator;

	[SupportedVersion(ApiVersion.v20151201, ApiVersion.v20160708)]
	class ImportHost3 : ImportHost2
	{
		public ImportHost3(Models.Requests.v20151201.ImportHost req)
			: base(req)
		{ }

		internal override IEnumerable<ScenarioModels> GetSoftwares()
		{
			// An empty Softwares list yields null rather than an empty sequence, so no scenario
			// models are built.
			if (this.Request.Softwares.IsEmpty()) return null;

			var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
			return softwareLogic.CreateScenarioModels(this.Request.Softwares);
		}

		internal override void SetSoftwares(Model.ServerDefinition host, IEnumerable<ScenarioModels> softwares)
		{
			// The same emptiness check as above, so a host imported without software is left
			// unchanged.
			if (this.Request.Softwares.IsEmpty()) return;

			var hostLogic = LogicFactory.Get<IHostLogic>();
			var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
			// The software is assigned to the host before its options are updated, so the options
			// are applied to software already set on the host.
			hostLogic.SetSoftwares(host, null, softwares);
			softwareLogic.UpdateSoftwareOptions(host, this.Request.Softwares);
		}
	}
}
