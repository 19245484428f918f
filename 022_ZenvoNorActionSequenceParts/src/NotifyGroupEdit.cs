/*
 * Notifies each DPM server attached to a server group that the group was edited, passing the
 * group's path. Invoke checks the path and group arguments, reloads the group from the database,
 * and reads that group's DPM servers inside a configuration database transaction. For each server
 * it builds an edit-group provider operation and runs it. A server whose operation cannot be
 * created, or whose run fails, is skipped. A cancellation is rethrown, and a null operation ends
 * the part with a not-supported error. The constructor also registers the group key as a lock
 * target.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// サーバ群の編集処理の継承部品です。
    /// 
    /// サーバ群に隔離プール先が含まれる場合の、サーバ群変更を通知を送信する部品です。
    /// </summary>
    [AccessibleAttribute]
    internal class NotifyGroupEdit : ZenvoNor.ActionSequence.Parts.PartBase
    {
        #region const

        /// <summary>
        /// Parameter keys; the same strings name the arguments and the descriptions, and for the
        /// group also the lock target.
        /// </summary>
        private const string GROUPPATH = "GroupPath";
        private const string SERVERGROUP = "ServerGroup";

        #endregion

        #region constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NotifyGroupEdit()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.NotifyGroupEdit_PartsDescription;
            this.PartsParamsDescription.Add(GROUPPATH, new ParamsDescription(ZenvoNor.ActionSequence.Resource.NotifyGroupEdit_ParamDescription_GroupPath));
            this.PartsParamsDescription.Add(SERVERGROUP, new ParamsDescription(ZenvoNor.ActionSequence.Resource.Part_ServerGroupInfo));
            this.ParamKeyList.Add( new KeyValuePair<string,System.Type>(GROUPPATH, typeof(string)) );
            this.ParamKeyList.Add( new KeyValuePair<string,System.Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)) );

            this.EventStart = 3300;
            this.EventEnd = 3301;
            this.EventCancel = 3302;
            this.EventError = 3303;
            this.LockTarget.AddLockTargetKey( SERVERGROUP , ASLockManager.LockAction.OPERATION , true);
        }

        #endregion
        /// <summary>
        /// サーバ群変更を通知するProviderを実行します。
        /// </summary>
        public override void Invoke()
        {
            // ActionSequence引数取得
            string groupPath = this.PartsParams[GROUPPATH] as string;
            // The path is checked through CheckParameter with its key as the name, while the group
            // gets its own null check and is reported as a null argument.
            this.CheckParameter(groupPath, GROUPPATH);

            ZenvoNor.Model.ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
            if (serverGroup == null)
            {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            // ActionSequence引数_データベースからサーバ群情報再取得
            if (!this.Reload(ref serverGroup))
            {
                // Reload takes the group by ref and may replace it; a false result ends the part
                // with a not-found error naming the group.
                this.ThrowFailOperationException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, serverGroup.Name));
            }

            // DPMサーバ情報取得
            List<ZenvoNor.Model.Manager> dpmServerList = null;

            // The transaction is disposed as soon as the list has been read, before any provider
            // runs.
            using (var trans = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var managerDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                dpmServerList = managerDao.EnumerateDpmServer(serverGroup);
            }

            // DPMサーバがない場合はログ出力のみして正常終了
            if (dpmServerList.Count == 0)
            {
                // An empty list is not an error: the part logs at info level and finishes
                // normally.
                PartsLog.Logger(DLevel.INFO, "DPM which needs the notice of change does not exist.");
                return;
            }

            foreach (var dpmServer in dpmServerList)
            {
                // Provider取得
                try
                {
                    // Each server gets a fresh operation stored in Operation; an exception from
                    // the factory only skips this server after a warning is logged.
                    this.Operation = OperationFactory.EditGroup(dpmServer, groupPath, serverGroup);
                }
                catch (Exception e)
                {
                    PartsLog.Logger(DLevel.WARN, e.Message);

                    // このDPMサーバでProviderがなかった場合は、次のDPMサーバでの処理を試みる
                    continue;
                }

                // Provider実行
                if (null == this.Operation)
                {
                    // Unlike a factory exception, a null operation is not skipped: this check sits
                    // outside any try in the loop, so it ends the whole part even if earlier
                    // servers were already notified.
                    ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.NotifyGroupEdit_NotSupport);
                }

                try
                {
                    var providerOperation = new ProviderOperation(this, true, true);
                    providerOperation.InvokeOperation<ZenvoNor.Provider.IEditGroup>((ZenvoNor.Provider.IEditGroup)this.Operation);
                }
                catch (CancelException ce)
                {
                    // A CancelException stops the loop, so no further servers are notified; any
                    // other failure is swallowed without logging and the next server is tried.
                    this.Logger(ZenvoNor.DLevel.ERROR, ce.GetType().Name);
                    this.Logger(ZenvoNor.DLevel.ERROR, ce.Message);

                    // キャンセル発生時は、即終了
                    throw;
                }
                catch
                {
                    // このDPMサーバで通知処理が失敗してしまった場合、次のDPMサーバでの通知処理を試みる
                    continue;
                }
            }
        }
    }
}
