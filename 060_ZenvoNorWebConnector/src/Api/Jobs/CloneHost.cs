/*
 * Copies an existing virtual machine to a new VM with the requested name, as a job. The source is
 * found by its host designator. The target VM server comes from HostSystem when that is given, or
 * else from the source's own server. An optional datastore is then looked up on that chosen
 * server.
 */
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using CloneHostRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.CloneHost;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class CloneHost : ExecuteJobOperationBase
    {
        public CloneHostRequest Request { get; set; }

        public CloneHost(CloneHostRequest req)
        {
            Request = req;
        }

        /// <summary>
        /// Resolves the server named in HostSystem, and is only called when that field is not
        /// blank.
        /// </summary>
        private Machine GetVMServer()
        {
            var logic = LogicFactory.Get<IVmsLogic>();
            return logic.GetVMServer(Request.HostSystem);
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            CloneHostValidator.Validate(Request);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var source = hostLogic.GetVMByHostDesignator(Request.Host);
            // Without a host system the copy goes on the source VM's server.
            var vms = Request.HostSystem.IsNotBlank() ? GetVMServer() : LogicFactory.Get<IVmsLogic>().GetVMServer(source.Machine);
            // Guid.Empty is passed on when no datastore is named.
            var datastoreId = System.Guid.Empty;
            if (Request.Datastore.IsNotBlank())
            {
                // The datastore name is resolved against the chosen server, not across all
                // servers.
                datastoreId = LogicFactory.Get<IDatastoreLogic>().GetDatastore(vms, Request.Datastore).Identifier;
            }

            Logger.Info("Clone {0} => {1} on {2}", source, Request.VMName, vms.Name);
            // The new Machine object carries only the requested name, and the source is given by
            // its machine id.
            return Client.CopyVirtualMachine(new Machine { Name = Request.VMName }, source.MachineId, vms.Identifier, datastoreId);
        }
}
}
