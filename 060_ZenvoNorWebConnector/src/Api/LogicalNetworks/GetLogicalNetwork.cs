/*
 * Reads one logical network by name, using four classes for successive API version ranges. Every
 * class inherits the LogicalNetwork property and ValidateParameter from GetLogicalNetwork2. Each
 * InvokeImpl runs that check first, then calls the matching numbered GetLogicalNetwork method on
 * INetworkLogic and returns the result as it comes.
 */
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Api.LogicalNetworks
{
    [SupportedVersion( ApiVersion.v20121020, ApiVersion.v20121020 )]
    class GetLogicalNetwork2 : WebOperationBase<object>
    {
        public string LogicalNetwork { get; set; }

        public GetLogicalNetwork2( string logicalNetwork )
        {
            this.LogicalNetwork = logicalNetwork;
        }

        /// <summary>
        /// All four classes share this check. A blank name throws HttpBadRequestException before
        /// any logic is fetched; otherwise the name is logged.
        /// </summary>
        internal void ValidateParameter()
        {
            if ( this.LogicalNetwork.IsBlank() )
            {
                throw new HttpBadRequestException( "Missing logicalNetwork parameter." );
            }
            this.Logger.Info( "LogicalNetwork = {0}", this.LogicalNetwork );
        }

        internal override object InvokeImpl()
        {
            this.ValidateParameter();
            var logic = this.LogicFactory.Get<INetworkLogic>();
            // The result is returned as object, so each version's model passes through without
            // needing a common type.
            return logic.GetLogicalNetwork2( this.LogicalNetwork );
        }
    }

    [SupportedVersion( ApiVersion.v20130406, ApiVersion.v20130406 )]
    class GetLogicalNetwork3 : GetLogicalNetwork2
    {
        public GetLogicalNetwork3( string logicalNetwork ) : base( logicalNetwork ) {}

        /// <summary>
        /// The subclasses replace the base InvokeImpl rather than calling it, so each version
        /// fetches its data once, through its own logic method.
        /// </summary>
        internal override object InvokeImpl()
        {
            this.ValidateParameter();
            var logic = this.LogicFactory.Get<INetworkLogic>();
            return logic.GetLogicalNetwork3( this.LogicalNetwork );
        }
    }

    [SupportedVersion( ApiVersion.v20131013, ApiVersion.v20131013 )]
    class GetLogicalNetwork4 : GetLogicalNetwork3
    {
        public GetLogicalNetwork4( string logicalNetwork ) : base( logicalNetwork ) { }

        internal override object InvokeImpl()
        {
            this.ValidateParameter();
            var logic = this.LogicFactory.Get<INetworkLogic>();
            return logic.GetLogicalNetwork4( this.LogicalNetwork );
        }
    }

    [SupportedVersion( ApiVersion.v20140410, ApiVersion.v20160708 )]
    class GetLogicalNetwork5 : GetLogicalNetwork4
    {
        public GetLogicalNetwork5( string logicalNetwork ) : base( logicalNetwork ) { }

        internal override object InvokeImpl()
        {
            this.ValidateParameter();
            var logic = this.LogicFactory.Get<INetworkLogic>();
            return logic.GetLogicalNetwork5( this.LogicalNetwork );
        }
    }
}
