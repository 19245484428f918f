/*
 * Changes one system setting of a single host, either its host name, a password or an IP address.
 * It does this by distributing a preset application scenario with a command option built from the
 * request. ExecuteJob validates and logs the request and resolves the host. It then settles the OS
 * type, picks the scenario name from the OS family and the target, and finds that scenario on the
 * host's DPM manager. The option is written into the scenario's first package, and the whole
 * option set is sent to the client with fixed run information.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Scenario = ZenvoNor.Model.Scenario;
using IPAddress = ZenvoNor.WebConnector.Models.Requests.v20141225.IPAddress;
using ReconfigureSystemRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.ReconfigureSystem;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal partial class ReconfigureSystem : ExecuteJobOperationBase
    {
        public ReconfigureSystemRequest Request { get; set; }

        public ReconfigureSystem(ReconfigureSystemRequest req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            ReconfigureSystemValidator.Validate(Request);

            Logger.Info("Host = {0}", Request.Host);
            Logger.Info("OSType = {0}", Request.OSType);
            Logger.Info("Target = {0}", Request.Target);
            // A blank password is logged as it is, and any other value is masked.
            Logger.Info("Password = {0}", Request.Password.IsBlank() ? Request.Password : "*****");
            Logger.Info("HostName = {0}", Request.HostName);
            if (Request.IPAddress == null)
            {
                Logger.Info("IPAddress = {0}", Request.IPAddress);
            }
            else
            {
                Logger.Info("IPAddress.RequestType = {0}", Request.IPAddress.RequestType);
                Logger.Info("IPAddress.NicNumber = {0}", Request.IPAddress.NicNumber);
                Logger.Info("IPAddress.IPAddress = {0}", Request.IPAddress.IPAddressMember);
                Logger.Info("IPAddress.SubnetMask = {0}", Request.IPAddress.SubnetMask);
                Logger.Info("IPAddress.DefaultGateway = {0}", Request.IPAddress.DefaultGateway);
                Logger.Info("IPAddress.PrimaryDNS = {0}", Request.IPAddress.PrimaryDNS);
                Logger.Info("IPAddress.PrimaryWINS = {0}", Request.IPAddress.PrimaryWINS);
            }
            var logic = LogicFactory.Get<IHostLogic>();
            // The host must resolve, but its ServerDefinition may be absent, which GuessOSType
            // allows for.
            var host = logic.GetHostDetailByHostDesignator(Request.Host, MachineType.None, true, false);

            // create app model
            var osType = GuessOSType(host.ServerDefinition, (OperatingSystemType)Request.OSType.SafeToEnum<WebOSType>("OSType"));
            var target = Request.Target.ToEnum<WebSystemConfigurationTarget>("Target");
            var dpm = GetDpmManager(host.Machine);
            // The scenario name is resolved before the command option is built. An unsupported
            // target or OS family therefore fails here, before any NIC lookup.
            var app = GetApplication(dpm, GetSoftwareName(osType, target));

            // The host's machine is the only target. CreateCommandOption runs first, as the
            // argument of CreateScenarioAndOptions.
            return Client.DistributeSoftwareWithOption(new[] { host.MachineId }, CreateScenarioAndOptions(app, CreateCommandOption(host.Machine, osType, target)), CreateInformation());
        }

        /// <summary>
        /// Settles the OS type from the request and from the OS custom setting of the host profile.
        /// If both are None it throws, if only one is set that one wins, and if both are set they
        /// must match. So a request for one type on a host whose profile records another type is
        /// rejected, while a request of None simply takes the host's type.
        /// </summary>
        private OperatingSystemType GuessOSType(ServerDefinition host, OperatingSystemType osTypeReq)
        {
            // The host's type stays None when there is no ServerDefinition, no host profile or no
            // OS custom setting.
            var osTypeHost = OperatingSystemType.None;
            if (host != null)
            {
                var logic = LogicFactory.Get<IHostLogic>();
                var profile = logic.GetHostProfile(host);
                if (profile != null && profile.OsCustomSetting != null)
                {
                    osTypeHost = profile.OsCustomSetting.OperatingSystemType;
                }
            }

            if (osTypeReq == OperatingSystemType.None && osTypeHost == OperatingSystemType.None)
            {
                Logger.Error("OSType parameter is required when ServerDefinition not defined");
                throw new HttpArgumentNullException("OSType", null);
            }

            if (osTypeReq == OperatingSystemType.None && osTypeHost != OperatingSystemType.None)
            {
                return osTypeHost;
            }

            if (osTypeReq != OperatingSystemType.None && osTypeHost == OperatingSystemType.None)
            {
                return osTypeReq;
            }

            if (osTypeReq != osTypeHost)
            {
                throw new HttpInvalidArgumentException(
                    string.Format("Invalid OSType: Host OSType={0}, Request OSType={1}", osTypeHost, osTypeReq));
            }

            return osTypeReq;
        }

        /// <summary>
        /// Fetches the command option details for the scenario and fills in the option. Only the
        /// first software image gets the option and has it enabled, and IsReflectResult is turned
        /// on. An empty image list means the package is missing. The whole dictionary is returned
        /// so it can go straight into the distribution call.
        /// </summary>
        internal Dictionary<Guid, SoftwareCommandOptionDetail> CreateScenarioAndOptions(Scenario app, string commandOption)
        {
            var dic = this.Client.EnumerateOptionBySoftwareIds(new[] { app.Identifier });
            var detail = dic[app.Identifier];
            if (detail.SoftwareImageDetailList.IsEmpty())
            {
                throw new HttpSoftwarePackageNotFoundException(app.Name);
            }
            detail.IsReflectResult = true;
            detail.SoftwareImageDetailList[0].EnabledCommandOption = true;
            detail.SoftwareImageDetailList[0].CommandOption = commandOption;

            // For diag purpose
            Logger.Info("Scenario: {0} ({1}), packageResult={2}", app.Name, app.Identifier, detail.IsReflectResult);
            foreach (var image in detail.SoftwareImageDetailList)
            {
                var opt = image.CommandOption;
                // The options of images whose name contains the case-sensitive text Password are
                // masked in the log.
                if (image.Name.Contains("Password"))
                {
                    opt = "\"*****\"";
                }
                Logger.Info("  Package: {0} ({1}), option='{2}' (enable={3})",
                    image.Name, image.Identifier, opt, image.EnabledCommandOption);
            }

            return dic;
        }

        private string CreateCommandOption(Machine machine, OperatingSystemType osType, WebSystemConfigurationTarget target)
        {
            // An unknown target is rejected here, though GetSoftwareName normally throws for it
            // first.
            switch (target)
            {
                case WebSystemConfigurationTarget.HostName:
                    return CreateHostNameConfigurationOption(Request.HostName);
                case WebSystemConfigurationTarget.Password:
                    return CreatePasswordConfigurationOption(Request.Password);
                case WebSystemConfigurationTarget.IPAddress:
                    return CreateIPAddressConfigurationOption(machine, Request.IPAddress, osType);
                default:
                    throw new HttpInvalidArgumentException(
                        string.Format("Unknown system configuration target: {0}", target));
            }
        }

        private string CreateHostNameConfigurationOption(string hostname)
        {
            return hostname;
        }

        /// <summary>
        /// Wraps the password in double quotes, so abc becomes "abc".
        /// </summary>
        private string CreatePasswordConfigurationOption(string password)
        {
            return "\"" + password + "\"";
        }

        /// <summary>
        /// Dispatches on RequestType. Add and Modify build the full option with /ADD or /SET in
        /// front, and Delete builds the shorter /DEL form.
        /// </summary>
        private string CreateIPAddressConfigurationOption(Machine machine, IPAddress req, OperatingSystemType osType)
        {
            var requestType = req.RequestType.ToEnum<WebNetworkProfileRequest>("IPAddress.RequestType");
            switch (requestType)
            {
                case WebNetworkProfileRequest.Add:
                    return CreateIPAddressAddOption(machine, req, osType);
                case WebNetworkProfileRequest.Modify:
                    return CreateIPAddressModifyOption(machine, req, osType);
                case WebNetworkProfileRequest.Delete:
                    return CreateIPAddressDeleteOption(req, osType);
                default:
                    throw new HttpInvalidEnumException("IPAddress.RequestType", req.RequestType);
            }
        }

        private string CreateIPAddressAddOption(Machine machine, IPAddress req, OperatingSystemType osType)
        {
            return "/ADD " + CreateIPAddressBasicOption(machine, req, osType);
        }

        private string CreateIPAddressModifyOption(Machine machine, IPAddress req, OperatingSystemType osType)
        {
            return "/SET " + CreateIPAddressBasicOption(machine, req, osType);
        }

        /// <summary>
        /// The NIC (by its MAC address), the address and mask, and the gateway, DNS and (Windows)
        /// WINS servers when given.
        /// </summary>
        private string CreateIPAddressBasicOption(Machine machine, IPAddress req, OperatingSystemType osType)
        {
            // The NIC number is looked up in the machine's MAC map, and a missing or blank MAC
            // rejects the request. The parts are joined with single spaces in a fixed order. An
            // Add with a gateway therefore reads /ADD, then /MAC with the MAC, then /IP, /MASK and
            // /GW, each followed by its address.
            var macs = LogicFactory.Get<IHostLogic>().GetMacAddress(machine);
            string mac;
            if (!macs.TryGetValue(req.NicNumber, out mac) || mac.IsBlank())
            {
                throw new HttpInvalidArgumentException(string.Format("NIC not found: IPAddress.NicNumber={0}", req.NicNumber));
            }
            var list = new List<string>();
            list.Add(string.Format("/MAC {0}", mac));
            list.Add(string.Format("/IP {0}", req.IPAddressMember.ToIPAddress("IPAddress.IPAddress", null)));
            list.Add(string.Format("/MASK {0}", req.SubnetMask.ToIPAddress("IPAddress.SubnetMask", null)));
            if (req.DefaultGateway.IsNotBlank())
            {
                list.Add(string.Format("/GW {0}", req.DefaultGateway.ToIPAddress("IPAddress.DefaultGateway", null)));
            }
            if (req.PrimaryDNS.IsNotBlank())
            {
                list.Add(string.Format("/DNS {0}", req.PrimaryDNS.ToIPAddress("IPAddress.PrimaryDNS", null)));
            }
            if (req.PrimaryWINS.IsNotBlank() && osType.IsWindowsFamily())
            {
                list.Add(string.Format("/WINS {0}", req.PrimaryWINS.ToIPAddress("IPAddress.PrimaryWINS", null)));
            }
            return list.Join(" ");
        }

        /// <summary>
        /// The delete form needs neither NIC nor mask, and the machine is not consulted. It names
        /// the address to remove plus any gateway, DNS and, on Windows, WINS server.
        /// </summary>
        private string CreateIPAddressDeleteOption(IPAddress req, OperatingSystemType osType)
        {
            var list = new List<string>();
            list.Add("/DEL");
            list.Add(string.Format("/IP {0}", req.IPAddressMember.ToIPAddress("IPAddress.IPAddress", null)));
            if (req.DefaultGateway.IsNotBlank())
            {
                list.Add(string.Format("/GW {0}", req.DefaultGateway.ToIPAddress("IPAddress.DefaultGateway", null)));
            }
            if (req.PrimaryDNS.IsNotBlank())
            {
                list.Add(string.Format("/DNS {0}", req.PrimaryDNS.ToIPAddress("IPAddress.PrimaryDNS", null)));
            }
            if (req.PrimaryWINS.IsNotBlank() && osType.IsWindowsFamily())
            {
                list.Add(string.Format("/WINS {0}", req.PrimaryWINS.ToIPAddress("IPAddress.PrimaryWINS", null)));
            }

            return list.Join(" ");
        }

        /// <summary>
        /// Looks the scenario up by name among the application scenarios of the DPM manager's host
        /// and manager type, then converts the result with ToUcModel.
        /// </summary>
        private Scenario GetApplication(Manager dpm, string scenarioName)
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            var designator = new SoftwareDesignator(scenarioName, dpm.HostName, ScenarioType.Application, dpm.Type);
            return logic.GetSoftwareInternal(designator).ToUcModel();
        }

        private Manager GetDpmManager(Machine machine)
        {
            var logic = LogicFactory.Get<IManagerLogic>();
            return logic.GetDpmManager(machine);
        }

        /// <summary>
        /// Maps the OS family and the target to a fixed scenario name; a Linux-family OS with the
        /// Password target, for example, gives System_LinuxChgPassword. Any other combination
        /// throws not-implemented, including an OS in neither family.
        /// </summary>
        internal string GetSoftwareName(OperatingSystemType osType, WebSystemConfigurationTarget target)
        {
            if (osType.IsWindowsFamily())
            {
                switch (target)
                {
                    case WebSystemConfigurationTarget.HostName:
                        return "System_WindowsChgHostName";
                    case WebSystemConfigurationTarget.Password:
                        return "System_WindowsChgPassword";
                    case WebSystemConfigurationTarget.IPAddress:
                        return "System_WindowsChgIP";
                }
            }
            if (osType.IsLinuxFamily())
            {
                switch (target)
                {
                    case WebSystemConfigurationTarget.HostName:
                        return "System_LinuxChgHostName";
                    case WebSystemConfigurationTarget.Password:
                        return "System_LinuxChgPassword";
                    case WebSystemConfigurationTarget.IPAddress:
                        return "System_LinuxChgIP";
                }
            }
            throw new HttpNotImplementedException(string.Format("Specified system configuration request not supported: target={0}, ostype={1}", target, osType));
        }

        /// <summary>
        /// The same fixed run information is sent with every distribution from this job.
        /// </summary>
        private Dictionary<string, int> CreateInformation()
        {
            var info = new Dictionary<string, int>();
            info["RunningInterval"] = 0;
            info["Multiplicity"] = 1;
            return info;
        }
    }
}
