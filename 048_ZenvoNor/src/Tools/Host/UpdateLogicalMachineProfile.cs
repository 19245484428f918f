/*
 * Builds a machine profile for a host found by group path and host name and hands it to the
 * proxy's UpdateLogicalMachineProfileWithCreate. ParseParams takes group path, host and an
 * optional profile name, and validates -m, -uuid, -mac and -wwn. It then builds the MachineProfile
 * itself: a ComputerSystemProfile always, plus one NetworkProfile when -mac is given and one
 * StorageProfile when -wwn is given. Invoke only resolves the host through Utility.SearchHost and
 * sends the prepared profile. It therefore depends on ParseParams having returned true, since that
 * is where machineProfile is assigned.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Text.RegularExpressions;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    [Command("logicalmachine update-profile",
        Help = "COMMANDUpdateLogicalMachineProfile",
        Description = "TargetUpdateLogicalMachineProfile")]
    [Command("lm update-profile",
        Alias = "logicalmachine update-profile")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 11, Options = new String[] { MANAGER, UUID, MAC, WWN })]
    class UpdateLogicalMachineProfile : CommandBase
    {
        private const string MANAGER = "-m";
        private const string UUID = "-uuid";
        private const string MAC = "-mac";
        private const string WWN = "-wwn";
        private const string PARAM = "Parameter";

        /// <summary>
        /// group path
        /// </summary>
        private string groupPath;
        /// <summary>
        /// host name
        /// </summary>
        private string host;
        /// <summary>
        /// profile name
        /// </summary>
        private string profileName;
        /// <summary>
        /// uuid
        /// </summary>
        private Guid uuid = Guid.Empty;
        /// <summary>
        /// manager address
        /// </summary>
        private string managerAddress;
        /// <summary>
        /// machine profile
        /// </summary>
        private MachineProfile machineProfile;
        CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Option parsing
        /// </summary>
        /// <param name="args">Option</param>
        /// <returns>Parsing the result</returns>
        protected override bool ParseParams(string[] args)
        {
            // Two or three positional values are allowed: group path, host and an optional profile
            // name. With only two, profileName stays null.
            if (CommandParams.Length < 2 || CommandParams.Length > 3)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            groupPath = CommandParams[0].Replace("/", "\\"); host = CommandParams[1];
            if (CommandParams.Length == 3)
            {
                profileName = CommandParams[2];
            }

            // -m is optional, and its value becomes the computer system profile's Name, which is
            // null when -m is absent.
            if (OptionParamTable.ContainsKey(MANAGER))
            {
                if (OptionParamTable[MANAGER].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, MANAGER);
                    return false;
                }
                managerAddress = OptionParamTable[MANAGER][0];
            }

            if (OptionParamTable.ContainsKey(UUID))
            {
                if (OptionParamTable[UUID].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, UUID);
                    return false;
                }
                // The Guid constructor below runs only after IsUUID has accepted the text.
                if (!Util.Utility.IsUUID(OptionParamTable[UUID][0]))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, OptionParamTable[UUID][0]);
                    return false;
                }
                // Without -uuid, the Uuid sent stays Guid.Empty.
                uuid = new Guid(OptionParamTable[UUID][0]);
            }

            string[] macStr = null;
            int indexId = -1;
            if (OptionParamTable.ContainsKey(MAC))
            {
                if (OptionParamTable[MAC].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, MAC);
                    return false;
                }
                // -mac takes "index,address", e.g. "2,00-11-22-33-44-55". Exactly one comma is
                // required, so splitting yields two parts, and the index part may be empty.
                macStr = OptionParamTable[MAC][0].Split(',');
                if (macStr.Length != 2)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, OptionParamTable[MAC][0]);
                    return false;
                }

                // An empty index leaves indexId at -1. Otherwise the index must be an integer from
                // 1 to 10, so "0" and "11" are both rejected.
                if (!string.IsNullOrEmpty(macStr[0]))
                {
                    if (!int.TryParse(macStr[0], out indexId))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, macStr[0]);
                        return false;
                    }
                    if (indexId < 1 || indexId > 10)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, macStr[0]);
                        return false;
                    }
                }

                // The address part is mandatory and must pass IsMACAddress.
                if (string.IsNullOrEmpty(macStr[1]))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, OptionParamTable[MAC][0]);
                    return false;
                }
                if (!Util.Utility.IsMACAddress(macStr[1]))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, macStr[1]);
                    return false;
                }
            }

            string[] wwnStr = null;
            int number = -1;
            if (OptionParamTable.ContainsKey(WWN))
            {
                if (OptionParamTable[WWN].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, WWN);
                    return false;
                }
                // -wwn takes "number,wwn,extended" with exactly two commas, e.g.
                // "0,10:00:00:00:c9:12:34:56," splits into three parts with an empty extended
                // part.
                wwnStr = OptionParamTable[WWN][0].Split(',');
                if (wwnStr.Length != 3)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, OptionParamTable[WWN][0]);
                    return false;
                }

                // An empty number leaves number at -1. Otherwise it must be an integer from 0 to
                // 9999.
                if (!string.IsNullOrEmpty(wwnStr[0]))
                {
                    if (!int.TryParse(wwnStr[0], out number))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, wwnStr[0]);
                        return false;
                    }
                    if (number < 0 || number > 9999)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, wwnStr[0]);
                        return false;
                    }
                }

                // The first WWN is required, and the second is validated only when present.
                if (string.IsNullOrEmpty(wwnStr[1]))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, OptionParamTable[WWN][0]);
                    return false;
                }
                if (!isWWN(wwnStr[1]))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, wwnStr[1]);
                    return false;
                }

                if (!string.IsNullOrEmpty(wwnStr[2]))
                {
                    if(!isWWN(wwnStr[2]))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, PARAM, wwnStr[2]);
                        return false;
                    }
                }
            }

            // The profile is built here in parsing, and machineProfile is assigned only after
            // every check above has passed.
            machineProfile = new MachineProfile();

            // The model keeps the profile's name on its computer system profile.
            ComputerSystemProfile computerSystemProfile = new ComputerSystemProfile();
            computerSystemProfile.ProfileName = profileName;
            computerSystemProfile.Uuid = uuid;
            computerSystemProfile.ProfileName = profileName;
            computerSystemProfile.Name = managerAddress;
            machineProfile.ComputerSystemProfile = computerSystemProfile;

            // NetworkProfile
            if (OptionParamTable.ContainsKey(MAC))
            {
                NetworkProfile networkProfile = new NetworkProfile();
                networkProfile.Type = NetworkType.VirtualNic;
                networkProfile.ResourceType = ResourceType.EthernetAdapter;
                // IndexId is -1 when the -mac index part was left empty.
                networkProfile.IndexId = indexId;
                // Dashes become colons, so "00-11-22-33-44-55" is stored as "00:11:22:33:44:55".
                networkProfile.Address = macStr[1].Replace("-", ":");
                // SetItems receives a one-element array holding only this adapter.
                machineProfile.NetworkProfiles.SetItems(new NetworkProfile[] { networkProfile });
            }

            // StorageProfile
            if (OptionParamTable.ContainsKey(WWN))
            {
                StorageProfile storageProfile = new StorageProfile();
                storageProfile.Type = StorageType.None;
                storageProfile.ResourceType = ResourceType.FcHba;
                // Number is -1 when the -wwn number part was left empty.
                storageProfile.Number = number;
                // Colons become dashes first, so either separator splits the same way on the next
                // line.
                wwnStr[1] = wwnStr[1].Replace(":", "-");
                // The eight-pair form is regrouped into four groups, so "10-00-00-00-c9-12-34-56"
                // becomes "1000-0000-c912-3456". The four-group form splits into four parts and is
                // kept as it is.
                if (wwnStr[1].Split("-".ToCharArray()).Length == 8)
                {
                    wwnStr[1] = string.Format("{0}{1}-{2}{3}-{4}{5}-{6}{7}", wwnStr[1].Split("-".ToCharArray()));
                }
                storageProfile.Address = wwnStr[1];
                // ExtendedAddress is set only when the third part is non-empty, and it is
                // normalized the same way as the first WWN.
                if (!string.IsNullOrEmpty(wwnStr[2]))
                {
                    wwnStr[2] = wwnStr[2].Replace(":", "-");
                    if (wwnStr[2].Split("-".ToCharArray()).Length == 8)
                    {
                        wwnStr[2] = string.Format("{0}{1}-{2}{3}-{4}{5}-{6}{7}", wwnStr[2].Split("-".ToCharArray()));
                    }
                    storageProfile.ExtendedAddress = wwnStr[2];
                }

                // SetItems receives a one-element array holding only this adapter.
                machineProfile.StorageProfiles.SetItems(new StorageProfile[] { storageProfile });
            }
            return true;
        }

        // Accepts 16 hex digits in two layouts: eight two-digit groups, or four four-digit groups.
        // Separators may be - or :, and they may be mixed because each ([-:]) group matches
        // independently, so "10:00-00:00-c9:12-34:56" passes.
        private bool isWWN(string value)
        {
            Regex reg = new Regex("^([0-9A-Fa-f][0-9A-Fa-f]([-:])){7}[0-9A-Fa-f][0-9A-Fa-f]$");
            if (reg.Match(value).Success)
            {
                return true;
            }
            Regex reg1 = new Regex("^([0-9A-Fa-f][0-9A-Fa-f][0-9A-Fa-f][0-9A-Fa-f]([-:])){3}[0-9A-Fa-f][0-9A-Fa-f][0-9A-Fa-f][0-9A-Fa-f]$");
            if (reg1.Match(value).Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// process
        /// </summary>
        protected override string Invoke()
        {
            // SearchHost turns group path and host name into the ServerDefinition whose Identifier
            // keys the profile update.
            ServerDefinition serverDefinition = Utility.SearchHost(groupPath, host);
            Context.Instance.Proxy.UpdateLogicalMachineProfileWithCreate(serverDefinition.Identifier, machineProfile);
            return null;
        }
    }
}
