/*
 * Deletes one firewall profile by name. ParseParams stores the single positional parameter, and
 * Invoke resolves it to a profile through NetworkUtility, throwing an ArgumentException when none
 * is found, then passes that profile's identifier to the proxy's delete call.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    [Command("firewallprofile delete", Help = "COMMANDFirewallProfileDelete", Description = "TargetFirewallProfileDelete")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    internal class FirewallProfileDelete : CommandBase
    {
        #region Private fields
        private string FirewallProfileName = String.Empty;
        private const string PROFILENAME = "ProfileName";
        #endregion

        #region Protected Overrides
        
        protected override bool ParseParams(string[] args)
        {
            // No count check is done here; the command attributes declare a minimum and maximum of
            // one parameter.
            FirewallProfileName = this.CommandParams[0];
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            FirewallProfile profile = NetworkUtility.GetFirewallProfile(FirewallProfileName);

            if (profile == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotDefined , PROFILENAME, FirewallProfileName));
            }


            // The delete call takes an array of identifiers, so the single identifier is wrapped
            // in a one-element array.
            Guid[] identifiers = { profile.Identifier };
            Context.Instance.Proxy.DeleteFirewallProfile(identifiers);

            Logger.CompleteMessage();
            return null;
        }

        #endregion
  }
}
