/*
 * Connects a network to one NIC of a server group. The network is either a direct VLAN picked by
 * switch and VLAN name, or a logical network picked with -network. ParseParams validates the
 * positional arguments and options and fills the fields. Invoke resolves the group through
 * NetworkUtility, and GetNetworkSetting builds one NetworkSetting from whichever source was given,
 * then stamps it with the NIC number and tag flag; the proxy connects it to the group.
 * GenerateVLAN and GenerateNetwork match names case-insensitively against what the proxy
 * enumerates and throw ArgumentException when nothing matches.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// サーバグループに対して、NICにネットワークをセットするメソッドを持つクラスです。
    /// </summary>
    [CommandAttribute("addvlan", Alias = "group set-network")]
    [CommandAttribute("group set-network", Help = "COMMANDAddVlan", Description = "TargetAddVlan")]
    [CommandAttribute("gsn", Alias = "group set-network")]
    [CommandAttribute("add vlan", Alias = "group set-network")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 6, Options = new string[] { "-tag", "-network" })]
    internal class AddVlan : CommandBase
    {
        // Values parsed by ParseParams and read by Invoke. After a successful parse, exactly one
        // of switchName and networkName is set.
        string groupPath;
        int nicNumber;
        string switchName;
        string vlanName;
        bool isTag;
        string networkName;

        /// <summary>
        /// 引数を解析するメソッドです。
        /// </summary>
        /// <param name="args">解析対象のパラメータ。</param>
        /// <returns>解析に成功した場合は、trueを返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // Every field is reset first, so nothing from an earlier parse on the same instance
            // survives a failed or partial parse.
            groupPath = "";
            nicNumber = 0;
            switchName = null;
            vlanName = null;
            isTag = false;
            networkName = null;
            // Only two to four values in CommandParams are accepted: group, NIC number, and
            // optionally switch and VLAN name.
            if (CommandParams.Length < 2 || CommandParams.Length > 4)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            //グループ名
            groupPath = CommandParams[0];
            if (string.IsNullOrEmpty(groupPath))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "GroupName");
                return false;
            }

            //ネットワークデバイス、VLAN
            //NICチェック
            if (string.IsNullOrEmpty(CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NicNumber");
                return false;
            }
            // The NIC text is handed to Utility.CheckNicNumber, which writes the parsed number
            // into nicNumber.
            Utility.CheckNicNumber(CommandParams[1], out nicNumber);

            //ネットワークデバイス
            if (CommandParams.Length > 2)
            {
                switchName = CommandParams[2];
                if (string.IsNullOrEmpty(switchName))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "SwitchName");
                    return false;
                }

                //VLAN名
                if (CommandParams.Length > 3)
                {
                    vlanName = CommandParams[3];
                }
                if (string.IsNullOrEmpty(vlanName))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "VlanName");
                    return false;
                }
            }

            //タグVLANかどうか
            if (OptionParamTable.ContainsKey("-tag"))
            {
                if (OptionParamTable["-tag"].Length != 1)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-tag");
                    return false;
                }

                switch (OptionParamTable["-tag"][0].ToLower())
                {
                    case "on":
                        isTag = true;
                        break;
                    case "off":
                        isTag = false;
                        break;
                    default:
                        ParameterCheckErrorString =
                            string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.InvalidValueError,
                            "-tag",
                            OptionParamTable["-tag"][0]);
                        return false;
                }
            }

            //ネットワーク名
            if (OptionParamTable.ContainsKey("-network"))
            {
                // A switch together with -network is rejected, so only one network source reaches
                // Invoke.
                if (!string.IsNullOrEmpty(switchName))
                {
                    ParameterCheckErrorString =
                        string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.CombinationError,
                        "SwitchName",
                        "-network");
                    return false;
                }

                if (OptionParamTable["-network"].Length != 1)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-network");
                    return false;
                }

                networkName = OptionParamTable["-network"][0];
                if (string.IsNullOrEmpty(networkName))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-network");
                    return false;
                }
            }

            //必須パラメータチェック
            if (string.IsNullOrEmpty(switchName) && string.IsNullOrEmpty(networkName))
            {
                ParameterCheckErrorString =
                    string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.SpecifiedError,
                    "SwitchName",
                    "-network");
                return false;
            }

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// メイン処理を実行するメソッドです。
        /// </summary>
        /// <returns>エラーメッセージを返します。</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            //ノードを見つける
            TreeNodeItem node = NetworkUtility.GetTargetNode(groupPath);

            //サーバグループを見つける
            ServerGroup serverGroup = NetworkUtility.GetTargetServerGroup(groupPath, node);

            NetworkSetting network = GetNetworkSetting(serverGroup);

            // The single setting is wrapped in a one-element array for the connect call.
            Context.Instance.Proxy.ConnectNetworkSettingToGroup(serverGroup.Identifier, new NetworkSetting[] { network });

            Logger.CompleteMessage();

            return null;
        }

        /// <summary>
        /// ネットワークを取得します。
        /// </summary>
        /// <param name="serverGroup">サーバグループ</param>
        /// <returns>ネットワーク</returns>
        private NetworkSetting GetNetworkSetting(ServerGroup serverGroup)
        {
            NetworkSetting network = null;
            // A switch name is checked first; the else branch runs only in the -network case.
            if (!string.IsNullOrEmpty(switchName))
            {
                network = GenerateVLAN();
            }
            else if (!string.IsNullOrEmpty(networkName))
            {
                network = GenerateNetwork(serverGroup.Identifier);
            }

            // Both generators throw when nothing matches, so a null here means neither a switch
            // nor a network name was set.
            if (network == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, "NetworkSetting"));
            }

            // The NIC number and tag flag are applied after creation, so both sources receive them
            // the same way.
            network.NicNumber = nicNumber;
            network.TagType = isTag;

            return network;
        }

        /// <summary>
        /// 直結VLANを生成します。
        /// </summary>
        /// <returns>同スイッチの直結VLANと作るNetworkSetting</returns>
        private NetworkSetting GenerateVLAN()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            NetworkSetting network = null;

            NetworkDevice networkDevice = NetworkUtility.GetNetworkDeviceByName(switchName, true);
            // A null device means the switch name is unknown.
            if (networkDevice == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SwitchName", switchName));
            }

            // Every VLAN on the switch is scanned with no break, so if several names match
            // ignoring case, the last one builds the setting. The result is marked direct and
            // holds one port-type VlanDefinition with the switch's name and type and the VLAN's
            // id.
            foreach (DeviceVlan dv in proxy.EnumerateVLANBySwitchId(networkDevice.Identifier))
            {
                if (dv.Name.ToUpper() != vlanName.ToUpper())
                {
                    continue;
                }
                network = new NetworkSetting();
                network.Network = new Model.Network();
                network.Network.Name = dv.Name;
                network.Network.DirectFlag = true;

                var vlanDefinition = new VlanDefinition();
                vlanDefinition.SwitchName = networkDevice.Name;
                vlanDefinition.Name = dv.Name;
                vlanDefinition.Type = VlanType.Port;
                vlanDefinition.PrimaryId = dv.VlanId;
                vlanDefinition.SwitchType = networkDevice.Type;
                network.VlanDefinitions.SetItems(new VlanDefinition[] { vlanDefinition });
            }

            // No VLAN on that switch had the requested name.
            if (network == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "VlanName", vlanName));
            }
            return network;
        }

        /// <summary>
        /// 論理NWを生成します。
        /// </summary>
        /// <param name="groupId">グループ識別子</param>
        /// <returns>同スイッチの直結VLANと作るNetworkSetting</returns>
        private NetworkSetting GenerateNetwork(Guid groupId)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            NetworkSetting network = null;

            // Only non-direct networks available to the group are considered. There is no break,
            // so the last case-insensitive name match wins. The enumerated network object itself
            // is attached, and its DirectFlag is set to false.
            foreach (Model.Network n in proxy.EnumerateAvailableNetwork(ElementType.ServerGroup, groupId))
            {
                if (n.DirectFlag)
                {
                    continue;
                }

                if (n.Name.ToUpper() != networkName.ToUpper())
                {
                    continue;
                }

                network = new NetworkSetting();
                network.Network = n;
                network.Network.DirectFlag = false;
            }

            // No available logical network had the requested name.
            if (network == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-network", networkName));
            }
            return network;
        }
    }
}
