/*
 * Handles the profile create command for named machine profiles, which creates a new one, updates
 * an existing one, or deletes one. ParseParams only records the name, the -private tenant name and
 * the -delete mode. Invoke first calls SetProfileData, which either loads the stored profile or
 * starts a new one and resolves the tenant. It then deletes, or applies the options and sends a
 * create or update. Problems found in SetProfileData are thrown as ArgumentException instead of
 * returning false.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Group;
using ZenvoNor.Tools.Util;
using System.Globalization;
using ZenvoNor.Tools;


namespace ZenvoNor.Tools.Profile
{
    /// <summary>
    /// The command answers to four names, and three of them are aliases of "profile create".
    /// </summary>
    [Command("profile create", Help = "COMMANDProfileCreate", Description = "TargetProfileCreate")]
    [Command("createprofile", Alias = "profile create")]
    [Command("machineprofile create", Alias = "profile create")]
    [Command("create profile", Alias = "profile create")]
    [CommandConstants(MinParamNumber = 2, Options = new string[] {"-private","-cost","-cpu","-mem","-vnet","-vnettype","-systemdisk","-extdisk","-delete","-bandcontrol"})]
    class ProfileCreate : SetProfile
    {
        #region const
        const string keyPrivate = "-private";
        const string keyDelete = "-delete";
        const string keyVnet = "-vnet";
        const string keyVnetType = "-vnettype";
        #endregion
        #region variable
        bool isPrivate = false;
        // Stays null when -private has no value, and then SetProfileData skips the tenant lookup
        // and sets no TenantId.
        protected string tenantName = null;
        protected ServerGroup tenant = null;
        // Set by any -delete, and it means the named profile must already exist and is loaded
        // instead of created.
        protected bool isProfileExist = false;
        // Set only when -delete has no values, and it means the whole profile is deleted.
        protected bool deleteFlag = false;
        #endregion

        protected override bool ParseParams(string[] args)
        {
            // Exactly one positional parameter, the profile name, is accepted.
            if (CommandParams.Length < 1 )
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "ProfileName");
                return false;      
            }
            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            profileName = CommandParams[0];
            if (!CheckOptionParams())
            {
                return false;
            }
            // -private parameter
            if (OptionParamTable.ContainsKey(keyPrivate))
            {
                isPrivate = true;

                if (OptionParamTable[keyPrivate].Length > 0)
                {
                    if (OptionParamTable[keyPrivate].Length > 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyPrivate);
                        return false;
                    }
                    tenantName = OptionParamTable[keyPrivate][0];
                }
            }
            // check -vnet parameter
            if (!isPrivate && OptionParamTable.ContainsKey(keyVnet))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Paramete", keyVnet);
                return false;
            }
            if (OptionParamTable.ContainsKey(keyDelete))
            {
                isProfileExist = true;
                // A -delete with values leaves deleteFlag false, so the existing profile is loaded
                // and then updated.
                if (OptionParamTable[keyDelete].Length == 0)
                {
                    deleteFlag = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Execute target operation.
        /// </summary>
        protected override string Invoke() // throws exception if an error.
        {
            // Get exsistence info.
            SetProfileData();
            // SetProfileData has run, so profile holds the stored profile whose Identifier is
            // deleted.
            if (deleteFlag)
            {
                Context.Instance.Proxy.DeleteNamedMachineProfile(new Guid[] { profile.Identifier});
                return null;
            }
            // Get setting info.
            SetOptionData();
            //Logging
            PrintDebugLog();
            // An existing profile is updated; otherwise the new one is created.
            if (!isProfileExist)
            {
                // Register setting info to DB.
                Context.Instance.Proxy.CreateNamedMachineProfile(profile);

            }
            else
            {
                Context.Instance.Proxy.UpdateNamedMachineProfile(profile);
            }

            return null;
        }

        protected void SetProfileData()
        {
            // Profiles with a null name are skipped, and names are compared ignoring ordinal case.
            List<MachineProfile> profileList = new List<MachineProfile>(Context.Instance.Proxy.EnumerateNamedMachineProfile());           
            MachineProfile existProfile = null;
            if (profileList.Count > 0) 
            {
                existProfile = profileList.Find(prf => prf.ProfileName != null && prf.ProfileName.Equals(profileName, StringComparison.OrdinalIgnoreCase));
            }

            // This path returns before the tenant lookup, so a -private tenant name has no effect
            // on an existing profile.
            if (isProfileExist)
            {
                if (existProfile == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ProfileName", profileName));
                }
                profile = Context.Instance.Proxy.GetNamedMachineProfileById(existProfile.Identifier);
                return;
            }
            else
            {
                if (existProfile != null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "ProfileName", profileName));
                }
                // A new profile gets a fresh ComputerSystemProfile holding the name, the source
                // and the pool type chosen by isPrivate.
                profile.ComputerSystemProfile = new ComputerSystemProfile();
                profile.ComputerSystemProfile.ProfileName = profileName;
                profileSource = ProfileSource.NamedMachineProfile;
                profile.ComputerSystemProfile.ResourcePoolType = isPrivate ? ResourcePoolType.Tenant : ResourcePoolType.ResourcePool;
            }
            if (tenantName != null)
            {
                // An unknown tenant name throws, and a found tenant is kept in tenant, which
                // EnumerateNetworkName reads.
                List<ServerGroup> tenantList = new List<ServerGroup>(Context.Instance.Proxy.EnumerateResourceAvailableGroup());
                tenant = tenantList.Find(serverGroup => serverGroup.Name.Equals(tenantName, StringComparison.OrdinalIgnoreCase));
                if (tenant == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, keyPrivate, tenantName));
                }
                profile.ComputerSystemProfile.TenantId = tenant.TenantId;
            }
        }

        // Without a tenant, the lookup returns no network names, so -vnet resolution finds
        // nothing: both keys the connector's list always holds, each with no name.
        protected override Dictionary<NetworkType, string[]> EnumerateNetworkName()
        {
            if (tenant == null)
            {
                return new Dictionary<NetworkType, string[]> { { NetworkType.Logical, new string[0] }, { NetworkType.NetworkAdapter, new string[0] } };
            }
            // With a tenant, the network names are requested for the tenant group's identifier.
            return Context.Instance.Proxy.EnumerateVirtualNetworkNameByGroupInfo(tenant.Identifier, Guid.Empty);
        }
    }
}
