/*
 * Collects and refreshes Hyper-V cluster managers, and removes a cluster. Bulk collect and bulk
 * refresh both load every cluster manager, set progress to 10, and pass the list to a shared
 * helper. That helper builds one CollectManager worker per usable manager, starts them all
 * asynchronously, then waits on each in turn while advancing progress. Refresh differs from
 * collect only in skipping managers that are not marked as refresh targets. Removal runs entirely
 * under the Cmdb mutex, deleting the manager record, each host's scope and, when MAC ranges are
 * enabled, the hosts' preallocated MAC addresses, then removing the cluster itself.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using System.Threading;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal abstract class HyperVCollectOperation : HyperVManagerOperation
    {
        public HyperVCollectOperation(Manager manager, int timeout)
            : base(manager, timeout, true)
        {
        }

        public HyperVCollectOperation()
            : base(null)
        {
        }

        public HyperVCollectOperation(Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Returns false if any worker ended with an exception, otherwise true, including when the
        /// list is empty or every manager is skipped. Failures are reported as ignorable messages
        /// rather than thrown, so one failed host does not stop the others.
        /// </summary>
        internal bool InvokeCollectManagers(List<Manager> managers, int ProgressCount, bool CheckRefreshTarget)
        {
            bool result = true;
            List<ICollectManager> workers = new List<ICollectManager>();
            // valid な manager だけ処理する

            ICollectManager worker;
            foreach (Manager m in managers)
            {
                // A manager that dropped abnormally is skipped with a notice and a log line, and
                // gets no progress share.
                if (m.ConnectionStatus.Equals(ConnectionStatus.DISCONNECT_ABNORMALY))
                {
                    NotifyMessage(EventHistoryLevel.IGNORABLE, string.Format(Resources.MSG_VMS_DISCONNECT_SKIP_COLLECT,
                    m.HostName, m.ConnectionStatus));
                    HyperVOperation.Info.Log(Resources.MSG_VMS_DISCONNECT_SKIP_COLLECT,
                        m.HostName, m.ConnectionStatus);
                    continue;
                }

                if (CheckRefreshTarget && m.RefreshAllTarget == false)
                {
                    HyperVOperation.Debug.Log("Refresh skipped: {0}", m.HostName);
                    continue;
                }

                worker = new CollectManager(m);
                // Worker messages are passed on through this operation's own notifications.
                worker.MessageNotified += RelayNotifyMessage;
                workers.Add(worker);

                // Progress advances in integer steps: ProgressCount/4/Count for building, the same
                // for starting, and ProgressCount/2/Count for finishing. With 90 and three
                // managers that is 7, 7 and 15, so three healthy managers take progress from 10 to
                // 97, and a skipped manager leaves its share unused.
                ProgressPercentage += ProgressCount / 4 / managers.Count;
            }

            try
            {
                // Every worker is started before any is waited on, so the managers are collected
                // in parallel.
                foreach (ICollectManager w in workers)
                {
                    w.InvokeAsync();
                    ProgressPercentage += ProgressCount / 4 / managers.Count;
                }

                foreach (ICollectManager w in workers)
                {
                    // Waiting follows list order; a slow early worker delays the checks on later
                    // ones, but not their work.
                    w.WaitAsync();
                    if (w.Exception != null)
                    {
                        result = false;
                        HyperVOperation.Debug.Log("CollectManager Failed: {0}",
                            w.Exception.Message);
                        if(w.Exception is ConnectionException)
                        {
                            NotifyMessage(EventHistoryLevel.IGNORABLE, string.Format(Resources.MSG_SKIP_COLLECT, LoggingHostname(w.Manager), w.Exception.Message));
                        }
                        else
                        {
                            NotifyMessage(EventHistoryLevel.IGNORABLE, string.Format(Resources.MSG_SKIP_COLLECT, LoggingHostname(w.Manager), w.Exception.Message));
                        }
                    }

                    ProgressPercentage += ProgressCount / 2 / managers.Count;
                }
            }
            catch (ThreadAbortException)
            {
                // On a thread abort, each worker that supports cancelling is asked to stop before
                // the abort propagates. Workers that cannot cancel are left as they are.
                foreach (ICollectManager w in workers)
                {
                    if(w.CancelSupported)
                    {
                        w.Cancel();
                    }
                }
                throw;
            }

            return result;
        }

        /// <summary>
        /// Flag set of the kinds of information collected: servers, VMs, datastores, VLAN networks
        /// and VM configurations.
        /// </summary>
        internal static readonly CollectTargetMap CollectableInformation = CollectTargetMap.VMServer |
            CollectTargetMap.VM | CollectTargetMap.Datastore | CollectTargetMap.VLANNetwork | CollectTargetMap.VMConfiguration;

    }

    internal class CollectAllClusters : HyperVCollectOperation, ICollectAll, IOperation
    {
        public CollectAllClusters()
        {
        }

        protected override void WorkerImpl()
        {
            List<Manager> managers;
            managers = DaoUtility.GetAllClusterManagers();

            ProgressPercentage = 10;
            // Collects every cluster manager whatever its refresh flag, spending the remaining 90
            // points of progress.
            InvokeCollectManagers(managers, 90, false);
        }
    }

    internal class RefreshAllClusters : HyperVCollectOperation, IRefreshAll, IOperation
    {
        public RefreshAllClusters()
        {
        }

        protected override void WorkerImpl()
        {
            List<Manager> managers;
            managers = DaoUtility.GetAllClusterManagers();

            ProgressPercentage = 10;
            // Passing true limits the refresh to managers whose RefreshAllTarget is set.
            InvokeCollectManagers(managers, 90, true);
        }
    }

    public class RemoveCluster : HyperVManagerOperation, IRemoveManager, IOperation
    {
        public RemoveCluster(Manager manager)
            : base(manager)
        {
        }

        protected override void WorkerImpl()
        {
            HyperVWMI wmi = HyperVWMI.Instance;
            List<Manager> managers = null;
            List<UInt64> list = new List<UInt64>();
            // The whole removal holds the Cmdb mutex, so other work locked on the same object
            // cannot interleave with it.
            lock (HyperVMutex.Cmdb)
            {
                // The host managers are read before the cluster's record is deleted.
                managers = DaoUtility.GetHostManagers(this.Manager);
                CmdbUtility.DeleteVMManager(Manager, NotifyMessage);
                ProgressPercentage = 50;
                foreach (Manager m in managers)
                {
                    // If reading a host's scope or MAC list throws, that host is skipped entirely:
                    // its scope is not deleted and its MACs are not gathered.
                    try
                    {
                        if (DaoUtility.isEnableMACAddressRange())
                        {
                            HyperVScope scope = HyperVWMI.Instance.GetScope(m);
                            list.AddRange(scope.GetMacAddressList());
                        }
                    }
                    catch
                    {
                        continue;
                    }
                    wmi.DeleteScope(m);
                }
                // The MACs gathered from all hosts are released in one call, after every host has
                // been handled.
                if (DaoUtility.isEnableMACAddressRange())
                {
                    AssignMacAddress.GetInstance().RemovePreallocatedMacs(list);
                }
                // The cluster itself is removed last, after its hosts' scopes.
                wmi.RemoveCluster(Manager);
            }
        }
    }
}
