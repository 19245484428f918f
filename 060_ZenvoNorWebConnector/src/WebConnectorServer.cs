/*
 * A WCF service class that turns each incoming operation into a call on a matching operation
 * class. Each public method except MethodNotAllowed puts its arguments into an object array and a
 * parallel Type array, passes both to WebOperationFactory.Create<TOperation>, calls Invoke on the
 * result, and returns the value or discards it for void methods. Operations with no inputs use the
 * parameterless Create overload instead. The versioned aliases let one method take a request model
 * from one version and return a response model from another. Three methods add logic: the
 * power-control wrappers share a private helper, EnumerateResourcePool inspects the incoming
 * address, and MethodNotAllowed only throws.
 */
using System;
using System.IO;
using System.ServiceModel;
using ZenvoNor.WebConnector.Api.Console.Screenshots;
using ZenvoNor.WebConnector.Api.DeployHistories;
using ZenvoNor.WebConnector.Api.DiskArrays;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using ZenvoNor.WebConnector.Api.Files;
using ZenvoNor.WebConnector.Api.Firewalls;
using ZenvoNor.WebConnector.Api.Groups;
using ZenvoNor.WebConnector.Api.HostSystems;
using ZenvoNor.WebConnector.Api.Hosts;
using ZenvoNor.WebConnector.Api.Jobs;
using ZenvoNor.WebConnector.Api.LoadBalancers;
using ZenvoNor.WebConnector.Api.LogicalNetworks;
using ZenvoNor.WebConnector.Api.Monitoring;
using ZenvoNor.WebConnector.Api.PlacementRestrictions;
using ZenvoNor.WebConnector.Api.ResourcePools;
using ZenvoNor.WebConnector.Api.RestrictionGroups;
using ZenvoNor.WebConnector.Api.Softwares;
using ZenvoNor.WebConnector.Api.StoragePools;
using ZenvoNor.WebConnector.Api.Subsystems;
using ZenvoNor.WebConnector.Api.Templates;
using ZenvoNor.WebConnector.Base;
using Requests20110902 = ZenvoNor.WebConnector.Models.Requests.v20110902;
using Requests20120304 = ZenvoNor.WebConnector.Models.Requests.v20120304;
using Requests20121020 = ZenvoNor.WebConnector.Models.Requests.v20121020;
using Requests20130406 = ZenvoNor.WebConnector.Models.Requests.v20130406;
using Requests20131013 = ZenvoNor.WebConnector.Models.Requests.v20131013;
using Requests20140410 = ZenvoNor.WebConnector.Models.Requests.v20140410;
using Requests20141225 = ZenvoNor.WebConnector.Models.Requests.v20141225;
using Requests20151201 = ZenvoNor.WebConnector.Models.Requests.v20151201;
using Requests20160708 = ZenvoNor.WebConnector.Models.Requests.v20160708;
using Responses20110902 = ZenvoNor.WebConnector.Models.Responses.v20110902;
using Responses20120304 = ZenvoNor.WebConnector.Models.Responses.v20120304;
using Responses20121020 = ZenvoNor.WebConnector.Models.Responses.v20121020;
using Responses20130406 = ZenvoNor.WebConnector.Models.Responses.v20130406;
using Responses20131013 = ZenvoNor.WebConnector.Models.Responses.v20131013;
using Responses20140410 = ZenvoNor.WebConnector.Models.Responses.v20140410;
using Responses20141225 = ZenvoNor.WebConnector.Models.Responses.v20141225;
using Responses20151201 = ZenvoNor.WebConnector.Models.Responses.v20151201;
using Responses20160708 = ZenvoNor.WebConnector.Models.Responses.v20160708;

namespace ZenvoNor.WebConnector
{
    /// <summary>
    /// The class declares no fields, so nothing carries over between calls. Each call builds fresh
    /// argument arrays and a fresh operation object, and the class caches nothing itself.
    /// </summary>
    public class WebConnectorServer : IWebConnectorServer
    {
        public Stream GetConsoleScreenshot(string host, int width, int height, bool refresh)
        {
            // The types array mirrors the argument array position by position and names each
            // parameter's declared type. Because the types are written out, a null argument still
            // has a type, where reading its runtime type would fail. The int and bool values are
            // boxed into the object array, but their entries here stay int and bool.
            Type[] types = { typeof(string), typeof(int), typeof(int), typeof(bool) };
            // The operation object is created and invoked in one expression and is not kept
            // afterwards, so every screenshot request gets its own instance.
            return WebOperationFactory.Create<GetConsoleScreenshot>(types, new object[] { host, width, height, refresh }).Invoke();
        }

        public Responses20140410.DeployHistoryList EnumerateDeployHistoryByHost(string host, string software, string dpm)
        {
            Type[] types = { typeof(string), typeof(string), typeof(string) };
            // All three arguments share typeof(string), so the types array cannot tell host,
            // software and dpm apart. If two of them were swapped in the argument array, the types
            // would still line up and only the operation's own handling would reveal the mistake.
            return WebOperationFactory.Create<EnumerateDeployHistoryByHost>(types, new object[] { host, software, dpm }).Invoke();
        }

        public Responses20141225.DiskVolume UpdateDiskVolumeProperty(string diskArray, string diskVolume, string serialNumber, Requests20141225.UpdateDiskVolumeProperty req)
        {
            Type[] types = { typeof(string), typeof(string), typeof(string), typeof(Requests20141225.UpdateDiskVolumeProperty) };
            // The three leading strings are again told apart only by position: diskArray, then
            // diskVolume, then serialNumber, with the request body last. The request and response
            // models here both come from the 20141225 version.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.DiskVolumes.UpdateDiskVolumeProperty>(types, new object[] { diskArray, diskVolume, serialNumber, req }).Invoke();
        }

        public void DeleteFile(string fileId)
        {
            Type[] types = { typeof(string) };
            // Whatever Invoke produces is dropped. The caller learns only whether the call
            // returned normally or threw.
            WebOperationFactory.Create<DeleteFile>(types, new object[] { fileId }).Invoke();
        }

        /// <summary>
        /// AutoDisposeParameters = true tells WCF to dispose disposable parameters once the
        /// operation finishes. This leaves release of the stream handed back here to the framework,
        /// not to this method.
        /// </summary>
        [OperationBehavior(AutoDisposeParameters = true)]
        public Stream DownloadFile(string fileId, string filePath)
        {
            Type[] types = { typeof(string), typeof(string) };
            // The stream from Invoke is returned unwrapped, so its position and contents are
            // exactly what the DownloadFile operation produced.
            return WebOperationFactory.Create<DownloadFile>(types, new object[] { fileId, filePath }).Invoke();
        }

        public Responses20130406.FileList GetFileDetail(string fileId)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<GetFileDetail>(types, new object[] { fileId }).Invoke();
        }

        public Responses20130406.FileList UploadFile(string fileId, string filePath, Stream req)
        {
            Type[] types = { typeof(string), typeof(string), typeof(Stream) };
            // The upload body travels as the third argument with typeof(Stream) as its declared
            // type. Whatever concrete stream class the host supplies, the types array still
            // reports Stream.
            return WebOperationFactory.Create<UploadFile>(types, new object[] { fileId, filePath, req }).Invoke();
        }

        public Responses20130406.FirewallList EnumerateFirewall()
        {
            // This overload takes no type or argument arrays. It is used only for operations that
            // need no input.
            return WebOperationFactory.Create<EnumerateFirewall>().Invoke();
        }

        public void DeleteGroup(string group)
        {
            Type[] types = { typeof(string) };
            WebOperationFactory.Create<DeleteGroup>(types, new object[] { group }).Invoke();
        }

        public Responses20110902.GroupDetail GetGroupDetailTop()
        {
            // This reuses the GetGroupDetail operation type but creates it with no arguments. The
            // same class therefore runs in two shapes: without a group name here, and with one in
            // GetGroupDetail below.
            return WebOperationFactory.Create<GetGroupDetail>().Invoke();
        }

        public Responses20110902.GroupDetail GetGroupDetail(string group)
        {
            Type[] types = { typeof(string) };
            // This is the one-argument form of the same operation type used by GetGroupDetailTop.
            return WebOperationFactory.Create<GetGroupDetail>(types, new object[] { group }).Invoke();
        }

        public Responses20110902.GroupDetail UpdateOrCreateGroup(string group, Requests20160708.UpdateOrCreateGroup req)
        {
            Type[] types = { typeof(string), typeof(Requests20160708.UpdateOrCreateGroup) };
            // The request model is from the 20160708 version, while the response is the older
            // 20110902 GroupDetail. Changing either alias affects only its own side of this call.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Groups.UpdateOrCreateGroup>(types, new object[] { group, req }).Invoke();
        }

        public Responses20121020.HostSystemDetailBase GetHostSystem(string hostSystem)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<GetHostSystem>(types, new object[] { hostSystem }).Invoke();
        }

        public Responses20110902.HostDetailBase GetHostDetail(string host)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<GetHostDetail>(types, new object[] { host }).Invoke();
        }

        public Responses20131013.HostSearchResultList SearchHostDetail(string query)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<SearchHostDetail>(types, new object[] { query }).Invoke();
        }

        public Responses20110902.JobDetail AddSubsystem(Requests20160708.AddSubsystem req)
        {
            Type[] types = { typeof(Requests20160708.AddSubsystem) };
            // From here the Api.Jobs operations mostly take a single request body and answer with
            // a Responses20110902.JobDetail, whatever version the request model comes from. For
            // example, AddSubsystem pairs a 20160708 request with the 20110902 response.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.AddSubsystem>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail ApplyPlacementRestriction(Requests20151201.ApplyPlacementRestriction req)
        {
            Type[] types = { typeof(Requests20151201.ApplyPlacementRestriction) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.ApplyPlacementRestriction>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeleteSubsystem(Requests20160708.DeleteSubsystem req)
        {
            Type[] types = { typeof(Requests20160708.DeleteSubsystem) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeleteSubsystem>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail ReconfigureSystem(Requests20141225.ReconfigureSystem req)
        {
            Type[] types = { typeof(Requests20141225.ReconfigureSystem) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.ReconfigureSystem>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail AssignDiskVolume(Requests20141225.AssignDiskVolume req)
        {
            Type[] types = { typeof(Requests20141225.AssignDiskVolume) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.AssignDiskVolume>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail CancelJob(string jobId)
        {
            Type[] types = { typeof(string) };
            // CancelJob takes only a job id string rather than a request model, yet answers with
            // the same JobDetail shape as the request-driven jobs.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.CancelJob>(types, new object[] { jobId }).Invoke();
        }

        public Responses20110902.JobDetail CreateDiskVolume(Requests20141225.CreateDiskVolume req)
        {
            Type[] types = { typeof(Requests20141225.CreateDiskVolume) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.CreateDiskVolume>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail ReleaseDiskVolume(Requests20141225.ReleaseDiskVolume req)
        {
            Type[] types = { typeof(Requests20141225.ReleaseDiskVolume) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.ReleaseDiskVolume>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail UpdateDiskVolume(Requests20141225.UpdateDiskVolume req)
        {
            Type[] types = { typeof(Requests20141225.UpdateDiskVolume) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.UpdateDiskVolume>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeleteDiskVolume(Requests20141225.DeleteDiskVolume req)
        {
            Type[] types = { typeof(Requests20141225.DeleteDiskVolume) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeleteDiskVolume>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail CloneHost(Requests20141225.CloneHost req)
        {
            Type[] types = { typeof(Requests20141225.CloneHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.CloneHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail CreateHost(Requests20151201.CreateHost req)
        {
            Type[] types = { typeof(Requests20151201.CreateHost) };
            // The CreateHost request comes from the 20151201 models, newer than the 20141225 ones
            // used by CloneHost above. Each job method picks its own request version.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.CreateHost>(types, new object[] { req }).Invoke();
        }

        /// <summary>
        /// This is the only call to refer to its operation by the shorter Api.Jobs prefix, which
        /// resolves to the same namespace through the enclosing
        /// ZenvoNor.WebConnector namespace.
        /// </summary>
        public Responses20110902.JobDetail CreateSnapshot(Requests20110902.CreateSnapshot req)
        {
            Type[] types = { typeof(Requests20110902.CreateSnapshot) };
            return WebOperationFactory.Create<Api.Jobs.CreateSnapshot>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeleteHost(Requests20110902.DeleteHost req)
        {
            Type[] types = { typeof(Requests20110902.DeleteHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeleteHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeleteSnapshot(Requests20110902.DeleteSnapshot req)
        {
            Type[] types = { typeof(Requests20110902.DeleteSnapshot) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeleteSnapshot>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeploySoftware(Requests20140410.DeploySoftware req)
        {
            Type[] types = { typeof(Requests20140410.DeploySoftware) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeploySoftware>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail GetJobDetail(string jobId)
        {
            Type[] types = { typeof(string) };
            // GetJobDetail shares CancelJob's single-string signature and response type. The only
            // difference between the two calls is which operation type is created.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.GetJobDetail>(types, new object[] { jobId }).Invoke();
        }

        public Responses20110902.JobDetail StartupHost(Requests20110902.PowerControlHost req)
        {
            // The five power methods differ only in the RequestType value passed on. For example,
            // RebootHost(req) becomes Create<PowerControlHost> with types [PowerControlHost,
            // RequestType] and arguments [req, RequestType.Reboot].
            return PowerControlHost(req, RequestType.Startup);
        }

        public Responses20110902.JobDetail ShutdownHost(Requests20110902.PowerControlHost req)
        {
            return PowerControlHost(req, RequestType.Shutdown);
        }

        public Responses20110902.JobDetail RebootHost(Requests20110902.PowerControlHost req)
        {
            return PowerControlHost(req, RequestType.Reboot);
        }

        public Responses20110902.JobDetail SuspendHost(Requests20110902.PowerControlHost req)
        {
            return PowerControlHost(req, RequestType.Suspend);
        }

        public Responses20110902.JobDetail PowerOffHost(Requests20110902.PowerControlHost req)
        {
            return PowerControlHost(req, RequestType.PowerOff);
        }

        /// <summary>
        /// With no access modifier this helper is private, so it is reached only through the five
        /// power wrappers above it.
        /// </summary>
        Responses20110902.JobDetail PowerControlHost(Requests20110902.PowerControlHost req, RequestType type)
        {
            // The enum value is boxed into the object array, so its declared type is listed as
            // typeof(RequestType) rather than left to be inferred.
            Type[] types = { typeof(Requests20110902.PowerControlHost), typeof(RequestType) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.PowerControlHost>(types, new object[] { req, type }).Invoke();
        }

        public Responses20110902.JobDetail RevertSnapshot(Requests20110902.RevertSnapshot req)
        {
            Type[] types = { typeof(Requests20110902.RevertSnapshot) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.RevertSnapshot>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail ReconfigureHost(Requests20140410.ReconfigureHost req)
        {
            Type[] types = { typeof(Requests20140410.ReconfigureHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.ReconfigureHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail CreateTemplate(Requests20140410.CreateTemplate req)
        {
            Type[] types = { typeof(Requests20140410.CreateTemplate) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.CreateTemplate>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeleteTemplate(Requests20121020.DeleteTemplate req)
        {
            Type[] types = { typeof(Requests20121020.DeleteTemplate) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeleteTemplate>(types, new object[] { req }).Invoke();
        }

        public Responses20130406.JobDetailList EnumerateJobDetailByIds(string jobIds)
        {
            Type[] types = { typeof(string) };
            // The ids arrive as one string and are passed on unchanged. Any splitting into
            // separate ids happens inside the operation, not here.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.EnumerateJobDetailByIds>(types, new object[] { jobIds }).Invoke();
        }

        public Responses20110902.JobDetail ImportHost(Requests20151201.ImportHost req)
        {
            Type[] types = { typeof(Requests20151201.ImportHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.ImportHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail ExportHost(Requests20130406.ExportHost req)
        {
            Type[] types = { typeof(Requests20130406.ExportHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.ExportHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail CreatePortGroup(Requests20131013.PortGroup req)
        {
            Type[] types = { typeof(Requests20131013.PortGroup) };
            // CreatePortGroup, DeletePortGroup and UpdatePortGroup all take the same
            // Requests20131013.PortGroup model. The operation type created is the only thing that
            // decides which action runs.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.CreatePortGroup>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail DeletePortGroup(Requests20131013.PortGroup req)
        {
            Type[] types = { typeof(Requests20131013.PortGroup) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.DeletePortGroup>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail UpdatePortGroup(Requests20131013.PortGroup req)
        {
            Type[] types = { typeof(Requests20131013.PortGroup) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.UpdatePortGroup>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail MoveHost(Requests20140410.MoveHost req)
        {
            Type[] types = { typeof(Requests20140410.MoveHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.MoveHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail EvacuateHost(Requests20140410.EvacuateHost req)
        {
            Type[] types = { typeof(Requests20140410.EvacuateHost) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.EvacuateHost>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail Collect(Requests20140410.Collect req)
        {
            Type[] types = { typeof(Requests20140410.Collect) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.Collect>(types, new object[] { req }).Invoke();
        }

        public Responses20110902.JobDetail UpdateSubsystem(Requests20160708.UpdateSubsystem req)
        {
            Type[] types = { typeof(Requests20160708.UpdateSubsystem) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Jobs.UpdateSubsystem>(types, new object[] { req }).Invoke();
        }

        public void DeleteLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
        {
            Type[] types = { typeof(string), typeof(string) };
            // Both identifiers are plain strings, so loadBalancer must stay first and
            // loadBalancerGroup second in both arrays.
            WebOperationFactory.Create<DeleteLoadBalancerGroup>(types, new object[] { loadBalancer, loadBalancerGroup }).Invoke();
        }

        public Responses20120304.LoadBalancerList EnumerateLoadBalancer()
        {
            return WebOperationFactory.Create<EnumerateLoadBalancer>().Invoke();
        }

        public Responses20120304.LoadBalancerGroupList EnumerateLoadBalancerGroup(string loadBalancer)
        {
            Type[] types = { typeof(string) };
            // The load-balancer calls use 20120304 models on both the request and response side.
            return WebOperationFactory.Create<EnumerateLoadBalancerGroup>(types, new object[] { loadBalancer }).Invoke();
        }

        public Responses20120304.LoadBalancerGroup GetLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
        {
            Type[] types = { typeof(string), typeof(string) };
            return WebOperationFactory.Create<GetLoadBalancerGroup>(types, new object[] { loadBalancer, loadBalancerGroup }).Invoke();
        }

        public Responses20120304.LoadBalancerGroup UpdateOrCreateLoadBalancerGroup(string loadBalancer, string loadBalancerGroup, Requests20120304.UpdateOrCreateLoadBalancerGroup req)
        {
            Type[] types = { typeof(string), typeof(string), typeof(Requests20120304.UpdateOrCreateLoadBalancerGroup) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.LoadBalancers.UpdateOrCreateLoadBalancerGroup>(types, new object[] { loadBalancer, loadBalancerGroup, req }).Invoke();
        }

        public void DeleteLogicalNetwork(string logicalNetwork)
        {
            Type[] types = { typeof(string) };
            WebOperationFactory.Create<DeleteLogicalNetwork>(types, new object[] { logicalNetwork }).Invoke();
        }

        public object EnumerateLogicalNetwork()
        {
            // The declared return type is object, so the caller receives whatever Invoke returns
            // without a fixed response model.
            return WebOperationFactory.Create<EnumerateLogicalNetwork>().Invoke();
        }

        public object GetLogicalNetwork(string logicalNetwork)
        {
            Type[] types = { typeof(string) };
            // The operation created here is GetLogicalNetwork2, so the code that runs is found
            // under that name rather than under this method's name.
            return WebOperationFactory.Create<GetLogicalNetwork2>(types, new object[] { logicalNetwork }).Invoke();
        }

        public Responses20121020.LogicalNetworkBase UpdateOrCreateLogicalNetwork(string logicalNetwork, string firewallAction, Requests20140410.UpdateOrCreateLogicalNetwork req)
        {
            Type[] types = { typeof(string), typeof(string), typeof(Requests20140410.UpdateOrCreateLogicalNetwork) };
            // This again creates a type whose name differs from the method's,
            // UpdateOrCreateLogicalNetwork2. It mixes a 20140410 request with a 20121020 response.
            // firewallAction is a separate string argument placed between the network name and the
            // body.
            return WebOperationFactory.Create<UpdateOrCreateLogicalNetwork2>(types, new object[] { logicalNetwork, firewallAction, req }).Invoke();
        }

        public Responses20110902.PerformanceDataList GetPerformanceData(Requests20110902.GetPerformanceData req)
        {
            Type[] types = { typeof(Requests20110902.GetPerformanceData) };
            // The performance query is passed only as a request model, with no path strings, and
            // the list comes back in the 20110902 shape.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.Monitoring.GetPerformanceData>(types, new object[] { req }).Invoke();
        }

        public void MethodNotAllowed()
        {
            // This method never returns normally. Every call ends in this exception carrying the
            // text "Method not allowed.".
            throw new HttpMethodNotAllowedException("Method not allowed.");
        }

        public void DeletePlacementRestriction(string group, string source, string sourceType, string target, string targetType, bool deleteAll)
        {
            Type[] types = { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool) };
            // This is the longest argument list in the class: five strings followed by the
            // deleteAll flag. The five strings can only be told apart by position, so their order
            // must match in both arrays.
            WebOperationFactory.Create<DeletePlacementRestriction>(types, new object[] { group, source, sourceType, target, targetType, deleteAll }).Invoke();
        }

        public Responses20151201.PlacementRestrictionList EnumeratePlacementRestriction(string group)
        {
            Type[] types = { typeof(string) };
            // The group name is the only filter passed, and the response list uses the 20151201
            // models.
            return WebOperationFactory.Create<EnumeratePlacementRestriction>(types, new object[] { group }).Invoke();
        }

        public Responses20151201.PlacementRestriction UpdateOrCreatePlacementRestriction(Requests20151201.UpdateOrCreatePlacementRestriction req)
        {
            Type[] types = { typeof(Requests20151201.UpdateOrCreatePlacementRestriction) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.PlacementRestrictions.UpdateOrCreatePlacementRestriction>(types, new object[] { req }).Invoke();
        }

        public void DeleteResourcePool(string resourcePool)
        {
            Type[] types = { typeof(string) };
            // This is void like the other deletes, so success shows only as a normal return.
            WebOperationFactory.Create<DeleteResourcePool>(types, new object[] { resourcePool }).Invoke();
        }

        public object EnumerateResourcePool()
        {
            // Mono measure (this tree's own): Mono's dispatcher matches the path alone, so resourcepools?group=…
            // comes here; a group query goes on to its own operation, as .NET's dispatcher sends it.
            var to = OperationContext.Current == null ? null : OperationContext.Current.IncomingMessageHeaders.To;
            // Outside a WCF call OperationContext.Current is null, so the address and group are
            // both null and the plain enumeration runs. For an address ending in
            // resourcepools?group=g1, the Query is "?group=g1" and the group comes out as "g1". A
            // repeated key such as group=a&group=b is read back joined as "a,b".
            var group = to == null ? null : System.Web.HttpUtility.ParseQueryString(to.Query)["group"];
            // Only a missing group key sends the call to the plain enumeration. An empty value
            // such as "?group=" yields "", which is not null, so it still goes to the by-group
            // path.
            if (group != null)
            {
                // Calling the public method directly runs the same operation a dedicated by-group
                // request would, so both routes return identical results.
                return EnumerateResourcePoolByGroup(group);
            }
            // The parameterless create is reached when there is no operation context, no incoming
            // address, or no group key in the query.
            return WebOperationFactory.Create<EnumerateResourcePool>().Invoke();
        }

        public Responses20110902.ResourcePoolCompound GetResourcePool(string resourcePool)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<GetResourcePool>(types, new object[] { resourcePool }).Invoke();
        }

        public object EnumerateResourcePoolByGroup(string group)
        {
            Type[] types = { typeof(string) };
            // This method is reached both directly and from EnumerateResourcePool when a group key
            // is present. Any change to it affects both routes.
            return WebOperationFactory.Create<EnumerateResourcePoolByGroup>(types, new object[] { group }).Invoke();
        }

        public Responses20141225.ResourcePoolCompoundDetail UpdateOrCreateSubResourcePool(string rootPool, string subPool, Requests20141225.UpdateOrCreateSubResourcePool req)
        {
            Type[] types = { typeof(string), typeof(string), typeof(Requests20141225.UpdateOrCreateSubResourcePool) };
            // The sub-pool form passes rootPool and then subPool, both as strings, ahead of the
            // body. The root-pool form below drops subPool and otherwise has the same shape.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.ResourcePools.UpdateOrCreateSubResourcePool>(types, new object[] { rootPool, subPool, req }).Invoke();
        }

        public Responses20141225.ResourcePoolCompoundDetail UpdateOrCreateResourcePool(string rootPool, Requests20141225.UpdateOrCreateResourcePool req)
        {
            Type[] types = { typeof(string), typeof(Requests20141225.UpdateOrCreateResourcePool) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.ResourcePools.UpdateOrCreateResourcePool>(types, new object[] { rootPool, req }).Invoke();
        }

        public void DeleteRestrictionGroup(string restrictionGroup, string group)
        {
            Type[] types = { typeof(string), typeof(string) };
            // The order is restrictionGroup, then group. GetRestrictionGroup uses the same order,
            // so the two must change together.
            WebOperationFactory.Create<DeleteRestrictionGroup>(types, new object[] { restrictionGroup, group }).Invoke();
        }

        public Responses20151201.RestrictionGroup GetRestrictionGroup(string restrictionGroup, string group)
        {
            Type[] types = { typeof(string), typeof(string) };
            return WebOperationFactory.Create<GetRestrictionGroup>(types, new object[] { restrictionGroup, group }).Invoke();
        }

        public Responses20151201.RestrictionGroupList EnumerateRestrictionGroup(string group)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<EnumerateRestrictionGroup>(types, new object[] { group }).Invoke();
        }

        public Responses20151201.RestrictionGroup UpdateOrCreateRestrictionGroup(string restrictionGroup, Requests20151201.UpdateOrCreateRestrictionGroup req)
        {
            Type[] types = { typeof(string), typeof(Requests20151201.UpdateOrCreateRestrictionGroup) };
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.RestrictionGroups.UpdateOrCreateRestrictionGroup>(types, new object[] { restrictionGroup, req }).Invoke();
        }

        public Responses20140410.SoftwareList EnumerateSoftware()
        {
            return WebOperationFactory.Create<EnumerateSoftware>().Invoke();
        }

        public Responses20140410.Software GetSoftware(string software, string dpm)
        {
            Type[] types = { typeof(string), typeof(string) };
            // software and dpm are both strings and are told apart only by position, just as in
            // EnumerateDeployHistoryByHost.
            return WebOperationFactory.Create<GetSoftware>(types, new object[] { software, dpm }).Invoke();
        }

        public Responses20130406.StoragePool UpdateStoragePoolProperty(string diskArray, string storagePool, string serialNumber, Requests20141225.UpdateStoragePoolProperty req)
        {
            Type[] types = { typeof(string), typeof(string), typeof(string), typeof(Requests20141225.UpdateStoragePoolProperty) };
            // The request model is from 20141225 while the response StoragePool is from 20130406.
            // The three leading strings follow the same order as in UpdateDiskVolumeProperty.
            return WebOperationFactory.Create<ZenvoNor.WebConnector.Api.StoragePools.UpdateStoragePoolProperty>(types, new object[] { diskArray, storagePool, serialNumber, req }).Invoke();
        }

        public Responses20160708.Subsystem GetSubsystem(string subsystemId)
        {
            Type[] types = { typeof(string) };
            return WebOperationFactory.Create<GetSubsystem>(types, new object[] { subsystemId }).Invoke();
        }

        public Responses20160708.SubsystemList EnumerateSubsystem(string type)
        {
            Type[] types = { typeof(string) };
            // The type filter is a free string passed on unchanged. Any checking of its value is
            // left to the operation.
            return WebOperationFactory.Create<EnumerateSubsystem>(types, new object[] { type }).Invoke();
        }

        public object EnumerateTemplate()
        {
            // Like EnumerateHostSystem below, this returns object from a parameterless create, so
            // the response shape is whatever the operation produces.
            return WebOperationFactory.Create<EnumerateTemplate>().Invoke();
        }

        public object EnumerateHostSystem()
        {
            return WebOperationFactory.Create<EnumerateHostSystem>().Invoke();
        }

        public Responses20121020.TemplateDetailBase GetTemplate(string template, string image, string hostSystem)
        {
            Type[] types = { typeof(string), typeof(string), typeof(string) };
            return WebOperationFactory.Create<GetTemplate>(types, new object[] { template, image, hostSystem }).Invoke();
        }

        public Responses20130406.DiskArrayList EnumerateDiskArray()
        {
            return WebOperationFactory.Create<EnumerateDiskArray>().Invoke();
        }

        public object EnumerateDiskVolume(string diskArray, string serialNumber)
        {
            Type[] types = { typeof(string), typeof(string) };
            // This takes the same two arguments as EnumerateStoragePool below, but returns object
            // instead of a typed list.
            return WebOperationFactory.Create<EnumerateDiskVolume>(types, new object[] { diskArray, serialNumber }).Invoke();
        }

        public Responses20130406.StoragePoolList EnumerateStoragePool(string diskArray, string serialNumber)
        {
            Type[] types = { typeof(string), typeof(string) };
            // This is identical in argument order to EnumerateDiskVolume, with diskArray first and
            // serialNumber second. Only the operation type and the declared 20130406 response
            // differ.
            return WebOperationFactory.Create<EnumerateStoragePool>(types, new object[] { diskArray, serialNumber }).Invoke();
        }
    }
}
