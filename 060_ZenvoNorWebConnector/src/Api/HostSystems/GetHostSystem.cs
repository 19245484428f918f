using System.Runtime.CompilerServices;
using ZenvoNor.WebConnector.Api.HostSystems;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using ZenvoNor.WebConnector.Models.Responses.v20140410;

namespace ZenvoNor.WebConnector.Api.HostSystems
{
    /// <summary>
    /// Instance class for GetHostSystem
    /// </summary>
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20130406)]
    internal class GetHostSystem : WebOperationBase<HostSystemDetailBase>
    {
        /// <summary>
        /// Hostsystem name
        /// </summary>
        /// <value>
        /// It is set if a host system has already configured on SigmaSystemCenter
        /// </value>
        public string HostSystem { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostSystem(string hostSystem)
        {
            HostSystem = hostSystem;
        }

        /// <summary>
        /// Calls if Http_Get /hostsystems is called on TALTANOR.
        /// </summary>
        internal override HostSystemDetailBase InvokeImpl()
        {
            // A blank name is rejected here, before any logic object is fetched, so the caller
            // gets a bad request and not whatever the logic layer would do with an empty name.
            if (HostSystem.IsBlank())
            {
                throw new HttpBadRequestException("Missing hostsystem parameter.");
            }

            // The logic object is fetched on each call and passed in, so subclasses only choose
            // which logic method to call and share this check.
            var vmsLogic = LogicFactory.Get<IVmsLogic>();
            return GetHostSystemImpl(vmsLogic, HostSystem);
        }

        /// <summary>
        /// Calls the method ZenvoNor.WebConnector.Logics.IVmsLogic.GetHostSystem(System.String).
        /// </summary>
        internal virtual HostSystemDetailBase GetHostSystemImpl(IVmsLogic vmsLogic, string hostSystem)
        {
            // Versions v20121020 to v20130406 use this call; each subclass narrows the version
            // range and overrides only this method.
            return vmsLogic.GetHostSystem(hostSystem);
        }
    }

    /// <summary>
    /// Instance class for GetHostSystem2
    /// </summary>
    [SupportedVersion(ApiVersion.v20131013, ApiVersion.v20131013)]
    internal class GetHostSystem2 : GetHostSystem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostSystem2(string hostSystem) : base(hostSystem)
        {
        }

        /// <summary>
        /// Calls the method ZenvoNor.WebConnector.Logics.IVmsLogic.GetHostSystem2(System.String).
        /// </summary>
        internal override HostSystemDetailBase GetHostSystemImpl(IVmsLogic vmsLogic, string hostSystem)
        {
            // Serves only v20131013, as the range in the attribute shows.
            return vmsLogic.GetHostSystem2(hostSystem);
        }
    }

    /// <summary>
    /// Instance class for GetHostSystem3
    /// </summary>
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal class GetHostSystem3 : GetHostSystem2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHostSystem3(string hostSystem) : base(hostSystem)
        {
        }

        /// <summary>
        /// Calls the method ZenvoNor.WebConnector.Logics.IVmsLogic.GetHostSystem3(System.String).
        /// </summary>
        internal override HostSystemDetailBase GetHostSystemImpl(IVmsLogic vmsLogic, string hostSystem)
        {
            // Serves v20140410 through v20160708; a newer shape needs a new subclass, not an edit
            // here, so older versions keep their responses.
            return vmsLogic.GetHostSystem3(hostSystem);
        }
    }
}
