/*
 * Creates or updates one placement restriction from a request body and returns the stored
 * restriction. The body is validated and logged, then a RestrictionDesignator is built whose
 * target fields depend on the restriction type. That designator is used to find an existing
 * restriction, which is then updated, or a new one is created. Both branches end by enabling
 * restrictions for the request's group and reading the result back with the same designator.
 */
using System;
using System.Net;

using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20151201;
using ZenvoNor.WebConnector.Models.Responses.v20151201;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Api.PlacementRestrictions
{
    [SupportedVersion( ApiVersion.v20151201, ApiVersion.v20160708 )]
    class UpdateOrCreatePlacementRestriction : WebOperationBase<PlacementRestriction>
    {
        public ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction Request { get; set; }

        public UpdateOrCreatePlacementRestriction(ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction req)
        {
            this.Request = req;
        }

        internal override PlacementRestriction InvokeImpl()
        {
            if ( this.Request == null )
            {
                throw new HttpBadRequestException( "Missing request body." );
            }
            PlacementRestrictionValidator.Validate( this.Request );
            this.Logger.Info( "Group = {0}", this.Request.Group );
            this.Logger.Info( "Type = {0}", this.Request.Type );
            this.Logger.Info( "Source = {0}", this.Request.Source );
            this.Logger.Info( "SourceType = {0}", this.Request.SourceType );
            this.Logger.Info( "Target = {0}", this.Request.Target );
            this.Logger.Info( "TargetType = {0}", this.Request.TargetType );
            this.Logger.Info( "Priority = {0}", this.Request.Priority );
            this.Logger.Info( "Force = {0}", this.Request.Force );
            this.Logger.Info( "Weak = {0}", this.Request.Weak );

            // The target starts as null with type None, so for every type other than Pinned the
            // designator identifies a restriction by group and source only.
            var designator = new RestrictionDesignator( 
                this.Request.Group, 
                this.Request.Source,
                this.Request.SourceType.ToEnum<WebRestrictionItemType>( "SourceType" ),
                null, WebRestrictionItemType.None );

            var restrictionType = this.Request.Type.ToEnum<RestrictionType>( "Type" );
            // For example, Type Pinned with a Target and a TargetType fills both target fields, so
            // the lookup and the read-back also match on the target.
            if ( restrictionType == RestrictionType.Pinned )
            {
                designator.Target = this.Request.Target;
                designator.TargetType = this.Request.TargetType.ToEnum<WebRestrictionItemType>( "TargetType" );
            }
            // Equal and NotEqual accept only a source of type RestrictionGroup. Any other source
            // type throws HttpInvalidRestrictionItemException before the logic is fetched.
            if ( restrictionType == RestrictionType.Equal || restrictionType == RestrictionType.NotEqual )
            {
                if ( designator.SourceType != WebRestrictionItemType.RestrictionGroup )
                {
                    throw new HttpInvalidRestrictionItemException( "Source", WebRestrictionItemType.RestrictionGroup, designator.SourceType );
                }
            }

            var logic = this.LogicFactory.Get<IPlacementRestrictionLogic>();
            var pr = logic.FindPlacementRestriction( designator );
            if ( pr != null )
            {
                this.Logger.Info( "Update PlacementRestriction" );
                // The update works on the found restriction and the raw request, while the create
                // call below takes the designator instead.
                logic.UpdatePlacementRestriction( pr, this.Request );
                this.HttpStatusCode = HttpStatusCode.OK;
            }
            else
            {
                this.Logger.Info( "Create PlacementRestriction" );
                logic.CreatePlacementRestriction( designator, this.Request );
                this.HttpStatusCode = HttpStatusCode.Created;
            }

            // This runs on both branches, after the save, for the group named in the request.
            logic.EnablePlacementRestriction( this.Request.Group );

            // The read-back uses the same designator, so the response shows what the logic stored
            // rather than the request.
            return logic.GetPlacementRestriction( designator );
        }
    }
}
