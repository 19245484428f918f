/*
 * Implements network delete-vlan, which removes one VLAN definition from a named network's
 * settings. ParseParams turns the positional network name, switch type and optional switch name,
 * plus the required -vlanname option, into a VlanDefinition used as a search key. Invoke loads the
 * network, and GetTargetDeletedVlanDefinitionList builds the network's definition list without the
 * matching entry. SetItems then replaces the network's list with that result, and the changed
 * setting is sent back with the network's tag.
 */
namespace ZenvoNor.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// network delete-vlan コマンドの処理です。
    /// </summary>
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 5, Options = new[] { "-vlanname" })]
    [Command("network delete-vlan", Help = "COMMANDNetworkDeleteVlan", Description = "TargetNetworkDeleteVlan")]
    internal class NetworkDeleteVlan : CommandBase
    {
        private const string NETWORKNAME = "NetworkName";
        private const string SWITCH_TYPE = "SwitchType";
        private const string SWITCHNAME = "SwitchName";
        private const string VLANNAME = "VlanName";
        private string networkName = string.Empty;
        // vlanDefinition is never saved itself; it only carries the switch type, VLAN type, port
        // group type, switch name and VLAN name that NetworkUtility.GetVlanDefinition matches
        // against.
        private VlanDefinition vlanDefinition = new VlanDefinition();

        /// <summary>
        /// コマンド引数チェック
        /// </summary>
        /// <param name="args">コマンド引数</param>
        /// <returns>true:OK/false:NG</returns>
        protected override bool ParseParams(string[] args)
        {
            // 引数チェック
            if (CommandParams.Length > 3)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            if (CommandParams.Length < 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, NETWORKNAME);
                return false;
            }

            // At most three positional values are taken: network name, switch type and switch
            // name, in that order.
            this.networkName = CommandParams[0];

            if (CommandParams.Length < 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, SWITCH_TYPE);
                return false;
            }

            // The switch type is lower-cased with the current culture before matching, so Physical
            // and PHYSICAL both select the physical case; physicals leaves the device type as
            // Unknown, which the check below uses to forbid a switch name.
            switch (CommandParams[1].ToLower())
            {
                case "physicals":
                    vlanDefinition.SwitchType = NetworkDeviceType.Unknown;
                    vlanDefinition.Type = VlanType.Port;
                    break;
                case "physical":
                    vlanDefinition.SwitchType = NetworkDeviceType.GeneralSwitch;
                    vlanDefinition.Type = VlanType.Port;
                    break;
                case "virtual":
                    vlanDefinition.SwitchType = NetworkDeviceType.VirtualSwitch;
                    // Both virtual kinds set PortGroupType to the combined VirtualPortGroup and
                    // VirtualMachine flags and use VlanType None, while the other kinds use
                    // VlanType Port and leave PortGroupType unset.
                    vlanDefinition.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
                    vlanDefinition.Type = VlanType.None;
                    break;
                case "distributed":
                    vlanDefinition.SwitchType = NetworkDeviceType.DistributedVirtualSwitch;
                    vlanDefinition.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
                    vlanDefinition.Type = VlanType.None;
                    break;
                case "switchblade":
                    vlanDefinition.SwitchType = NetworkDeviceType.SwitchBlade;
                    vlanDefinition.Type = VlanType.Port;
                    break;
                default:
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, SWITCH_TYPE, CommandParams[1]);
                    return false;
            }

            // 引数Check
            if (CommandParams.Length == 3 && !string.IsNullOrEmpty(CommandParams[2]) && vlanDefinition.SwitchType == NetworkDeviceType.Unknown)
            {
                // Only a non-empty third value is refused with physicals; an empty one passes this
                // check and is stored as the switch name below.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, SWITCH_TYPE + "(physicals)", SWITCHNAME);
                return false;
            }

            // Switch name rules by type: required for physical and distributed, optional for
            // virtual and switchblade, and not allowed for physicals.
            if (CommandParams.Length == 3)
            {
                vlanDefinition.SwitchName = CommandParams[2];
            }
            else if (vlanDefinition.SwitchType == NetworkDeviceType.GeneralSwitch || vlanDefinition.SwitchType == NetworkDeviceType.DistributedVirtualSwitch)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, SWITCHNAME);
                return false;
            }

            // -vlanname is mandatory and must have exactly one value: a missing option gives
            // NotOmissible, a bare one gives OptionError, and two or more values give
            // NotSpecifiedTwoOrMore.
            if (OptionParamTable.ContainsKey("-vlanname"))
            {
                if (OptionParamTable["-vlanname"].Length < 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-vlanname");
                    return false;
                }
                else if (OptionParamTable["-vlanname"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-vlanname");
                    return false;
                }

                vlanDefinition.Name = OptionParamTable["-vlanname"][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, VLANNAME);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ネットワークアダプタ情報削除メイン処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // ネットワークアダプター情報取得
            NetworkSetting network = NetworkUtility.GetNetworkSetting(this.networkName);
            if (network == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, this.networkName));
            }

            // 削除対象のVlan作成
            network.VlanDefinitions.SetItems(this.GetTargetDeletedVlanDefinitionList(this.vlanDefinition, network));

            // The network object now holds the reduced definition list, so the update sends that
            // list back along with the tag looked up by the network's identifier.
            Context.Instance.Proxy.UpdateNetworkSetting(network, Context.Instance.Proxy.GetTagByNetworkId(network.Network.Identifier));

            Logger.CompleteMessage();

            return null;
        }

        /// <summary>
        /// 削除対象のVlanリストを作成
        /// </summary>
        /// <param name="vlanDef">Vlan情報</param>
        /// <param name="network">ネットワークアダプター情報</param>
        /// <returns>VlanDefinition配列</returns>
        private VlanDefinition[] GetTargetDeletedVlanDefinitionList(VlanDefinition vlanDef, NetworkSetting network)
        {
            // A null or empty definition list fails with the same not-found message as a search
            // miss.
            if (network.VlanDefinitions == null || network.VlanDefinitions.Count < 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, VLANNAME, vlanDef.Name, network.Network.Name));
            }

            // Copying into a List lets one entry be removed without touching
            // network.VlanDefinitions before SetItems replaces it.
            var fixedList = new List<VlanDefinition>(network.VlanDefinitions);
            // Only the single definition returned by GetVlanDefinition is removed; for example,
            // with three definitions and one match, a two-element array is returned.
            var vlan = NetworkUtility.GetVlanDefinition(vlanDef, fixedList);
            if (vlan == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, VLANNAME, vlanDef.Name, network.Network.Name));
            }

            // List.Remove drops the first element equal to the definition that was found.
            fixedList.Remove(vlan);

            return fixedList.ToArray();
        }
    }
}
