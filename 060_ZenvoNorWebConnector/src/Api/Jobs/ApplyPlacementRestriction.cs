/*
 * Applies an optimized placement rule to a server group as a job, optionally bound to one host.
 * After the null check and validation, the group designator is resolved to a server group model.
 * When a host is given, its designator is resolved to host information. Both identifiers go to the
 * client, and the base class turns the returned job ID into the response.
 */
using System;
using ZenvoNor.WebConnector.Api.Jobs;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20151201;
using ZenvoNor.WebConnector.Models.Requests.v20160708;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>
    /// Instance class for ApplyPlacementRestriction
    /// </summary>
    [SupportedVersion(ApiVersion.v20151201, ApiVersion.v20160708)]
    class ApplyPlacementRestriction : ExecuteJobOperationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ApplyPlacementRestriction(Models.Requests.v20151201.ApplyPlacementRestriction req)
        {
            Request = req;
        }

        #region properties
        /// <summary>
        /// Request entity
        /// </summary>
        public Models.Requests.v20151201.ApplyPlacementRestriction Request { get; set; }
        #endregion

        protected override string ExecuteJob()
		{
			if (Request == null)
                {
                    throw new HttpBadRequestException("Missing request body.");
                }
			// Validation runs before any logic lookup, so the group and host resolution below only
			// see a request the validator accepted.
			ApplyPlacementRestrictionValidator.Validate(Request);

			Logger.Info("Group = {0}", Request.Group);
			Logger.Info("Host = {0}", Request.Host);

			var groupLogic = LogicFactory.Get<IGroupLogic>();
			var hostLogic = LogicFactory.Get<IHostLogic>();
			ServerGroup serverGroup = groupLogic.GetVMServerModel(Request.Group);
			HostModels hostInfo = null;
			// Host is optional: when it is blank, hostInfo stays null and no host lookup is made.
			if (Request.Host.IsNotBlank())
			{	
				hostInfo = hostLogic.GetVMServerByHostDesignator(Request.Host);
			}
			Logger.Info("ApplyOptimizedPlacementRule: group={0} ({1}), host={2}", serverGroup.Name, serverGroup.Identifier, hostInfo);

			// With no host, Guid.Empty is passed in place of a host ID; for example, Host = ""
			// leads to ApplyOptimizedPlacementRule(serverGroup.Identifier, Guid.Empty).
			return Client.ApplyOptimizedPlacementRule(serverGroup.Identifier, hostInfo != null ? hostInfo.HostId : Guid.Empty);
		}
    }
}
