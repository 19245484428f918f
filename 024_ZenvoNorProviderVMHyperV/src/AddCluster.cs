/*
 * Registers a Hyper-V cluster as a VM manager while holding the HyperVMutex.Cmdb lock, so its
 * duplicate checks and CMDB insert cannot interleave with other code that locks the same object.
 * It checks the credentials and the address, rejects a hostname or cluster ID that is already
 * registered, and reads the cluster over WMI. It warns about unreachable nodes and rejects nodes
 * that are already registered as hosts. On either conflict the cluster obtained from HyperVWMI is
 * removed again before the exception is rethrown. Only after all checks pass is the cluster ID
 * stored in ExtendedParameters and the manager written to the CMDB.
 */
using System;
using System.Collections.Generic;
using System.Text;


using ZenvoNor.Model;
using ZenvoNor.Provider;

// VM Management クラスタ登録処理クラス
namespace ZenvoNor.Provider.VM.HyperV
{
    public class AddCluster : HyperVManagerOperation, IAddManager
    {
        public AddCluster(Manager manager) : base(manager) { }

        protected override void WorkerImpl()
        {
            lock (HyperVMutex.Cmdb)
            {
                CheckIDPW(Manager);

                // CheckHostname may copy the IP address into HostName, so it must run before
                // CheckNotAlreadyExists, which compares hostnames.
                CheckHostname(Manager, "ClusterName");

                string uid = HyperVCluster.GetUserID(Manager);
                Debug.Log("Hostname: {0}", Manager.HostName);
                Debug.Log("IP Address: {0}", Manager.IpAddress);
                Debug.Log("User Name: {0} ({1})", Manager.UserId, uid);

                CheckNotAlreadyExists(Manager);
                ProgressPercentage = 30;
                HyperVCluster cluster = HyperVWMI.Instance.GetCluster(Manager, false);
                try
                {
                    // A matching cluster ID means the same cluster is already registered under
                    // another address, so the WMI-side cluster is dropped before the conflict
                    // propagates.
                    CheckNotAlreadyExists(cluster);
                }
                catch (AddressConflictException)
                {
                    HyperVWMI.Instance.RemoveCluster(Manager);
                    throw;
                }

                cluster.Update(false);

                List<string> NG = cluster.GetUnconnectedNodeList();
                foreach (string nodeifo in NG)
                {
                    NotifyMessage(ZenvoNor.EventHistoryLevel.Unspecified, string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, nodeifo));
                }

                try
                {
                    // If any node is already a registered host, the node scopes not registered
                    // elsewhere are deleted and the cluster is removed before rethrowing.
                    CheckNotAlreadyExistsHosts(cluster);

                    cluster.IsNodeAddress();    //追加する場合チェック
                }
                catch (AddressConflictException)
                {
                    foreach (var scope in cluster.GetNodeScopes())
                    {
                        HyperVWMI.Instance.DeleteScopeIfNotRegistered(scope.Manager, scope);
                    }
                    HyperVWMI.Instance.RemoveCluster(Manager);
                    throw;
                }

                // Extensions
                Manager.ExtendedParameters.Add("ID", cluster.GetClusterID().ToString());

                // CMDB 登録
                HyperVClusterManager manager = HyperVClusterManager.Convert(cluster, Manager);

                ProgressPercentage = 70;
                CmdbUtility.CreateVMManager(manager, new NotifyMessageDelegate(NotifyMessage));

                // Rebinds the cluster to the stored manager with the same hostname; if several
                // match the last one wins, and if none match the cluster keeps its previous
                // Manager.
                var list = DaoUtility.GetAllClusterManagers();
                foreach (var man in list)
                {
                    if (man.HostName.Equals(Manager.HostName))
                    {
                        cluster.Manager = man;
                    }
                }
            }
        }
    }
}
