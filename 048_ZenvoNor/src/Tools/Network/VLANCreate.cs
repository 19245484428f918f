/*
 * Creates a VLAN from a name and an ID, optionally tied to a manager or to a switch and its tagged
 * or untagged ports. ParseParams validates the two positional values and the options, and it
 * enforces which options may be combined before storing them in fields. Invoke reads those fields
 * to turn a manager or switch name into a switch identifier and to resolve port names on that
 * switch into DevicePort objects. It then passes the VLAN, the ports and the switch ID to
 * CreateVLAN in a single call. Every lookup failure in Invoke is raised as an ArgumentException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.Tools.Network;
using System.Globalization;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// [VlanCreate]コマンドの実装クラスです。
    /// </summary>
    [CommandAttribute("vlan create",
        Help = "COMMANDVlanCreate",
        Description = "TargetVlanCreate")]
    [CommandConstantsAttribute(MinParamNumber = 2, Options = new string[] { "-type", "-manager", "-switch", "-tag", "-untag" })]
    [CommandAttribute("vlancreate", Alias = "vlan create")]
    internal class VlanCreate : CommandBase
    {
        #region Field
        /// <summary>
        /// VLAN名。
        /// </summary>
        private string vlanName = string.Empty;

        /// <summary>
        /// VLAN ID。
        /// </summary>
        private int vlanId;

        /// <summary>
        /// マネージャー種別。
        /// </summary>
        private ManagerType type = ManagerType.NetvisorPro;

        /// <summary>
        /// マネージャー名。
        /// </summary>
        private string managerName = string.Empty;

        /// <summary>
        /// CultureInfo。
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// スイッチ名。
        /// </summary>
        private string switchName = string.Empty;

        /// <summary>
        /// ポート名入力リスト。
        /// </summary>
        private Dictionary<string, List<string>> portNameDictionary = new Dictionary<string, List<string>>(); 
        #endregion

        #region method
        /// <summary>
        /// 入力パラメータを解析する。
        /// </summary>
        /// <param name="args">入力された文字列。</param>
        /// <returns>解析結果[true / false]</returns>
        protected override bool ParseParams(string[] args)
        {
            //パラメーター数チェック
            if (this.CommandParams.Length != 2)
            {
                // Exactly two positional values are accepted, the VLAN name and the VLAN ID, and
                // all other input must come through options.
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            if (string.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "VlanName");
                return false;
            }
            else
            {
                this.vlanName = this.CommandParams[0];
            }

            // The ID must parse as an int in the range 1 to 4094, so "0", "4095" and "abc" are all
            // rejected.
            bool blnParse = int.TryParse(this.CommandParams[1], out this.vlanId);
            if (!blnParse || this.vlanId < 1 || this.vlanId > 4094)
            {
                ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, "VlanId", this.CommandParams[1]);
                return false;
            }



            // Every option must have at least one value. -type, -manager and -switch accept
            // exactly one value each, and any key outside the switch cases fails with
            // OptionNoExistError.
            foreach (string key in this.OptionParamTable.Keys)
            {
                switch (key)
                {
                    case "-type":
                        if (this.OptionParamTable[key].Length == 0)
                        {
                            ParameterCheckErrorString = string.Format(culture, Resource.OptionError, key);
                            return false;
                        }
                        else
                        {
                            if (this.OptionParamTable[key].Length > 1)
                            {
                                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifiedTwoOrMore, key);
                                return false;
                            }
                            
                            // The value is lower-cased before comparison, so "PFC" selects
                            // ProgrammableFlowController and "Network" selects NetvisorPro. Any
                            // other word is rejected, and without -type the type stays
                            // NetvisorPro.
                            if ("network" == this.OptionParamTable[key][0].ToLower())
                            {
                                this.type = ManagerType.NetvisorPro;
                            }
                            else if ("pfc" == this.OptionParamTable[key][0].ToLower())
                            {
                                this.type = ManagerType.ProgrammableFlowController;
                            }
                            else
                            {
                                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecify, (this.OptionParamTable[key][0]));
                                return false;
                            }
                        }
                        
                        break;

                    case "-manager":
                        if (this.OptionParamTable[key].Length == 0)
                        {
                            ParameterCheckErrorString = string.Format(culture, Resource.OptionError, key);
                            return false;
                        }
                        else
                        {
                            if (this.OptionParamTable[key].Length > 1)
                            {
                                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifiedTwoOrMore, key);
                                return false;
                            }
                            this.managerName = this.OptionParamTable[key][0];
                        }

                        break;

                    case "-switch":
                        if (this.OptionParamTable[key].Length == 0)
                        {
                            ParameterCheckErrorString = string.Format(culture, Resource.OptionError, key);
                            return false;
                        }
                        else
                        {
                            if (this.OptionParamTable[key].Length > 1)
                            {
                                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifiedTwoOrMore, key);
                                return false;
                            }
                            this.switchName = this.OptionParamTable[key][0];
                        }

                        break;


                    case "-tag":
                    case "-untag":
                        if (this.OptionParamTable[key].Length == 0)
                        {
                            ParameterCheckErrorString = string.Format(culture, Resource.OptionError, key);
                            return false;
                        }
                        else
                        {
                            // Every value given to -tag or -untag is copied into a list keyed by
                            // the option name, and GetTargetDevicePortData later reads the lists
                            // under those same keys.
                            this.portNameDictionary[key] = new List<string>(this.OptionParamTable[key]);
                        }

                        break;

                    default:
                        ParameterCheckErrorString = string.Format(culture, Resource.OptionNoExistError, key);
                        return false;
                }
            }

            //マネージャー、スイッチ名(オプション)、ポート(オプション)の必須のチェックです。
            if (this.type != ManagerType.NetvisorPro && string.IsNullOrEmpty(this.managerName))
            {
                // Any type other than NetvisorPro, which in practice means pfc, cannot be used
                // without -manager.
                ParameterCheckErrorString = string.Format(culture, Resource.OptionError, "-manager");
                return false;
            }

            if (!string.IsNullOrEmpty(this.managerName))
            {
                // -manager must stand alone: combining it with -switch or with any -tag or -untag
                // list fails.
                if (!string.IsNullOrEmpty(this.switchName) || this.portNameDictionary.Count > 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.OnlySpecifyError, "-manager");
                    return false;
                }
            }

            // Port lists need a switch to resolve against, so -tag or -untag without -switch is
            // rejected. -switch on its own is allowed.
            if (string.IsNullOrEmpty(this.switchName) && this.portNameDictionary.Count > 0)
            {
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "-switch");
                return false;
            }

            return true;
        }

        /// <summary>
        /// コマンドを実行する。
        /// </summary>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // DeviceVlanにデータを格納
            DeviceVlan dvlan = new DeviceVlan();
            dvlan.Name = this.vlanName;
            dvlan.VlanId = this.vlanId;

            // When neither -manager nor -switch is given, switchId stays Guid.Empty, no ports are
            // resolved, and CreateVLAN receives the empty Guid with an empty port array.
            Guid switchId = Guid.Empty;

            // マネージャー識別子の取得処理。
            if (!string.IsNullOrEmpty(this.managerName))
            {
                Manager manager = GetManager();

                if (manager == null)
                {
                    throw new ArgumentException(string.Format(culture, Resource.NotFound, "Manager", managerName));
                }

                // ParseParams has guaranteed that switchName is empty here, so this picks the
                // first device that the manager reports. If the manager has no devices, switchId
                // stays Guid.Empty.
                switchId = GetTargetSwtichId(manager);
            }

            // スイッチ識別子の取得処理。
            if (!string.IsNullOrEmpty(switchName))
            {
                // This call passes no manager, so the switch is searched among all network devices
                // by name, ignoring case. No match leaves Guid.Empty and triggers the exception
                // below.
                switchId = GetTargetSwtichId();

                if (switchId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(culture, Resource.NotFound, "Switch", switchName));
                }
            }

            // データ取得。
            List<DevicePort> portList = new List<DevicePort>();
            // Ports are resolved only when a switch was found.
            if (this.portNameDictionary.Count > 0 && switchId != Guid.Empty)
            {
                // Both options may be given, and tagged ports are gathered before untagged ones,
                // so the list reaches CreateVLAN in that order.
                portList = this.GetTargetDevicePortData(switchId);
            }

            // VLAN作成。
            string result = Context.Instance.Proxy.CreateVLAN(dvlan, portList.ToArray(), switchId);

            Logger.CompleteMessage();

            return result;
        }


        /// <summary>
        /// マネージャー名からマネージャー情報を取得する。
        /// </summary>
        private Manager GetManager()
        {
            // マネージャー名がNULLの場合は、例外をthrowする。
            if (string.IsNullOrEmpty(this.managerName))
            {
                // This guard throws when no manager name is set, even though Invoke calls the
                // method only after checking that the name is present.
                throw new ArgumentException(string.Format(culture, Resource.NotOmissible, "-manager"));
            }

            // マネージャー判定呼び出し。
            Manager manager = null;
            foreach (Manager managerInfo in Context.Instance.Proxy.EnumerateManager())
            {
                // A manager matches only if the name test passes and its Type equals the type
                // chosen with -type, so a correct name under the wrong type still yields null.
                if (ManagerUtility.IsManagerByName(managerInfo, this.managerName) && type == managerInfo.Type)
                {
                    manager = managerInfo;
                    break;
                }
            }
            return manager;
        }

        /// <summary>
        /// スイッチ名からスイッチ識別子を抽出する。
        /// </summary>
        private Guid GetTargetSwtichId(Manager manager = null)
        {
            Guid switchId = Guid.Empty;
            // Without a manager the search covers every network device; with one it covers only
            // the devices reported for that manager's identifier.
            NetworkDeviceCollection devices = manager == null
                ? Context.Instance.Proxy.EnumerateNetworkDevice()
                : Context.Instance.Proxy.EnumerateNetworkDeviceByManagerId(manager.Identifier);

            foreach (NetworkDevice device in devices)
            {
                // An empty switchName matches the first device in the sequence; otherwise the
                // first device whose name matches, ignoring case, is taken.
                if (string.IsNullOrEmpty(switchName) || string.Equals(switchName, device.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    switchId = device.Identifier;
                    break;
                }
            }

            return switchId;
        }

        /// <summary>
        /// スイッチのポート情報から、指定されたポートのリストを作成する。
        /// </summary>
        private List<DevicePort> GetTargetDevicePortData(Guid switchId)
        {
            List<DevicePort> list = new List<DevicePort>();
            List<DevicePort> cmdbList = Context.Instance.Proxy.EnumerateDevicePortBySwitchId(switchId).ToList();

            // The tagged pass must run before the untagged pass. A port listed under both options
            // is then added as tagged and rejected when the untagged pass reaches it.
            this.GetTargetDevicePortData(ref list, cmdbList, true);
            this.GetTargetDevicePortData(ref list, cmdbList, false);

            return list;
        }

        /// <summary>
        /// スイッチのポート情報から、指定されたポートを取得する。
        /// 指定された種別を設定し、リストへ格納する。
        /// </summary>
        private void GetTargetDevicePortData(ref List<DevicePort> portList, List<DevicePort> cmdbPortList, bool tagType)
        {
            // tagType picks the dictionary key, "-tag" for true and "-untag" for false, and a
            // missing key makes the pass a no-op.
            string value = tagType ? "-tag" : "-untag";

            if (!this.portNameDictionary.ContainsKey(value))
            {
                return;
            }

            foreach (string name in this.portNameDictionary[value])
            {
                // スイッチリストのポート情報を取得する。
                DevicePort target = cmdbPortList.Find((port) =>
                {
                    return string.Equals(port.Name, name, StringComparison.CurrentCultureIgnoreCase);
                });

                // 取得結果がNULLの場合は、例外をthrowする。
                if (target == null)
                {
                    // Each requested name must match a port on the switch, ignoring case, and the
                    // first name that matches none aborts the whole command.
                    throw new ArgumentException(string.Format(culture, Resource.NotFound, "Port", name));
                }

                // The duplicate check compares names case-insensitively against ports already
                // gathered. For example, "-tag p1 -untag P1" adds p1 as tagged and then fails,
                // reporting "-untag" and "P1".
                if (portList.Exists((port) =>
                {
                    return string.Equals(port.Name, target.Name, StringComparison.CurrentCultureIgnoreCase);
                }))
                {
                    throw new ArgumentException(string.Format(culture, Resource.DuplicateSpecify, value, name));

                }

                // タグ種別を設定する。
                target.TagType = tagType;


                // 取得結果がNULLではない場合は、格納する。
                portList.Add(target);
            }
        }
        #endregion
    }
}
