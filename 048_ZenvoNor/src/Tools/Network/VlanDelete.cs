/*
 * Implements vlan delete, also reachable as vlandelete, which either deletes VLANs by name or,
 * when a switch is named, disconnects ports of a VLAN on that switch. ParseParams fills the VLAN
 * name, manager type, manager name, switch name and port names, and rejects -manager together with
 * -switch. Invoke first collects every VLAN whose name matches, narrows that set by the manager's
 * or the switch's own VLAN list, then calls DeleteVLAN when no switch was given or
 * DisconnectVlanPort for one VLAN otherwise. Each lookup helper reads its data from
 * Context.Instance.Proxy.
 */
namespace ZenvoNor.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// vlan delete コマンドクラス
    /// </summary>
    [Command("vlan delete", Help = "COMMANDVlanDelete", Description = "TargetVlandelete")]
    [Command("vlandelete", Alias = "vlan delete")]
    [CommandConstants(MinParamNumber = 1, Options = new[] { "-type", "-manager", "-switch" })]
    internal class VlanDelete : CommandBase
    {
        private string vlanName = string.Empty;                                 // VLAN名
        // type defaults to NetvisorPro, the one value that does not require -manager.
        private ManagerType type = ManagerType.NetvisorPro;                     // Manager種別
        private string managerName = string.Empty;                              // Mananger名
        // culture is captured when the command object is created and is used to format every
        // message.
        private CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        private string switchName = string.Empty;                               // Switch名
        // portNameList stays empty unless -switch carries more than one value; an empty list means
        // every port of the VLAN on that switch is targeted.
        private List<string> portNameList = new List<string>();                 // Port名リスト

        /// <summary>
        /// コマンド引数チェック
        /// </summary>
        /// <param name="args">コマンド引数</param>
        /// <returns>true:OK/false:NG</returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly one positional value, the VLAN name, is allowed; an empty value is rejected
            // separately below.
            if (CommandParams.Length != 1)
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            // 対象VLAN名
            if (string.IsNullOrEmpty(CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(this.culture, Resource.NotOmissible, "VlanName");
                return false;
            }

            this.vlanName = CommandParams[0];

            // Options are handled in the order they appear, and any key other than the three known
            // ones is rejected by the default case.
            foreach (var key in this.OptionParamTable.Keys)
            {
                switch (key)
                {
                    case "-type":
                        {
                            // オプションの指定のみ？
                            if (this.OptionParamTable[key].Length == 0)
                            {
                                ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, key);
                                return false;
                            }

                            if (this.OptionParamTable[key].Length > 1)
                            {
                                ParameterCheckErrorString = string.Format(this.culture, Resource.NotSpecifiedTwoOrMore, key);
                                return false;
                            }

                            // The value is lower-cased with the current culture, so NETWORK and
                            // Pfc are accepted; network selects NetvisorPro and pfc selects
                            // Unknown.
                            if ("network" == this.OptionParamTable[key][0].ToLower())
                            {
                                this.type = ManagerType.NetvisorPro;
                            }
                            else if ("pfc" == this.OptionParamTable[key][0].ToLower())
                            {
                                this.type = ManagerType.Unknown;
                            }
                            else
                            {
                                ParameterCheckErrorString = string.Format(this.culture, Resource.NotSpecify, this.OptionParamTable[key][0]);
                                return false;
                            }

                            break;
                        }

                    case "-manager":
                        {
                            // オプションの指定のみ？
                            if (this.OptionParamTable[key].Length == 0)
                            {
                                ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, key);
                                return false;
                            }

                            if (this.OptionParamTable[key].Length > 1)
                            {
                                ParameterCheckErrorString = string.Format(this.culture, Resource.NotSpecifiedTwoOrMore, key);
                                return false;
                            }

                            this.managerName = this.OptionParamTable[key][0];

                            break;
                        }

                    case "-switch":
                        {
                            // オプションの指定のみ？
                            if (this.OptionParamTable[key].Length < 1)
                            {
                                ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, key);
                                return false;
                            }

                            // The first -switch value is the switch name and any further values
                            // are port names; for example, -switch sw1 p1 p2 gives switchName sw1
                            // and portNameList [p1, p2]. Unlike -type and -manager, extra values
                            // here are not an error.
                            this.switchName = this.OptionParamTable[key][0];
                            if (this.OptionParamTable[key].Length > 1)
                            {
                                this.portNameList = new List<string>(this.OptionParamTable[key]);
                                this.portNameList.RemoveAt(0);
                            }

                            break;
                        }

                    default:
                        {
                            ParameterCheckErrorString = string.Format(this.culture, Resource.OptionNoExistError, key);
                            return false;
                        }
                }
            }

            // Checked after every option is read, so -manager may come before or after -type.
            if (type != ManagerType.NetvisorPro && string.IsNullOrEmpty(managerName))
            {
                ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, "-manager");
                return false;
            }

            // -manager and -switch narrow the VLAN set in different ways and cannot be combined,
            // so Invoke applies at most one of the two filters.
            if (!string.IsNullOrEmpty(managerName) && !string.IsNullOrEmpty(switchName))
            {
                ParameterCheckErrorString = string.Format(this.culture, Resource.OnlySpecifyError, "-manager");
                return false;
            }

            return true;
        }

        /// <summary>
        /// VLAN削除メイン処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // All VLANs with the given name are collected first; the manager and switch filters
            // below can only shrink this list.
            List<Guid> targetVlanIdList = this.GetTargetVlanList();
            if (targetVlanIdList.Count == 0)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "VlanName", this.vlanName));
            }

            // Without -manager or -switch, the whole name-matched list is what gets deleted.
            List<Guid> vlanIdList = targetVlanIdList;
            if (!string.IsNullOrEmpty(managerName))
            {
                // マネージャ情報取得
                Manager manager = GetManager();
                if (manager == null)
                {
                    throw new ArgumentException(string.Format(this.culture, Resource.ValueUnKnown, "Manager", this.managerName));
                }

                // The filter keeps only the name-matched VLANs that the chosen manager also
                // reports.
                vlanIdList = this.GetManagersVlanList(manager, targetVlanIdList);
            }

            Guid switchId = Guid.Empty;
            if (!string.IsNullOrEmpty(switchName))
            {
                // A switch name that matches no device gives Guid.Empty, which is reported as an
                // unknown switch.
                switchId = this.GetTargetSwtichId();
                if (switchId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(this.culture, Resource.ValueUnKnown, "Switch", this.switchName));
                }

                vlanIdList = this.GetSwitchesVlanList(switchId, targetVlanIdList);
            }

            // An empty list here can only come from a filter, because the unfiltered list was
            // checked above; the message names whichever of manager or switch was given.
            if (vlanIdList.Count == 0)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound2, "VlanName", this.vlanName, string.IsNullOrEmpty(this.managerName) ? this.switchName : this.managerName));
            }

            string returnValue = string.Empty;
            // switchId stays Guid.Empty when no -switch was given, so this branch deletes every
            // remaining VLAN and passes the empty switch identifier to DeleteVLAN.
            if (switchId == Guid.Empty)
            {
                returnValue = Context.Instance.Proxy.DeleteVLAN(vlanIdList.ToArray(), switchId);
            }
            else
            {
                // Only the first VLAN left after the switch filter is used, in the order
                // EnumerateVLANBySwitchId returned it.
                Guid vlanId = vlanIdList[0];

                // ポートIDリスト取得
                var portIdList = portNameList.Count == 0 ? this.GetTargetDevicePortData(switchId, vlanId) : this.GetTargetDevicePortData(switchId, vlanId, portNameList);

                returnValue = Context.Instance.Proxy.DisconnectVlanPort(vlanId, portIdList.ToArray());
            }

            Logger.CompleteMessage();
            // The string returned by the proxy call becomes the command's result.
            return returnValue;
        }

        // Returns the first manager that matches by ManagerUtility.IsManagerByName and whose type
        // equals the -type choice, or null when none does, which Invoke reports as an unknown
        // manager.
        private Manager GetManager()
        {
            if (string.IsNullOrEmpty(this.managerName))
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotOmissible, "-manager"));
            }

            Manager manager = null;
            foreach (Manager m in Context.Instance.Proxy.EnumerateManager())
            {
                if (ManagerUtility.IsManagerByName(m, this.managerName) && type == m.Type)
                {
                    manager = m;
                    break;
                }
            }

            return manager;
        }

        /// <summary>
        /// VlanNameから一致するVLAN IDリストを取得
        /// </summary>
        /// <returns>VLAN IDリスト</returns>
        private List<Guid> GetTargetVlanList()
        {
            var vlanIdList = new List<Guid>();

            // DeviceVlan情報取得
            foreach (DeviceVlan vlan in Context.Instance.Proxy.EnumerateVlan())
            {
                // Both names are lower-cased with the current culture so the match ignores case,
                // and several VLANs sharing the name are all added.
                if (this.vlanName.ToLower() == vlan.Name.ToLower())
                {
                    vlanIdList.Add(vlan.Identifier);
                }
            }

            return vlanIdList;
        }

        // Keeps the IDs from vlanIdList that also appear among the manager's VLANs, in the
        // manager's enumeration order; for example, targets {A, B} and manager VLANs {B, C} give
        // [B].
        private List<Guid> GetManagersVlanList(Manager manager, List<Guid> vlanIdList)
        {
            var targetVlanIdList = new List<Guid>();

            IEnumerable<DeviceVlan> managedVlanList = Context.Instance.Proxy.EnumerateDeviceVlanByManagerId(manager.Identifier);
            foreach (DeviceVlan vlan in managedVlanList)
            {
                if (vlanIdList.Contains(vlan.Identifier))
                {
                    targetVlanIdList.Add(vlan.Identifier);
                }
            }

            return targetVlanIdList;
        }

        // Performs the same intersection as GetManagersVlanList, but against the VLANs the proxy
        // lists for the switch ID.
        private List<Guid> GetSwitchesVlanList(Guid switchId, List<Guid> vlanIdList)
        {
            var targetVlanIdList = new List<Guid>();

            IEnumerable<DeviceVlan> managedVlanList = Context.Instance.Proxy.EnumerateVLANBySwitchId(switchId);
            foreach (DeviceVlan vlan in managedVlanList)
            {
                if (vlanIdList.Contains(vlan.Identifier))
                {
                    targetVlanIdList.Add(vlan.Identifier);
                }
            }

            return targetVlanIdList;
        }

        /// <summary>
        /// スイッチ名からスイッチIDを取得
        /// </summary>
        /// <returns>対象スイッチのGuid</returns>
        private Guid GetTargetSwtichId()
        {
            var switchId = Guid.Empty;

            foreach (NetworkDevice networkDevice in Context.Instance.Proxy.EnumerateNetworkDevice())
            {
                // The first device whose name matches case-insensitively is chosen, and later
                // devices with the same name are ignored.
                if (string.Equals(this.switchName, networkDevice.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    switchId = networkDevice.Identifier;
                    break;
                }
            }

            return switchId;
        }

        /// <summary>
        /// ポートIDリストを取得
        /// </summary>
        /// <param name="switchId">スイッチID</param>
        /// <param name="vlanId">VlanのGuid</param>
        /// <returns>Guidリスト</returns>
        private List<Guid> GetTargetDevicePortData(Guid switchId, Guid vlanId)
        {
            var targetPortIdList = new List<Guid>();

            // Vlan配下のポート情報を取得し、スイッチIDと同じポートを抽出
            var vlanPortList = Context.Instance.Proxy.EnumerateDevicePortByVlanId(vlanId);
            foreach (DevicePort port in vlanPortList)
            {
                // The VLAN's ports can belong to several devices; only those whose ParentId is the
                // chosen switch are kept, and a repeated ID is added once.
                if (port.ParentId == switchId)
                {
                    if (!targetPortIdList.Contains(port.Identifier))
                    {
                        targetPortIdList.Add(port.Identifier);
                    }
                }
            }

            return targetPortIdList;
        }

        /// <summary>
        /// ポートIDリストを取得
        /// </summary>
        /// <param name="switchId">スイッチID</param>
        /// <param name="vlanId">VlanのGuid</param>
        /// <param name="targetPortList">対象ポート名リスト</param>
        /// <returns>Guidリスト</returns>
        private List<Guid> GetTargetDevicePortData(Guid switchId, Guid vlanId, List<string> targetPortList)
        {
            var targetPortIdList = new List<Guid>();

            // The enumeration is copied into a List once, so Find can search it for every
            // requested name.
            var vlanPortList = new List<DevicePort>(Context.Instance.Proxy.EnumerateDevicePortByVlanId(vlanId));

            DevicePort portData;

            // Each requested name must match a port of this VLAN on this switch, compared
            // case-insensitively; the first miss throws with that name, and a repeated name yields
            // one ID, so p1 p2 p1 gives two IDs.
            foreach (string name in targetPortList)
            {
                portData = vlanPortList.Find(port => string.Equals(port.Name, name, StringComparison.CurrentCultureIgnoreCase) && port.ParentId == switchId);
                if (portData == null)
                {
                    throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "Port", name));
                }

                if (!targetPortIdList.Contains(portData.Identifier))
                {
                    targetPortIdList.Add(portData.Identifier);
                }
            }

            return targetPortIdList;
        }
    }
}
