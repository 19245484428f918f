/*
 * Moves a physical server that is in the pool into a given server group. The constructor registers
 * the two parameters and their lock keys. Invoke checks both parameters and looks the machine up
 * again among the current pool entries by Identifier. It fails if the machine is no longer there,
 * and otherwise hands the fetched record and the group to the data access move, logging and
 * rethrowing any DataAccessException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts {
    /// <summary>
    /// プール状態の物理サーバの情報を、指定したサーバグループに移動するパーツ。
    /// </summary>
    public class MoveFromPoolToManaged : PartBase {

        #region パラメータ名の定数

        private const string SERVERGROUP = "ServerGroup";
        private const string MACHINE = "Machine";

        #endregion

        /// <summary>
        /// プール状態の物理サーバ情報をマネージドに移動するパーツのコンストラクタ。
        /// </summary>
        public MoveFromPoolToManaged() {
            PartsDescription = Resource.MoveFromPoolToManaged_PartsDescription;

            base.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));

            // DBから最新情報を参照するのでロックする。
            base.LockTarget.AddLockTargetKey(SERVERGROUP, ASLockManager.LockAction.AddPhysicalServer, true);
            // 引数で指定した物理サーバ情報のキー情報と最新情報のキー情報が一致する必要があるので参照型で検索	
            base.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.MoveFromPoolToGroup, true);
        }


        /// <summary>
        /// パーツの処理を実行する。
        /// </summary>
        /// <exception cref="FaildOperationException">指定したマシンがプール状態にない場合。</exception>
        public override void Invoke() {
            #region 引数のチェック

            ZenvoNor.Model.ServerGroup srvgrp =
                this.PartsParams[SERVERGROUP] as ZenvoNor.Model.ServerGroup;
            if (srvgrp == null) {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            ZenvoNor.Model.Machine mac =
                this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
            if (mac == null) {
                this.ThrowArgumentNullException(MACHINE);
            }

            #endregion


            // CMDB上にあるか
            ZenvoNor.Model.Machine macPool = null;
            // 最新の物理サーバ情報を取得する。
            foreach (ZenvoNor.Model.Machine machine in ZenvoNor.DataAccess.Machine.EnumeratePool()) {
                // Matching is by Identifier only, so a caller's older copy of the machine still
                // finds its current pool record; the first match ends the search.
                if (machine.Identifier == mac.Identifier) {
                    macPool = machine;
                    break;
                }
            }

            // 指定したサーバがプール状態に無ければ例外
            if (macPool == null) {
                // Reached when no current pool entry has the given Identifier; nothing has been
                // changed in the database at this point.
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.MoveFromPoolToManaged_PoolMachine);
            }
            #region プール状態の移動
            try {
                // The move uses the latest machine record fetched from the pool.
                ZenvoNor.DataAccess.Machine.ToSharedPool(macPool, srvgrp);
            } catch (DataAccessException ex) {
                this.Logger(DLevel.ERROR, ex.Message);
                // A bare throw keeps the original exception and stack trace after the message is
                // logged.
                throw;
            }
            #endregion プール状態の移動
        }
    }
}
