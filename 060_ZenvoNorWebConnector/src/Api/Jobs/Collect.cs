/*
 * Starts a collect job for the inventory category named in the request and returns the job id.
 * ExecuteJob checks and logs the request, parses its Type text into a WebCollectType, and
 * dispatches to one Collect method per category. Most of these methods log and make a single
 * Client call. The three software variants share one CollectSoftware overload and differ only in
 * the scenario flags they pass. CollectMachine is the one path that also resolves request targets
 * into machine ids.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using System.Linq;

	using ZenvoNor.Model;
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20140410;
	using ZenvoNor.WebConnector.Models.Validator;

	[SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
	partial class Collect : ExecuteJobOperationBase
	{
		public Collect(Models.Requests.v20140410.Collect req)
		{
			this.Request = req;
		}

		public Models.Requests.v20140410.Collect Request { get; set; }

		/// <summary>
		/// The null check has to come first, because the validator and every log line below
		/// dereference Request.
		/// </summary>
		protected override string ExecuteJob()
		{
			if (this.Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			CollectValidator.Validate(this.Request);
			Logger.Info("Type = {0}", this.Request.Type);
			Logger.Info("Targets = [{0}]", this.Request.Targets.Join(", "));
			Logger.Info("CollectTarget = {0}", this.Request.CollectTarget);
			Logger.Info("Priority = {0}", this.Request.Priority);

			// A parsed value with no case in the switch falls to the default branch and is
			// rejected as a bad request.
			var type = this.Request.Type.ToEnum<WebCollectType>("Type");
			switch (type)
			{
				case WebCollectType.All:
					return this.CollectAll();
				case WebCollectType.Storage:
					return this.CollectStorage();
				case WebCollectType.Switch:
					return this.CollectSwitch();
				case WebCollectType.LoadBalancer:
					return this.CollectLoadBalancer();
				case WebCollectType.Software:
					return this.CollectSoftware();
				case WebCollectType.Scenario:
					return this.CollectScenario();
				case WebCollectType.Script:
					return this.CollectScript();
				case WebCollectType.Group:
					return this.CollectGroup();
				case WebCollectType.Machine:
					return this.CollectMachine();
				case WebCollectType.VirtualManager:
					return this.CollectVirtualManager();
				case WebCollectType.Datacenter:
					return this.CollectDatacenter();
				case WebCollectType.VMServer:
					return this.CollectVMServer();
				case WebCollectType.DeploymentManager:
					return CollectDeploymentManager();
				default:
					throw new HttpBadRequestException("Collect type not supported: " + this.Request.Type);
			}
		}

		internal string CollectAll()
		{
			Logger.Info("CollectAll");
			return Client.CollectAll();
		}

		internal string CollectStorage()
		{
			Logger.Info("CollectStorage");
			return Client.CollectStorage();
		}

		internal string CollectSwitch()
		{
			Logger.Info("CollectSwitch");
			return Client.CollectSwitch();
		}

		internal string CollectLoadBalancer()
		{
			Logger.Info("CollectLoadBalancer");
			return Client.CollectLoadBalancer();
		}

		/// <summary>
		/// Passes the union of the Scenario and Script flag sets, so Software covers both of them
		/// in one job.
		/// </summary>
		internal string CollectSoftware()
		{
			var types = ScenarioType.DeploymentManager | ScenarioType.Script | ScenarioType.LocalScript;
			return CollectSoftware(types);
		}

		internal string CollectScenario()
		{
			// Passes only DeploymentManager, which is the narrowest of the three software
			// selections.
			var types = ScenarioType.DeploymentManager;
			return CollectSoftware(types);
		}

		internal string CollectScript()
		{
			// Passes Script and LocalScript together, so both kinds of script are collected in one
			// job.
			var types = ScenarioType.Script | ScenarioType.LocalScript;
			return CollectSoftware(types);
		}

		/// <summary>
		/// Shared by the three software variants above; only the flag set passed to the client
		/// differs between them.
		/// </summary>
		internal string CollectSoftware(ScenarioType types)
		{
			Logger.Info("CollectSoftware: type=[{0}]", types);
			return Client.CollectSoftware(types);
		}

		internal string CollectMachine()
		{
			// Targets must be non-empty here, because a machine refresh needs at least one host to
			// resolve.
			BaseValidator.ValidateNotEmpty(this.Request.Targets, "Targets");

			// The parsed web enums are converted to the client enums by a plain numeric cast, so
			// each member must keep the same underlying value in both types.
			var target = (CollectTargetMap)this.Request.CollectTarget.ToEnum<WebCollectTarget>("CollectTarget");
			var priority = (CollectPriority)this.Request.Priority.ToEnum<WebCollectPriority>("Priority");

			var hostLogic = LogicFactory.Get<IHostLogic>();
			// Each target designator is expanded into host details, and the results are logged one
			// per line before the refresh.
			var hosts = hostLogic.EnumerateHostDetailByHostDesignator(this.Request.Targets, MachineType.None, true, false);
			Logger.Info("RefreshMachine: target={0}, priority={1}", target, priority);
			foreach (var host in hosts)
			{
				Logger.Info("  host = {0}", host);
			}

			// Distinct removes repeated machine ids, so two designators that resolve to the same
			// machine yield a single id in the refresh.
			return Client.RefreshMachine(hosts.Select(x => x.MachineId).Distinct().ToArray(), target, priority, false);
		}
	}
}
