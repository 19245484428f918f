/*
 * Deletes deployment history for machines picked directly, through server groups or through server
 * definitions, or for all machines when no ids are given. ValidateParameter fixes which
 * combinations of type and id list are allowed. InvokeImpl resolves the ids to machine ids in a
 * maintenance transaction and deletes their history, and each private Enumerate method does one
 * kind of resolution. The delete is committed, and an information event logged, only when a
 * history delete was actually called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Xml.Serialization;
using DeployHistory = ZenvoNor.Model.DeployHistory;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    internal class DeleteDeployHistory : OperationContract<object>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operator; }
        }

        private List<Guid> targetIdList = null;
        private ElementType targetType;

        //エラーメッセージ用に、本来はArgumentExceptionMessageGroupNotFoundResourceKeyを使用するが、バックワードコンバージョンがうまく動作しないため、手書きしている。
        private const string ArgumentExceptionMessageGroupNotFoundKey = "ArgumentExceptionMessageGroupNotFound"; //*リソース修正時には要注意*
        private const string ArgumentExceptionMessageServerNotFoundKey = "ArgumentExceptionMessageServerNotFound"; //*リソース修正時には要注意*

        protected override bool UseEvent
        {
            get{ return true; }
        }

        public DeleteDeployHistory(ElementType targetType, List<Guid> targetIds)
        {
            this.targetIdList = targetIds;
            this.targetType = targetType;
        }

        protected override void ValidateParameter()
        {
            // An empty list is rejected, but a null list is not. Null means the all-machines case
            // and is allowed only with the Machine type, as the third check enforces. For example,
            // (Machine, null) passes, (ServerGroup, null) throws and (Machine, empty list) throws.
            if (this.targetIdList != null && this.targetIdList.Count == 0)
            {   //targetIds が指定されていない
                throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetIds"));
            }

            // Only the three types handled by the switch in InvokeImpl are accepted, so every type
            // reaching the switch has a matching case.
            if (this.targetType != ElementType.Machine && this.targetType != ElementType.ServerGroup && this.targetType != ElementType.ServerDefinition)
            {   //targetType 指定不正
                throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetType"));
            }

            if (this.targetType != ElementType.Machine && this.targetIdList == null)
            {
                throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetIds"));
            }
        }

        protected override object InvokeImpl()
        {
            // The delete runs in a transaction on Cmdb.Maintenance, which is committed only after
            // DeleteOld returns.
            using (Transaction session = Cmdb.Maintenance.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                ZenvoNor.ConfigurationManagement.Dao.DeployHistory deployHistDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeployHistory>();

                //-------------------------------------------------------
                //targetTypeでの削除

                List<Guid> deleteTargetMachineId = new List<Guid>();

                if (this.targetIdList == null)
                {   // TargetId未設定の場合は、全て削除対象
                    // Without ids, the parameterless DeleteOld is called, which this code treats
                    // as deleting for all machines.
                    deployHistDao.DeleteOld();
                    Logger.DebugLogging(DLevel.DEBUG, "DeleteOld(All)");
                }
                else
                {
                    switch (this.targetType)
                    {
                        case ElementType.Machine:
                            deleteTargetMachineId = this.EnumerateMachineIdByMachineId(session, this.targetIdList);
                            break;

                        case ElementType.ServerGroup:
                            deleteTargetMachineId = this.EnumerateMachineIdByGroupId(session, this.targetIdList);
                            break;

                        case ElementType.ServerDefinition:
                            deleteTargetMachineId = this.EnumerateMachineIdByHostId(session, this.targetIdList);
                            break;
                    }
                    // When the ids resolve to no machines, for example a group with no running
                    // machines, the method returns before Commit and before the information log,
                    // so nothing is deleted or logged.
                    if (deleteTargetMachineId == null || deleteTargetMachineId.Count == 0)
                    {   //ゼロの場合は特に削除対象がないので終了
                        Logger.DebugLogging(DLevel.DEBUG, "Target is 0 : normal");
                        return null;
                    }

                    deployHistDao.DeleteOld(deleteTargetMachineId);
                    Logger.DebugLogging(DLevel.DEBUG, "DeleteOld(machinIds)");
                }

                // Commit follows either DeleteOld call. The information event below is written
                // after the transaction is disposed and does not name the targets.
                session.Commit();
                //-------------------------------------------------------
            }

            // 標準ログ
            this.InformationLog(EventHistoryLevel.Information,
                ActionLog.GetMessageWithoutTarget(EventData.EventHistory, Resource.TargetSoftwareDistributionHistory, Resource.ActionDelete));

            return null;
        }

        /// <summary>
        /// 指定されたマシンを列挙処理
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machineIdList"></param>
        private List<Guid> EnumerateMachineIdByMachineId(Transaction session, IEnumerable<Guid> machineIdList)
        {
            // Ids that match no machine are dropped without error, because only machines returned
            // by Enumerate are added. The result keeps Enumerate's order.
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            List<Guid> resultMachineId = new List<Guid>();

            foreach (Machine info in machineDao.Enumerate(machineIdList))
            {
                resultMachineId.Add(info.Identifier);
                Logger.DebugLogging(DLevel.DETAIL, "target Machine is : " + info.Name + " - " + info.Identifier );
            }

            return resultMachineId;
        }

        /// <summary>
        /// サーバグループID指定された場合に該当マシンIDを列挙処理
        /// </summary>
        /// <param name="session"></param>
        /// <param name="groupIdList"></param>
        private List<Guid> EnumerateMachineIdByGroupId(Transaction session, IEnumerable<Guid> groupIdList)
        {
            List<Guid> resultMachineId = new List<Guid>();

            foreach (Guid groupId in groupIdList)
            {
                // Only machines that MachineUtility returns as running for each group are
                // collected. A machine in two listed groups is added once, thanks to the Contains
                // check.
                foreach (Machine info in MachineUtility.EnumerateRunningMachine(session, groupId))
                {
                    if (!resultMachineId.Contains(info.Identifier))
                    {
                        resultMachineId.Add(info.Identifier);
                        Logger.DebugLogging(DLevel.DETAIL, "target Machine is : " + info.Name + " - " + info.Identifier);
                    }
                }
            }

            return resultMachineId;
        }

        /// <summary>
        /// ホストID指定された場合にマシンを列挙処理
        /// </summary>
        /// <param name="session"></param>
        /// <param name="hostIdList"></param>
        private List<Guid> EnumerateMachineIdByHostId(Transaction session, IEnumerable<Guid> hostIdList)
        {
            List<Guid> resultMachineId = new List<Guid>();

            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
            foreach (ServerDefinition info in serverDefinitionDao.Enumerate(hostIdList))
            {
                // A host definition contributes its machine only when UsedFlag is set and
                // MachineId is non-empty; other hosts are skipped without error.
                if ((info.UsedFlag == true) && (info.MachineId != Guid.Empty))
                {
                    resultMachineId.Add(info.MachineId);
                    Logger.DebugLogging(DLevel.DETAIL, "target Host is : " + info.HostName + " - " + info.Identifier);
                    Logger.DebugLogging(DLevel.DETAIL, "                  target machine = " + info.MachineId);
                }
            }

            return resultMachineId;
        }
    }
}
