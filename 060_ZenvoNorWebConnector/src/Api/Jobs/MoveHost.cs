/*
 * Moves one or more virtual machines from a single VM server to a destination VM server and
 * returns the move job id. The source designators are expanded into VM details, each VM is mapped
 * to its VM server, and those servers are reduced to unique entries. Exactly one source server is
 * required. The migration is validated against the destination, an optional datastore is resolved,
 * and every request flag is passed through to the client.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using System.Linq;
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20140410;
	using ZenvoNor.WebConnector.Models.Validator;

	[SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
	class MoveHost : ExecuteJobOperationBase
	{
		public MoveHost(Models.Requests.v20140410.MoveHost req)
		{
			this.Request = req;
		}

		public Models.Requests.v20140410.MoveHost Request { get; set; }

		/// <summary>
		/// Unlike the helper in EvacuateHost, this one has no blank check, so DestinationHostSystem
		/// is always looked up.
		/// </summary>
		private Model.Machine GetVMServer(string hostSystem)
		{
			var vmLogic = LogicFactory.Get<IVmsLogic>();
			return vmLogic.GetVMServer(hostSystem);
		}

        protected override string ExecuteJob()
        {
            if (this.Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            MoveHostValidator.Validate(this.Request);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var vmsLogic = LogicFactory.Get<IVmsLogic>();
            // Only entries of type VirtualMachine are enumerated, and the list is materialized
            // because it is read three times below.
            var vms = hostLogic.EnumerateHostDetailByHostDesignator(this.Request.SourceHosts, ZenvoNor.MachineType.VirtualMachine, true, true).ToList();
            var destination = GetVMServer(this.Request.DestinationHostSystem);

            // One job moves the VMs of one VM server.
            var sources = vms.Select(e => vmsLogic.GetVMServer(e.Machine)).GroupBy(e => e.Identifier).Select(e => e.First()).ToList();
            // Grouping by Identifier removes duplicate servers. For example, three VMs on one
            // server give a count of 1 and pass, VMs spread over two servers give 2, and an empty
            // VM list gives 0; both of those are rejected.
            if (sources.Count != 1)
            {
                throw new HttpInvalidArgumentException("SourceHosts must be on one VM server.");
            }
            // The migration is checked before any datastore lookup or job call, so a failing check
            // starts nothing.
            vmsLogic.ValidateVMMigration(sources[0], destination);

            // Guid.Empty is sent when no destination datastore is named; otherwise the datastore
            // is looked up on the destination server.
            var datastoreId = System.Guid.Empty;
            if (this.Request.DestinationDatastore.IsNotBlank())
            {
                datastoreId = LogicFactory.Get<IDatastoreLogic>().GetDatastore(destination, this.Request.DestinationDatastore).Identifier;
            }

            Logger.Info("Move [{0}] from {1} to {2}", string.Join(", ", vms.Select(e => e.MachineName)), sources[0].Name, destination.Name);
            // The VM ids are passed in enumeration order, together with the request's migration
            // options as given.
            return Client.MoveVirtualMachine(sources[0].Identifier, destination.Identifier, vms.Select(e => e.MachineId).ToArray(), datastoreId,
                this.Request.Migration, this.Request.StorageMigration, this.Request.Failover, this.Request.AutoPowerOn,
                this.Request.MigrationWithSuspend, this.Request.MoveWithShutdown, this.Request.MoveOnlySystemDisk, this.Request.IgnorePlacementRule);
        }
}
}
