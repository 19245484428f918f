/*
 * Deletes placement restrictions in a group that match an optional source and target, and answers
 * 204 with no body. Only Group is required. Source, Target and their types are logged and passed
 * on as given, with the two type strings turned into WebRestrictionItemType by SafeToEnum.
 * DeleteAll is handed to IPlacementRestrictionLogic together with the RestrictionDesignator built
 * from these values.
 */
using System.Net;

using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20151201;

namespace ZenvoNor.WebConnector.Api.PlacementRestrictions
{
    [SupportedVersion( ApiVersion.v20151201, ApiVersion.v20160708 )]
    class DeletePlacementRestriction : WebOperationBase<object>
    {
        public string Group { get; set; }
        public string Source { get; set; }
        public string SourceType { get; set; }
        public string Target { get; set; }
        public string TargetType { get; set; }
        public bool DeleteAll { get; set; }
        public DeletePlacementRestriction( string group, string source, string sourceType, string target, string targetType, bool deleteAll )
        {
            this.Group = group;
            this.Source = source;
            this.SourceType = sourceType;
            this.Target = target;
            this.TargetType = targetType;
            this.DeleteAll = deleteAll;
        }

        internal override object InvokeImpl()
        {
            // Group is the only parameter checked here. A blank group throws
            // HttpBadRequestException before anything is logged or parsed.
            if ( this.Group.IsBlank() )
            {
                throw new HttpBadRequestException( "Missing group parameter." );
            }
            this.Logger.Info( "Group = {0}", this.Group );
            this.Logger.Info( "Source = {0}", this.Source );
            this.Logger.Info( "SourceType = {0}", this.SourceType );
            this.Logger.Info( "Target = {0}", this.Target );
            this.Logger.Info( "TargetType = {0}", this.TargetType );
            this.Logger.Info( "DeleteAll = {0}", this.DeleteAll );
            // The labels "sourcetype" and "targettype" are passed to SafeToEnum with each value;
            // what happens to a blank or unknown type string is left to that helper.
            var designator = new RestrictionDesignator(
                this.Group,
                this.Source, this.SourceType.SafeToEnum<WebRestrictionItemType>( "sourcetype" ),
                this.Target, this.TargetType.SafeToEnum<WebRestrictionItemType>( "targettype" ) );
            var logic = this.LogicFactory.Get<IPlacementRestrictionLogic>();
            logic.DeletePlacementRestriction( designator, this.DeleteAll );
            this.HttpStatusCode = HttpStatusCode.NoContent;
            return null;
        }
    }
}
