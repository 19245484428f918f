using System;
using ZenvoNor.WebConnector.Api.Hosts;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20121020;

namespace ZenvoNor.WebConnector.Api.Hosts
{
    /// <summary>
    /// GetHostDetail operations class.
    /// </summary>
    /// <remarks>
    /// All versions before v20121020 return XenServer IP address as pool detail.
    /// </remarks>
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20121020)]
    internal class GetHostDetail : WebOperationBase<HostDetailBase>
    {
        /// <summary>
        /// Host MAC address or reserved host name
        /// </summary>
        /// <value>
        /// It is set if a host has already configured in SCVMM.
        /// </value>
        public string Host { get; set; }

        /// <summary>
        /// IHostLogic interface
        /// </summary>
        public IHostLogic HostLogic { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostDetail(string host)
        {
            Host = host;
            // The logic is resolved in the constructor, not per call, so it is shared by every
            // subclass override and can be replaced through the property before invoking.
            HostLogic = LogicFactory.Get<IHostLogic>();
        }

        /// <summary>
        /// Get the host information
        /// </summary>
        /// <returns></returns>
        internal virtual HostDetailBase GetHostDetailImpl()
        {
            // Each subclass replaces only this call; the blank check in InvokeImpl stays common to
            // all versions.
            return HostLogic.GetHostDetail(Host);
        }

        /// <summary>
        /// Calls the method ZenvoNor.WebConnector.Logics.IHostLogic.GetHostDetail(System.String).
        /// </summary>
        internal override HostDetailBase InvokeImpl()
        {
            // Blank host means no MAC address or host name to look up, which is treated as a
            // client error and not passed on to the logic layer.
            if (Host.IsBlank())
            {
                throw new HttpBadRequestException("Missing host parameter.");
            }

            return GetHostDetailImpl();
        }
    }

    /// <summary>
    /// GetHostDetail operations class.
    /// </summary>
    /// <remarks>
    /// v20130406 and later return AVM or XenServer IP address as pool detail.
    /// </remarks>
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20130406)]
    internal class GetHostDetail2 : GetHostDetail
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostDetail2(string host) : base(host)
        {
        }

        /// <summary>
        /// Get the host information
        /// </summary>
        /// <returns></returns>
        internal override HostDetailBase GetHostDetailImpl()
        {
            // Serves only v20130406.
            return HostLogic.GetHostDetail2(Host);
        }
    }

    /// <summary>
    /// GetHostDetail operations class.
    /// </summary>
    /// <remarks>
    /// v20131013 and later seek CPU, Memory capacity from Physical World (r)
    /// </remarks>
    [SupportedVersion(ApiVersion.v20131013, ApiVersion.v20131013)]
    internal class GetHostDetail3 : GetHostDetail2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostDetail3(string host) : base(host)
        {
        }

        /// <summary>
        /// Get the host information
        /// </summary>
        /// <returns></returns>
        internal override HostDetailBase GetHostDetailImpl()
        {
            // Serves only v20131013.
            return HostLogic.GetHostDetail3(Host);
        }
    }

    /// <summary>
    /// GetHostDetail operations class.
    /// </summary>
    /// <remarks>
    /// v20140410 and later contains isVirtualDiskBootable and hostGroupName in the response
    /// </remarks>
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20141225)]
    internal class GetHostDetail4 : GetHostDetail3
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostDetail4(string host) : base(host)
        {
        }

        /// <summary>
        /// Get the host information
        /// </summary>
        /// <returns></returns>
        internal override HostDetailBase GetHostDetailImpl()
        {
            // Serves v20140410 through v20141225; v20151201 onward goes to GetHostDetail5, so the
            // two ranges must not overlap.
            return HostLogic.GetHostDetail4(Host);
        }
    }

    /// <summary>
    /// GetHostDetail operations class.
    /// </summary>
    /// <remarks>
    /// v20151201 and later contain Id, IpAddress, HostName instead of HostId and IPv4Address
    /// </remarks>
    [SupportedVersion(ApiVersion.v20151201, ApiVersion.v20160708)]
    internal class GetHostDetail5 : GetHostDetail4
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostDetail5(string host) : base(host)
        {
        }

        /// <summary>
        /// Get the host information
        /// </summary>
        /// <returns></returns>
        internal override HostDetailBase GetHostDetailImpl()
        {
            // Serves v20151201 through v20160708, the newest range in this file.
            return HostLogic.GetHostDetail5(Host);
        }
    }
}
