/*
 * Declares the HTTP surface of a WCF REST service for hosts, groups, resource pools, networks,
 * storage, templates and jobs. For each operation, WebGet or WebInvoke gives the HTTP verb and URI
 * template. WCF's dispatcher picks an operation by matching both the verb and the path, binds
 * template variables and query values to parameters by name, and deserializes the request body
 * into the one parameter left over. Return values go out as JSON wherever ResponseFormat says so,
 * and Stream results are written as raw bytes. Operations declared to return object or a base type
 * list ServiceKnownType entries, so the serializer accepts the concrete response types the
 * implementation hands back.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using ZenvoNor.WebConnector.Models.Requests;
using ZenvoNor.WebConnector.Models.Responses;

namespace ZenvoNor.WebConnector
{
    /// <summary>
    /// The WebGet and WebInvoke attributes below steer requests only when the endpoint uses WCF's
    /// web HTTP behavior. Without it, the operations are reachable only as plain service contract
    /// operations.
    /// </summary>
    [ServiceContract]
    public interface IWebConnectorServer
    {
        #region Console

        /// <summary>
        /// The {*host} wildcard takes the rest of the path, slashes included. WCF converts width,
        /// height and refresh from query text to int and bool before the call, so
        /// console/screenshots/web01?width=640&amp;height=480&amp;refresh=true gives "web01", 640,
        /// 480 and true. Text that cannot be converted fails before the method runs. The Stream
        /// result is written to the response body as it is, not serialized to JSON.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "console/screenshots/{*host}?width={width}&height={height}&refresh={refresh}")]
        System.IO.Stream GetConsoleScreenshot(string host, int width, int height, bool refresh);

        #endregion

        #region DeployHistory

        /// <summary>
        /// Each filter comes from the query string, so the path is simply deployhistory. A request
        /// that leaves out host, software or dpm still matches, and that parameter arrives null.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "deployhistory?host={host}&software={software}&dpm={dpm}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20140410.DeployHistoryList EnumerateDeployHistoryByHost(string host, string software, string dpm);

        #endregion

        #region DiskVolume

        /// <summary>
        /// This shares its prefix with the GET at diskvolumes/{diskArray} further down. Two path
        /// segments reach this PUT, while one segment lists the array's volumes. The serial number
        /// is taken from the query, and the new properties come from the body in req.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "diskvolumes/{diskArray}/{diskVolume}?serialNumber={serialNumber}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20141225.DiskVolume UpdateDiskVolumeProperty(string diskArray, string diskVolume, string serialNumber, WebConnector.Models.Requests.v20141225.UpdateDiskVolumeProperty req);

        #endregion

        #region File

        /// <summary>
        /// DELETE and GET use the same files/{fileId} template, so the HTTP verb alone decides
        /// between removing and reading. A void result sends back an empty body.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "files/{fileId}", ResponseFormat = WebMessageFormat.Json)]
        void DeleteFile(string fileId);

        /// <summary>
        /// The query key file is bound to filePath, and the literal download segment keeps this
        /// apart from files/{fileId}. The Stream comes back as raw bytes.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "files/{fileId}/download?file={filePath}")]
        System.IO.Stream DownloadFile(string fileId, string filePath);

        [OperationContract, WebGet(UriTemplate = "files/{fileId}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.FileList GetFileDetail(string fileId);

        /// <summary>
        /// The query keys fileid and file map to fileId and filePath, because WCF matches template
        /// variable names to parameters without regard to case. With a bare body style, the Stream
        /// parameter gets the request body as raw bytes instead of deserialized JSON. This kind of
        /// parameter has to be the last one.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "files?fileid={fileid}&file={filePath}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.FileList UploadFile(string fileId, string filePath, System.IO.Stream req);

        #endregion

        #region Firewall

        [OperationContract, WebGet(UriTemplate = "firewalls", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.FirewallList EnumerateFirewall();

        #endregion

        #region Group

        /// <summary>
        /// The wildcard lets nested group paths reach the method whole: DELETE groups/a/b passes
        /// "a/b".
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "groups/{*group}", ResponseFormat = WebMessageFormat.Json)]
        void DeleteGroup(string group);

        /// <summary>
        /// A GET on the bare groups path matches this literal template rather than the wildcard one
        /// below it. The declared type is the v20110902 GroupDetail, and the two known types let
        /// the implementation return either later GroupDetail instead.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20120304.GroupDetail))]
        [ServiceKnownType(typeof(ZenvoNor.WebConnector.Models.Responses.v20130406.GroupDetail))]
        [WebGet(UriTemplate = "groups", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.GroupDetail GetGroupDetailTop();

        /// <summary>
        /// The order of known types does not matter. The serializer takes the set, so this list
        /// covers the same types as GetGroupDetailTop.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.GroupDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20120304.GroupDetail))]
        [WebGet(UriTemplate = "groups/{*group}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.GroupDetail GetGroupDetail(string group);

        /// <summary>
        /// PUT on the same wildcard path both creates and updates, so the caller need not know
        /// whether the group exists. The request model comes from v20160708, while the response
        /// uses the same GroupDetail hierarchy as the GET.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "groups/{*group}", ResponseFormat = WebMessageFormat.Json)]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.GroupDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20120304.GroupDetail))]
        WebConnector.Models.Responses.v20110902.GroupDetail UpdateOrCreateGroup(string group, WebConnector.Models.Requests.v20160708.UpdateOrCreateGroup req);

        #endregion

        #region HostSystem

        /// <summary>
        /// The HostSystemDetailBase declared here is only a base. Whatever the implementation
        /// returns must be one of the three listed types, or serialization fails. The bare
        /// hostsystems path goes to EnumerateHostSystem instead.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "hostsystems/{*hostSystem}", ResponseFormat = WebMessageFormat.Json)]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.HostSystemDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20131013.HostSystemDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.HostSystemDetail))]
        WebConnector.Models.Responses.v20121020.HostSystemDetailBase GetHostSystem(string hostSystem);

        #endregion

        #region Host

        /// <summary>
        /// Five known types stand behind HostDetailBase, so each of them can be returned for the
        /// same URL. Adding a new HostDetail type means adding a ServiceKnownType line here as
        /// well.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "hosts/{*host}", ResponseFormat = WebMessageFormat.Json)]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20110902.HostDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.HostDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20131013.HostDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.HostDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20151201.HostDetail))]
        WebConnector.Models.Responses.v20110902.HostDetailBase GetHostDetail(string host);

        /// <summary>
        /// The query key q is bound to the query parameter. The result uses its own search result
        /// list type rather than any HostDetail.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "hosts?q={query}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20131013.HostSearchResultList SearchHostDetail(string query);

        #endregion

        #region Job

        #region Subsystem

        /// <summary>
        /// The three subsystem operations post a v20160708 request body to a fixed jobs path. The
        /// reply has the same JobDetail shape as every other jobs POST, so a client can read it
        /// back later through GET jobs/{jobId}.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/addsubsystem", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail AddSubsystem(WebConnector.Models.Requests.v20160708.AddSubsystem req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deletesubsystem", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeleteSubsystem(WebConnector.Models.Requests.v20160708.DeleteSubsystem req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/updatesubsystem", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail UpdateSubsystem(WebConnector.Models.Requests.v20160708.UpdateSubsystem req);

        #endregion

        #region Placement Restriction

        /// <summary>
        /// Placement restrictions also have direct endpoints under placementrestrictions. This one
        /// goes through the jobs path and returns a JobDetail instead of the restriction.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/applyplacementrestriction", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail ApplyPlacementRestriction(WebConnector.Models.Requests.v20151201.ApplyPlacementRestriction req);

        #endregion

        #region DiskVolume

        /// <summary>
        /// The disk volume operations from here on all take v20141225 request models. Each answers
        /// with the common JobDetail rather than a volume.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/reconfiguresystem", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail ReconfigureSystem(WebConnector.Models.Requests.v20141225.ReconfigureSystem req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/assigndiskvolume", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail AssignDiskVolume(WebConnector.Models.Requests.v20141225.AssignDiskVolume req);

        /// <summary>
        /// CancelJob uses the same jobs/{jobId} template as GetJobDetail, and only the DELETE verb
        /// tells them apart. A DELETE on a literal path such as jobs/createhost also lands here,
        /// with jobId set to "createhost".
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "jobs/{jobId}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CancelJob(string jobId);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/creatediskvolume", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CreateDiskVolume(WebConnector.Models.Requests.v20141225.CreateDiskVolume req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/releasediskvolume", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail ReleaseDiskVolume(WebConnector.Models.Requests.v20141225.ReleaseDiskVolume req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/updatediskvolume", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail UpdateDiskVolume(WebConnector.Models.Requests.v20141225.UpdateDiskVolume req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deletediskvolume", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeleteDiskVolume(WebConnector.Models.Requests.v20141225.DeleteDiskVolume req);

        #endregion

        #region Host

        /// <summary>
        /// CloneHost posts a v20141225 body, while the other host operations use v20110902,
        /// v20140410 or v20151201 models. The response type is the same for all of them.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/clonehost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CloneHost(WebConnector.Models.Requests.v20141225.CloneHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/createhost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CreateHost(WebConnector.Models.Requests.v20151201.CreateHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/createsnapshot", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CreateSnapshot(WebConnector.Models.Requests.v20110902.CreateSnapshot req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deletehost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeleteHost(WebConnector.Models.Requests.v20110902.DeleteHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deletesnapshot", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeleteSnapshot(WebConnector.Models.Requests.v20110902.DeleteSnapshot req);

        /// <summary>
        /// The deployment request uses the v20140410 model. Records of past deployments are read
        /// through the deployhistory GET near the top.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deploysoftware", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeploySoftware(WebConnector.Models.Requests.v20140410.DeploySoftware req);

        /// <summary>
        /// Any GET with one segment under jobs comes here, since the literal jobs paths accept only
        /// POST. A GET on jobs/startup therefore reads a job whose id is "startup".
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "jobs/{jobId}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail GetJobDetail(string jobId);

        /// <summary>
        /// The five power operations share the PowerControlHost request and differ only in their
        /// final path segment. So the action comes from the URL, not from any field in the body.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/startup", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail StartupHost(WebConnector.Models.Requests.v20110902.PowerControlHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/shutdown", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail ShutdownHost(WebConnector.Models.Requests.v20110902.PowerControlHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/reboot", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail RebootHost(WebConnector.Models.Requests.v20110902.PowerControlHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/suspend", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail SuspendHost(WebConnector.Models.Requests.v20110902.PowerControlHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/poweroff", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail PowerOffHost(WebConnector.Models.Requests.v20110902.PowerControlHost req);

        /// <summary>
        /// Snapshots are created, deleted and reverted through three separate jobs paths, and each
        /// takes its own v20110902 request model.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/revertsnapshot", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail RevertSnapshot(WebConnector.Models.Requests.v20110902.RevertSnapshot req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/reconfigurehost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail ReconfigureHost(WebConnector.Models.Requests.v20140410.ReconfigureHost req);

        #endregion

        #region Template

        /// <summary>
        /// The template requests mix v20140410 for creation with v20121020 for deletion. Both
        /// return the common JobDetail.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/createtemplate", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CreateTemplate(WebConnector.Models.Requests.v20140410.CreateTemplate req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deletetemplate", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeleteTemplate(WebConnector.Models.Requests.v20121020.DeleteTemplate req);

        #endregion

        /// <summary>
        /// The path has no second segment, so it never competes with jobs/{jobId}. All requested
        /// ids arrive in the single jobIds string from the id query key. The result type,
        /// JobDetailList, is unlike the single JobDetail returned by every jobs POST.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "jobs?id={jobIds}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.JobDetailList EnumerateJobDetailByIds(string jobIds);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/importhost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail ImportHost(WebConnector.Models.Requests.v20151201.ImportHost req);

        /// <summary>
        /// This is the only jobs operation that declares a known type. It lets the implementation
        /// return an ExportJobDetail where a JobDetail is declared.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/exporthost", ResponseFormat = WebMessageFormat.Json)]
        [ServiceKnownType(typeof(ZenvoNor.WebConnector.Models.Responses.v20130406.ExportJobDetail))]
        WebConnector.Models.Responses.v20110902.JobDetail ExportHost(ZenvoNor.WebConnector.Models.Requests.v20130406.ExportHost req);

        /// <summary>
        /// The create, delete and update port group operations all take the same v20131013
        /// PortGroup body, and the path segment chooses what is done with it.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/createportgroup", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail CreatePortGroup(WebConnector.Models.Requests.v20131013.PortGroup req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/deleteportgroup", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail DeletePortGroup(WebConnector.Models.Requests.v20131013.PortGroup req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/updateportgroup", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail UpdatePortGroup(WebConnector.Models.Requests.v20131013.PortGroup req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/movehost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail MoveHost(WebConnector.Models.Requests.v20140410.MoveHost req);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/evacuatehost", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail EvacuateHost(WebConnector.Models.Requests.v20140410.EvacuateHost req);

        /// <summary>
        /// Collect, like MoveHost and EvacuateHost, posts a v20140410 request and gets a JobDetail
        /// back.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "jobs/collect", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.JobDetail Collect(WebConnector.Models.Requests.v20140410.Collect req);

        #endregion

        #region LoadBalancer

        /// <summary>
        /// The DELETE, GET and PUT operations below share the two-segment loadbalancers template,
        /// so the verb selects the action on a single group.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "loadbalancers/{loadBalancer}/{loadBalancerGroup}", ResponseFormat = WebMessageFormat.Json)]
        void DeleteLoadBalancerGroup(string loadBalancer, string loadBalancerGroup);

        [OperationContract, WebGet(UriTemplate = "loadbalancers", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20120304.LoadBalancerList EnumerateLoadBalancer();

        /// <summary>
        /// The template variable {loadbalancer} is bound to the loadBalancer parameter because name
        /// matching ignores case. One segment lists a balancer's groups, and two segments address
        /// one group.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "loadbalancers/{loadbalancer}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20120304.LoadBalancerGroupList EnumerateLoadBalancerGroup(string loadBalancer);

        [OperationContract, WebGet(UriTemplate = "loadbalancers/{loadBalancer}/{loadBalancerGroup}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20120304.LoadBalancerGroup GetLoadBalancerGroup(string loadBalancer, string loadBalancerGroup);

        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "loadbalancers/{loadBalancer}/{loadBalancerGroup}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20120304.LoadBalancerGroup UpdateOrCreateLoadBalancerGroup(string loadBalancer, string loadBalancerGroup, WebConnector.Models.Requests.v20120304.UpdateOrCreateLoadBalancerGroup req);

        #endregion

        #region LogicalNetwork

        /// <summary>
        /// The template has no wildcard, so a logical network name must fit in one path segment.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "logicalnetworks/{logicalNetwork}", ResponseFormat = WebMessageFormat.Json)]
        void DeleteLogicalNetwork(string logicalNetwork);

        /// <summary>
        /// The return type is object, so the serializer relies on the five listed list types. A
        /// returned list of any other type fails to serialize.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20120304.LogicalNetworkList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.LogicalNetworkList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.LogicalNetworkList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20131013.LogicalNetworkList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.LogicalNetworkList))]
        [WebGet(UriTemplate = "logicalnetworks", ResponseFormat = WebMessageFormat.Json)]
        object EnumerateLogicalNetwork();

        /// <summary>
        /// Same pattern as the enumeration: the object result must be one of the four
        /// LogicalNetwork types listed.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.LogicalNetwork))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.LogicalNetwork))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20131013.LogicalNetwork))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.LogicalNetwork))]
        [WebGet(UriTemplate = "logicalnetworks/{logicalNetwork}", ResponseFormat = WebMessageFormat.Json)]
        object GetLogicalNetwork(string logicalNetwork);

        /// <summary>
        /// The query key firewall is bound to firewallAction and sent alongside the v20140410
        /// request body. The declared LogicalNetworkBase result is filled by one of the four known
        /// types.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "logicalnetworks/{logicalNetwork}?firewall={firewallAction}", ResponseFormat = WebMessageFormat.Json)]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.LogicalNetwork))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.LogicalNetwork))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20131013.LogicalNetwork))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.LogicalNetwork))]
        WebConnector.Models.Responses.v20121020.LogicalNetworkBase UpdateOrCreateLogicalNetwork(string logicalNetwork, string firewallAction, WebConnector.Models.Requests.v20140410.UpdateOrCreateLogicalNetwork req);

        #endregion

        #region Monitoring

        /// <summary>
        /// This read uses POST, so the v20110902 request parameters travel in the body rather than
        /// in the URL.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "monitoring", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.PerformanceDataList GetPerformanceData(WebConnector.Models.Requests.v20110902.GetPerformanceData req);

        #endregion

        #region PlacementRestriction

        /// <summary>
        /// Both the method and the template are the wildcard "*", so this matches any verb on any
        /// path. WCF tries the more specific templates and methods first, so only unmatched
        /// requests fall through to here, such as PATCH hosts/web01 or GET on an unknown path.
        /// </summary>
        [OperationContract, WebInvoke(Method = "*", UriTemplate = "*", ResponseFormat = WebMessageFormat.Json)]
        void MethodNotAllowed();

        /// <summary>
        /// All six filters are query values, and the all key is bound to the bool deleteAll. An
        /// absent all value arrives as false, and text that is not a bool fails conversion before
        /// the call.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "placementrestrictions?group={group}&source={source}&sourcetype={sourceType}&target={target}&targettype={targetType}&all={deleteAll}", ResponseFormat = WebMessageFormat.Json)]
        void DeletePlacementRestriction(string group, string source, string sourceType, string target, string targetType, bool deleteAll);

        [OperationContract, WebGet(UriTemplate = "placementrestrictions?group={group}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20151201.PlacementRestrictionList EnumeratePlacementRestriction(string group);

        /// <summary>
        /// Unlike most UpdateOrCreate operations here, this one posts to the collection path with
        /// no name in the URL. Whatever identifies the restriction travels in the request body.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "placementrestrictions", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20151201.PlacementRestriction UpdateOrCreatePlacementRestriction(WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction req);

        #endregion

        #region ResourcePool

        /// <summary>
        /// The wildcard passes nested pool paths whole: DELETE resourcepools/root/sub gives
        /// "root/sub".
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "resourcepools/{*resourcePool}", ResponseFormat = WebMessageFormat.Json)]
        void DeleteResourcePool(string resourcePool);

        /// <summary>
        /// This returns object, with two possible list types. The bare path comes here, while the
        /// ?group= form further down goes to EnumerateResourcePoolByGroup.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20110902.ResourcePoolList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20141225.ResourcePoolList))]
        [WebGet(UriTemplate = "resourcepools", ResponseFormat = WebMessageFormat.Json)]
        object EnumerateResourcePool();

        /// <summary>
        /// The declared base is the v20110902 ResourcePoolCompound. The implementation may return a
        /// v20121020 or v20140410 ResourcePoolCompound, or the v20141225
        /// ResourcePoolCompoundDetail, with any path depth that the wildcard accepts.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.ResourcePoolCompound))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.ResourcePoolCompound))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20141225.ResourcePoolCompoundDetail))]
        [WebGet(UriTemplate = "resourcepools/{*resourcePool}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20110902.ResourcePoolCompound GetResourcePool(string resourcePool);

        /// <summary>
        /// This uses the same object result and the same two list types as the unfiltered
        /// enumeration. The group comes from the query.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20110902.ResourcePoolList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20141225.ResourcePoolList))]
        [WebGet(UriTemplate = "resourcepools?group={group}", ResponseFormat = WebMessageFormat.Json)]
        object EnumerateResourcePoolByGroup(string group);

        /// <summary>
        /// A PUT with exactly two segments reaches this operation, so resourcepools/root/sub passes
        /// rootPool "root" and subPool "sub". Unlike GET and DELETE, it cannot take a deeper path.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "resourcepools/{rootPool}/{subPool}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20141225.ResourcePoolCompoundDetail UpdateOrCreateSubResourcePool(string rootPool, string subPool, WebConnector.Models.Requests.v20141225.UpdateOrCreateSubResourcePool req);

        /// <summary>
        /// A PUT with one segment addresses a root pool. It returns the same detail type as the
        /// sub-pool PUT.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "resourcepools/{rootPool}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20141225.ResourcePoolCompoundDetail UpdateOrCreateResourcePool(string rootPool, WebConnector.Models.Requests.v20141225.UpdateOrCreateResourcePool req);

        #endregion

        #region RestrictionGroup

        /// <summary>
        /// The restriction group name is in the path and the owning group is in the query. GET uses
        /// the same pair.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "restrictiongroups/{restrictionGroup}?group={group}", ResponseFormat = WebMessageFormat.Json)]
        void DeleteRestrictionGroup(string restrictionGroup, string group);

        [OperationContract, WebGet(UriTemplate = "restrictiongroups/{restrictionGroup}?group={group}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20151201.RestrictionGroup GetRestrictionGroup(string restrictionGroup, string group);

        [OperationContract, WebGet(UriTemplate = "restrictiongroups?group={group}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20151201.RestrictionGroupList EnumerateRestrictionGroup(string group);

        /// <summary>
        /// Here the body carries the v20151201 definition, and the name comes from the path.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "restrictiongroups/{restrictionGroup}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20151201.RestrictionGroup UpdateOrCreateRestrictionGroup(string restrictionGroup, WebConnector.Models.Requests.v20151201.UpdateOrCreateRestrictionGroup req);

        #endregion

        #region Software

        [OperationContract, WebGet(UriTemplate = "softwares", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20140410.SoftwareList EnumerateSoftware();

        /// <summary>
        /// The software name is a single path segment, and dpm comes from the query. It arrives
        /// null when left out.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "softwares/{software}?dpm={dpm}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20140410.Software GetSoftware(string software, string dpm);

        #endregion

        #region StoragePool

        /// <summary>
        /// This follows the disk volume update: array and pool are in the path, the serial number
        /// is in the query, and new properties are in the body.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "storagepools/{diskArray}/{storagePool}?serialNumber={serialNumber}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.StoragePool UpdateStoragePoolProperty(string diskArray, string storagePool, string serialNumber, WebConnector.Models.Requests.v20141225.UpdateStoragePoolProperty req);

        #endregion

        #region Subsystem

        [OperationContract, WebGet(UriTemplate = "subsystems/{subsystemId}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20160708.Subsystem GetSubsystem(string subsystemId);

        /// <summary>
        /// The type query filters the list. The single-item GET above takes the id from the path.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "subsystems?type={type}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20160708.SubsystemList EnumerateSubsystem(string type);

        #endregion

        #region Template

        /// <summary>
        /// This returns object, so the runtime list must be one of the two TemplateList types.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.TemplateList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.TemplateList))]
        [WebGet(UriTemplate = "templates", ResponseFormat = WebMessageFormat.Json)]
        object EnumerateTemplate();

        /// <summary>
        /// The literal hostsystems path matches here rather than the wildcard GetHostSystem
        /// template. The result must be one of the three HostSystemList types.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.HostSystemList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20131013.HostSystemList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.HostSystemList))]
        [WebGet(UriTemplate = "hostsystems", ResponseFormat = WebMessageFormat.Json)]
        object EnumerateHostSystem();

        /// <summary>
        /// The template name takes one segment, and image and hostsystem come from the query. The
        /// declared TemplateDetailBase is filled by one of the two TemplateDetail types.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20121020.TemplateDetail))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20140410.TemplateDetail))]
        [WebGet(UriTemplate = "templates/{template}?image={image}&hostsystem={hostSystem}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20121020.TemplateDetailBase GetTemplate(string template, string image, string hostSystem);

        #endregion

        #region DiskArray

        [OperationContract, WebGet(UriTemplate = "diskarrays", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.DiskArrayList EnumerateDiskArray();

        /// <summary>
        /// This returns object, with the v20130406 and v20141225 DiskVolumeList as the only allowed
        /// types. Adding a segment after the array turns the request into a volume address, which
        /// only the PUT above accepts.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20130406.DiskVolumeList))]
        [ServiceKnownType(typeof(WebConnector.Models.Responses.v20141225.DiskVolumeList))]
        [WebGet(UriTemplate = "diskvolumes/{diskArray}?serialNumber={serialNumber}", ResponseFormat = WebMessageFormat.Json)]
        object EnumerateDiskVolume(string diskArray, string serialNumber);

        /// <summary>
        /// Storage pools are listed per array, keyed by the array segment and the serialNumber
        /// query value in the same way as disk volumes.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "storagepools/{diskArray}?serialNumber={serialNumber}", ResponseFormat = WebMessageFormat.Json)]
        WebConnector.Models.Responses.v20130406.StoragePoolList EnumerateStoragePool(string diskArray, string serialNumber);

        #endregion

    }
}
