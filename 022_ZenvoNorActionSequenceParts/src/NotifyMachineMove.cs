/*
 * Tells the management node found for a machine and server group that the machine has moved.
 * Invoke checks and reloads both parameters, then looks up that node in the CMDB within a
 * transaction. When no node is found it logs a warning and ends without error. Otherwise it builds
 * a move operation for the node and the machine, runs it through ProviderOperation, and logs and
 * rethrows any failure.
 */
using System;
using System.Collections.Generic;
using System.Security;

using ZenvoNor;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts {
    /// <summary>
    /// 物理サーバ移動通知パーツ
    /// </summary>
    [AccessibleAttribute]
    internal class NotifyMachineMove : PartBase {
        #region フィールド
        /// <summary>
        /// 物理サーバパラメータ
        /// </summary>
        private const string MACHINE = "machine";
        /// <summary>
        /// 変更先ポートグループパラメータ
        /// </summary>
        private const string SERVERGROUP = "ServerGroup";
        #endregion フィールド

        /// <summary>
        /// 物理サーバ移動通知パーツクラスのコンストラクタ。
        /// </summary>
        public NotifyMachineMove() {
            PartsDescription = Resource.NotifyMachineMove_PartsDescription;

            PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.Part_MachineInfo));
            PartsParamsDescription.Add(SERVERGROUP, new ParamsDescription(Resource.Part_ServerGroupInfo));

            base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            
            // 成功、失敗のイベントログを登録。
            EventStart = 3316;
            // Event log ids for start, end, cancel and error of this part.
            EventEnd = 3317;
            EventCancel = 3318;
            EventError = 3319;

            // PartBaseで排他ロックを自動的にかけさせる処理
            base.LockTarget.AddLockTargetKey(SERVERGROUP, ASLockManager.LockAction.AddPhysicalServer, true);
        }
        #region メソッド
        /// <summary>
        /// パーツ処理を行う
        /// </summary>
        public override void Invoke() {
            //　引数チェック
            ZenvoNor.Model.Machine mac = this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
            if (mac == null) {
                this.ThrowArgumentNullException(MACHINE);
            }

            // 情報更新
            if (this.Reload<ZenvoNor.Model.Machine>(ref mac) != true) {
                // A reload that does not return true fails the part as a failed operation rather
                // than as a missing argument.
                this.ThrowFailOperationException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, mac.Name));
            }

            ZenvoNor.Model.ServerGroup group = this.PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
            if (group == null) {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            // 情報更新
            if (this.Reload<ZenvoNor.Model.ServerGroup>(ref group) != true) {
                // The group is reloaded the same way, so the lookup below uses current data for
                // both parameters.
                this.ThrowFailOperationException(string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, group.Name));
            }

            //　管理ノードを取得
            ZenvoNor.Model.Manager dpmServer = null;
            using (ZenvoNor.ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.Manager dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                // The transaction is used only for this read and is never committed.
                dpmServer = dao.GetDpmServer(group, mac);
            }

            if (dpmServer == null) {
                // DPMが未登録の場合は処理を正常終了する,
                PartsLog.Logger(DLevel.WARN, "DPM which needs the notice of change does not exist.");
                // Returning here skips the provider step entirely, so the part ends as a success.
                return;
            }

            // プロバイダの生成
            this.Operation = ZenvoNor.Provider.OperationFactory.MoveMachine(dpmServer, mac);

            if (this.Operation == null) {
                base.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.NotifyMachineMove_NotSupport);
            }

            try {
                // Unlike the virtual server move, this part passes two extra true arguments to
                // ProviderOperation.
                ProviderOperation pro = new ProviderOperation(this, true, true);
                pro.InvokeOperation(this.Operation as ZenvoNor.Provider.IMoveMachine);
            } catch (Exception ex) {
            	this.Logger(DLevel.FATAL, ex.GetType().Name);
                this.Logger(DLevel.FATAL, ex.Message);
                throw;
            }
        }
        #endregion メソッド
    }
}
