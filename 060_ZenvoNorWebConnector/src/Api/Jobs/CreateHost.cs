/*
 * Creates a host definition and a virtual machine for it in one job, for the oldest API versions.
 * ExecuteJob validates the request and resolves the group, the template and the optional resource
 * pool. It then calls a chain of virtual hooks for OS info, machine profile, software, VM server,
 * datastore, machine name and VM creation, which the classes for later versions override. Here the
 * VM server, datastore and software list are null, and VM creation turns the null server and
 * datastore into automatic selection. The host profile is validated and built only when
 * InstallManually is false.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using HostProfile = ZenvoNor.WebConnector.Models.Common.v20140410.HostProfile;
using ModelHostProfile = ZenvoNor.Model.CustomProfile;
using ModelMachineProfile = ZenvoNor.Model.MachineProfile;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using System.Text.RegularExpressions;
using ZenvoNor.WebConnector.Models.Validator;
using System.Collections;
using ZenvoNor.Model;
using CreateHostModel = ZenvoNor.WebConnector.Models.Requests.v20151201.CreateHost;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20120304)]
    internal class CreateHost : ExecuteJobOperationBase
    {
        public CreateHostModel Request { get; set; }

        /// <summary>
        /// This property, not Request.InstallManually, decides whether profile validation and host
        /// profile creation are skipped; the request field is only logged. It is always false in
        /// this class.
        /// </summary>
        public virtual bool InstallManually { get { return false; } }

        public CreateHost(CreateHostModel req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            // Validation runs before any lookup, so a malformed body fails without reaching the
            // logic layer.
            CreateHostValidator.Validate(Request, MinSupportedApiVersion);
            var logLogic = LogicFactory.Get<ILoggerLogic>();

            Logger.Info("Group = {0}", Request.Group);
            Logger.Info("HostName = {0}", Request.HostName);
            Logger.Info("VMName = {0}", Request.VMName);
            Logger.Info("Template = {0}", Request.Template);
            Logger.Info("ResourcePool = {0}", Request.ResourcePool);
            Logger.Info("HostSystem = {0}", Request.HostSystem);
            Logger.Info("Datastore = {0}", Request.Datastore);
            Logger.Info("InstallManually = {0}", Request.InstallManually);
            logLogic.LogSoftwares(Request.Softwares);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var groupLogic = LogicFactory.Get<IGroupLogic>();
            var poolLogic = LogicFactory.Get<IResourcePoolLogic>();
            var profLogic = LogicFactory.Get<IProfileLogic>();

            // The group is resolved first because the pool id, the OS type and the machine profile
            // all depend on it.
            var group = groupLogic.GetVMGroup(Request.Group);
            var tmpl = GetTemplate();
            var softs = GetSoftwares();

            // The pool id stays Guid.Empty when no resource pool is named.
            var poolId = Guid.Empty;
            if (Request.ResourcePool.IsNotBlank())
            {
                poolId = poolLogic.GetResourcePoolId(group, Request.ResourcePool);
            }

            var vms = GetVMServer();
            var ds = GetDatastore(vms);

            // This must run before profile validation, which checks the host profile against
            // osInfo's OS type.
            var osInfo = GetOsNameInfo(tmpl, group);
            // if install manually, ignore failure of profile validation.
            if (!InstallManually)
            {
                HostProfileValidator.Validate(Request.HostProfile, osInfo.OsType);
            }

            // The dictionary starts empty and is handed to both the host profile builder and the
            // host definition.
            var ses = new Dictionary<string, bool>();
            var mp = CreateMachineProfile(group);
            // The host profile stays null when installing manually, and that null is passed on to
            // the host definition and the logger.
            Model.CustomProfile hp = null;
            if (!InstallManually)
            {
                hp = profLogic.CreateHostProfileFromWebModel(Request.HostProfile, Request.NetworkProfiles, osInfo, ses, MinSupportedApiVersion);
            }
            var ads = profLogic.CreateIPAddressDefinitionsFromWebModel(Request.NetworkProfiles, MinSupportedApiVersion);
            var host = hostLogic.CreateHostDefinition(Request.HostName, Request.Group, group, mp, hp, ads, ses);
            SetSoftwares(host, tmpl, softs);
            // The machine gets only its name, set through the overridable SetMachineName.
            var m = new Model.Machine();
            SetMachineName(m);
            profLogic.LogMachineProfile("MachineProfile", mp);
            profLogic.LogHostProfile("HostProfile", hp, ProfileSource.Host);
            profLogic.LogAddressDefinitions("AddressDefinition", ads);

            return CreateVirtualMachine(m, group, vms, ds, host, poolId, hp, osInfo);
        }

        /// <summary>
        /// The template is ignored, and only the group's OS type is returned.
        /// </summary>
        internal virtual OsNameInformation GetOsNameInfo(Scenario template, ServerGroup group)
        {
            // Use OSType specified with the group parameter.
            return new OsNameInformation() { OsType = group.OperatingSystemType };
        }

        internal virtual MachineProfile CreateMachineProfile(ServerGroup group)
        {
            var logic = LogicFactory.Get<IProfileLogic>();
            return logic.CreateMachineProfileFromWebModel(group, Request.MachineProfile, Request.NetworkProfiles);
        }

        internal virtual void SetMachineName(Machine m)
        {
            m.Name = Request.HostName;
        }

        internal virtual Scenario GetTemplate()
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            return logic.GetTemplate(Request.Template);
        }

        /// <summary>
        /// Returns null here, so no extra software list reaches SetSoftwares.
        /// </summary>
        internal virtual IEnumerable<ScenarioModels> GetSoftwares()
        {
            return null;
        }

        /// <summary>
        /// Returns null here, and CreateVirtualMachine turns a null server into Guid.Empty.
        /// </summary>
        internal virtual Machine GetVMServer()
        {
            return null;
        }

        /// <summary>
        /// Returns null here and ignores vms, so the datastore is sent as Guid.Empty.
        /// </summary>
        internal virtual DiskPartition GetDatastore(Machine vms)
        {
            return null;
        }

        internal virtual void SetSoftwares(ServerDefinition host, Scenario template, IEnumerable<ScenarioModels> softwares)
        {
            var logic = LogicFactory.Get<IHostLogic>();
            logic.SetSoftwares(host, template, softwares);
        }

        /// <summary>
        /// Sends the machine, group, optional server and datastore, the one host definition id and
        /// the pool id to the client. The last two parameters are not used.
        /// </summary>
        internal virtual string CreateVirtualMachine(Machine m, ServerGroup group, Machine vms, DiskPartition vmfs, ServerDefinition host, Guid poolId, CustomProfile notUsed, OsNameInformation notUsed2)
        {
            Logger.Info("Create VM: host={0} ({1}), group={2} ({3}), vm={4}, poolId={5}", host.HostName, host.Identifier, group.Name, group.Identifier, m.Name, poolId);
            LogVMServer(vms);
            LogDatastore(vmfs);

            return this.Client.CreateVirtualMachine(m, group.Identifier,
                    vms == null ? Guid.Empty : vms.Identifier,    // use Guid.Empty for auto select of vSphere
                    vmfs == null ? Guid.Empty : vmfs.Identifier,  // use Guid.Empty for auto select of vSphere
                    new[] { host.Identifier },
                    poolId);
        }

        /// <summary>
        /// A null server is logged as automatic selection, matching the Guid.Empty that is sent for
        /// it.
        /// </summary>
        internal void LogVMServer(Machine vms)
        {
            if (vms == null)
            {
                Logger.Info("  VM server: auto select");
                return;
            }
            Logger.Info("  VM server: {0} ({1})", vms.Name, vms.Identifier);
        }

        /// <summary>
        /// A null datastore is logged the same way; otherwise its usage and size are logged with
        /// it.
        /// </summary>
        internal void LogDatastore(DiskPartition vmfs)
        {
            if (vmfs == null)
            {
                Logger.Info("  Datastore: auto select");
                return;
            }
            Logger.Info("  Datastore: {0} ({1}), Usage={2}/{3}", vmfs.Name, vmfs.Identifier, vmfs.Usage, vmfs.Size);
        }
    }
}
