/*
 * Polls the state of many VMs in one Hyper-V scope using few WMI queries. CollectInformation
 * groups the live sub-watchers by query kind and builds one OR'd SelectQuery per kind. It writes
 * each returned instance's value into the helper whose key equals that instance's query property,
 * and each helper's own Check then judges the value. Helpers the scope did not match are looked up
 * again through the VM's CMDB host and then its cluster node, but only if the scope has a cluster.
 * A VM missing from those sources ends its sub-watcher with an OperationException.
 */
using System;
using System.Collections.Generic;
using System.Management;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVSuperWatcher : SuperWatcherBase<HyperVSubWatcher>
    {
        HyperVScope scope;

        internal HyperVSuperWatcher(Manager manager, HyperVScope scope)
            : base(manager)
        {
            this.scope = scope;
            Logger.Trace.Log("New Instance created for {0}", scope.Hostname);
        }

        protected override void CollectInformation()
        {
            // Keys are the upper-cased query values. A second live sub-watcher on the same VM and
            // kind is left out of the query until the first one has finished.
            Dictionary<string, SubWatcherHelper> powerHelpers = new Dictionary<string, SubWatcherHelper>();
            Dictionary<string, SubWatcherHelper> heartbeatHelpers = new Dictionary<string, SubWatcherHelper>();
            // Expired sub-watchers are skipped, so they add no condition to any query.
            foreach (HyperVSubWatcher subWatcher in SubWatchers)
            {
                if (subWatcher.IsExpired)
                {
                    continue;
                }

                QueryClassIndex queryClass = subWatcher.Helper.QueryClass;
                switch (queryClass)
                {
                    case QueryClassIndex.ComputerSystem:
                        if (!powerHelpers.ContainsKey(subWatcher.Helper.QueryValue.ToUpper()))
                            powerHelpers.Add(subWatcher.Helper.QueryValue.ToUpper(), subWatcher.Helper);
                        break;

                    case QueryClassIndex.Heartbeat:
                        if (!heartbeatHelpers.ContainsKey(subWatcher.Helper.QueryValue.ToUpper()))
                            heartbeatHelpers.Add(subWatcher.Helper.QueryValue.ToUpper(), subWatcher.Helper);
                        break;

                    default:
                        Logger.Trace.Log("Unknown Query Class: {0}", subWatcher.Helper.QueryClass);
                        break;
                }
            }

            try
            {
                // A kind with no helpers sends no query at all.
                if (powerHelpers.Count > 0)
                {
                    Logger.Trace.Log("Power Check: {0} VM({1})", powerHelpers.Count, scope.Hostname);
                    SetQueryResult("Msvm_ComputerSystem", "Name", "EnabledState", powerHelpers);
                }

                if (heartbeatHelpers.Count > 0)
                {
                    Logger.Trace.Log("Heartbeat Check: {0} VM({1})", heartbeatHelpers.Count, scope.Hostname);
                    SetQueryResult("Msvm_HeartbeatComponent", "SystemName", "OperationalStatus", heartbeatHelpers);
                }
            }
            catch (Exception exception)
            {
                Logger.Trace.Log("Exception: {0}", exception.ToString());
                // The exception is logged and rethrown unchanged, so the caller sees the failure.
                // Power results already stored stay in their helpers.
                throw;
            }
        }

        /// <summary>
        /// values is consumed as it is used: each helper that gets a result is removed. What is
        /// left after the scope query are the VMs the scope did not return, and only those go on to
        /// SearchOverCluster.
        /// </summary>
        private void SetQueryResult(string ClassName, string QueryProperty, string ReturnProperty, Dictionary<string, SubWatcherHelper> values)
        {
            var sq = MakeSearchConditions(ClassName, QueryProperty, ReturnProperty, values);

            using (var managementObjectCollection = scope.GetInstances(sq))
            {
                foreach (var managementObject in managementObjectCollection)
                {
                    using (var mo = managementObject)
                    {
                        var queryField = (string)managementObject[QueryProperty];
                        SubWatcherHelper subWatcherHelper;
                        // The instance's query property is looked up exactly as returned. An
                        // instance with no matching key is only logged and changes no helper.
                        if (values.TryGetValue(queryField, out subWatcherHelper))
                        {
                            subWatcherHelper.Result = managementObject[ReturnProperty];
                            values.Remove(queryField);
                        }
                        else
                        {
                            Logger.Trace.Log("Unknown Instance: {0}({1})", ClassName, queryField);
                        }
                    }
                }
            }
           
            // Without a cluster, leftover helpers keep whatever result they had before and only a
            // trace is written; no sub-watcher is ended here.
            if (0 < values.Count)
            {
                if (scope.Cluster == null)
                {
                    Logger.Trace.Log("Search failed in {0} with ({1}):", scope.Scope.ToString(), sq.ToString());
                    return;
                }
                SearchOverCluster(ClassName, QueryProperty, ReturnProperty, values);
            }
        }

        private SelectQuery MakeSearchConditions(string ClassName, string QueryProperty, string ReturnProperty, Dictionary<string, SubWatcherHelper> subWatcherHelpers)
        {
            var conditions = new List<string>();
            var properties = new string[] { QueryProperty, ReturnProperty };
            foreach (string k in subWatcherHelpers.Keys)
            {
                // Backslashes are doubled first and quotes escaped second, so the backslashes
                // added for quotes are not doubled again. For keys A and B'C with QueryProperty
                // Name, the condition is Name = 'A' or Name = 'B\'C'. Only the query and return
                // properties are selected.
                var escaped = k.Replace("\\", "\\\\").Replace("'", "\\'");
                conditions.Add(string.Format("{0} = '{1}'", QueryProperty, escaped));
            }
            var condition = string.Join(" or ", conditions.ToArray());
            return new SelectQuery(ClassName, condition, properties);
        }

        /// <summary>
        /// Returns null when the VM is gone from the CMDB or has no node scope in the cluster,
        /// which SearchOverCluster treats as a vanished VM. Otherwise it returns the instances
        /// found on the host the CMDB records for the VM.
        /// </summary>
        private System.Management.ManagementObjectCollection GetQueryResultFromCMDBORCluster(SelectQuery sq, SubWatcherHelper helper)
        {            
            //CMDBで仮想マシンのホストを特定
            HyperVScope orgScope = null;
            Machine vm = DaoUtility.GetVMByUuid(scope.Cluster.Manager, helper.Uuid);
            if( vm == null )
            {
                Logger.Debug.Log("{0} is already removed from CMDB", helper.ElementName);
                return null;
            }

            Manager mgr = DaoUtility.GetHostManagerByVM(vm);
            orgScope = HyperVOperation.GetScope(mgr);
            Logger.Debug.Log("Search on {0}", orgScope.Hostname);
            var ret = orgScope.GetInstances(sq);
            // A missing or empty result from the CMDB host falls back to the node the cluster
            // reports for the VM. That node's result is returned even if it is empty.
            if (null == ret || 0 == ret.Count)
            {
                //属しているクラスタから特定
                string nodeName = scope.Cluster.GetNodeName(vm);
                orgScope = scope.Cluster.GetNodeScope(nodeName);
                if (orgScope == null)
                {
                    Logger.Debug.Log("{0} is already removed from cluster", helper.ElementName);
                    return null;
                }

                Logger.Debug.Log("Search on {0}", orgScope.Hostname);
                return orgScope.GetInstances(sq);
            }
            return ret;
        }

        private void SearchOverCluster(string ClassName, string QueryProperty, string ReturnProperty, Dictionary<string, SubWatcherHelper> subWatcherHelpers)
        {
            System.Management.ManagementObjectCollection queryResult = null;

            // Each pass takes the first remaining helper and queries for all remaining keys on
            // that helper's host. A fresh enumerator is taken every pass because entries are
            // removed from the dictionary inside the loop.
            while (subWatcherHelpers.Count > 0)
            {
                var enumType = subWatcherHelpers.GetEnumerator();
                if (!enumType.MoveNext())
                {
                    break;
                }
                var kvp = enumType.Current;

                var queryField = kvp.Key;
                SubWatcherHelper subWatcherHelper = kvp.Value;

                Logger.Debug.Log("Search for {0}", subWatcherHelper.ElementName);

                // The query covers every remaining key, not only this helper's, so one round trip
                // can settle several VMs.
                var sq = MakeSearchConditions(ClassName, QueryProperty, ReturnProperty, subWatcherHelpers);
                queryResult = GetQueryResultFromCMDBORCluster(sq, subWatcherHelper);

                // A VM the CMDB or cluster no longer knows is dropped from SubWatchers, and its
                // watch is ended with an error naming the element.
                if (queryResult == null)
                {
                    SubWatchers.Remove( subWatcherHelper.SubWatcher );
                    subWatcherHelper.SubWatcher.FinishWatchWithException( false, new OperationException(string.Format(ZenvoNor.Provider.VM.HyperV.Resources.MSG_NOT_FOUND_VM, subWatcherHelper.ElementName)) );
                    subWatcherHelpers.Remove(queryField);
                }
                else if (0 == queryResult.Count)
                {
                    // An empty result removes only this first helper and does not end its watch.
                    // The other helpers are tried again on the next pass.
                    Logger.Debug.Log("Can not get instance: {0}({1})", subWatcherHelper.QueryClass, subWatcherHelper.QueryValue);
                    subWatcherHelpers.Remove(queryField);
                }
                else
                {
                    foreach (System.Management.ManagementObject managementObject in queryResult)
                    {
                        using (var mo = managementObject)
                        {
                            // Other remaining VMs that run on the same host are settled in this
                            // same pass and leave the dictionary.
                            queryField = (string)managementObject[QueryProperty];

                            SubWatcherHelper helper;
                            if (subWatcherHelpers.TryGetValue(queryField, out helper))
                            {
                                helper.Result = managementObject[ReturnProperty];
                                subWatcherHelpers.Remove(queryField);
                            }
                            else
                            {
                                Logger.Trace.Log("Unknown Instance: {0}({1})", ClassName, queryField);
                            }
                        }
                    }
                }
            }
        }
    }
}
