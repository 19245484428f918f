/*
 * Shared helpers for the model (server group) screens. They build TALTANORMenu comboboxes for
 * machine type, data center and policy selection, pick a group's default and non-default models
 * from its subgroups, name an operating-system flag value, and list time zones. Every service call
 * here obtains its manager through TALTANORUtility.GetManagerByType with an interface name. Each
 * menu item carries the value to submit in its action field, and the data center and policy
 * comboboxes start with a Not Setting item.
 */
using System;
using System.Collections.Generic;
using System.Web;

using ZenvoNor;
using ZenvoNor.Model;

using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;

using log4net;

using System.Net.NetworkInformation;
using System.Net.Sockets;
using Resources;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// モデル関連の共通処理を持ちます
    /// </summary>
    public static class ModelUtility
    {
        /// <summary>
        /// ログオブジェクト
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(ModelUtility).Name);

        /// <summary>
        /// 選択したOSタイプを文字列へ変換します
        /// </summary>
        /// <param name="osType"></param>
        /// <returns></returns>
        public static string ConvertOsTypeToString(OperatingSystemType osType)
        {
            // Flags are tested in a fixed order and the first fully set flag wins, so a value
            // carrying both the Hpux and Linux flags returns "Hpux".
            if ((osType & OperatingSystemType.Hpux) == OperatingSystemType.Hpux)
            {
                return "Hpux";
            }
            else if ((osType & OperatingSystemType.Linux) == OperatingSystemType.Linux)
            {
                return "Linux";
            }

            else if ((osType & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
            {
                return "LinuxIpf";
            }
            else if ((osType & OperatingSystemType.WindowsClient) == OperatingSystemType.WindowsClient)
            {
                return "WindowsClient";
            }
            else if ((osType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf)
            {
                return "WindowsIpf";
            }
            else if ((osType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer)
            {
                return "WindowsServer";
            }
            // Reached when none of the six flags is fully contained in osType.
            return "Unknown";
        }

        /// <summary>
        /// タイムゾーンを全取得するメソッド
        /// </summary>
        /// <returns></returns>
        public static TimeZoneInformation[] EnumTimeZones()
        {
            // The manager is resolved with an as cast, and the service's array is returned
            // unchanged.
            IVMManager ivMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            TimeZoneInformation[] information = ivMManager.EnumerateTimeZones();
            return information;
        }

        /// <summary>
        /// Builds the machine type combobox. machineType is compared exactly against the item
        /// actions "Physical", "VM" and "VMServer" to mark the selected item, and any other value
        /// selects nothing.
        /// </summary>
        public static TALTANORMenu InitMachineTypeListCombobox(String machineType)
        {
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = "machinetypelistcombox";
            menu.name = "machinetypelistcombox";

            TALTANORMenuItem pMachineMenuItem = new TALTANORMenuItem();
            pMachineMenuItem.id = "physical";
            pMachineMenuItem.name = Resources.Messages.ModelType_Physical;
            pMachineMenuItem.action = "Physical";
            if (machineType == pMachineMenuItem.action)
            {
                pMachineMenuItem.selected = true;
            }

            TALTANORMenuItem vmMenuItem = new TALTANORMenuItem();
            vmMenuItem.id = "vm";
            vmMenuItem.name = Resources.Messages.ModelType_VM;
            vmMenuItem.action = "VM";
            if (machineType == vmMenuItem.action)
            {
                vmMenuItem.selected = true;
            }

            TALTANORMenuItem vmServerMenuItem = new TALTANORMenuItem();
            vmServerMenuItem.id = "vms";
            vmServerMenuItem.name = Resources.Messages.ModelType_VMServer;
            vmServerMenuItem.action = "VMServer";
            if (machineType == vmServerMenuItem.action)
            {
                vmServerMenuItem.selected = true;
            }

            // When CheckVPCC is true, the Physical item is never offered. A current value of VM or
            // VMServer yields a one-item menu holding just that type, and any other value yields
            // VM and VMServer. Otherwise all three items are added in order.
            if (TALTANORUtility.CheckVPCC())
            {
                if (machineType == "VM")
                {
                    menu.Add(vmMenuItem);
                }
                else if (machineType == "VMServer")
                {
                    menu.Add(vmServerMenuItem);
                }
                else
                {
                    menu.Add(vmMenuItem);
                    menu.Add(vmServerMenuItem);
                }
            }
            else
            {
                menu.Add(pMachineMenuItem);
                menu.Add(vmMenuItem);
                menu.Add(vmServerMenuItem);
            }

            return menu;
        }

        /// <summary>
        /// Returns the non-Container subgroups of groupId and sets modelType to the first
        /// subgroup's type, whether or not that subgroup is a Container. With no subgroups,
        /// modelType is left as passed and an empty collection, not null, is returned.
        /// </summary>
        public static ServerGroupCollection FilterDefaultModel(Guid groupId, ref ServerGroupType modelType)
        {
            IGroupManager iGroupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            ServerGroupCollection subGroupCollection = iGroupManager.EnumerateSubGroup(groupId);
            ServerGroupCollection tmpCollection = new ServerGroupCollection();

            if (subGroupCollection != null && subGroupCollection.Count > 0)
            {
                modelType = subGroupCollection[0].Type;
                foreach (ServerGroup sevGro in subGroupCollection)
                {
                    if (sevGro.SubType != ServerGroupSubType.Container)
                    {
                        tmpCollection.Add(sevGro);
                    }
                }
            }
            return tmpCollection;
        }

        /// <summary>
        /// Returns the Container-subtype subgroup of groupId. If several exist, the last one in the
        /// collection wins. If none exist, a newly constructed ServerGroup is returned instead of
        /// null.
        /// </summary>
        public static ServerGroup GetDefaultModel(Guid groupId)
        {
            IGroupManager iGroupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            ServerGroupCollection subGroupCollection = iGroupManager.EnumerateSubGroup(groupId);
            ServerGroup sevGro = new ServerGroup();
            if (subGroupCollection != null && subGroupCollection.Count > 0)
            {
                foreach (ServerGroup tmpSevGro in subGroupCollection)
                {
                    if (tmpSevGro.SubType == ServerGroupSubType.Container)
                    {
                        sevGro = tmpSevGro;
                    }
                }
            }
            return sevGro;
        }
        /// <summary>
        /// 物理サーバグループ名を取得
        /// </summary>
        /// <param name="subGroup"></param>
        /// <returns></returns>
        public static TALTANORMenu InitDataCenterListCombox(ServerGroup subGroup)
        {
            //create select
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = "datacenterlistcombox";
            menu.name = "datacenterlistcombox";

            //set default item
            TALTANORMenuItem item = new TALTANORMenuItem();
            // The default item uses the empty GUID in N format as both action and id, so a
            // submitted value equal to it means no data center was chosen.
            item.action = Guid.Empty.ToString("N");
            item.name = Resources.Messages.Text_Not_Setting;
            item.id = Guid.Empty.ToString("N");
            menu.Add(item);

            //create item
            ILinkManagerManager iLanguage = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);

            // Managers of six types are merged into one collection: VirtualCenter, XenManager,
            // StandaloneEsxManager, HyperVManager, HyperVCluster and KvmManager. Their data
            // centers become the menu entries.
            ManagerCollection managerCollection = iLanguage.EnumerateManagerByType(ManagerType.VirtualCenter);
            ManagerCollection tmpCollection = iLanguage.EnumerateManagerByType(ManagerType.XenManager);
            managerCollection.AddRange(tmpCollection);
            ManagerCollection tmpCollectionStandalone = iLanguage.EnumerateManagerByType(ManagerType.StandaloneEsxManager);
            managerCollection.AddRange(tmpCollectionStandalone);
            // SCVMM管理対象追加
            ManagerCollection tmpCollection2 = iLanguage.EnumerateManagerByType(ManagerType.HyperVManager);
            managerCollection.AddRange(tmpCollection2);

            ManagerCollection tmpCollection3 = iLanguage.EnumerateManagerByType(ManagerType.HyperVCluster);
            managerCollection.AddRange(tmpCollection3);

            ManagerCollection tmpCollection4 = iLanguage.EnumerateManagerByType(ManagerType.KvmManager);
            managerCollection.AddRange(tmpCollection4);

            //sort the list by ip or hostname
            managerCollection.Sort(TALTANORComparison.CompareManagerByManagerIpOrHostName);

            if (managerCollection != null)
            {
                IVMManager iVMManager = (IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
                foreach (Manager manager in managerCollection)
                {
                    string managerName = string.Empty;
                    if (!string.IsNullOrEmpty(manager.HostName))
                    {
                        managerName = manager.HostName;
                    }
                    else if (manager.IpAddress != null)
                    {
                        managerName = manager.IpAddress.ToString();
                    }
                    else
                    {
                        managerName = manager.Url.ToString();
                    }

                    // Each manager's data centers are fetched separately and sorted by name, so
                    // entries stay grouped by manager in the manager sort order.
                    PhysicalGroupCollection pGroupCollection = iVMManager.EnumerateDataCenterByManagerId(manager.Identifier);
                    //sort the list by managername
                    pGroupCollection.Sort(TALTANORComparison.ComparePhysicalGroupByName);

                    if (pGroupCollection != null)
                    {
                        foreach (PhysicalGroup pGroup in pGroupCollection)
                        {
                            // The label joins the manager and data center names, e.g. host vc01
                            // with data center DC1 gives vc01/DC1. The same text is used as the
                            // item id.
                            string rGroupName = managerName + "/" + pGroup.Name;

                            TALTANORMenuItem menuItem = new TALTANORMenuItem();

                            // The item is preselected only when a subgroup is given, its
                            // ResourceGroupId is not empty, and that id equals this data center's
                            // identifier.
                            if (subGroup != null)
                            {
                                if (!subGroup.ResourceGroupId.Equals(Guid.Empty))
                                {
                                    if (subGroup.ResourceGroupId.Equals(pGroup.Identifier))
                                    {
                                        menuItem.selected = true;
                                    }
                                }
                            }

                            // The action packs two N-format GUIDs separated by a comma, manager
                            // first and data center second, for the receiving code to split.
                            menuItem.action = manager.Identifier.ToString("N") + "," + pGroup.Identifier.ToString("N");
                            menuItem.name = rGroupName.ToString();
                            menuItem.id = rGroupName.ToString();
                            menu.Add(menuItem);
                        }
                    }
                }
            }
            return menu;
        }

        /// <summary>
        /// Builds one policy combobox per selected policy. Identifiers passed in policyids take
        /// precedence, and only when that array is null are the group's current policies used. With
        /// no identifiers at all, a single combobox at index 0 is returned, so the result always
        /// holds at least one menu.
        /// </summary>
        public static TALTANORMenu[] GetPolicyComboxList(List<Policy> policyAtGroup, string[] policyids)
        {
            IGroupManager igm = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            PolicyCollection policyCollection = igm.EnumeratePolicy();
            List<TALTANORMenu> menu = new List<TALTANORMenu>();
            policyCollection.Sort(TALTANORComparison.ComparePolicyByName);
            List<string> policyIds = new List<string>();

            if (policyids != null)
            {
                policyIds.AddRange(policyids);
            }
            else
            {
                foreach (Policy grPolicy in policyAtGroup)
                {
                    policyIds.Add(TALTANORUtility.GuidToString(grPolicy.Identifier));
                }
            }

            if (policyIds.Count > 0)
            {
                int index = 0;
                foreach (string policyId in policyIds)
                {
                    // Each combobox gets its position index and its own copy of the sorted policy
                    // list. The index decides which policy it shows as selected.
                    menu.Add(PolicyCreateCombox(index, policyIds, new List<Policy>(policyCollection)));
                    index++;
                }
            }
            else
            {
                menu.Add(PolicyCreateCombox(0, policyIds, new List<Policy>(policyCollection)));
            }
            return menu.ToArray();
        }

        /// <summary>
        /// Builds the combobox at position index, named policylistcombox plus the index, e.g.
        /// policylistcombox1 for the second position.
        /// </summary>
        public static TALTANORMenu PolicyCreateCombox(int index, List<string> policyIds, List<Policy> policyList)
        {
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = "policylistcombox" + index;

            //set default item
            TALTANORMenuItem menuItem = new TALTANORMenuItem();
            menuItem.id = menu.id + "empty";
            // The default item's action is the empty GUID in the default hyphenated format, unlike
            // the N format used for policy items.
            menuItem.action = Guid.Empty.ToString();
            menuItem.name = Resources.Messages.Text_Not_Setting;
            menu.Add(menuItem);

            foreach (Policy policy in policyList)
            {
                // A policy selected at another position is skipped, so each selected policy
                // appears in exactly one combobox. Example: with ids [A, B], combobox 0 shows A
                // selected plus the unselected policies and omits B, while combobox 1 omits A and
                // shows B selected. IndexOf finds the first match, so with ids [A, A] the combobox
                // at index 1 omits A.
                if (policyIds.Contains(policy.Identifier.ToString("N")) && policyIds.IndexOf(policy.Identifier.ToString("N")) != index)
                {
                    continue;
                }
                TALTANORMenuItem menuItem1 = new TALTANORMenuItem();

                menuItem1.action = policy.Identifier.ToString("N");
                menuItem1.name = policy.Name;
                menuItem1.id = policy.Identifier.ToString("N");

                // After the skip above, a listed policy reaching this point can only sit at this
                // combobox's own index, so it is the one shown as selected.
                if (policyIds.Contains(policy.Identifier.ToString("N")))
                {
                    menuItem1.selected = true;
                }
                menu.Add(menuItem1);
            }
            return menu;
        }

        /// <summary>
        /// Builds a single policy combobox and preselects the policy whose Name equals policyName.
        /// A null or empty name selects nothing, and if several policies share the name, each one
        /// is marked selected. The default item has no action set.
        /// </summary>
        public static TALTANORMenu PolicyCreateCombox(string policyName = null)
        {
            IGroupManager igm = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            PolicyCollection policyCollection = igm.EnumeratePolicy();

            TALTANORMenu menu = new TALTANORMenu();
            menu.id = "policylistcombox";
            menu.name = "policylistcombox";

            //set default item
            TALTANORMenuItem menuItem = new TALTANORMenuItem();
            menuItem.id = menu.id + "empty";
            menuItem.name = Resources.Messages.Text_Not_Setting;
            menu.Add(menuItem);

            // A null or empty policy collection leaves only the Not Setting item.
            if (policyCollection != null && policyCollection.Count > 0)
            {
                policyCollection.Sort(TALTANORComparison.ComparePolicyByName);
                foreach (Policy policy in policyCollection)
                {
                    // Null entries in the service's collection are skipped.
                    if (policy != null)
                    {
                        TALTANORMenuItem menuItem1 = new TALTANORMenuItem();
                        menuItem1.action = policy.Identifier.ToString("N");
                        menuItem1.name = policy.Name;
                        menuItem1.id = policy.Identifier.ToString("N");
                        if (!string.IsNullOrEmpty(policyName) && policy.Name == policyName)
                        {
                            menuItem1.selected = true;
                        }
                        menu.Add(menuItem1);
                    }
                }
            }
            return menu;
        }
    }
}
