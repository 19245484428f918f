/*
 * Extends the CreateHost3 host-creation job by overriding its steps with choices taken from the
 * request. When the request asks for a manual OS install, GetTemplate gives no scenario and
 * CreateVirtualMachine creates an empty machine through the client; otherwise both defer to the
 * base class. The OS name info, machine profile custom properties, VM server and datastore are all
 * resolved from the request through logic objects from LogicFactory. A blank HostSystem or
 * Datastore yields null.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20151201;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20141225)]
    internal class CreateHost4 : CreateHost3
    {
        /// <summary>Gets a value indicating whether to install a OS manually after creating a virtual machine.</summary>
        public override bool InstallManually
        {
            // Read straight from the request on every access, so it always agrees with the checks
            // in GetTemplate and CreateVirtualMachine.
            get { return Request.InstallManually; }
        }

        public CreateHost4(ZenvoNor.WebConnector.Models.Requests.v20151201.CreateHost req)
          : base(req)
        {
        }

        /// <summary>
        /// Returns null when the request asks for a manual install, otherwise the base class's
        /// template; code that uses the result must handle null.
        /// </summary>
        internal override ZenvoNor.Model.Scenario GetTemplate()
        {
            if (Request.InstallManually)
            {
                // not required scenario for install manually.
                return null;
            }
            else
            {
                return base.GetTemplate();
            }
        }

        /// <summary>
        /// Resolves the OS name through IProfileLogic from the request's HostProfile combined with
        /// the given template and group.
        /// </summary>
        internal override OsNameInformation GetOsNameInfo(
          ZenvoNor.Model.Scenario template, ZenvoNor.Model.ServerGroup group)
        {
            IProfileLogic ProfileLogic = LogicFactory.Get<IProfileLogic>();

            return ProfileLogic.GetOsNameInfo(Request.HostProfile, template, group);
        }

        internal override ZenvoNor.Model.MachineProfile CreateMachineProfile(ZenvoNor.Model.ServerGroup group)
        {
            IProfileLogic ProfileLogic = LogicFactory.Get<IProfileLogic>();

            ZenvoNor.Model.MachineProfile mpProf = base.CreateMachineProfile(group);

            // Copies the request's MachineProfile custom properties onto the profile the base
            // class built, so the returned profile carries both.
            ProfileLogic.UpdateCustomProperties(mpProf, System.Guid.Empty, ElementType.MachineProfile, this.Request.MachineProfile);

            return mpProf;
        }

        internal override string CreateVirtualMachine(ZenvoNor.Model.Machine m, ZenvoNor.Model.ServerGroup group,
          ZenvoNor.Model.Machine vms, ZenvoNor.Model.DiskPartition vmfs, ZenvoNor.Model.ServerDefinition host, System.Guid poolId,
          ZenvoNor.Model.CustomProfile hostProfile, OsNameInformation osInfo)
        {
            if (!Request.InstallManually)
            {
                return base.CreateVirtualMachine(m, group, vms, vmfs, host, poolId, hostProfile, osInfo);
            }

            // Manual-install path: vms and vmfs may be null, and the client call below sends
            // Guid.Empty for a missing one and targets only this host's identifier.
            Logger.Info("Create Empty VM: host=[{0}] ({1}), group=[{2}] ({3}), vm=[{4}], poolId={5}, os=[{6}] ({7})", host.HostName, host.Identifier,
              group.Name, group.Identifier, m.Name, poolId, osInfo.OsName, osInfo.OsNameCode);

            LogVMServer(vms);
            LogDatastore(vmfs);

            // create machine on the general axis
            return Client.CreateEmptyMachineToGroup(m, group.Identifier, (vms == null) ? System.Guid.Empty : vms.Identifier,
                (vmfs == null) ? System.Guid.Empty : vmfs.Identifier, new System.Guid[] { host.Identifier }, poolId, osInfo.OsNameCode, null);
        }

        internal override ZenvoNor.Model.Machine GetVMServer()
        {
            // A blank HostSystem means no VM server is named, so null is returned and no lookup is
            // made.
            if (Request.HostSystem.IsBlank())
            {
                return null;
            }

            IVmsLogic vmsLogic = LogicFactory.Get<IVmsLogic>();

            return vmsLogic.GetVMServer(Request.HostSystem);
        }

        internal override ZenvoNor.Model.DiskPartition GetDatastore(ZenvoNor.Model.Machine vms)
        {
            if (Request.Datastore.IsBlank())
            {
                return null;
            }

            IDatastoreLogic logic = LogicFactory.Get<IDatastoreLogic>();

            // With a VM server the datastore name is looked up within it, otherwise by name alone;
            // both results are converted with ToUcModel.
            if (vms == null)
            {
                return logic.GetDatastore(Request.Datastore).ToUcModel();
            }
            else
            {
                return logic.GetDatastore(vms, Request.Datastore).ToUcModel();
            }
        }
    }
}
