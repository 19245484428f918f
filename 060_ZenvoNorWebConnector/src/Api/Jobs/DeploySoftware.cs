/*
 * Starts a software distribution job and returns its job id, choosing a target from the request.
 * With no hosts listed, the group named in the request gets its software through the client with
 * the Force and Sequential flags. Otherwise the listed hosts are resolved to machine ids and
 * receive the requested softwares with per-package command options and run settings. ExecuteJob
 * validates and logs the request before choosing. CreateScenarioAndOptions and CreateInformation
 * build the two maps passed alongside the machine ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20140410;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>Operation to deploy software.</summary>
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal partial class DeploySoftware : ExecuteJobOperationBase
    {
        /// <summary>Gets or sets the request.</summary>
        public ZenvoNor.WebConnector.Models.Requests.v20140410.DeploySoftware Request { get; set; }

        /// <summary>Initializes a new instance of the <see cref="DeploySoftware"/> class.</summary>
        public DeploySoftware(ZenvoNor.WebConnector.Models.Requests.v20140410.DeploySoftware req)
        {
            Request = req;
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <returns>Job id.</returns>
        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }

            // check request
            DeploySoftwareValidator.Validate(Request);

            // log params
            Logger.Info("Hosts = [{0}]", Request.Hosts.Join(", "));
            Logger.Info("Group = {0}", Request.Group);
            Logger.Info("PackageResult = {0}", Request.PackageResult);
            Logger.Info("Force = {0}", Request.Force);
            Logger.Info("Sequential = {0}", Request.Sequential);
            LogSoftwares(Request.Softwares);

            // An empty Hosts list selects the group path, which sends only the group id, Force and
            // Sequential; the requested softwares are not passed on that path.
            if (Request.Hosts.IsEmpty())
            {
                // Group指定でソフトウェア配付の場合
                return DeploySoftwareToGroup();
            }

            // Hosts指定でソフトウェア配付の場合
            return DeploySoftwareToHosts();
        }

        /// <summary>
        /// Deploy software to specified group
        /// </summary>
        /// <returns>the job id</returns>
        internal string DeploySoftwareToGroup()
        {
            IGroupLogic GroupLogic = LogicFactory.Get<IGroupLogic>();

            var group = GroupLogic.GetGroup(Request.Group);

            Logger.Info("DistributeSoftwareToMachinesInGroup: group={0} ({1}), force={2}, seq={3}", group.Name, group.Identifier,
              Request.Force, Request.Sequential);

            string jobId = Client.DistributeSoftwareToMachinesInGroup(group.Identifier, Request.Force, Request.Sequential);

            return jobId;
        }

        /// <summary>
        /// Deploy software to specified hosts.
        /// </summary>
        /// <returns>the job id.</returns>
        internal string DeploySoftwareToHosts()
        {
            IHostLogic HostLogic = LogicFactory.Get<IHostLogic>();

            var details = HostLogic.EnumerateHostDetailByHostDesignator(Request.Hosts, MachineType.None, // server or virtual machine
              true, // have to be connected by a Management LAN
              false);

            Logger.Info("DistributeSoftwareToMachines: seq={0}", Request.Sequential);

            foreach (var det in details)
            {
                Logger.Info("  Host = {0}", det);
            }

            // Force is not used on this path; Sequential reaches the client only through the
            // Multiplicity entry of CreateInformation.
            string jobId = Client.DistributeSoftwareWithOption(details.Select(e => e.MachineId).ToArray(),
                CreateScenarioAndOptions(), CreateInformation());

            return jobId;
        }

        /// <summary>
        /// The requested softwares with their package options (an option given for a package turns
        /// that package's command option on).
        /// </summary>
        Dictionary<Guid, SoftwareCommandOptionDetail> CreateScenarioAndOptions()
        {
            var logic = LogicFactory.Get<ISoftwareLogic>();
            // Each requested software is resolved to its scenario in request order, so the list
            // lines up index by index with Request.Softwares for the Zip below.
            var softwares = Request.Softwares.AsSafeEnumerable().Select(sw => logic.GetSoftwareInternal(new SoftwareDesignator(sw.Name, sw.DeploymentManager))).ToList();
            // Existing option details are fetched for all resolved ids at once, and the returned
            // map is edited in place and returned.
            var dic = Client.EnumerateOptionBySoftwareIds(softwares.Select(e => e.Identifier).ToArray());
            foreach (var pair in softwares.Zip(Request.Softwares, (scenario, sw) => new { scenario, sw }))
            {
                SoftwareCommandOptionDetail detail;
                // A software the client returned nothing for gets an entry with an empty image
                // list, so any package option given for it fails the lookup below with
                // HttpSoftwarePackageNotFoundException.
                if (!dic.TryGetValue(pair.scenario.Identifier, out detail))
                {
                    detail = dic[pair.scenario.Identifier] = new SoftwareCommandOptionDetail { SoftwareImageDetailList = new SoftwareImageDetail[0] };
                }
                // Example: options [{Package p1, Option x}] against images p1 and p2 set p1's
                // EnabledCommandOption to true and CommandOption to x, leaving p2 unchanged. A
                // software listed twice shares one entry, so a later option for the same package
                // overwrites an earlier one.
                foreach (var opt in pair.sw.PackageOptions.AsSafeEnumerable())
                {
                    // Images are matched by exact name and the first match wins.
                    var image = detail.SoftwareImageDetailList.AsSafeEnumerable().FirstOrDefault(e => e.Name == opt.Package);
                    if (image == null)
                    {
                        throw new HttpSoftwarePackageNotFoundException(opt.Package);
                    }
                    image.EnabledCommandOption = true;
                    image.CommandOption = opt.Option;
                }
            }
            return dic;
        }

        /// <summary>
        /// Creates information.
        /// </summary>
        /// <returns>information.</returns>
        Dictionary<string, int> CreateInformation()
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();

            // RunningInterval is always sent as 0, so a non-sequential request produces a map with
            // this single entry.
            dic["RunningInterval"] = 0;

            if (Request.Sequential)
            {
                // Sequential execution
                dic["Multiplicity"] = 1; // default : all software distributing are executed in parallel
            }

            return dic;
        }

        /// <summary>Logs softwares to specified softwares.</summary>
        /// <param name="softwares">The softwares.</param>
        void LogSoftwares(ZenvoNor.WebConnector.Models.Requests.v20140410.Softwares softwares)
        {
            // An empty list is logged as a single line.
            if (softwares.IsEmpty())
            {
                Logger.Info("Softwares = []");
                return;
            }

            // A "Softwares:" header is written before each entry, followed by its name, deployment
            // manager and package options.
            foreach (var sw in softwares)
            {
                Logger.Info("Softwares:");
                Logger.Info("  Name = {0}", sw.Name);
                Logger.Info("  DeploymentManager = {0}", sw.DeploymentManager);

                if (sw.PackageOptions.IsEmpty())
                {
                    Logger.Info("  PackageOptions = []");
                }
                else
                {
                    Logger.Info("  PackageOptions:");

                    foreach (var opt in sw.PackageOptions)
                    {
                        Logger.Info("    Package = {0}, Option = {1}", opt.Package, opt.Option);
                    }
                }
            }
        }
    }
}
