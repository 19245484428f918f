/*
 * Changes a VM host's configuration in two layers, the stored host definition and the machine
 * itself, then starts the machine change job. ExecuteJob finds the host, logs its states, updates
 * the definition through UpdateHost, builds the change from the machine's current profile plus the
 * request, and passes it to ChangeMachineConfigurationWithInfo with fixed options. Any exception
 * inside UpdateHost is logged and ignored, so the machine change still runs. ReconfigureHost2 also
 * rebuilds the host profile and merges the definition's and the machine's profiles, and
 * ReconfigureHost3 further applies custom properties to the machine change.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20140410;
using ZenvoNor.WebConnector.Models.Validator;
using System;
using System.Collections.Generic;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20130406)]
    internal class ReconfigureHost : ExecuteJobOperationBase
    {
        #region request body

        public Models.Requests.v20140410.ReconfigureHost Request
        {
            get;
            set;
        }

        #endregion


        public ReconfigureHost(Models.Requests.v20140410.ReconfigureHost req)
        {
            Request = req;
        }
        protected override string ExecuteJob()
        {
            if (Request == null) { throw new HttpBadRequestException("Missing request body."); }

            ReconfigureHostValidator.Validate(Request);
            var groupLogic = LogicFactory.Get<IGroupLogic>();
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var profileLogic = LogicFactory.Get<IProfileLogic>();

            var host = hostLogic.GetVMByHostDesignator(Request.Host);
            Logger.Info("Host = {0}", host);
            Logger.Info("PowerStatus = {0}, OperatingSystemStatus = {1}, MaintenanceStatus = {2}",
                host.Machine.PowerStatus, host.Machine.OperatingSystemStatus, host.Machine.MaintenanceStatus);

            var group = groupLogic.GetVMGroup(host.OwnerGroupId);
            // The host definition is updated first, and a failure there is caught inside
            // UpdateHost, so it does not stop the steps below.
            UpdateHost(group, host);

            // The change request starts from the machine's own current profile; the "Before" and
            // "After" logs bracket what the request alters.
            var baseMachineProfile = hostLogic.GetMachineProfile(host.Machine);
            profileLogic.LogMachineProfile("Before", baseMachineProfile);
            var request = CreateMachineModifyRequest(group, host, baseMachineProfile);
            profileLogic.LogMachineProfile("After", request);

            // The job targets exactly one machine and sends the shared ApiParameter options; the
            // job id is returned.
            var jobId = Client.ChangeMachineConfigurationWithInfo(new Guid[]{ host.MachineId }, request, ApiParameter);
            return jobId;
        }
        /// <summary>
        /// Uses ProfileSource.Machine with the machine's profile as the base. ReconfigureHost3
        /// extends it with custom properties.
        /// </summary>
        internal virtual MachineProfile CreateMachineModifyRequest(ServerGroup group, HostModels detail, MachineProfile baseMachineProfile)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            return profileLogic.CreateMachineProfileFromWebModel(ProfileSource.Machine, group, detail.Machine, baseMachineProfile, Request.MachineProfile, Request.NetworkProfiles);
        }

        /// <summary>
        /// Every exception is caught and logged as "Ignored", so a bad definition update never
        /// fails the request.
        /// </summary>
        internal virtual void UpdateHost(ServerGroup group, HostModels detail)
        {
            try
            {
                var hostLogic = LogicFactory.Get<IHostLogic>();
                var machineProfile = CreateHostMachineProfile(group, detail);
                // IP address definitions are updated before the machine profile is stored on the
                // definition.
                hostLogic.UpdateIPAddressDefinitions(detail.ServerDefinition, Request.NetworkProfiles, MinSupportedApiVersion);
                hostLogic.SetMachineProfile(detail.ServerDefinition, machineProfile);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to update Host setting. Ignored");
            }
        }

        /// <summary>
        /// Unlike the machine change, this base profile is the one stored on the host definition,
        /// and the source is ProfileSource.Host.
        /// </summary>
        internal virtual MachineProfile CreateHostMachineProfile(ServerGroup group, HostModels detail)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var baseMachineProfile = hostLogic.GetMachineProfile(detail.ServerDefinition);
            return profileLogic.CreateMachineProfileFromWebModel(ProfileSource.Host, group, detail.Machine, baseMachineProfile, Request.MachineProfile, Request.NetworkProfiles);
        }

        /// <summary>
        /// Fixed options for every reconfigure job from this class and its subclasses. The field is
        /// static, so one dictionary instance is shared by all requests.
        /// </summary>
        static Dictionary<string, int> ApiParameter = new Dictionary<string, int>()
        {
            { "Sync", 0 },
            { "Force", 1 }
        };
    }

    [SupportedVersion(ApiVersion.v20131013, ApiVersion.v20131013)]
    internal class ReconfigureHost2 : ReconfigureHost
    {
        public ReconfigureHost2(Models.Requests.v20140410.ReconfigureHost req)
            : base(req)
        {
        }

        /// <summary>
        /// Reads both the definition's stored profile and the machine's current profile and merges
        /// them with the request through CreateMachineProfileFromWebModel2.
        /// </summary>
        internal override MachineProfile CreateHostMachineProfile(ServerGroup group, HostModels detail)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var baseHostMachineProfile = hostLogic.GetMachineProfile(detail.ServerDefinition);
            var baseMachineProfile = hostLogic.GetMachineProfile(detail.Machine);
            return profileLogic.CreateMachineProfileFromWebModel2(ProfileSource.Host, group, detail.Machine, baseHostMachineProfile, baseMachineProfile, Request.MachineProfile, Request.NetworkProfiles);
        }

        /// <summary>
        /// The machine profile is built first because the new host profile is derived from it. The
        /// host profile is then stored with an empty reserved dictionary, followed by the machine
        /// profile, all under the same catch-and-log rule.
        /// </summary>
        internal override void UpdateHost(ServerGroup group, HostModels detail)
        {
            try
            {
                var hostLogic = LogicFactory.Get<IHostLogic>();
                var profileLogic = LogicFactory.Get<IProfileLogic>();
                var machineProfile = CreateHostMachineProfile(group, detail);
                var baseHostProfile = hostLogic.GetHostProfile(detail.ServerDefinition);
                var hostProfile = profileLogic.CreateHostProfileFromWebModel(machineProfile, baseHostProfile, Request.NetworkProfiles);
                hostLogic.UpdateIPAddressDefinitions(detail.ServerDefinition, Request.NetworkProfiles, MinSupportedApiVersion);
                hostLogic.SetHostProfile(detail.ServerDefinition, hostProfile, new Dictionary<string, bool>());
                hostLogic.SetMachineProfile(detail.ServerDefinition, machineProfile);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to update Host setting. Ignored");
            }
        }
    }

    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal class ReconfigureHost3 : ReconfigureHost2
    {
        public ReconfigureHost3(Models.Requests.v20140410.ReconfigureHost req)
            : base(req)
        {
        }

        /// <summary>
        /// Custom properties are applied with the real MachineId, unlike the Guid.Empty used when
        /// importing.
        /// </summary>
        internal override MachineProfile CreateMachineModifyRequest(ServerGroup group, HostModels detail, MachineProfile baseMachineProfile)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var machineProfile = base.CreateMachineModifyRequest(group, detail, baseMachineProfile);
            profileLogic.UpdateCustomProperties(machineProfile, detail.MachineId, ElementType.MachineProfile, Request.MachineProfile);
            return machineProfile;
        }
    }
}
