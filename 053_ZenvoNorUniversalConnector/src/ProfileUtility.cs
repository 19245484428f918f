/*
 * Builds target customization profiles from source host and machine profiles. It keeps only the
 * parts whose Source equals a requested ProfileSource, checks and encodes passwords, and fills in
 * defaults. GenerateTargetCustomProfile first tests whether the setting and definition fit that
 * source. It then ties the builtin administrator account to OsCustomSetting and copies the
 * matching network, logon command, service and account parts. It finishes with the setting,
 * definition, organized definition and duplicate-account checks. GenerateTargetMachineProfile does
 * the same for hardware parts and gives null when nothing matches. The remaining helpers stamp
 * sources, resolve tenant groups through the transaction's DAOs, look up sysprep files under the
 * conf directory and move a target between tenant groups.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using System.Globalization;
using ZenvoNor.CustomizationIdentity;
using ServerGroup_Private = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ServerDefinition_Private = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using BatchCollector_Private = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    ///     This util class is for OS customization profile operation.
    /// </summary>
    internal class ProfileUtility
    {
        /// <summary>
        ///     password account keyword
        /// </summary>
        public const string account = "AccountPassword";

        /// <summary>
        ///     password domain keyword
        /// </summary>
        public const string domain = "DomainPassword";

        /// <summary>
        ///     sysprep folder name
        /// </summary>
        public const string custom = "oscustom";


        /// <summary>
        ///  virify profile source and model
        /// </summary>
        /// <param name="profile">custom profile model </param>
        /// <param name="profileSource"> profile target source type</param>
        /// <returns>invalid source pair</returns>
        private static bool InvalidProfileModelPair(CustomProfile profile, ProfileSource profileSource)
        {
            // The result is true when the pair does not fit, despite the local's name. That
            // happens when the setting or the definition is missing or comes from another source.
            // Each null test comes before the Source read, so a missing part never throws here.
            bool isValid = false;
            if (profile.OsCustomSetting == null || profile.OsCustomSetting.Source != profileSource)
            {
                isValid = true;
            }
            if (profile.OsCustomDefinition == null || profile.OsCustomDefinition.Source != profileSource)
            {
                isValid = true;
            }
            // Use OsCustomSetting type.
            if (profile.OsCustomSetting != null && (profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.LINUX || profile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Other))
            {
                // Only LINUX and Other also need an OrganizedDefinition from the same source.
                // GenerateTargetOrganizedDefinition dereferences that object for those two types,
                // so a true result here stops GenerateTargetCustomProfile before it gets there.
                if (profile.OrganizedDefinition == null || profile.OrganizedDefinition.Source != profileSource)
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        /// <summary>
        ///     generate target custom profile
        /// </summary>
        /// <param name="sourceHostProfile">source host profile</param>
        /// <param name="profileSource">profile source type</param>
        /// <param name="sourceName">profile source name</param>
        /// <param name="updatePasswordFlags">update password flags</param>
        /// <param name="vmType">vm type flag</param>
        /// <returns>generated target custom profile</returns>
        public static CustomProfile GenerateTargetCustomProfile(CustomProfile sourceHostProfile, ProfileSource profileSource, string sourceName, Dictionary <string, bool> updatePasswordFlags, bool vmType)
        {
            // Both flags are read only after CrossReferenceBuiltinAdminProfile has run. That call
            // can create the dictionary through ref and set AccountPassword to true when the
            // builtin administrator holds a plain-text password.
            bool isUpdatePassword = false, isChangeDomainPassword = false;
            
            // virify profile source and model
            bool isInvalidPair = InvalidProfileModelPair(sourceHostProfile, profileSource);
            // This must run before the account profiles are copied below. It may add a builtin
            // administrator to sourceHostProfile.AccountProfiles, and that account then passes
            // through the account loop like any other.
            CrossReferenceBuiltinAdminProfile(sourceHostProfile, ref updatePasswordFlags, isInvalidPair);

            if (updatePasswordFlags != null)
            {
                // ContainsKey is tested first, so a missing key counts as false instead of raising
                // KeyNotFoundException.
                if (updatePasswordFlags.ContainsKey(ProfileUtility.account) && updatePasswordFlags[ProfileUtility.account])
                {
                    isUpdatePassword = true;
                }

                if (updatePasswordFlags.ContainsKey(ProfileUtility.domain) && updatePasswordFlags[ProfileUtility.domain])
                {
                    isChangeDomainPassword = true;
                }
            }

            // Every list below adds the very objects found in the source profile, so edits such as
            // Supplement or password encoding also show on sourceHostProfile.
            CustomProfile destinationHostProfile = new CustomProfile();
            if (sourceHostProfile.NetworkCustomDefinitions != null && sourceHostProfile.NetworkCustomDefinitions.Count > 0)
            {
                foreach (NetworkCustomDefinition networkCustomDef in sourceHostProfile.NetworkCustomDefinitions)
                {
                    if (networkCustomDef.Source == profileSource)
                    {
                        //  virify profile source and model
                        if(isInvalidPair)
                        {
                            // A matching part while the setting or definition pair does not fit is
                            // an error, since the OS setting it depends on is short. If no part
                            // matches, an invalid pair instead ends with null further down.
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, Resource.OSSetting));
                        }

                        // Marks the definition as IPv6 when its primary address is IPv6, and
                        // supplements each IP address definition before it is added.
                        ProfileUtility.Supplement(networkCustomDef);
                        destinationHostProfile.NetworkCustomDefinitions.Add(networkCustomDef);
                    }
                }
            }

            if (sourceHostProfile.FirstLogonCommands != null && sourceHostProfile.FirstLogonCommands.Count > 0)
            {
                foreach (FirstLogonCommand firstLogonCommand in sourceHostProfile.FirstLogonCommands)
                {
                    if (firstLogonCommand.Source == profileSource)
                    {
                        //  virify profile source and model
                        if(isInvalidPair)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, Resource.OSSetting));
                        }

                        destinationHostProfile.FirstLogonCommands.Add(firstLogonCommand);
                    }
                }
            }

            if (sourceHostProfile.OsServiceProfiles != null && sourceHostProfile.OsServiceProfiles.Count > 0)
            {
                foreach (OsServiceProfile osServiceProfile in sourceHostProfile.OsServiceProfiles)
                {
                    if (osServiceProfile.Source == profileSource)
                    {
                        // virify profile source and model
                        if(isInvalidPair)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, Resource.OSSetting));
                        }

                        destinationHostProfile.OsServiceProfiles.Add(osServiceProfile);
                    }
                }
            }

            if (sourceHostProfile.AccountProfiles != null && sourceHostProfile.AccountProfiles.Count > 0)
            {
                foreach (AccountProfile accountProfile in sourceHostProfile.AccountProfiles)
                {
                    if (accountProfile.Source == profileSource)
                    {
                        // virify profile source and model
                        if(isInvalidPair)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, Resource.OSSetting));
                        }
                        // Each matching account has its name checked. A plain-text password is
                        // validated and encoded, and the account then leaves marked as not plain
                        // text.
                        AccountProfile newAccountProfile = ProfileUtility.GenerateTargetAccountProfile(accountProfile, vmType);
                        destinationHostProfile.AccountProfiles.Add(newAccountProfile);
                    }
                }
            }
            
            // virify profile source and model
            if(isInvalidPair)
            {
                // Reached only when the pair does not fit and no list item matched, so null means
                // this source carries no OS customization at all.
                return null;
            }
            
            // Checks the default account name and, when the account password flag is set, checks
            // and encodes DefaultPassword. The returned setting is the source object, now stamped
            // with this source and name.
            destinationHostProfile.OsCustomSetting = ProfileUtility.GenerateTargetOsCustomSetting(sourceHostProfile.OsCustomSetting, isUpdatePassword, vmType);
            destinationHostProfile.OsCustomSetting.Source = profileSource;
            destinationHostProfile.OsCustomSetting.SourceName = sourceName;

            // The domain password is encoded only when the DomainPassword flag was set. Otherwise
            // it is carried over as it stands.
            destinationHostProfile.OsCustomDefinition = ProfileUtility.GenerateTargetOsCustomDefinition(sourceHostProfile.OsCustomDefinition, isChangeDomainPassword, vmType);

            // Completed for LINUX and Other; kept as given for the other operating systems.
            destinationHostProfile.OrganizedDefinition = ProfileUtility.GenerateTargetOrganizedDefinition(sourceHostProfile);

            // The duplicate checks run last, so they also see any builtin administrator added by
            // the cross-reference step.
            CheckCustomProfileAccountProfile(destinationHostProfile);

            return destinationHostProfile;
        }

        /// <summary>
        /// Check and cross reference builtin admin profile
        /// OsCustomSetting need referenced account profile to get the default account
        /// AccountProfile need referenced OscutomSetting to get the default password
        /// </summary>
        /// <param name="profile">custom profile model</param>
        /// <param name="updatePasswordFlags">the flag to check password update</param>
        /// <param name="isInvalidPair"> profile source and model pair</param>
        public static void CrossReferenceBuiltinAdminProfile(CustomProfile profile, ref Dictionary <string, bool> updatePasswordFlags, bool isInvalidPair)
        {
            // Keeps the setting's DefaultAccount and DefaultPassword and the builtin administrator
            // account in step. The direction depends on whether a password update was requested
            // and whether the account holds plain text.
            OsCustomSetting setting = profile.OsCustomSetting;
            // With no setting, or a pair that does not fit, nothing is changed and the flags stay
            // as passed.
            if (setting == null || isInvalidPair)
            {
                return;
            }
            
            // Only the builtin administrator is looked at here. Other accounts are left alone
            // unless the list is cleared below.
            AccountProfile account = GuiUnattended.GetBuiltinAdministrator(profile.AccountProfiles);
            // clear account profile will remove all account profiles which created from xml solution.
            bool isClearAccountProfiles = false;
            
            // Change take the os custimze setting source(XML&UI) precedence.
            if (account != null && account.Source != setting.Source)
            {
                // An administrator from a different source than the setting is dropped, and the
                // setting's source wins. If a replacement is then created, the whole account list
                // is cleared first.
                account = null;
                isClearAccountProfiles = true;
            } 
            
            // There are three cases: a password update was requested, an existing administrator
            // holds a plain-text password, or neither.
            if (updatePasswordFlags != null && updatePasswordFlags.ContainsKey(ProfileUtility.account) && updatePasswordFlags[ProfileUtility.account])
            {
                // A blank default account (a password given alone, as the shell's update group -p sends it) is the
                // builtin administrator's, or falls back to the operating-system default name, as below.
                if (String.IsNullOrWhiteSpace(setting.DefaultAccount))
                {
                    // For example, a Linux setting with a blank DefaultAccount and no
                    // administrator account gets "root". A setting whose administrator is named
                    // "admin" gets "admin".
                    setting.DefaultAccount = account != null ? account.Name : ProfileUtility.GetDefaultAccount(setting.OperatingSystemType);
                }

                if (account != null)
                {
                    // The setting's password goes onto the account as plain text.
                    // GenerateTargetAccountProfile later validates and encodes it, because
                    // PasswordIsPlainText is now true.
                    account.Password = setting.DefaultPassword;
                    account.PasswordIsPlainText = true;
                }
                else
                {
                    //OS_ADMINISTRATOR has no account profile
                    account = ProfileUtility.CreateBuiltinAdministrator(setting.DefaultAccount, setting.DefaultPassword, updatePasswordFlags[ProfileUtility.account]);
                    account.Source = setting.Source;
                    account.SourceName = setting.SourceName;
                    
                    // take the os custimze setting source(XML&UI) precedence
                    if(isClearAccountProfiles)
                    {
                        // Clearing happens only when an administrator from another source was
                        // dropped above. A list without any administrator keeps its other
                        // accounts.
                        profile.AccountProfiles.Clear();
                    }
                    profile.AccountProfiles.Add(account);
                }
            }
            else if (account != null && account.PasswordIsPlainText)
            {
                // A plain-text administrator password drives the setting. The flag written below
                // is true, so the caller then validates and encodes the setting's password too.
                setting.DefaultAccount = account.Name;
                setting.DefaultPassword = account.Password;
                if (updatePasswordFlags == null)
                {
                    // Because the dictionary is passed by ref, a newly created one is visible to
                    // the caller, which reads its flags right after this returns.
                    updatePasswordFlags = new Dictionary<string, bool>();
                }

                updatePasswordFlags[ProfileUtility.account] = account.PasswordIsPlainText;
            }
            else
            {
                // If account profiles element lost in profile (self-host machine customization, activity).
                if (account == null)
                {
                    if (String.IsNullOrWhiteSpace(setting.DefaultAccount))
                    {
                        setting.DefaultAccount = ProfileUtility.GetDefaultAccount(setting.OperatingSystemType);
                    }

                    // The new administrator is marked as not plain text.
                    // GenerateTargetAccountProfile therefore neither checks nor encodes its
                    // password and keeps the setting's value as given.
                    account = ProfileUtility.CreateBuiltinAdministrator(setting.DefaultAccount, setting.DefaultPassword, false);
                    account.Source = setting.Source;
                    account.SourceName = setting.SourceName;
                    // take the os custimze setting source(XML&UI) precedence
                    if(isClearAccountProfiles)
                    {
                        profile.AccountProfiles.Clear();
                    }
                    profile.AccountProfiles.Add(account);
                }
                else
                {
                    // If not update the builtin account, then do the cross reference setting here.
                    setting.DefaultAccount = account.Name;
                    // With no update requested, the setting mirrors the existing administrator's
                    // name and stored password.
                    setting.DefaultPassword = account.Password;
                }
            }
        }

        /// <summary>
        ///     Check custom profile associated account profile elements data
        /// </summary>
        /// <param name="customProfile">custom profile model</param>
        public static void CheckCustomProfileAccountProfile(CustomProfile customProfile)
        {
            // Nothing is checked without a setting or an account list. The checks below throw
            // ArgumentException on the first rule that fails.
            if (customProfile == null || customProfile.OsCustomSetting == null)
            {
                return;
            }
            OperatingSystemType osType = customProfile.OsCustomSetting.OperatingSystemType;

            IList<AccountProfile> accountProfiles = customProfile.AccountProfiles;
            if (accountProfiles == null)
            {
                return;
            }

            //The number of access accounts
            if (accountProfiles.Where(a => GuiUnattended.IsBuiltinAdministrator(a)).Count() > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionDuplicated, Resource.Administrator));
            }

            if (accountProfiles.Where(a => LocalAccount.IsController(a)).Count() > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionDuplicated, Resource.ControllerAccount));
            }

            if (accountProfiles.Where(a => LocalAccount.IsWSMan(a)).Count() > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionDuplicated, Resource.WSManAccount));
            }

            // virify account username.
            IGrouping<string, AccountProfile>[] groups = accountProfiles.GroupBy(a => a.Name.ToLower()).Where(g => g.Count() > 1).ToArray();
            if (groups.Length > 0)
            {
                string names = string.Join(",", groups.Select(g => g.Key));
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionDuplicated, string.Format("{0}({1})", Resource.Account, names)));
            }

            // validate the Linux Account.
            string adminName = GetDefaultAccount(osType);
            // A non-builtin account may not take the OS default administrator name. For a
            // Unix-type OS an ordinary account called "ROOT" is rejected, and for the rest one
            // called "administrator" is.
            AccountProfile profile = GuiUnattended.GetNoBuiltinAdministrator(accountProfiles).FirstOrDefault(a => a.Name.ToLower() == adminName.ToLower());
            if (profile != null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionNonAdministrator, adminName));
            }
        }

        /// <summary>
        ///     create builtin administrator account profile
        /// </summary>
        /// <param name="username">administrator account name</param>
        /// <param name="password">administrator account password</param>
        /// <param name="passwordIsPlain">password encrypted</param>
        /// <returns> administrator account profile</returns>
        public static AccountProfile CreateBuiltinAdministrator(string username, string password, bool passwordIsPlain)
        {
            // Builds a builtin account with the Administrator role and no group names. The caller
            // sets Source and SourceName afterwards.
            AccountProfile profile = new AccountProfile
                {
                    Builtin = true,
                    GroupNames = null,
                    Name = username,
                    Password = password,
                    PasswordIsPlainText = passwordIsPlain,
                    RoleType = AccountRoleType.Administrator
                };

            return profile;
        }

        /// <summary>
        ///     get default administrator account name by operating system type
        /// </summary>
        /// <param name="osType">os type</param>
        /// <returns>operating system user's name</returns>
        public static string GetDefaultAccount(OperatingSystemType osType)
        {
            // validate the Linux Account.
            if (osType == OperatingSystemType.Unix
                || osType == OperatingSystemType.RHEL
                || osType == OperatingSystemType.Esx
                || osType == OperatingSystemType.Linux || osType == OperatingSystemType.LinuxIpf || osType == OperatingSystemType.Hpux)
            {
                // The Unix-like types in this list share "root". Every other type, including any
                // not named here, gets "Administrator".
                return "root";
            }

            // OS_ADMINISTRATOR
            return "Administrator";
        }

        /// <summary>
        ///     supplement ip address definition
        /// </summary>
        /// <param name="networkCustomDef">network custom definiton</param>
        public static void Supplement(NetworkCustomDefinition networkCustomDef)
        {
            // IpVersion is only ever raised to IPv6 here. A null or IPv4 primary address leaves
            // the current value as it is.
            if (networkCustomDef.PrimaryIpAddress != null && networkCustomDef.PrimaryIpAddress.AddressFamily == AddressFamily.InterNetworkV6)
            {
                networkCustomDef.IpVersion = IpVersionType.IPv6;
            }

            // IpAddressDefinitions is iterated without a null test, so callers must supply a list,
            // even an empty one.
            foreach (IpAddressDefinition ipAddressDef in networkCustomDef.IpAddressDefinitions)
            {
                HostUtility.Supplement(ipAddressDef);
            }
        }

        /// <summary>
        ///     generate target os custom setting
        /// </summary>
        /// <param name="osCustomSetting">source os custom setting</param>
        /// <param name="accountPassword">update acoount password</param>
        /// <param name="vmType">vm type</param>
        /// <returns>modified os custom setting</returns>
        public static OsCustomSetting GenerateTargetOsCustomSetting(OsCustomSetting osCustomSetting, bool accountPassword, bool vmType)
        {
            // The account name is always checked with the HostName rule. The message falls back to
            // "Default Account" when the name is empty, so it never shows a blank.
            if (!Utility.StringChecke(Utility.StringCheckType.HostName, osCustomSetting.DefaultAccount))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, (string.IsNullOrEmpty(osCustomSetting.DefaultAccount) ? "Default Account" : osCustomSetting.DefaultAccount)));
            }

            if (accountPassword)
            {
                // The password is checked only when it is being updated. For VM targets, a
                // password that the VM check matches is rejected as well.
                if (!Utility.StringChecke(Utility.StringCheckType.OsPassword, osCustomSetting.DefaultPassword) || (vmType && Utility.StringChecke(Utility.StringCheckType.VM, osCustomSetting.DefaultPassword)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
                }
            }
            
            if (accountPassword)
            {
                // Encoding happens after validation and changes the passed object in place. The
                // same object is returned, so it must not be encoded twice.
                osCustomSetting.DefaultPassword = Encoding.Encode(osCustomSetting.DefaultPassword);
            }

            return osCustomSetting;
        }

        /// <summary>
        ///     generate target os custom definer
        /// </summary>
        /// <param name="osCustomDefinition">source os custom definer</param>
        /// <param name="domainPassword">update domain password</param>
        /// <param name="vmType">vm type</param>
        /// <returns>modified os custom definer</returns>
        public static OsCustomDefinition GenerateTargetOsCustomDefinition(OsCustomDefinition osCustomDefinition, bool domainPassword, bool vmType)
        {
            // NetworkName supplement
            if (!string.IsNullOrEmpty(osCustomDefinition.NetworkName))
            {
                // A workgroup name follows the WorkingGroupName rule and any other domain type
                // follows the DomainName rule. VM targets also reject values matched by the VM
                // check.
                if (osCustomDefinition.DomainType == DomainType.WorkGroup)
                {
                    if (!Utility.StringChecke(Utility.StringCheckType.WorkingGroupName, osCustomDefinition.NetworkName) || (vmType && Utility.StringChecke(Utility.StringCheckType.VM, osCustomDefinition.NetworkName)))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, osCustomDefinition.NetworkName));
                    }
                }
                else
                {
                    if (!Utility.StringChecke(Utility.StringCheckType.DomainName, osCustomDefinition.NetworkName) || (vmType && Utility.StringChecke(Utility.StringCheckType.VM, osCustomDefinition.NetworkName)))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, osCustomDefinition.NetworkName));
                    }
                }
            }

            // DomainAccount supplement
            if (!string.IsNullOrEmpty(osCustomDefinition.DomainAccount))
            {
                // virify if data contains blank before setting string.
                if (!Utility.StringChecke(Utility.StringCheckType.DomainAccount, osCustomDefinition.DomainAccount) || (vmType && Utility.StringChecke(Utility.StringCheckType.VM, osCustomDefinition.DomainAccount)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, osCustomDefinition.DomainAccount));
                }
            }

            // DomainPassword supplement
            if (domainPassword && !string.IsNullOrEmpty(osCustomDefinition.DomainPassword))
            {
                if (!Utility.StringChecke(Utility.StringCheckType.DomainPass, osCustomDefinition.DomainPassword) || (vmType && Utility.StringChecke(Utility.StringCheckType.VM, osCustomDefinition.DomainPassword)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
                }
            }
            
            // DomainSuffix supplement
            if (!string.IsNullOrEmpty(osCustomDefinition.DomainSuffix))
            {
                // virify if data contains blank before setting string.
                if (!Utility.StringChecke(Utility.StringCheckType.DomainSuffix, osCustomDefinition.DomainSuffix) || (vmType && Utility.StringChecke(Utility.StringCheckType.VM, osCustomDefinition.DomainSuffix)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, osCustomDefinition.DomainSuffix));
                }
            }

            if (domainPassword)
            {
                // Encoding follows the flag alone, not the emptiness test above, so a flagged
                // empty password is still passed to Encode.
                osCustomDefinition.DomainPassword = Encoding.Encode(osCustomDefinition.DomainPassword);
            }

            return osCustomDefinition;
        }

        /// <summary>
        ///     generate target organization definer about linux os type
        /// </summary>
        /// <param name="hostProfile">host profile</param>
        /// <returns>organization definer</returns>
        public static OrganizedDefinition GenerateTargetOrganizedDefinition(CustomProfile hostProfile)
        {
            // OrganizedDefinition supplement on linux os
            if (hostProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.LINUX && hostProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.Other && hostProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.RHEL)
            {
                // this version's Windows profiles carry their owner, organization, time zone and licence mode here
                // (the console's host profile pages and the shell's set hostprofile): kept as given
                return hostProfile.OrganizedDefinition;
            }

            // Do not mdyfy OrganizedDefinition about rhel 
            if (hostProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.RHEL)
            {
                // RHEL, like every type except LINUX and Other, returns the source object
                // unchanged. Only those two get defaults and checks.
                return hostProfile.OrganizedDefinition;
            }

            // An empty organization or owner is filled with the resource default. A non-empty one
            // must pass the OwnerName rule or the call throws.
            if (string.IsNullOrEmpty(hostProfile.OrganizedDefinition.Organization))
            {
                hostProfile.OrganizedDefinition.Organization = Resource.DefaultOrganization;
            }
            else if (!Utility.StringChecke(Utility.StringCheckType.OwnerName, hostProfile.OrganizedDefinition.Organization))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, hostProfile.OrganizedDefinition.Organization));
            }

            // owner name
            if (string.IsNullOrEmpty(hostProfile.OrganizedDefinition.Owner))
            {
                hostProfile.OrganizedDefinition.Owner = Resource.DefaultOwner;
            }
            else if (!Utility.StringChecke(Utility.StringCheckType.OwnerName, hostProfile.OrganizedDefinition.Owner))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, hostProfile.OrganizedDefinition.Owner));
            }

            return hostProfile.OrganizedDefinition;
        }

        /// <summary>
        ///     generate target account profile
        /// </summary>
        /// <param name="profile">source account profile</param>
        /// <param name="vmType">vm type</param>
        /// <returns>modified account profile</returns>
        public static AccountProfile GenerateTargetAccountProfile(AccountProfile profile, bool vmType)
        {
            // Wraps the account in a temporary setting to reuse GenerateTargetOsCustomSetting. The
            // name is checked with the HostName rule, and the password is validated and encoded
            // only when it is plain text.
            OsCustomSetting osSetting = new OsCustomSetting { DefaultAccount = profile.Name, DefaultPassword = profile.Password };
            OsCustomSetting newOsSetting = ProfileUtility.GenerateTargetOsCustomSetting(osSetting, profile.PasswordIsPlainText, vmType);

            profile.Password = newOsSetting.DefaultPassword;
            // Whatever the input, the account leaves marked as encoded. A plain "pw" comes back
            // encoded, and an already encoded password is returned unchanged.
            profile.PasswordIsPlainText = false;

            return profile;
        }

        /// <summary>
        ///     set profile source
        /// </summary>
        /// <param name="sourceHostProfile">host profile</param>
        /// <param name="source">custom profile source</param>
        public static void SetProfileSource(CustomProfile sourceHostProfile, ProfileSource source)
        {
            // Avoid exception when customizing only one OR copied from the original host profile.
            if(sourceHostProfile == null || sourceHostProfile.OsCustomSetting == null)
            {
                // Without an OsCustomSetting nothing is stamped, even if other parts such as
                // account profiles are present.
                return;
            }
            // Every present part gets the same source, so a later GenerateTargetCustomProfile call
            // with that source selects all of them.
            sourceHostProfile.OsCustomSetting.Source = source;

            if (sourceHostProfile.OsCustomDefinition != null)
            {
                sourceHostProfile.OsCustomDefinition.Source = source;
            }

            if (sourceHostProfile.OrganizedDefinition != null)
            {
                sourceHostProfile.OrganizedDefinition.Source = source;
            }

            if (sourceHostProfile.FirstLogonCommands != null)
            {
                foreach (FirstLogonCommand firstLogonCommand in sourceHostProfile.FirstLogonCommands)
                {
                    firstLogonCommand.Source = source;
                }
            }

            if (sourceHostProfile.NetworkCustomDefinitions != null)
            {
                foreach (NetworkCustomDefinition networkCustomDef in sourceHostProfile.NetworkCustomDefinitions)
                {
                    networkCustomDef.Source = source;
                }
            }

            if (sourceHostProfile.OsServiceProfiles != null)
            {
                foreach (OsServiceProfile osServiceProfile in sourceHostProfile.OsServiceProfiles)
                {
                    osServiceProfile.Source = source;
                }
            }

            if (sourceHostProfile.AccountProfiles != null)
            {
                foreach (AccountProfile accountProfile in sourceHostProfile.AccountProfiles)
                {
                    accountProfile.Source = source;
                }
            }
        }

        /// <summary>
        ///     generate tatget machine profile
        /// </summary>
        /// <param name="sourceMachineProfile">source machine profile</param>
        /// <param name="profileSource">profile resource type</param>
        /// <param name="sourceName">source type</param>
        /// <returns>target machine profile</returns>
        public static MachineProfile GenerateTargetMachineProfile(MachineProfile sourceMachineProfile, ProfileSource profileSource, string sourceName)
        {
            MachineProfile destinationMachineProfile = new MachineProfile();
            // The result always has a ComputerSystemProfile. It is a new empty one stamped with
            // this source when the source's profile is missing or from elsewhere, otherwise the
            // same source object.
            if (sourceMachineProfile.ComputerSystemProfile == null || sourceMachineProfile.ComputerSystemProfile.Source != profileSource)
            {
                destinationMachineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                destinationMachineProfile.ComputerSystemProfile.Source = profileSource;
                destinationMachineProfile.ComputerSystemProfile.SourceName = sourceName;
            }
            else
            {
                destinationMachineProfile.ComputerSystemProfile = sourceMachineProfile.ComputerSystemProfile;
            }

            // Cost is chosen on its own CostSource. A mismatch sets INVALID and 0, which also
            // changes the source object when it was reused above.
            if (sourceMachineProfile.ComputerSystemProfile == null || sourceMachineProfile.ComputerSystemProfile.CostSource != profileSource)
            {
                destinationMachineProfile.ComputerSystemProfile.CostSource = ProfileSource.INVALID;
                destinationMachineProfile.ComputerSystemProfile.Cost = 0;
            }
            else
            {
                destinationMachineProfile.ComputerSystemProfile.CostSource = profileSource;
                destinationMachineProfile.ComputerSystemProfile.Cost = sourceMachineProfile.ComputerSystemProfile.Cost;
            }

            if (sourceMachineProfile.CpuProfile == null || sourceMachineProfile.CpuProfile.Source != profileSource)
            {
                destinationMachineProfile.CpuProfile = null;
            }
            else
            {
                destinationMachineProfile.CpuProfile = sourceMachineProfile.CpuProfile;
            }

            if (sourceMachineProfile.MemoryProfile == null || sourceMachineProfile.MemoryProfile.Source != profileSource)
            {
                destinationMachineProfile.MemoryProfile = null;
            }
            else
            {
                destinationMachineProfile.MemoryProfile = sourceMachineProfile.MemoryProfile;
            }

            if (sourceMachineProfile.NetworkProfiles != null && sourceMachineProfile.NetworkProfiles.Count > 0)
            {
                foreach (NetworkProfile networkProfile in sourceMachineProfile.NetworkProfiles)
                {
                    if (networkProfile.Source == profileSource)
                    {
                        // Each matching network profile goes through Copy into a fresh
                        // NetworkProfile, and FilterTrafficShaping acts on that new object rather
                        // than on the source entry.
                        NetworkProfile originalNetworkProfile = new NetworkProfile();
                        originalNetworkProfile.Copy(networkProfile);
                        Utility.FilterTrafficShaping(originalNetworkProfile);
                        destinationMachineProfile.NetworkProfiles.Add(originalNetworkProfile);
                    }
                }
            }

            if (sourceMachineProfile.StorageProfiles != null && sourceMachineProfile.StorageProfiles.Count > 0)
            {
                foreach (StorageProfile storageProfile in sourceMachineProfile.StorageProfiles)
                {
                    if (storageProfile.Source == profileSource)
                    {
                        // Matching storage profiles are changed in place. RDM disks get
                        // AllocationUnits from Size, others lose it, and a zero weight becomes
                        // 1000.
                        CheckRdmDiskSetting(storageProfile);

                        if (storageProfile.Weight == 0)
                        {
                            storageProfile.Weight = 1000;
                        }

                        destinationMachineProfile.StorageProfiles.Add(storageProfile);
                    }
                }
            }

            if (sourceMachineProfile.CustomSettingProfile != null && sourceMachineProfile.CustomSettingProfile.Source == profileSource)
            {
                // Check Customproperties name regulation.
                CustomPropertyUtility.CheckNameRegulation(sourceMachineProfile.CustomSettingProfile.Properties);
                destinationMachineProfile.CustomSettingProfile = sourceMachineProfile.CustomSettingProfile;
            }

            // Null means no part belongs to this source. For example, a source whose
            // ComputerSystemProfile matches but whose CostSource does not, with no other matching
            // part, still gives null.
            if (destinationMachineProfile.ComputerSystemProfile.CostSource != profileSource &&
                destinationMachineProfile.CpuProfile == null &&
                destinationMachineProfile.MemoryProfile == null &&
                destinationMachineProfile.StorageProfiles.Count == 0 &&
                destinationMachineProfile.NetworkProfiles.Count == 0 &&
                destinationMachineProfile.CustomSettingProfile == null)
            {
                return null;
            }

            return destinationMachineProfile;
        }

        /// <summary>
        ///     Check RDM disk setting
        ///     if RDM disk type, AllocationUnits must be Size value.
        /// </summary>
        public static void CheckRdmDiskSetting(StorageProfile storageProfile)
        {
            // Check Storage profile AllocationUnits for RDM disk type.
            if (storageProfile == null)
            {
                return;
            }

            // DiskType is tested as a bit flag, so any combination that includes Rdm counts.
            // AllocationUnits then holds Size as text.
            if ((storageProfile.DiskType & DiskType.Rdm) == DiskType.Rdm)
            {
                storageProfile.AllocationUnits = storageProfile.Size.ToString();
            }
            else
            {
                storageProfile.AllocationUnits = null;
            }
        }

        /// <summary>
        ///     set machine prifile source
        /// </summary>
        /// <param name="sourceMachineProfile">source machine profile</param>
        /// <param name="source">target source type</param>
        public static void SetMachineProfileSource(MachineProfile sourceMachineProfile, ProfileSource source)
        {
            if (sourceMachineProfile == null)
            {
                return;
            }

            if (sourceMachineProfile.ComputerSystemProfile != null)
            {
                sourceMachineProfile.ComputerSystemProfile.Source = source;
            }

            // CostSource is stamped only when Cost is above zero. A zero cost stays unsourced, and
            // GenerateTargetMachineProfile then resets it to INVALID and 0.
            if (sourceMachineProfile.ComputerSystemProfile != null && sourceMachineProfile.ComputerSystemProfile.Cost > 0)
            {
                sourceMachineProfile.ComputerSystemProfile.CostSource = source;
            }

            if (sourceMachineProfile.CpuProfile != null)
            {
                sourceMachineProfile.CpuProfile.Source = source;
            }

            if (sourceMachineProfile.MemoryProfile != null)
            {
                sourceMachineProfile.MemoryProfile.Source = source;
            }

            if (sourceMachineProfile.NetworkProfiles != null)
            {
                foreach (NetworkProfile networkProfile in sourceMachineProfile.NetworkProfiles)
                {
                    networkProfile.Source = source;
                }
            }

            if (sourceMachineProfile.StorageProfiles != null)
            {
                foreach (StorageProfile storageProfile in sourceMachineProfile.StorageProfiles)
                {
                    storageProfile.Source = source;
                }
            }

            if (sourceMachineProfile.CustomSettingProfile != null)
            {
                sourceMachineProfile.CustomSettingProfile.Source = source;
            }
        }
        

        /// <summary>
        ///     get tenant
        /// </summary>
        /// <param name="session">configuration management transaction</param>
        /// <param name="tenantId">tenant id</param>
        /// <returns>tenant model</returns>
        public static ServerGroup GetTenant(Transaction session, string tenantId)
        {
            ServerGroup_Private serverGroupElement = session.GetDao<ServerGroup_Private>();
            ServerGroup tenant = null;
            // A null or empty id gives null without a query. Only the tenant's own group counts as
            // the tenant: this version's Organization (as the shell and the web connector make it;
            // another version's Root is no group of this version).
            if (string.IsNullOrEmpty(tenantId))
            {
                return tenant;
            }

            // The first Organization group found for the tenant id is the tenant. Groups of other
            // subtypes are skipped, and null comes back when none qualifies.
            foreach (ServerGroup serverGroup in serverGroupElement.FindByTenantId(tenantId))
            {
                if (serverGroup.SubType == ServerGroupSubType.Organization)
                {
                    tenant = serverGroup;
                    break;
                }
            }

            return tenant;
        }
        /// <summary>
        ///     generate sysprep path
        /// </summary>
        /// <param name="session">management transaction</param>
        /// <param name="fileName">file name</param>
        /// <param name="isFullPath">return full path flag</param>
        /// <param name="type">element type</param>
        /// <param name="targetId">element id</param>
        /// <returns>sysprep full path setting/ file name</returns>
        public static string GenerateSysprepPath(Transaction session, string fileName, bool isFullPath, ElementType type, Guid targetId)
        {
            // SMV, ApplyOsCustomSetting, CustomizeEquipment
            if (string.IsNullOrEmpty(fileName))
            {
                // A null or empty name is returned as given, with no folder lookup.
                return fileName;
            }

            string result = null;

            // In case of IE error, if custom path get fail, not mask sysprep file.
            try
            {
                // get sysprep file path except file not extisted.
                KeyValuePair <string, string> file = new KeyValuePair<string, string>();

                bool hasFile = false;

                // The tenant's private folder is searched first, and only when a target id is
                // given. The public folder follows only when nothing matched. A name matches
                // either a file name or a full path.
                if (targetId != Guid.Empty)
                {
                    foreach (KeyValuePair<string, string> keyValue in ProfileUtility.EnumeratePrivateSysprepFile(session, type, targetId))
                    {
                        if (keyValue.Key == fileName || keyValue.Value == fileName)
                        {
                            hasFile = true;
                            file = keyValue;
                            break;
                        }
                    }
                }

                if (!hasFile)
                {
                    foreach (KeyValuePair<string, string> keyValue in ProfileUtility.EnumeratePublicSysprepFile())
                    {
                        if (keyValue.Key == fileName || keyValue.Value == fileName)
                        {
                            hasFile = true;
                            file = keyValue;
                            break;
                        }
                    }
                }

                if (!hasFile)
                {
                    // This throw lands in the catch below, so an unknown file ends as a logged
                    // message and a null result rather than an exception.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, fileName));
                }
                
                // For example, "a.xml" found in the private folder gives "a.xml" when the file
                // name is asked for and that folder's full path to it otherwise.
                if (isFullPath)
                {
                    result = file.Value;
                }
                else
                {
                    result = file.Key;
                }
            }
            catch (Exception ioEx)
            {
                // Any failure, including the not-found throw above, is only logged. The method
                // then returns null.
                Logger.DebugLogging(DLevel.Informational, "Can not read oscustom path : " + ioEx.Message);
            }

            return result;
        }

        /// <summary>
        ///     check machine customization profile name
        /// </summary>
        /// <param name="profileName">profile name</param>
        public static void CheckProfileName(string profileName)
        {
            // Any name failing the ProfileName rule throws. The message shows "ProfileName" when
            // the name is empty.
            if (!Utility.StringChecke(Utility.StringCheckType.ProfileName, profileName))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, (string.IsNullOrEmpty(profileName) ? "ProfileName" : profileName)));
            }
        }

        /// <summary>
        ///     check ralated profile info
        /// </summary>
        /// <param name="session">configuration management transaction</param>
        /// <param name="type">profile element type</param>
        /// <param name="profileId">profile id</param>
        /// <param name="profileName">profile name</param>
        public static void CheckRelateProfile(Transaction session, ElementType type, Guid profileId, string profileName)
        {
            ServerGroup_Private serverGroupElement = session.GetDao<ServerGroup_Private>();
            ServerDefinition_Private serverDefinitionElement = session.GetDao<ServerDefinition_Private>();
            BatchCollector_Private batchCollector = session.GetDao<BatchCollector_Private> ();

            Dictionary<Guid, ProfileSource> targetElement = null;
            
            // An empty id is reported as a profile that cannot be found, before any lookup.
            if (profileId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, profileName));
            }

            if (type == ElementType.CustomProfile)
            {
                // The map pairs each resource id that uses the profile with the kind of source
                // that refers to it. Custom and machine profiles are looked up by separate calls.
                targetElement = batchCollector.GetRelatedCustomProfileResource(profileId);
            }
            else
            {
                targetElement = batchCollector.GetRelatedMachineProfileResource(profileId);
            }

            if (targetElement == null || targetElement.Count <= 0)
            {
                return;
            }

            foreach (KeyValuePair<Guid, ProfileSource> keyValue in targetElement)
            {
                switch (keyValue.Value)
                {
                    // Every group-type source reads the group. If that group still exists the
                    // profile cannot be changed, and the first such group found throws.
                    case ProfileSource.GROUP:
                    case ProfileSource.GROUP_DEFINITION:
                    case ProfileSource.Group_ModelProfileId: // as 007's BatchCollector tags a group
                    case ProfileSource.Resource_ModelProfileId:
                        ServerGroup serverGroup = serverGroupElement.Read(keyValue.Key);
                        if (serverGroup != null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotChange, serverGroup.Name, profileName));
                        }
                        break;
                    // A host that still exists blocks the change the same way. Ids whose group or
                    // host no longer exists are skipped, as are all other source kinds.
                    case ProfileSource.SERVER_DEFINITION:
                    case ProfileSource.Definition_DefinitionProfileId: // and a host
                        ServerDefinition serverDefine = serverDefinitionElement.Read(keyValue.Key);
                        if (serverDefine != null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotChange, serverDefine.HostName, profileName));
                        }
                        break;
                }
            }
        }

        /// <summary>
        ///     get tenant id by target id
        /// </summary>
        /// <param name="session">configuration management transaction</param>
        /// <param name="targetId">target id</param>
        /// <param name="type">element type</param>
        /// <returns>tenant id</returns>
        public static string GetTenantIdByTargetId(Transaction session, Guid targetId, ElementType type)
        {
            ServerGroup_Private serverGroupElement = session.GetDao<ServerGroup_Private>();
            ServerDefinition_Private serverDefinitionElement = session.GetDao<ServerDefinition_Private>();

            ServerGroup serverGroup = null;
            ServerDefinition serverDefinition;
            
            // Only server groups and server definitions are resolved. Any other element type
            // leaves the group null and gives a null tenant id.
            switch (type)
            {
                case ElementType.ServerGroup:
                    serverGroup = serverGroupElement.Read(targetId);
                    break;
                case ElementType.ServerDefinition:
                    serverDefinition = serverDefinitionElement.Read(targetId);
                    if (serverDefinition != null)
                    {
                        // A host is traced to the group that owns it, and that group is then
                        // treated like a directly given one.
                        serverGroup = serverGroupElement.GetOwner(serverDefinition);
                    }
                    break;
            }

            if (serverGroup == null)
            {
                return null;
            }
            ServerGroup res = null;

            // A nested group is walked up to its top group. The tenant id counts only when that
            // top group is the tenant's (Organization, as GetTenant reads it).
            if (serverGroup.ParentGroupId != Guid.Empty)
            {
                res = serverGroupElement.ReadTop(serverGroup);
            }
            else
            {
                res = serverGroup;
            }

            // The top group must be an Organization with a tenant id. A plain top group, or an
            // Organization without an id, gives null.
            if (res != null && res.SubType == ServerGroupSubType.Organization && !string.IsNullOrEmpty(res.TenantId))
            {
                return res.TenantId;
            }
            
            return null;
        }


        /// <summary>
        ///     get public sysprep files
        /// </summary>
        /// <returns>file info collection</returns>
        public static Dictionary<string, string> EnumeratePublicSysprepFile()
        {
            // Files come from the oscustom folder under the conf directory. Any failure, including
            // a missing conf path, is logged and leaves the dictionary empty.
            Dictionary<string, string> publicFiles = new Dictionary<string, string>();
            try
            {
                string confPath = ZenvoNor.Utility.GetConfDirectoryPath();
                if (string.IsNullOrEmpty(confPath))
                {
                    throw new ArgumentException("conf path");
                }

                DirectoryInfo info = new DirectoryInfo(Path.Combine(confPath, custom));
                publicFiles = EumerateDirectoryInfoFiles(info);
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.Informational, "Can not read public sysprep files : " + ex.Message);
            }

            return publicFiles;
        }

        /// <summary>
        ///     get private sysprep fils
        /// </summary>
        /// <param name="session">configuration management transaction</param>
        /// <param name="type">element type</param> 
        /// <param name="targetId">element id</param>
        /// <returns>file info collection</returns>
        public static Dictionary<string, string> EnumeratePrivateSysprepFile(Transaction session, ElementType type, Guid targetId)
        {
            // Files come from oscustom/private/<tenant id> under the conf directory. A target
            // without a tenant, or any failure, gives an empty dictionary.
            Dictionary<string, string> privateFiles = new Dictionary<string, string>();
            try
            {
                string confPath = ZenvoNor.Utility.GetConfDirectoryPath();
                if (string.IsNullOrEmpty(confPath))
                {
                    throw new ArgumentException("conf path");
                }

                string tenantId = GetTenantIdByTargetId(session, targetId, type);
                // If you can not find the tenant
                if (string.IsNullOrEmpty(tenantId))
                {
                    return privateFiles;
                }

                // oscustom/private/[Tenant-id*]/file_name (If there is no tenant, then do not look for)
                DirectoryInfo info = new DirectoryInfo(Path.Combine(confPath, custom, "private", tenantId));
                privateFiles = EumerateDirectoryInfoFiles(info);
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(DLevel.Informational, "Can not read private sysprep files : " + ex.Message);
            }

            return privateFiles;
        }

        /// <summary>
        ///     eumerate directoryinfo files
        /// </summary>
        /// <param name="info">sysprep directory info</param>
        /// <returns>file info</returns>
        public static Dictionary<string, string> EumerateDirectoryInfoFiles(DirectoryInfo info)
        {
            // Keys are file names and values are full paths. Only the folder itself is searched,
            // not its subfolders.
            string xmlPattern = "*.xml", infPattern = "*.inf";
            Dictionary<string, string> privateFiles = new Dictionary<string, string>();

            if (info == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Folder"));
            }

            // A missing folder is not an error and gives an empty dictionary. Only a null
            // DirectoryInfo throws.
            if (!info.Exists)
            {
                return privateFiles;
            }
            
            // Can use FileInfo
            foreach (var file in info.GetFiles(xmlPattern))
            {
                // XML files are added before INF files. ContainsKey keeps the first entry for a
                // name, so Add never throws on a repeat.
                if (!privateFiles.ContainsKey(file.Name))
                {
                    privateFiles.Add(file.Name, file.FullName);
                }
            }

            // Can use FileInfo
            foreach (var file in info.GetFiles(infPattern))
            {
                if (!privateFiles.ContainsKey(file.Name))
                {
                    privateFiles.Add(file.Name, file.FullName);
                }
            }

            return privateFiles;
        }

        /// <summary>
        ///     change server group
        /// </summary>
        /// <param name="session">configuration management transaction</param>
        /// <param name="type">element type</param>
        /// <param name="currentTenatId">current tenat id</param>
        /// <param name="updateTenantId">update tenant id</param>
        /// <param name="targetId">target id</param>
        /// <param name="profileName">profile name</param>
        public static void ChangeTenatGroup(Transaction session, ElementType type, string currentTenatId, string updateTenantId, Guid targetId, string profileName)
        {
            ServerGroup_Private serverGroupElement = session.GetDao<ServerGroup_Private>();
            // An empty target id throws before anything is read or changed.
            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, profileName));
            }
            
            // A profile still used by an existing group or host cannot change tenant. This check
            // throws before any detach or attach.
            ProfileUtility.CheckRelateProfile(session, type, targetId, profileName);

            ServerGroup currenTenant = ProfileUtility.GetTenant(session, currentTenatId);
            if (currenTenant != null)
            {
                // The target is detached from the current tenant's group only when that tenant
                // resolves to an Organization group, and then attached to the new one the same
                // way.
                serverGroupElement.Detach(currenTenant, targetId);
            }

            ServerGroup newTenant = ProfileUtility.GetTenant(session, updateTenantId);

            if (newTenant != null)
            {
                serverGroupElement.Attach(newTenant, targetId);
            }

            // An unknown new tenant throws only after the detach above has already run. An empty
            // new tenant id simply leaves the target detached.
            if (!string.IsNullOrEmpty(updateTenantId) && newTenant == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
            }
        }

        /// <summary>
        ///     update host profile info
        /// </summary>
        /// <param name="session">configuration management transaction</param>
        /// <param name="hostProfile">host profile model</param>
        /// <param name="sourceType"> source elment type</param>
        /// <param name="sourceTargetId">source target id</param>
        /// <returns></returns>
        public static CustomProfile UpdateHostProfileInfo(Transaction session, CustomProfile hostProfile, ElementType sourceType, Guid sourceTargetId)
        {
            if (hostProfile == null)
            {
                // A null profile gives a new empty profile, so callers always receive an object.
                return new CustomProfile();
            }

            //replace password
            CustomProfile result = hostProfile;
            if (result.OsCustomSetting != null)
            {
                // Both stored passwords pass through UserManagement.ReplacePassword before the
                // profile is handed back.
                result.OsCustomSetting.DefaultPassword = UserManagement.ReplacePassword(result.OsCustomSetting.DefaultPassword);
            }

            if (result.OsCustomDefinition != null)
            {
                result.OsCustomDefinition.DomainPassword = UserManagement.ReplacePassword(result.OsCustomDefinition.DomainPassword);
            }

            if (result.OsCustomSetting != null && !string.IsNullOrEmpty(result.OsCustomSetting.AnsFilePath))
            {
                // The answer file path is reduced to its file name. When the file cannot be found
                // it becomes null, because GenerateSysprepPath returns null on failure.
                result.OsCustomSetting.AnsFilePath = ProfileUtility.GenerateSysprepPath(session, result.OsCustomSetting.AnsFilePath, false, sourceType, sourceTargetId);
            }

            if (result.OsCustomSetting != null && !string.IsNullOrEmpty(result.OsCustomSetting.TenantId) && ProfileUtility.GetTenant(session, result.OsCustomSetting.TenantId) == null)
            {
                // Marks the profile's tenant group as deleted when a tenant id is set but no
                // Organization group exists for it. Otherwise any profile with a setting gets
                // "false".
                result.OsCustomSetting.ExtendedParameters["isDeletedGroup"] = "true";
            }
            else if (result.OsCustomSetting != null)
            {
                result.OsCustomSetting.ExtendedParameters["isDeletedGroup"] = "false";
            }

            return result;
        }
    }
}
