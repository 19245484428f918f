/*
 * Handles the host profile create command. Depending on its options, it creates a named host
 * profile, clears parts of an existing one, or deletes one. ParseParams checks the profile name
 * and OS type, resolves an optional -private tenant and hands the other options to the base class.
 * It then looks the name up among the stored host profiles and saves the match's identifier in
 * profileId. Invoke chooses its request from profileId and deleteProfileFlag: create when
 * profileId is empty, otherwise update or delete the stored profile. ParameterLogging writes the
 * command line to the debug log with password values masked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Tools.Group;
using System.Globalization;
using ZenvoNor.Tools.Util;
namespace ZenvoNor.Tools.Profile
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The command answers to four names, and three of them are aliases of "hostprofile create".
    /// </summary>
    [Command("create hprofile", Alias = "hostprofile create")]
    [Command("create hostprofile", Alias = "hostprofile create")]
    [Command("hostprofile create", Help = "COMMANDHostProfileCreate", Description = "TargetHostProfileCreate")]
    [CommandConstants(MinParamNumber = 2, Options = new string[] { "-private", "-os", "-dns", "-extend", "-delete", "-dns4", "-dns6", "-wins4", "-osservice", "-account" })]
    [Command("hostprofilecreate", Alias = "hostprofile create")]
    [ConcealLog(Original = true)]
    class HostProfileCreate : SetHostProfile
    {
        #region const
        // The key under which OptionParamTable holds the -private option and its optional tenant
        // name.
        const string keyPrivate = "-private";
        // These are the three OS names accepted as the second positional parameter, and GetOsType
        // compares them ignoring case, so "LINUX" maps to OperatingSystemType.Linux.
        const string windows = "Windows";
        const string linux = "Linux";
        const string windows_client = "Windows-client";
        #endregion
        #region variable
        private string profileName = string.Empty;
        // Set by -private even when no tenant name follows, and on create it selects
        // ResourcePoolType.Tenant instead of ResourcePool.
        private bool isPrivate = false;
        // Stays empty unless -private names a tenant that is found, and it is copied into
        // osSetting.TenantId on create.
        private string tenantId = string.Empty;
        // Also read by EnumerateSysPrepFilePath to choose which group's sysprep paths are listed.
        protected ServerGroup tenant = null;
        #endregion
        protected override bool ParseParams(string[] args)
        {
            // Exactly two positional parameters are needed, the name and the OS type; each missing
            // one gets its own NotOmissible error, and a third gives the count error.
            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "ProfileName");
                return false;
            }
            if (CommandParams.Length < 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "OSType");
                return false;
            }
            if (CommandParams.Length > 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            profileName = CommandParams[0];
            string osName = CommandParams[1];
            OperatingSystemType osType = GetOsType(osName);
            if (osType == OperatingSystemType.None)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "OSType", osName);
                return false;
            }
            // Every OS type except Linux needs at least one option, so "hostprofile create web
            // Windows" alone fails with the count error, while the same line with Linux passes.
            if (osType != OperatingSystemType.Linux && OptionParamTable.Count == 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            // The new group carries only the OS type, which Invoke copies into a default osSetting
            // when no -os option was given.
            targetGroup = new ServerGroup();
            targetGroup.OperatingSystemType = osType;
            source = ProfileSource.NamedHostProfile;
            // -private parameter
            if (OptionParamTable.ContainsKey(keyPrivate))
            {
                isPrivate = true;
                // -private with no value marks the profile private without a tenant; with one
                // value it names the tenant, and more than one value is a format error.
                if (OptionParamTable[keyPrivate].Length > 0)
                {
                    if (OptionParamTable[keyPrivate].Length > 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyPrivate);
                        return false;
                    }
                    string tenantName = OptionParamTable[keyPrivate][0];
                    List<ServerGroup> tenantList = new List<ServerGroup>(Context.Instance.Proxy.EnumerateResourceAvailableGroup());
                    // The tenant is matched by name, ignoring ordinal case, among the groups from
                    // EnumerateResourceAvailableGroup, and an unknown name stops parsing with
                    // NotFound.
                    tenant = tenantList.Find(serverGroup => serverGroup.Name.Equals(tenantName, StringComparison.OrdinalIgnoreCase));
                    if (tenant == null)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, keyPrivate, tenantName);
                        return false;
                    }
                    tenantId = tenant.TenantId;
                }
            }

            // If the base class rejects the remaining options, its error stands and parsing stops
            // here.
            if (!CheckAndSetOptionParams())
            {
                return false;
            }
            // The os flag is accepted only together with deleteProfileFlag; otherwise it is
            // reported as an invalid value for -delete.
            if (os && !deleteProfileFlag)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-delete", "os");
                return false;
            }
            List<CustomProfile> profileList = new List<CustomProfile>(Context.Instance.Proxy.EnumerateHostProfile());
            // The name lookup ignores case under the current culture, so "Web" matches a stored
            // "web".
            CustomProfile existprofile = profileList.Find(profile => profile.ProfileName.Equals(profileName, StringComparison.CurrentCultureIgnoreCase));
            if (existprofile != null)
            {
                profileId = existprofile.Identifier;
            }
            // With a deleteProfileList the name must already exist, and without one it must be
            // new. So the create path always has deleteProfileList null, and a non-empty profileId
            // always has one for Invoke's loop.
            if (deleteProfileList != null && existprofile == null)
            {
				ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ProfileName", profileName);
                return false;
            }
            if ( deleteProfileList == null && existprofile != null )
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "ProfileName", profileName);
                return false;
            }
            return true;
        }

        // Each accepted name is compared ignoring ordinal case, and any other name leaves None,
        // which ParseParams rejects.
        private OperatingSystemType GetOsType(string OsName)
        {
            OperatingSystemType osType = OperatingSystemType.None;
            if (OsName.Equals(windows, StringComparison.OrdinalIgnoreCase))
            {
                osType = OperatingSystemType.WindowsServer;
            }
            if (OsName.Equals(linux, StringComparison.OrdinalIgnoreCase))
            {
                osType = OperatingSystemType.Linux;
            }
            if (OsName.Equals(windows_client, StringComparison.OrdinalIgnoreCase))
            {
                osType = OperatingSystemType.WindowsClient;
            }
            return osType;
        }

        // Sends one request chosen from the parse results: create when no profile of the name was
        // found, update when one was found and deleteProfileFlag is false, and delete otherwise.
        // It returns null in every case.
        protected override string Invoke()
        {
            CustomProfile profile = null;
            if (profileId == Guid.Empty)
            {
                profile = new CustomProfile();
                // The profile's name is kept on its OsCustomSetting (osSetting.ProfileName below).
                // When no -os option was given, defaults are filled in from the OS type and a
                // default account.
                if (osSetting == null)
                {
                    osSetting = new OsCustomSetting();
                    osSetting.OperatingSystemType = targetGroup.OperatingSystemType;
                    osSetting.Source = source;
                    osSetting.DefaultAccount = Util.Utility.DefaultAccount(osSetting.OperatingSystemType);
                }
                // These values are set after the defaulting, so they apply whether osSetting came
                // from the options or was just built.
                osSetting.NamedFlag = true;
                osSetting.ProfileName = profileName;
                // A -private without a tenant name gives the Tenant pool type with an empty
                // TenantId.
                osSetting.ResourcePoolType = isPrivate ? ResourcePoolType.Tenant : ResourcePoolType.ResourcePool;
                osSetting.TenantId = tenantId;
                profile.OsCustomSetting = osSetting;
                if (osDefinition == null)
                {
                    osDefinition = new OsCustomDefinition();
                    osDefinition.Source = source;
                }
                profile.OsCustomDefinition = osDefinition;
                // a profile without options gets an empty one of its source, as the console's form sends it (the connector
                // requires one for Linux)
                if (organizedDefinition == null)
                {
                    organizedDefinition = new OrganizedDefinition();
                    organizedDefinition.Source = source;
                }
                profile.OrganizedDefinition = organizedDefinition;
                // Lists that parsing left null are skipped, so those collections stay as the new
                // CustomProfile built them.
                if (networkDefinitions != null)
                {
                    profile.NetworkCustomDefinitions.SetItems(networkDefinitions.ToArray());
                }
                if (commandList != null)
                {
                    profile.FirstLogonCommands.SetItems(commandList.ToArray());
                }
                if (osServiceList != null)
                {
                    profile.OsServiceProfiles.SetItems(osServiceList.ToArray());
                }
                if (localAccounts != null)
                {
                    profile.AccountProfiles = localAccounts.ToArray();
                }
                PrintDebugLog(profile);
                // The updatePasswords passed here is the inherited field.
                Context.Instance.Proxy.CreateHostProfile(profile, updatePasswords);
            }
            else if (!deleteProfileFlag)
            {
                // The profile is fetched from the server, only the parts named in
                // deleteProfileList are cleared, and every other part is sent back as it was
                // stored.
                profile = Context.Instance.Proxy.GetHostProfile(ElementType.CustomProfile, profileId);
                foreach (Type elementType in deleteProfileList)
                {
                    if (elementType == typeof(NetworkCustomDefinition[])) { profile.NetworkCustomDefinitions.SetItems(null); }
                    if (elementType == typeof(FirstLogonCommand[])) { profile.FirstLogonCommands.SetItems(null); }
                    if (elementType == typeof(OsServiceProfile[])) { profile.OsServiceProfiles.SetItems(null); }
                    if (elementType == typeof(AccountProfile[]))
                    {
                        // Accounts are filtered instead of cleared: only those that
                        // IsBuiltinAdministrator accepts remain.
                        profile.AccountProfiles = profile.AccountProfiles.Where(a => ZenvoNor.CustomizationIdentity.GuiUnattended.IsBuiltinAdministrator(a)).ToArray();
                    }
                }
                // This local dictionary hides the inherited updatePasswords, so the update below
                // passes an empty map.
                Dictionary<string, bool> updatePasswords = new Dictionary<string, bool>();
                // Each null part of the fetched profile is named in the debug log, but none of
                // them stops the update.
                if (profile.OsCustomSetting == null)
                {
                    Logger.DebugLogging("OsCustomSetting");
                }
                if (profile.OsCustomDefinition == null)
                {
                    Logger.DebugLogging("OsCustomDefinition");
                }
                if (profile.OrganizedDefinition == null)
                {
                    Logger.DebugLogging("OrganizedDefinition");
                }
                if (profile.NetworkCustomDefinitions == null)
                {
                    Logger.DebugLogging("NetworkCustomDefinitions");
                }
                if (profile.FirstLogonCommands == null)
                {
                    Logger.DebugLogging("FirstLogonCommands");
                }
                if (profile.OsServiceProfiles == null)
                {
                    Logger.DebugLogging("OsServiceProfiles");
                }
                if (profile.AccountProfiles == null)
                {
                    Logger.DebugLogging("AccountProfiles");
                }
                Context.Instance.Proxy.UpdateHostProfile(profile, updatePasswords);
            }
            else
            {
                // Reached when the profile exists and deleteProfileFlag is set, and it deletes
                // that single profile by its identifier.
                Context.Instance.Proxy.DeleteHostProfile(new Guid[] { profileId });
            }
            return null;
        }

        protected override List<string> EnumerateSysPrepFilePath()
        {
            // With no tenant, the sysprep paths are listed for Guid.Empty; otherwise they are
            // listed for the tenant group's identifier.
            if (tenant == null)
            {
                return new List<string>(Context.Instance.Proxy.EnumerateSysPrepFilePath(ElementType.ServerGroup, Guid.Empty));
            }
            return new List<string>(Context.Instance.Proxy.EnumerateSysPrepFilePath(ElementType.ServerGroup, tenant.Identifier));
        }

        /// <summary>
        /// Parameter Logging
        /// </summary>
        protected override void ParameterLogging()
        {
            // The first entry is the positional parameters joined by spaces, and each option then
            // adds its key followed by its values.
            List<string> list = new List<string>();
            list.Add(string.Join(" ", CommandParams));
            foreach (KeyValuePair<string, string[]> arg in OptionParamTable)
            {
                list.Add(arg.Key);
                if (string.Equals(arg.Key, "-os", StringComparison.CurrentCultureIgnoreCase))
                {
                    // -os values are parsed into key/value pairs, and Password and DomainPassword,
                    // in any case, are logged as ****.
                    foreach (KeyValuePair<string, string> values in Utility.GetParameterValue(arg.Value))
                    {
                        if (string.Equals("password", values.Key, StringComparison.CurrentCultureIgnoreCase) ||
                            string.Equals("DomainPassword", values.Key, StringComparison.CurrentCultureIgnoreCase))
                        {
                            list.Add(values.Key + "=" + "****");
                        }
                        else
                        {
                            list.Add(values.Key + "=" + values.Value);
                        }
                    }
                }
                else if (string.Equals(arg.Key, "-account", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Account values are split on spaces and commas with empty tokens dropped, so
                    // "Name=adm, Password=x" yields two tokens.
                    char[] delimiters = new char[] { ' ', ',' };
                    List<string> accounts = new List<string>();
                    foreach (string account in arg.Value)
                    {
                        string[] acount_array = account.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                        if (acount_array.Length > 0)
                        {
                            accounts.AddRange(acount_array);
                        }
                    }
                    // Each token is split at its first '=' only, so later '=' characters stay in
                    // the value.
                    delimiters = new char[]{'='}; 
                    foreach (string account in accounts)
                    {
                        string[] kv_array = account.Split(delimiters, 2, StringSplitOptions.RemoveEmptyEntries);
                        // Only a Password=value pair is masked; the value may hold '=' itself. For
                        // example, "Name=adm,Password=x" is logged as "Name=adm Password=****".
                        if ( kv_array.Length == 2 && string.Equals(kv_array[0],"Password",StringComparison.CurrentCultureIgnoreCase))
                        {
                            list.Add(kv_array[0]+ "=" + "****");
                        }
                        else
                        {
                            list.Add(account);
                        }
                    }
                }
                else
                {
                    // Any other option is logged with its values joined by spaces.
                    list.Add(string.Join(" ", arg.Value));
                }
            }
            // All entries are joined by spaces inside "Command Args = [...]" and written as one
            // debug line.
            Logger.DebugLogging(string.Format("Command Args = [{0}]", string.Join(" ", list.ToArray())));
        }
    }
}
