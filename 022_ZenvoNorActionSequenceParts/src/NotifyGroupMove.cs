/*
 * Notifies each DPM server manager tied to a server group that the group has moved to a new path.
 * Invoke validates the path and group, reloads the group and lists its DPM server managers. It
 * then runs a move-group operation against each manager through ProviderOperation. A factory
 * failure or operation error for one manager is logged or ignored so the rest still run, while a
 * cancellation stops the loop.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The NotifyGroupMove Parts class.
    /// The NotifyGroupMove パーツクラスです。
    /// </summary>
    [AccessibleAttribute()]
    public class NotifyGroupMove : PartBase
    {
        /// <summary>
        /// The parameter name
        /// </summary>
        private const string GROUPPATH = "GroupPath";
        private const string SERVERGROUP = "ServerGroup";

        /// <summary>
        /// constructor
        /// コンストラクタ
        /// </summary>
        public NotifyGroupMove()
        {
            this.PartsDescription = Resource.NotifyGroupMove_PartsDescription;

            // Set description of parameter.
            this.PartsParamsDescription.Add(GROUPPATH, new ParamsDescription(Resource.NotifyGroupMove_ParamDescription_GroupPath));
            this.PartsParamsDescription.Add(SERVERGROUP, new ParamsDescription(Resource.Part_ServerGroupInfo));

            // Set type of parameter.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(GROUPPATH, typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));

            // Set log event
            EventStart = 3304;
            EventEnd = 3305;
            EventCancel = 3306;
            EventError = 3307;

            // Lock common resources. 共通リソースをロックします。
            this.LockTarget.AddLockTargetKey(SERVERGROUP, ZenvoNor.ActionSequence.ASLockManager.LockAction.UPDATE, true);
        }

        /// <summary>
        /// invoke parts processing (default)
        /// パーツの制御を記述します。(デフォルト処理)
        /// </summary>
        public override void Invoke()
        {
            // Check inputted data
            string groupPath = PartsParams[GROUPPATH] as string;
            // A path value that is not a string also arrives as null before CheckParameter sees
            // it.
            CheckParameter(groupPath, GROUPPATH);
            ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
            if (serverGroup == null)
            {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            // Get ServerGroup
            if (!Reload<ServerGroup>(ref serverGroup))
            {
                // Reload takes the group by ref, so later steps use the reloaded copy; a false
                // result means the group could not be reloaded, and the part fails.
                this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, serverGroup.Name));
            }

            // Gets a DpmServer list.
            List<Manager> managerList = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                var managerDao = trans.GetDao<ManagerDao>();
                // The manager list is read inside a transaction that has no commit.
                managerList = managerDao.EnumerateDpmServer(serverGroup);
            }

            // Confirm DpmServer whether exists.
            if (managerList.Count == 0)
            {
                // Having no DPM server is not an error: a notice is logged and the part ends
                // normally.
                PartsLog.Logger(DLevel.NOTICE, "DPM which needs the notice of change does not exist.");
                return;
            }

            // Callback
            foreach (Manager manager in managerList)
            {
                try
                {
                    // The factory builds one operation per manager and stores it in the Operation
                    // property, replacing the previous one; if it throws, that manager is skipped
                    // with a warning.
                    this.Operation = OperationFactory.MoveGroup(manager, groupPath, serverGroup);
                }
                catch (Exception ex)
                {
                    PartsLog.Logger(DLevel.WARNING, ex.Message);
                    continue;
                }

                // A null operation, unlike a factory exception, ends the whole part as
                // unsupported.
                if (this.Operation == null)
                {
                    this.ThrowNotSupportedException(Resource.NotifyGroupMove_NotSupport);
                }

                try
                {
                    ProviderOperation provOp = new ProviderOperation(this, true, true);
                    // A cancellation is rethrown, which stops the loop; any other failure is
                    // swallowed and the next manager is notified.
                    provOp.InvokeOperation<IMoveGroup>((IMoveGroup)this.Operation);
                }
                catch (CancelException ex)
                {
                    this.Logger(DLevel.INFO, ex.GetType().Name);
                    this.Logger(DLevel.INFO, ex.Message);
                    // キャンセルは例外を飲み込めないのでExceptionに吹き飛ばす
                    throw;
                }
                catch
                {
                    // Suppress the exception
                }
            }
        }
    }
}
