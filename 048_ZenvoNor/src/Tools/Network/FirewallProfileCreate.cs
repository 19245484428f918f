/*
 * Creates a firewall profile from the command line. ParseParams takes the profile name and an
 * optional description, and Invoke checks the existing profiles for the same name before asking
 * the proxy to create the new one. ParseParams must run first because it fills the two fields that
 * Invoke reads. Parse errors are reported through ParameterCheckErrorString and a false return,
 * while a duplicate name surfaces as an ArgumentException from Invoke.
 */
using System;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Network
{
    [Command("firewallprofile create", Help = "COMMANDFirewallProfileCreate", Description = "TargetFirewallProfileCreate")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 3, Options = new string[] { "-description" })]
    internal class FirewallProfileCreate : CommandBase
    {
        #region Private fields
        // Set from the first positional parameter; it stays empty until ParseParams succeeds.
        private string FirewallProfileName = String.Empty;

        // Remains empty when -description is not given, so the profile is then created with an
        // empty description.
        private string Description = String.Empty;

        private const string PROFILENAME = "ProfileName";
        private const string OPTION_DESCRIPTION = "-description";
        #endregion

        #region Protected overrides

        protected override bool ParseParams(string[] args)
        {
            // Only one positional parameter is accepted here: two or more fail with the
            // parameter-count error, and zero fails as an omitted profile name.
            if (this.CommandParams.Length >= 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            else if (this.CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, PROFILENAME);
                return false;
            }

            FirewallProfileName = this.CommandParams[0];

            if (OptionParamTable.ContainsKey(OPTION_DESCRIPTION))
            {
                // -description given without a value is reported as an option error.
                if (OptionParamTable[OPTION_DESCRIPTION].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OPTION_DESCRIPTION);
                    return false;
                }

                // A description longer than 255 characters is rejected; exactly 255 characters
                // passes.
                if (OptionParamTable[OPTION_DESCRIPTION][0].Length > 255)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, OPTION_DESCRIPTION, OptionParamTable[OPTION_DESCRIPTION][0]);
                    return false;
                }

                Description = OptionParamTable[OPTION_DESCRIPTION][0];
            }

            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            // Runs before the profile object is built, so a duplicate name stops the command
            // before the create call is made.
            CheckDuplicateFirewallProfile(FirewallProfileName);            

            FirewallProfile profile = new FirewallProfile();
            profile.Name = FirewallProfileName;
            profile.Description = Description;

            Context.Instance.Proxy.CreateFirewallProfile(profile);

            Logger.CompleteMessage();
            return null;
        }

        #endregion
        #region Private method
        /// <summary>
        /// Checks firewall profile already exist.
        /// </summary>
        /// <param name="profileName">FirewallProfile Name.</param>
        private void CheckDuplicateFirewallProfile(string profileName)
        {
            // Get all firewall profiles
            FirewallProfile[] profiles = Context.Instance.Proxy.EnumerateFirewallProfile();
                        
            foreach (FirewallProfile profile in profiles)
            {                
                // String == is an ordinal, case-sensitive comparison, so "Web" and "web" count as
                // different names here.
                if (profile.Name == profileName)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, PROFILENAME, profileName));
                }
            }
        }
        #endregion
    }
}
