/*
 * Walks every server group under a target group that the logged-on user may access. It calls the
 * caller's delegate for each host of groups that have no populated VM or VM pool child group, then
 * fills the caller's dictionary with machine details for those hosts, keyed by machine identifier.
 * The delegate runs during the enumeration, before any detail is added. When no accessible group
 * remains, the method returns early and leaves the dictionary untouched.
 */
namespace ZenvoNor.UniversalConnector
{
    #region "using"

    using System;
    using System.Collections.Generic;

    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;

    #endregion

    /// <summary>
    /// セルフサービスポータルの共通的な関数群クラス
    /// </summary>
    internal class SelfServicePortalUtility
    {
        #region "Delegate"

        /// <summary>
        /// 各HostInGroupの処理に使用するためのデリゲート
        /// </summary>
        /// <param name="host">各Hostの情報</param>
        public delegate void ProcessOfHostRelatedDelegate(ServerDefinition host);
        #endregion

        #region "Method"

        /// <summary>
        /// VM情報取得最上位部の共通処理
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="targetId">対象グループID</param>
        /// <param name="machineDetailDic">MachineDetail情報リスト</param>
        /// <param name="eachProcess">各ホストに対する処理</param>
        public static void CommonProcessForVMInfoInServerGroup(Transaction session, Guid targetId, Dictionary<Guid, MachineDetail> machineDetailDic, ProcessOfHostRelatedDelegate eachProcess)
        {
            ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
            UserManagement.GetLogOnUser();

            List<ServerGroup> serverGroupList = new List<ServerGroup>(
                serverGroupDao.Enumerate(serverGroupDao.EnumerateAllGroupInParent(targetId, null))
            );

            if (serverGroupList == null)
            {
                return;
            }

            // The list is narrowed to the groups the current user has authority over before any
            // host is visited.
            serverGroupList = RoleUtility.CheckAccessAuthorityToResources<List<ServerGroup>>(session, serverGroupList);

            if (serverGroupList == null || serverGroupList.Count <= 0)
            {
                return;
            }

            List<Guid> machineIdList = new List<Guid>();
            bool isVmGroupFlag;
            foreach (ServerGroup serverGroup in serverGroupList)
            {
                // The flag is reset for each group, so one group's VM child does not cause the
                // next group to be skipped.
                isVmGroupFlag = false;

                foreach (ServerGroup group in serverGroupDao.Enumerate(serverGroup))
                {
                    // A group with a child of VM or VM pool type that holds the hosts itself is skipped as a whole
                    // (this version's VM model holds none: the VMs' hosts stand in its group).
                    if ((group.Type == ServerGroupType.VmGroup || group.Type == ServerGroupType.VmPoolGroup)
                        && new List<ServerDefinition>(serverDefinitionDao.Enumerate(group)).Count > 0)
                    {
                        isVmGroupFlag = true;
                    }
                }

                if (isVmGroupFlag == false)
                {
                    foreach (ServerDefinition host in serverDefinitionDao.Enumerate(serverGroup))
                    {
                        // A host with an empty MachineId still reaches the delegate but
                        // contributes no machine detail.
                        if (host.MachineId != Guid.Empty)
                        {
                            machineIdList.Add(host.MachineId);
                        }
                        eachProcess(host);
                    }
                }

            }

            // CollectMachineDetail is called once for all gathered IDs rather than once per host.
            if (machineIdList != null && machineIdList.Count > 0)
            {
                foreach (MachineDetail machineDetail in MachineUtility.CollectMachineDetail(session, machineIdList))
                {
                    // Dictionary.Add throws on an existing key, so the caller's dictionary must
                    // not already hold these machine identifiers, and a machine collected twice
                    // would throw.
                    machineDetailDic.Add(machineDetail.Machine.Identifier, machineDetail);
                }
            }
        }
        #endregion
    }
}
