/*
 * Returns performance data for one host through a fixed chain in which each step feeds the next.
 * The request is validated and the host is resolved from its designator. The monitoring profile of
 * the host's owner group then decides whether monitoring is on; if it is off, the operation logs a
 * warning and answers 204 with no body. Otherwise the profile gives an endpoint, and the endpoint
 * plus the server definition give a node path. Query specs are built from these and the request,
 * and the fetched series are converted into the response list.
 */
using System.Net;

using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Api.Hosts;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using Performance = Caltetix.SystemMonitor.Performance;

namespace ZenvoNor.WebConnector.Api.Monitoring
{
    [SupportedVersion( ApiVersion.v20110902, ApiVersion.v20160708 )]
    internal class GetPerformanceData : WebOperationBase<PerformanceDataList>
    {
        public ZenvoNor.WebConnector.Models.Requests.v20110902.GetPerformanceData Request { get; set; }

        public GetPerformanceData( ZenvoNor.WebConnector.Models.Requests.v20110902.GetPerformanceData req )
        {
            this.Request = req;
        }
        internal override PerformanceDataList InvokeImpl()
        {
            if ( this.Request == null )
            {
                throw new HttpBadRequestException( "Missing request body." );
            }
            GetPerformanceDataValidator.Validate( this.Request );

            var hostLogic = this.LogicFactory.Get<IHostLogic>();
            var groupLogic = this.LogicFactory.Get<IGroupLogic>();
            var montenanceLogic = this.LogicFactory.Get<IMonitoringLogic>();

            var host = hostLogic.GetHostDetailByHostDesignator( this.Request.Host );
            this.Logger.Info( "Host = {0}", host );

            // The profile is looked up by the host's owner group id, not by the host itself.
            var monitoringProfile = montenanceLogic.GetMonitoringProfileByGroupId( host.ServerDefinition.OwnerGroupId );
            if ( !montenanceLogic.IsMonitoringEnabled( monitoringProfile ) )
            {
                var groupFullPath = groupLogic.GetGroupFullPath( host.ServerDefinition.OwnerGroupId );
                this.Logger.Warn( "Performance monitoring not enabled: {0} (group={1})", this.Request.Host, groupFullPath );
                // Disabled monitoring is not treated as an error: the caller gets 204 and a null
                // result. The group's full path is fetched only for the warning line.
                this.HttpStatusCode = HttpStatusCode.NoContent;
                return null;
            }

            var endPoint = new SysmonEndPoint( monitoringProfile );
            var nodePath = montenanceLogic.MakeSysmonNodePath( endPoint, host.ServerDefinition );
            this.Logger.Info( "Sysmon nodepath = {0}", nodePath );

            var querySpecList = montenanceLogic.CreateQuerySpecs( endPoint, nodePath, this.Request );

            var seriesList = montenanceLogic.GetPerformanceDataSeries( endPoint, querySpecList );

            return montenanceLogic.ConvertPerformanceData( this.Request.Host, seriesList );
        }
    }
}
