/*
 * Disconnects networks from a server group's NICs. The target is one direct VLAN picked by switch
 * and VLAN name, a logical network picked with -network, or, with -all, every network setting the
 * group has. -nic narrows the name-based choices to one NIC, and -i adds a y/n prompt. ParseParams
 * checks the arguments and fills the fields. Invoke confirms, resolves the group through
 * NetworkUtility, asks GetDeleteNetworkList for the settings to remove, and passes them to the
 * proxy's disconnect call. Candidates always come from the group's current settings, and names are
 * compared ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// サーバグループのNICのネットワークを外すメソッドを持つクラスです。
    /// </summary>
    [CommandAttribute("del vlan", Alias = "group delete-network")]
    [CommandAttribute("delvlan", Alias = "group delete-network")]
    [CommandAttribute("delete vlan", Alias = "group delete-network")]
    [CommandAttribute("deletevlan", Alias = "group delete-network")]
    [CommandAttribute("group delete-network", Help = "COMMANDDeleteVlan", Description = "TargetDeleteVlan")]
    [CommandAttribute("gdn", Alias = "group delete-network")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 6, Options = new string[] { "-all", "-i", "-network", "-nic" })]
    internal class DeleteVlan : CommandBase
    {
        // Values parsed by ParseParams and read later by Invoke and the filters. nic stays 0
        // unless -nic is given, and 0 means no NIC filter.
        string groupPath;
        string switchName;
        string vlanName;
        bool confirm;
        bool allDelete;
        int nic;
        string networkName;

        /// <summary>
        /// 引数を解析するメソッドです。
        /// </summary>
        /// <param name="args">解析対象のパラメータ。</param>
        /// <returns>解析に成功した場合は、trueを返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            groupPath = "";
            switchName = null;
            vlanName = null;
            confirm = false;
            allDelete = false;
            nic = 0;
            // networkName starts as an empty string, not null; every later check uses
            // IsNullOrEmpty, so both mean "not given".
            networkName = "";
            // One to three values in CommandParams: the group, then optionally a switch and a VLAN
            // name.
            if (CommandParams.Length < 1 || CommandParams.Length > 3)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            groupPath = CommandParams[0];
            if (string.IsNullOrEmpty(groupPath))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "GroupName");
                return false;
            }

            // Giving a switch makes the VLAN name required: two values fail with VlanName reported
            // missing.
            if (CommandParams.Length > 1)
            {
                switchName = CommandParams[1];
                if (string.IsNullOrEmpty(switchName))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "SwitchName");
                    return false;
                }

                if (CommandParams.Length > 2)
                {
                    vlanName = CommandParams[2];
                }
                if (string.IsNullOrEmpty(vlanName))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "VlanName");
                    return false;
                }
            }

            //ネットワーク名
            if (OptionParamTable.ContainsKey("-network"))
            {
                if (!string.IsNullOrEmpty(switchName))
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "SwitchName", "-network");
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

            //オールフラグ
            if (OptionParamTable.ContainsKey("-all"))
            {
                if (!string.IsNullOrEmpty(switchName) || !string.IsNullOrEmpty(networkName))
                {
                    ParameterCheckErrorString =
                        string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.CombinationError,
                        string.IsNullOrEmpty(switchName) ? "-network" : "SwitchName",
                        "-all");
                    return false;
                }
                if (OptionParamTable["-all"].Length != 0)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-all");
                    return false;
                }
                allDelete = true;
            }

            //NIC番号
            if (OptionParamTable.ContainsKey("-nic"))
            {
                if (allDelete)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-all", "-nic");
                    return false;
                }
                if (OptionParamTable["-nic"].Length != 1)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-nic");
                    return false;
                }

                if (string.IsNullOrEmpty(OptionParamTable["-nic"][0]))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-nic");
                    return false;
                }
                Utility.CheckNicNumber(OptionParamTable["-nic"][0], out nic);
            }

            //確認フラグ
            if (OptionParamTable.ContainsKey("-i"))
            {
                if (OptionParamTable["-i"].Length != 0)
                {
                    ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }

                confirm = true;
            }

            //必須パラメータチェック
            if (string.IsNullOrEmpty(switchName) && string.IsNullOrEmpty(networkName) && !allDelete)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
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
            //確認
            if (confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                String str = Console.ReadLine();
                if (!str.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }
                else
                {
                    Console.WriteLine(Resource.Continue);
                }
            }

            //ノードを見つける
            TreeNodeItem node = NetworkUtility.GetTargetNode(groupPath);

            //サーバグループを見つける
            ServerGroup serverGroup = NetworkUtility.GetTargetServerGroup(groupPath, node);

            List<NetworkSetting> networkList = GetDeleteNetworkList(serverGroup);

            // An empty result means the filters matched nothing; it ends with a no-more-data error
            // instead of calling disconnect with no settings.
            if (networkList == null || networkList.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
            }
            Context.Instance.Proxy.DisconnectNetworkSettingFromGroup(serverGroup.Identifier, networkList.ToArray());

            Logger.CompleteMessage();

            return null;
        }

        /// <summary>
        /// 外すネットワークのリストを取得します。
        /// </summary>
        /// <param name="serverGroup">適用先サーバグループ</param>
        /// <returns>全NW（-all指定）か、直結VLAN（switchNameパラメータ）か、論理NW（networkNameパラメータ）の結果</returns>
        private List<NetworkSetting> GetDeleteNetworkList(ServerGroup serverGroup)
        {
            // The group's current settings are fetched first; a group with none fails before any
            // filter runs.
            List<NetworkSetting> networkSettingList = GenerateAllNetworkSettingList(serverGroup.Identifier);
            if (networkSettingList == null || networkSettingList.Count == 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
            }

            // The modes are checked in the order -all, switch, -network. Parsing lets only one
            // through, and null is returned if none is set.
            if (allDelete)
            {
                return networkSettingList;
            }
            if (!string.IsNullOrEmpty(switchName))
            {
                return GenerateVLANList(networkSettingList);
            }
            if (!string.IsNullOrEmpty(networkName))
            {
                return GenerateNetworkList(networkSettingList);
            }

            return null;
        }

        /// <summary>
        /// サーバグループに紐づくNICのネットワークをすべて取得します。
        /// </summary>
        /// <param name="groupId">グループ識別子。</param>
        /// <returns>サーバグループに紐づくNICのネットワークの一覧。</returns>
        private List<NetworkSetting> GenerateAllNetworkSettingList(Guid groupId)
        {
            // An empty group identifier is reported as an unknown group name.
            if (groupId == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath));
            }
            return new List<NetworkSetting>(Context.Instance.Proxy.EnumerateNetworkSettingByGroupId(groupId));
        }

        /// <summary>
        /// NetworkSetting一覧から、渡した切る直結のVLANを持つNetworkSetting一覧を生成します。
        /// </summary>
        /// <param name="networkSettingList">NetworkSetting一覧。</param>
        /// <returns>NetworkSetting一覧。</returns>
        private List<NetworkSetting> GenerateVLANList(List<NetworkSetting> networkSettingList)
        {
            var list = new List<NetworkSetting>();
            // Without both a switch and a VLAN name, nothing can match, so an empty list is
            // returned.
            if (string.IsNullOrEmpty(switchName) || string.IsNullOrEmpty(vlanName))
            {
                return list;
            }

            // A setting is kept only if all of these hold: it is direct; it is on NIC nic when nic
            // is nonzero; its name equals vlanName; and it has exactly one VlanDefinition, whose
            // switch name equals switchName. Names are compared ignoring case. Example: nic 0,
            // switch "sw1" and VLAN "v10" keep matching settings on every NIC.
            foreach (NetworkSetting n in networkSettingList)
            {
                if (!n.Network.DirectFlag)
                {
                    continue;
                }

                if (nic != 0 && n.NicNumber != nic)
                {
                    continue;
                }
                if (n.Network.Name.ToUpper() != vlanName.ToUpper())
                {
                    continue;
                }
                if (n.VlanDefinitions.Count != 1)
                {
                    continue;
                }
                if (n.VlanDefinitions[0].SwitchName.ToUpper() != switchName.ToUpper())
                {
                    continue;
                }
                list.Add(n);
            }

            return list;
        }

        /// <summary>
        /// NetworkSetting一覧から、渡した切る論理NWを持つNetworkSetting一覧を生成します。
        /// </summary>
        /// <param name="networkSettingList">NetworkSetting一覧。</param>
        /// <returns>NetworkSetting一覧。</returns>
        private List<NetworkSetting> GenerateNetworkList(List<NetworkSetting> networkSettingList)
        {
            var list = new List<NetworkSetting>();
            // Without a network name nothing can match, so an empty list is returned.
            if (string.IsNullOrEmpty(networkName))
            {
                return list;
            }

            // Only non-direct settings whose name matches networkName ignoring case are kept,
            // limited to NIC nic when it is nonzero. If several NICs use the same network, all of
            // them are returned.
            foreach (NetworkSetting n in networkSettingList)
            {
                if (n.Network.DirectFlag)
                {
                    continue;
                }
                if (nic != 0 && n.NicNumber != nic)
                {
                    continue;
                }
                if (n.Network.Name.ToUpper() != networkName.ToUpper())
                {
                    continue;
                }
                list.Add(n);
            }

            return list;
        }
    }
}
