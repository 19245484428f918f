/*
 * Lists the placement restrictions for one group. The Group value is logged and passed to
 * IPlacementRestrictionLogic, and the returned items are wrapped in a PlacementRestrictionList.
 */
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Responses.v20151201;

namespace ZenvoNor.WebConnector.Api.PlacementRestrictions
{
    [SupportedVersion( ApiVersion.v20151201, ApiVersion.v20160708 )]
    class EnumeratePlacementRestriction : WebOperationBase<PlacementRestrictionList>
    {
        public string Group { get; set; }

        public EnumeratePlacementRestriction( string group )
        {
            this.Group = group;
        }

        internal override PlacementRestrictionList InvokeImpl()
        {
            // No blank check is made, so a null or empty group reaches
            // EnumeratePlacementRestrictionList as is.
            this.Logger.Info( "Group = {0}", this.Group );
            var logic = this.LogicFactory.Get<IPlacementRestrictionLogic>();
            var ret = new PlacementRestrictionList { PlacementRestrictions = logic.EnumeratePlacementRestrictionList( this.Group ) };
            return ret;
        }
    }
}
