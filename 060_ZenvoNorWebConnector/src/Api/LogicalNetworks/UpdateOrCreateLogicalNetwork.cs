/*
 * Creates or updates a logical network by name and returns it in the response shape of the API
 * version in use. UpdateOrCreateLogicalNetwork2 holds the shared flow: validate, look up, update
 * or create, ApplyNetworkSetting, set the status, then read back through GetLogicalNetwork. The
 * subclasses only override these hooks. UpdateOrCreateLogicalNetwork4 adds a firewall action taken
 * from the second constructor argument, checked during validation and applied after the network is
 * saved. Every class takes the v20140410 request model.
 */
using System.Net;

using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20140410;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Api.LogicalNetworks
{
    [SupportedVersion( ApiVersion.v20121020, ApiVersion.v20121020 )]
    class UpdateOrCreateLogicalNetwork2 : WebOperationBase<LogicalNetworkBase>
    {
        public string LogicalNetwork { get; set; }
        public ZenvoNor.WebConnector.Models.Requests.v20140410.UpdateOrCreateLogicalNetwork Request { get; set; }
        /// <summary>
        /// This is fetched once in the constructor and shared by InvokeImpl and every hook.
        /// </summary>
        internal INetworkLogic Logic { get; set; }

        /// <summary>
        /// The dummy argument is never read. The second parameter is where
        /// UpdateOrCreateLogicalNetwork4 takes its firewall action.
        /// </summary>
        public UpdateOrCreateLogicalNetwork2( string logicalNetwork, string dummy, UpdateOrCreateLogicalNetwork req )
        {
            this.LogicalNetwork = logicalNetwork;
            this.Request = req;
            this.Logic = this.LogicFactory.Get<INetworkLogic>();
        }

        /// <summary>
        /// This is virtual so that UpdateOrCreateLogicalNetwork4 can add its firewall check after
        /// these base checks.
        /// </summary>
        internal virtual void ValidateParameters()
        {
            if ( this.LogicalNetwork.IsBlank() )
            {
                throw new HttpBadRequestException( "Missing logicalNetwork parameter." );
            }
            if ( this.Request == null )
            {
                throw new HttpBadRequestException( "Missing request body." );
            }
        }
        internal override LogicalNetworkBase InvokeImpl()
        {
            this.ValidateParameters();
            HttpStatusCode httpStat;
            // A non-null result means the network exists and selects the update branch; null means
            // it will be created.
            var network = this.Logic.FindNetworkSettingByName( this.LogicalNetwork );
            if ( network != null )
            {
                this.Logger.Info( "Update LogicalNetwork = {0}", this.LogicalNetwork );
                LogicalNetworkValidator.Validate( this.Request, true );
                this.Logic.UpdateLogicalNetwork( network, this.Request, this.MinSupportedApiVersion );
                httpStat = HttpStatusCode.OK;
                // ApplyNetworkSetting and the read-back then look the network up by this stored
                // name instead of the path value.
                this.LogicalNetwork = network.Network.Name;     // use exact name.
            }
            else
            {
                this.Logger.Info( "Create LogicalNetwork = {0}", this.LogicalNetwork );
                LogicalNetworkValidator.Validate( this.Request, false );
                this.Logic.CreateLogicalNetwork( this.LogicalNetwork, this.Request, this.MinSupportedApiVersion );
                httpStat = HttpStatusCode.Created;
            }
            // This runs after the save on both branches, so a firewall change acts on the network
            // as just stored. In the base class the hook does nothing.
            this.ApplyNetworkSetting();
            this.HttpStatusCode = httpStat;
            return this.GetLogicalNetwork( this.LogicalNetwork );
        }

        internal virtual void ApplyNetworkSetting()
        {
        }

        /// <summary>
        /// Each version class overrides this to return its own model; for example,
        /// UpdateOrCreateLogicalNetwork5 calls GetLogicalNetwork5.
        /// </summary>
        internal virtual LogicalNetworkBase GetLogicalNetwork( string name )
        {
            return this.Logic.GetLogicalNetwork2( name );
        }
    }

    [SupportedVersion( ApiVersion.v20130406, ApiVersion.v20130406 )]
    class UpdateOrCreateLogicalNetwork3 : UpdateOrCreateLogicalNetwork2
    {
        public UpdateOrCreateLogicalNetwork3( string logicalNetwork, string dummy, UpdateOrCreateLogicalNetwork req )
            : base( logicalNetwork, null, req )
        { }
        internal override LogicalNetworkBase GetLogicalNetwork( string name )
        {
            return this.Logic.GetLogicalNetwork3( name );
        }
    }

    [SupportedVersion( ApiVersion.v20131013, ApiVersion.v20131013 )]
    class UpdateOrCreateLogicalNetwork4 : UpdateOrCreateLogicalNetwork3
    {
        public string FirewallAction { get; set; }
        /// <summary>
        /// The constructor stores firewallAction itself and passes null to the base, whose second
        /// parameter is ignored.
        /// </summary>
        public UpdateOrCreateLogicalNetwork4( string logicalNetwork, string firewallAction, UpdateOrCreateLogicalNetwork req )
            : base( logicalNetwork, null, req )
        {
            this.FirewallAction = firewallAction;
        }
        internal override void ValidateParameters()
        {
            base.ValidateParameters();
            // Parsing the action here, before InvokeImpl touches the network, means any exception
            // SafeToEnum raises for a bad firewall value comes before anything is updated or
            // created.
            var tAction = this.FirewallAction.SafeToEnum<TriBool>( "firewall" );
        }
        internal override void ApplyNetworkSetting()
        {
            var tAction = this.FirewallAction.SafeToEnum<TriBool>( "firewall" );
            // TriBool.None leaves the firewall untouched.
            if ( tAction == TriBool.None )
            {
                return;
            }
            // The network is read again by its current name, so the firewall state is that of the
            // just-saved network. If it has no firewall settings, there is nothing to change.
            NetworkSetting network = this.Logic.GetNetworkSettingByName( this.LogicalNetwork );
            if ( network.FirewallSettings.IsEmpty() )
            {
                return;
            }
            // Only the first firewall setting is looked at.
            FirewallSetting firewallSetting = network.FirewallSettings[ 0 ];
            // Enable on an enabled setting reapplies it, and Enable on a disabled one calls
            // UpdateFirewallSettingStatus. Disable on an enabled one makes the same
            // UpdateFirewallSettingStatus call, and Disable on a disabled one only logs.
            switch ( tAction )
            {
                case TriBool.Enable:
                    if ( firewallSetting.EnableFlag )
                    {
                        this.Logger.Info( "Reapply firewall setting: {0}", network.Network.Name );
                        this.Client.ReapplyFirewallSetting( network.Network.Identifier );
                    }
                    else
                    {
                        this.Logger.Info( "Enable firewall setting: {0}", network.Network.Name );
                        this.Client.UpdateFirewallSettingStatus( network.Network.Identifier );
                    }
                    break;
                case TriBool.Disable:
                    if ( firewallSetting.EnableFlag )
                    {
                        this.Logger.Info( "Disable firewall setting: {0}", network.Network.Name );
                        this.Client.UpdateFirewallSettingStatus( network.Network.Identifier );
                    }
                    else
                    {
                        this.Logger.Info( "Firewall setting already disabled: {0}", network.Network.Name );
                    }
                    break;
                // Any TriBool value other than None, Enable or Disable ends here with
                // HttpInvalidArgumentException. The network has already been saved at this point.
                default:
                    throw new HttpInvalidArgumentException( string.Format( "Invalid firewall parameter: {0}", this.FirewallAction ) );
            }
        }
        internal override LogicalNetworkBase GetLogicalNetwork( string name )
        {
            return this.Logic.GetLogicalNetwork4( name );
        }
    }

    [SupportedVersion( ApiVersion.v20140410, ApiVersion.v20160708 )]
    class UpdateOrCreateLogicalNetwork5 : UpdateOrCreateLogicalNetwork4
    {
        public UpdateOrCreateLogicalNetwork5( string logicalNetwork, string firewallAction, UpdateOrCreateLogicalNetwork req )
            : base( logicalNetwork, firewallAction, req )
        {
        }
        internal override LogicalNetworkBase GetLogicalNetwork( string name )
        {
            return this.Logic.GetLogicalNetwork5( name );
        }
    }
}
