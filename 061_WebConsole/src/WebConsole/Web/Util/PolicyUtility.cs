/*
 * Supplies the policy screen with table rendering and with lookups over event definitions and
 * policy action orders, all held in static caches. InitEventInfoMap fills the caches from the
 * IPolicyManager: events are grouped by category and then by provider id, and action orders are
 * kept as a list. The lookup methods read these caches, so InitEventInfoMap has to run first, or
 * category lookups hit an empty map. Category display texts and EventCategory values are converted
 * by array position in GetEventCategory, so the two must stay in the same order.
 * InitPolicyListTable builds the table view, and its nested model turns each Policy into name,
 * description and property-link cells.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using WebConsole.Serialize;
using Resources;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using ZenvoNor.DataAccess;
using WebConsole.Perspective.Resource;
using Policy = ZenvoNor.Model.Policy;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// policy画面に関する処理を集約したUtilクラスです。
    /// </summary>
    public static class PolicyUtility
    {
        /// <summary>
        /// Returns the display text for each event category, where position i is the text for the
        /// EventCategory whose numeric value is i. ConvertStringToCategory, GetCategory and the
        /// by-text lookups all cast between index and enum, so any added or reordered entry must
        /// match the enum and the keys registered in InitEventInfoMap. GetAllStrEventCategory
        /// treats index 0 as Unknown.
        /// </summary>
        private static string[] GetEventCategory()
        {
            string[] eventCategory = { 
                Messages.Text_SysMon_Unknown,
                Messages.Text_SysMon_DiskRecoveryFail,
                Messages.Text_SysMon_DiskReplaceFail, 
                Messages.Text_SysMon_DiskFail, 
                Messages.Text_SysMon_CpuLoadFail, 
                Messages.Text_SysMon_MemoryDegenerationFail, 
                Messages.Text_SysMon_MemoryFail, 
                Messages.Text_SysMon_CpuDegeneracyFail, 
                Messages.Text_SysMon_CpuFail, 
                Messages.Text_SysMon_TargetDown, 
                Messages.Text_SysMon_ServiceFail, 
                Messages.Text_SysMon_TargetUp, 
                Messages.Text_SysMon_RecoveryFromDiskFail, 
                Messages.Text_SysMon_RecoveryFromCpuLoadFail, 
                Messages.Text_SysMon_RecoveryFromMemoryFail, 
                Messages.Text_SysMon_ClusterNodeDown, 
                Messages.Text_SysMon_ClusterLanFail, 
                Messages.Text_SysMon_CustomizedMachineNotification, 
                Messages.Text_SysMon_CustomizedGroupNotification, 
                Messages.Text_SysMon_VmServerNotification, 
                Messages.Text_SysMon_ShortageMemory, 
                Messages.Text_SysMon_RecoveryShortageMemory, 
                Messages.Text_SysMon_VMOptimizedPlacementNotification, 
                Messages.Text_SysMon_CpuTempFail, 
                Messages.Text_SysMon_RecoveryCpuTempFail, 
                Messages.Text_SysMon_PredictiveAlertChassisTempFail, 
                Messages.Text_SysMon_PredictiveAlertPowerUnitFail, 
                Messages.Text_SysMon_PredictiveAlertVoltageFail, 
                Messages.Text_SysMon_PredictiveAlertFanCoolingDeviceFail, 
                Messages.Text_SysMon_PredictiveAlertRecoveryChassisTempFail, 
                Messages.Text_SysMon_PredictiveAlertRecoveryPowerUnitFail, 
                Messages.Text_SysMon_PredictiveAlertRecoveryVoltageFail, 
                Messages.Text_SysMon_PredictiveAlertRecoveryFanCoolingDeviceFail ,
                Messages.Text_SysMon_ClusterNodeUp ,
                Messages.Text_SysMon_ClusterLanRecovery ,
                Messages.Text_SysMon_NonRecoverableFanCoolingDevice ,
                Messages.Text_SysMon_NonRecoverableChassisTemp ,
                Messages.Text_SysMon_NonRecoverableVoltage ,
                Messages.Text_SysMon_BmcTargetDown ,
                Messages.Text_SysMon_BmcTargetUp 
            };
            // A fresh array is built on every call, so no two callers share it.
            return eventCategory;
        }

        /// <summary>
        /// Policyを列挙して返します。
        /// </summary>
        /// <param name="policyList">表示するPolicyの一覧</param>
        /// <param name="columnCount">列数</param>
        /// <returns>TALTANORTableView</returns>
        public static TALTANORTableView InitPolicyListTable(List<Policy> policyList, int columnCount)
        {

            TALTANORTableView view = new TALTANORTableView();

            // PolicyListTableModel renders columns 0 to 2; any further column index yields an
            // empty cell.
            PolicyListTableModel model = new PolicyListTableModel(columnCount);

            // Objects and row ids are passed as parallel arrays, both taken in list order, so row
            // id i belongs to policy i. An empty list gives two empty arrays.
            model.SetObjects(policyList.ToArray(), getRowId(policyList));

            view = TALTANORUtility.CreateTALTANORTableView(model);

            return view;
        }

        /// <summary>
        /// Builds one row id per policy from its Identifier in Guid "N" format, 32 hex digits with
        /// no hyphens. Column 2's property link uses the same format for the id.
        /// </summary>
        private static string[] getRowId(List<Policy> policyList)
        {
            string[] rowIds = new string[policyList.Count];

            for (int i = 0; i < policyList.Count; i++)
            {
                rowIds[i] = policyList[i].Identifier.ToString("N");
            }

            return rowIds;
        }

        /// <summary>
        /// Policy名称セルを取得します。
        /// </summary>
        /// <param name="policyItem">Policy</param>
        /// <returns>TALTANORTableCell</returns>
        public static TALTANORTableCell GetPolicyNameCell(Policy policyItem)
        {
            // The name cell is a container holding an icon cell followed by a text cell, so the
            // icon is drawn with the name to its right.
            TALTANORTableCell policyNameCell = new TALTANORTableCell();
            policyNameCell.type = "container";

            TALTANORTableCell imageCell = new TALTANORTableCell();
            imageCell.src = GetPolicyIcon(policyItem);
            imageCell.alt = policyItem.Name;
            imageCell.isTextOnRight = "true";
            imageCell.type = "image";

            TALTANORTableCell textCell = new TALTANORTableCell();
            textCell.type = "text";
            textCell.text = policyItem.Name;

            policyNameCell.cells = new TALTANORTableCell[] { imageCell, textCell };
            // Sorting the column uses the plain name rather than the composite cell.
            policyNameCell.SetSortValue(policyItem.Name);
            return policyNameCell;
        }

        /// <summary>
        /// PolicyのIconを返します。
        /// </summary>
        /// <returns>string</returns>
        public static string GetPolicyIcon(Policy policyItem)
        {
            // Each of the three listed policy types gets the same icon. Any other PolicyType
            // leaves icon null, so the image cell then has no source.
            string icon = null;
            switch (policyItem.Type)
            {
                case PolicyType.LogicalGroup:
                    icon = Images.Img_PolicyIdentifier; break;
                case PolicyType.Unknown:
                    icon = Images.Img_PolicyIdentifier; break;
                case PolicyType.VmsManager:
                    icon = Images.Img_PolicyIdentifier; break;
            }

            return icon;
        }

        //キャッシュにしておく。
        private static Dictionary<EventCategory, Dictionary<string, List<EventInfo>>> eventInfoMap = new Dictionary<EventCategory, Dictionary<string, List<EventInfo>>>();

        /// <summary>
        /// Policy action orders as last read by InitEventInfoMap. GetAllPolicyActionOrder, the text
        /// overload and a first-time Guid lookup all read from here without calling the manager.
        /// </summary>
        private static List<PolicyActionOrder> allpolicy = new List<PolicyActionOrder>();

        /// <summary>
        /// Guid "N" strings of the action ids already served once from allpolicy since the last
        /// InitEventInfoMap. An id in this list makes the Guid overload query the manager instead
        /// of the cache, and that method wraps its access to the list in a lock on it.
        /// </summary>
        private static List<string> policyActionId = new List<string>();

        /// <summary>
        /// 呼び出しが、遅いので初期化するメソッドを用意しておきます。
        /// </summary>
        public static void InitEventInfoMap()
        {
            // Both caches are rebuilt from this one manager: the events go into eventInfoMap,
            // which maps category to provider id to that provider's events, and the action orders
            // go into allpolicy.
            IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
            EventInfo[] infos = manager.EnumerateEventInfoList();

            //PolicyActionOrderの取得内容も次回から変わっている可能性があるので、初期化しました。
            PolicyActionOrder[] orderList = manager.EnumeratePolicyActionOrder();
            allpolicy.Clear();
            // Clearing the served-id list means each id's next Guid lookup reads the freshly
            // loaded allpolicy again before falling back to the manager.
            policyActionId.Clear();
            allpolicy.AddRange(orderList);

            // Each category gets an empty provider map up front, so lookups by any of these
            // categories return empty results instead of throwing when no event belongs to them.
            // The list must cover every category the manager can report, because the loop below
            // indexes the map by info.Category and a missing key throws KeyNotFoundException.
            eventInfoMap.Clear();
            eventInfoMap.Add(EventCategory.ClusterLanFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.ClusterNodeDown, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.CpuDegeneracyFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.CpuFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.CpuLoadFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.DiskFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.DiskRecoveryFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.DiskReplaceFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.MemoryDegenerationFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.MemoryFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.RecoveryFromCpuLoadFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.RecoveryFromDiskFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.RecoveryFromMemoryFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.ServiceFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.TargetDown, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.TargetUp, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.Unknown, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.CustomizedMachineNotification, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.CustomizedGroupNotification, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.VmServerNotification, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.ShortageMemory, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.RecoveryShortageMemory, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.VmOptimizedPlacementNotification, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.CpuTempFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.RecoveryCpuTempFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertChassisTempFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertPowerUnitFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertVoltageFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertFanCoolingDeviceFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertRecoveryChassisTempFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertRecoveryPowerUnitFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertRecoveryVoltageFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.PredictiveAlertRecoveryFanCoolingDeviceFail, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.ClusterNodeUp, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.ClusterLanRecovery, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.NonRecoverableFanCoolingDevice, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.NonRecoverableChassisTemp, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.NonRecoverableVoltage, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.BmcTargetDown, new Dictionary<string, List<EventInfo>>());
            eventInfoMap.Add(EventCategory.BmcTargetUp, new Dictionary<string, List<EventInfo>>());

            // Groups events by category, then by ProviderId, keeping the manager's order within
            // each provider. For example, two CpuFail events from provider P and one from Q give
            // CpuFail → {P: [e1, e2], Q: [e3]}.
            foreach (EventInfo info in infos)
            {
                IDictionary<string, List<EventInfo>> map = eventInfoMap[info.Category];
                if (!map.ContainsKey(info.ProviderId))
                {
                    map.Add(info.ProviderId, new List<EventInfo>());
                }

                List<EventInfo> infoList = map[info.ProviderId];

                infoList.Add(info);
            }

        }

        /// <summary>
        /// Returns the category display texts for a selection list. Entries 1 to the end are sorted
        /// with the default string comparer and Unknown (entry 0) is appended last, so 40 entries
        /// give 39 sorted texts followed by Unknown.
        /// </summary>
        public static List<string> GetAllStrEventCategory()
        {
            List<string> allCategory = new List<string>();
            string[] categorys = GetEventCategory();
            //Unknown以外
            for (int i = 1; i < categorys.Length; i++)
            {
                allCategory.Add(categorys[i]);
            }

            //ソートしてからUnknownを追加する。
            allCategory.Sort();
            allCategory.Add(categorys[0]);

            return allCategory;
        }

        /// <summary>
        /// Returns the sorted provider ids that have at least one event in the category; a category
        /// with no events gives an empty list. The indexer throws KeyNotFoundException for a
        /// category that was never registered, which is every category before InitEventInfoMap has
        /// run.
        /// </summary>
        public static List<string> GetProviderByCategory(EventCategory category)
        {

            List<string> providerList = new List<string>();

            providerList.AddRange(eventInfoMap[category].Keys);

            providerList.Sort();

            return providerList;

        }

        public static List<string> GetProviderByCategoryStr(string category)
        {
            // IndexOf returns the first matching position, or -1 for text not in the table.
            int index = Array.IndexOf(GetEventCategory(), category);

            if (index < 0)
            {
                // Unmatched text falls back to the Unknown category rather than failing: "xyz"
                // gives -1 and then the providers of Unknown.
                index = (int)EventCategory.Unknown;
            }


            return GetProviderByCategory((EventCategory)index);
        }

        /// <summary>
        /// Uses the same position-based conversion as GetProviderByCategoryStr but returns the enum
        /// itself, so the text at index 5 yields the EventCategory with value 5.
        /// </summary>
        public static EventCategory ConvertStringToCategory(String str)
        {
            int index = Array.IndexOf(GetEventCategory(), str);

            if (index < 0)
            {
                index = (int)EventCategory.Unknown;
            }

            return (EventCategory)index;
        }

        /// <summary>
        /// Scans every category and provider without stopping at a match. If several events share
        /// the id, the last one reached in dictionary enumeration order is returned; if none
        /// matches, null is returned.
        /// </summary>
        public static EventInfo GetEventInfoByEventID(String id)
        {
            EventInfo info = null;

            foreach (KeyValuePair<EventCategory, Dictionary<string, List<EventInfo>>> pair in eventInfoMap)
            {

                foreach (KeyValuePair<string, List<EventInfo>> pair2 in pair.Value)
                {
                    foreach (EventInfo info2 in pair2.Value)
                    {
                        if (info2.EventId.Equals(id))
                        {

                            info = info2;

                        }
                    }
                }

            }

            return info;
        }

        /// <summary>
        /// Runs the same full scan as GetEventInfoByEventID but yields the matched event's
        /// category, defaulting to Unknown when no event has the id.
        /// </summary>
        public static EventCategory GetCategoryByEventId(String id)
        {
            EventCategory category = EventCategory.Unknown;
            foreach (KeyValuePair<EventCategory, Dictionary<string, List<EventInfo>>> pair in eventInfoMap)
            {

                foreach (KeyValuePair<string, List<EventInfo>> pair2 in pair.Value)
                {
                    foreach (EventInfo info2 in pair2.Value)
                    {
                        if (info2.EventId.Equals(id))
                        {

                            category = info2.Category;
                        }
                    }
                }

            }

            return category;

        }

        /// <summary>
        /// Returns one provider's events in a category, ordered by EventId. The category text is
        /// resolved by position, with Unknown as the fallback.
        /// </summary>
        public static List<EventInfo> GetEventIdByCategroyProvider(String category, String provider)
        {
            int index = Array.IndexOf(GetEventCategory(), category);

            if (index < 0)
            {
                index = (int)EventCategory.Unknown;
            }

            Dictionary<string, List<EventInfo>> map = eventInfoMap[(EventCategory)index];
            List<EventInfo> list = null;
            try
            {
                // This is a copy of the cached list, so the sort below leaves the cache untouched
                // and each caller gets its own list instance.
                list = new List<EventInfo>(map[provider]);

                list.Sort(new Comparison<EventInfo>(CompareEventInfoByEventId));

            }
            catch (KeyNotFoundException)
            {

                // A provider with no events in this category is not a key in the map, so the
                // lookup throws and an empty list is returned instead.
                list = new List<EventInfo>();
            }

            return list;

        }

        /// <summary>
        /// Merges the events of all providers in the category into a new list and sorts it by
        /// EventId; the cached per-provider lists are only read. A category with no providers
        /// yields an empty list.
        /// </summary>
        public static List<EventInfo> GetEventIdByCategroy(String category)
        {
            int index = Array.IndexOf(GetEventCategory(), category);

            if (index < 0)
            {
                index = (int)EventCategory.Unknown;
            }

            Dictionary<string, List<EventInfo>> map = eventInfoMap[(EventCategory)index];

            List<EventInfo> list = new List<EventInfo>();
            foreach (KeyValuePair<string, List<EventInfo>> pair in map)
            {

                list.AddRange(pair.Value);
            }

            list.Sort(new Comparison<EventInfo>(CompareEventInfoByEventId));

            return list;
        }

        /// <summary>
        /// Orders null entries before non-null ones and otherwise uses EventId's own CompareTo, so
        /// the result depends on EventId's type. Both sort calls above use this comparer.
        /// </summary>
        private static int CompareEventInfoByEventId(EventInfo x, EventInfo y)
        {
            // if x is null
            if (x == null)
            {
                // if x and y is null
                if (y == null)
                {
                    // equal
                    return 0;
                }

                // if x is null, y is not null
                return -1;
            }
            else
            {
                // if x is not null, y is null
                if (y == null)
                {
                    return 1;
                }
            }

            // x is not null, y is not null
            int retval = x.EventId.CompareTo(y.EventId);

            return retval;

        }

        /// <summary>
        /// Inverse of ConvertStringToCategory: returns the display text at the enum's numeric
        /// value. A value outside the table's 40 positions throws IndexOutOfRangeException.
        /// </summary>
        public static String GetCategory(EventCategory enumItem)
        {
            return GetEventCategory()[(int)enumItem];
        }

        /// <summary>
        /// Returns a new list holding the cached orders, so callers can add or remove items without
        /// changing allpolicy, though the order objects themselves are shared.
        /// </summary>
        public static List<PolicyActionOrder> GetAllPolicyActionOrder()
        {
            List<PolicyActionOrder> list = new List<PolicyActionOrder>();

            list.AddRange(allpolicy);

            return list;
        }

        /// <summary>
        /// Finds the action order whose PolicyAction has this id. The first request for an id after
        /// InitEventInfoMap reads allpolicy and records the id, and every later request for it
        /// enumerates orders from the manager again. For example, asking for id A twice reads the
        /// cache, then the manager; after InitEventInfoMap, A is served from the cache once more.
        /// </summary>
        public static PolicyActionOrder GetPolicyActionOrderByPolicyActionId(Guid id)
        {
            //二回目以降のidならDBから取り直し、初めてならキャッシュのリストから取る。

            bool isContain = false;
            List<PolicyActionOrder> list = new List<PolicyActionOrder>();

            // The lock covers the foreach statement that follows. The scan and the later Add each
            // take the lock separately.
            lock (policyActionId)
            foreach (String aid in policyActionId)
            {
                // Ids are compared in the same "N" form in which they are stored.
                if (aid != null && aid == id.ToString("N"))
                {
                    isContain = true;
                    break;
                }
            }

            if (isContain)
            {
                IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
                PolicyActionOrder[] list2 = manager.EnumeratePolicyActionOrder();
                list.AddRange(list2);
            }
            else
            {
                list.AddRange(allpolicy);
                lock (policyActionId) policyActionId.Add(id.ToString("N"));

            }

            // When no order matches, a new empty PolicyActionOrder is returned rather than null.
            // If several match, the last one in the list wins.
            PolicyActionOrder policyActionOrder = new PolicyActionOrder();
            foreach (PolicyActionOrder policyAction in list)
            {
                if (policyAction.PolicyAction.Identifier.Equals(id))
                {
                    policyActionOrder = policyAction;
                }
            }

            return policyActionOrder;
        }

        /// <summary>
        /// This overload compares the given text with PolicyAction.Description and reads only
        /// allpolicy, never the manager. It returns null when nothing matches and the last match
        /// when several do.
        /// </summary>
        public static PolicyActionOrder GetPolicyActionOrderByPolicyActionId(String description)
        {
            PolicyActionOrder order = null;
            foreach (PolicyActionOrder policyAction in allpolicy)
            {
                if (policyAction.PolicyAction.Description.Equals(description))
                {
                    order = policyAction;
                }
            }

            return order;
        }

        #region 内部クラス
        /// <summary>
        /// ポリシー画面のテーブルに表示する際の1行の情報を定義するクラスです。
        /// 
        /// </summary>
        private class PolicyListTableModel : TALTANORTableModel
        {
            public PolicyListTableModel(int columnCount)
                : base(columnCount)
            {
            }

            /// <summary>
            /// Builds the cell for one column of one policy row. Column 0 is the icon-and-name cell
            /// with the name as tooltip, 1 is the description as sortable text with a tooltip, and
            /// 2 is a property icon that opens the settings view. Any other column returns an empty
            /// cell.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();
                Policy policy = obj as Policy;

                switch (column)
                {
                    case 0:
                        cell = PolicyUtility.GetPolicyNameCell(policy);
                        cell.title = policy.Name;
                        break;
                    case 1:
                        cell.text = policy.Description;
                        cell.type = "text";
                        cell.SetSortValue(cell.text);
                        cell.title = policy.Description;
                        break;
                    case 2:
                        cell.type = "image";

                        // If obj is not a Policy, column 2 keeps an image cell with no source and
                        // no click handler.
                        if (policy != null)
                        {
                            // The control tree's policy node id is passed to the settings pages
                            // together with the policy id.
                            Guid guid = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.PolicyNode);
                            string nodeid = guid.ToString("N");

                            // The same action, id and policynodeid values go to PolicySetting.aspx
                            // as parameters and to PolicySettingAction.aspx as actionParameters.
                            // Both ids are in Guid "N" form, so they contain only hex digits
                            // inside the quoted script string.
                            cell.onclick = "javascript:openSettingView('Control/PolicySetting.aspx', 'Control/Action/PolicySettingAction.aspx',{ parameters : { 'action' : 'showdetail', 'id' : '" + policy.Identifier.ToString("N") + "', 'policynodeid' : '" + nodeid + "' },actionParameters: {'action': 'showdetail', 'id' : '" + policy.Identifier.ToString("N") + "', 'policynodeid' : '" + nodeid + "' } });";


                            cell.src = Images.Img_Property;
                            cell.alt = Messages.Text_Property;
                        }

                        break;
                    default:
                        break;
                }

                return cell;
            }
        }
        #endregion
    }
}
