/*
 * Applies one alive-monitoring definition for a server or server group to the configuration
 * database. It creates the record when the definition is enabled and absent, updates it when
 * enabled and present, and deletes it when disabled and present. The constructor stores the input
 * in ParameterList, and ValidateParameter checks the port list and copies the target id into the
 * field that TargetResourceIdList hands to the role check. InvokeImpl then reads the existing
 * record inside one transaction, calls one of the three record helpers, commits, and writes an
 * event entry only if something changed. Each helper reserves the involved ids with LockResource
 * and releases them in a finally block.
 */
using System;
using System.Text.RegularExpressions;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    #region UpdateAliveMon

    /// <summary>
    /// 死活監視定義情報更新
    /// </summary>
    internal class UpdateAliveMonitoringDefinition : OperationContract<AliveMonitoringDefinition>
    {
        #region 初期化

        /// <summary>
        /// Guid.Empty until ValidateParameter copies the definition's TargetId here;
        /// TargetResourceIdList reads this field, so the role check sees the real target only after
        /// validation has run.
        /// </summary>
        Guid roleCheckTargetId = Guid.Empty;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="def">死活監視定義情報</param>
        public UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def)
        {
            // ParameterList is the shared store that ValidateParameter and InvokeImpl both read
            // the definition back from under DEF_KEY.
            ParameterList[DEF_KEY] = def;
        }

        #endregion

        #region 定数

        const string DEF_KEY = "AliveMonDef";
        /// <summary>
        /// Resource keys passed to GetLocalizedMessage: the first is used when the target is
        /// neither a server definition nor a server group, the second when a port number is out of
        /// range.
        /// </summary>
        const string ARGUMENT_EXCEPTION_MESSAGE_SPECIFY_NOT_EXIST_OR_ALREADY_DELETED_KEY = "ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted";
        const string ARGUMENT_EXCEPTION_MESSAGE_INPUT_DATA_IS_INVALID_KEY = "ArgumentExceptionMessageInputDataIsInvalid";
        /// <summary>
        /// Inclusive port bounds: 1 and 65535 pass, while 0 and 65536 fail.
        /// </summary>
        const Int32 MIN_PORT_NUMBER = 1;
        const Int32 MAX_PORT_NUMBER = 65535;

        #endregion

        #region OperationContract

        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            // Administrators is in the first group of Authority.CheckPermission, which admits only
            // Administrators accounts.
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// ロール権限チェックを行うをtrue
        /// </summary>
        protected override bool CheckRolePermission
        {
            // Turns on the per-resource role check, which works from PrivilegeKeyword,
            // TargetResourceIdList and TargetResourceType below.
            get { return true; }
        }

        /// <summary>
        /// キーワード(権限管理)
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "propertyalivemonitoringsetting"; }
        }

        /// <summary>
        /// ポーリング対象リソースID
        /// </summary>
        protected override System.Collections.Generic.List<Guid> TargetResourceIdList
        {
            // Builds a new one-element list on each read, holding the target id copied in
            // ValidateParameter.
            get { return new System.Collections.Generic.List<Guid>() { roleCheckTargetId }; }
        }

        /// <summary>
        /// The target is declared as a Machine element even when TargetId names a server group.
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine ; }
        }

        /// <summary>
        /// イベント利用をtrue
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        protected override void ValidateParameter()
        {
            // Base checks run first, before the definition is read from ParameterList.
            base.ValidateParameter();

            var model = (AliveMonitoringDefinition)ParameterList[DEF_KEY];

            // A null or empty port string skips all port checks, so a definition without ports is
            // accepted.
            if (!string.IsNullOrEmpty(model.MonitoringPort))
            {
                // Allows only digits, commas and spaces; e.g. '80, 443' passes, while '80;443' or
                // '-1' fails here with the format message quoting the whole string.
                Regex re = new Regex(@"^[0-9, ]*$");

                //ポート番号が書式に合致してるか
                if (!re.IsMatch(model.MonitoringPort))
                {
                    throw new ArgumentException(
                        string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), model.MonitoringPort));
                }

                // Splits on commas only; the spaces left in each piece are accepted by
                // Int32.TryParse, which allows leading and trailing white space.
                var ports = model.MonitoringPort.Split(',');

                foreach (var port in ports)
                {
                    // Each piece must parse and lie in range. In '80,,443' the empty middle piece
                    // fails parsing and gets the format message. A piece such as '0' or '70000'
                    // gets the invalid-input message quoting only that piece. Digit runs beyond
                    // Int32 also fail parsing, as does an all-space string.
                    int portNum;
                    //ポート番号の最大値、最小値に収まってるか
                    if (Int32.TryParse(port, out portNum))
                    {
                        if (portNum < MIN_PORT_NUMBER || MAX_PORT_NUMBER < portNum)
                        {
                            throw new ArgumentException(
                                string.Format(GetLocalizedMessage(ARGUMENT_EXCEPTION_MESSAGE_INPUT_DATA_IS_INVALID_KEY), port));
                        }
                    }
                    else
                    {
                        throw new ArgumentException(
                          string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), model.MonitoringPort));
                    }
                }
            }

            // ロール権限チェックの対象リソースとして、設定対象のIDをセットする
            this.roleCheckTargetId = model.TargetId;
        }

        /// <summary>
        /// 主処理
        /// </summary>
        /// <returns>結果データ</returns>
        protected override AliveMonitoringDefinition InvokeImpl()
        {

            var model = (AliveMonitoringDefinition)ParameterList[DEF_KEY];

            // Stays null whenever the definition is disabled, so the caller gets null both after a
            // delete and when there was nothing to delete.
            AliveMonitoringDefinition result = null;

            // ステータス表示エリア用
            bool logputFlg = false;

            // All reads and writes go through this one transaction; an exception from a helper
            // leaves the using block without reaching Commit.
            using (var trn = Cmdb.Default.GetTransaction())
            {
                var aliveMonitoringDefinition = trn.GetDao<ConfigurationManagement.Dao.AliveMonitoringDefinition>();

                // At most one record per target is looked up here; its presence together with
                // EnableDefinition picks create, update, delete or nothing.
                var recordWaitUpdate = aliveMonitoringDefinition.ReadByTargetId(model.TargetId);

                if (model.EnableDefinition)
                {
                    //Recordがなく、Definition設定が有効時は、作成する
                    if (recordWaitUpdate == null)
                    {
                        result = createRecord(trn, aliveMonitoringDefinition, model);
                    }
                    //Recordがあり、Definition設定が有効時は、更新する
                    else
                    {
                        result = updateRecord(trn, aliveMonitoringDefinition, recordWaitUpdate, model);
                    }
                    logputFlg = true;
                }
                else
                {
                    //Recordがあり、Definition設定が無効の時は、削除する
                    if (recordWaitUpdate != null)
                    {
                        deleteRecord(trn, aliveMonitoringDefinition, recordWaitUpdate);
                        logputFlg = true;
                    }
                }
                // Runs even when nothing changed, as with a disabled definition for a target that
                // has no record.
                trn.Commit();
            }

            if (logputFlg)
            {
                // Written only when a record was created, updated or deleted.
                InformationLog(
                    EventHistoryLevel.None,
                    ActionLog.GetMessageWithTarget(
                        EventData.EventHistory,
                        Resource.TargetAliveMonitorTab,
                        Resource.TargetAliveMonitorSetting,
                        Resource.ActionUpdate));
            }

            return result;
        }

        /// <summary>
        /// ターゲットの存在確認
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="targetId">targetId</param>
        /// <returns>存在していればtrue</returns>
        private bool targetExist(Transaction session, Guid targetId)
        {
            // The same id is looked up both as a server definition and as a server group; the
            // result is true if either row exists.
            var serverDefinitionDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
            var serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

            var machine = serverDefinitionDao.Read(targetId);
            var group = serverGroupDao.Read(targetId);

            return (machine != null) || (group != null);
        }

        /// <summary>
        /// レコード作成
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="aliveMonDefDao">AliveMonitoringDefinitionDao</param>
        /// <param name="createModel">作成データ</param>
        /// <returns>作成したAliveMonitoringDefinition</returns>
        private AliveMonitoringDefinition createRecord(Transaction session, ConfigurationManagement.Dao.AliveMonitoringDefinition aliveMonDefDao, AliveMonitoringDefinition createModel)
        {
            AliveMonitoringDefinition result;

            // Only the target id is reserved, since no definition record exists yet.
            var reservationIdList = LockResource(new Guid[] { createModel.TargetId });

            try
            {
                // Checked after reserving the target; the reservation is released in finally
                // whether or not this check throws.
                if (!targetExist(session, createModel.TargetId))
                {
                    throw new ArgumentException(
                        string.Format(
                            GetLocalizedMessage(ARGUMENT_EXCEPTION_MESSAGE_SPECIFY_NOT_EXIST_OR_ALREADY_DELETED_KEY),
                            createModel.TargetId));
                }

                aliveMonDefDao.Create(createModel);
                // Returns the input model itself, the same object passed to Create.
                result = createModel;
            }
            finally
            {
                UnlockResource(reservationIdList);
            }


            return result;
        }

        /// <summary>
        /// レコード更新
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="aliveMonDefDao">AliveMonitoringDefinitionDao</param>
        /// <param name="readModel">読み込んだデータ</param>
        /// <param name="updateModel">更新データ</param>
        /// <returns>更新したAliveMonitoringDefinition</returns>
        private AliveMonitoringDefinition updateRecord(Transaction session, ConfigurationManagement.Dao.AliveMonitoringDefinition aliveMonDefDao, AliveMonitoringDefinition readModel, AliveMonitoringDefinition updateModel)
        {
            AliveMonitoringDefinition result;

            // Reserves both the target and the existing record's own Identifier.
            var reservationIdList = LockResource(new Guid[] {
                                        readModel.TargetId,
                                        readModel.Identifier });

            try
            {

                if (!targetExist(session, readModel.TargetId))
                {
                    throw new ArgumentException(
                        string.Format(
                            GetLocalizedMessage(ARGUMENT_EXCEPTION_MESSAGE_SPECIFY_NOT_EXIST_OR_ALREADY_DELETED_KEY),
                            readModel.TargetId));
                }

                // Only these three fields are copied onto the stored record; its Identifier and
                // TargetId stay as read.
                readModel.EnableDefinition = updateModel.EnableDefinition;
                readModel.MonitoringTargetType = updateModel.MonitoringTargetType;
                readModel.MonitoringPort = updateModel.MonitoringPort;

                aliveMonDefDao.Update(readModel);
                result = readModel;
            }
            finally
            {
                UnlockResource(reservationIdList);
            }


            return result;
        }

        /// <summary>
        /// レコード削除
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="aliveMonDefDao">AliveMonitoringDefinitionDao</param>
        private void deleteRecord(Transaction session, ConfigurationManagement.Dao.AliveMonitoringDefinition aliveMonDefDao, AliveMonitoringDefinition deleteModel)
        {
            // The lock list holds definition record identifiers while the delete list holds target
            // ids; entries are added to both in step.
            var idContainingLockList = new System.Collections.Generic.List<Guid>();
            var idToDeleteList = new System.Collections.Generic.List<Guid>();
            idContainingLockList.Add(deleteModel.Identifier);
            idToDeleteList.Add(deleteModel.TargetId);

            // グループの場合は配下のグループ、サーバの定義も削除する
            var serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            var targetServerGroup = serverGroupDao.Read(deleteModel.TargetId);
            // Only a group of type Mold cascades; a server or a group of any other type removes
            // just its own definition. Example: a Mold group G with record D0, a child server S1
            // with record D1 and a child S2 with none gives locks D0 and D1 and deletes by target
            // G and S1.
            if (targetServerGroup != null && targetServerGroup.Type == ServerGroupType.Mold)
            {
                // Only the children that serverGroupDao.Enumerate returns and that have a
                // definition are added, so targets without one cause no delete call.
                foreach (var serverGroup in serverGroupDao.Enumerate(targetServerGroup))
                {
                    var childDefinition = aliveMonDefDao.ReadByTargetId(serverGroup.Identifier);

                    if (childDefinition != null)
                    {
                        idContainingLockList.Add(childDefinition.Identifier);
                        idToDeleteList.Add(serverGroup.Identifier);
                    }
                }

                var serverDefinitionDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();

                foreach (var serverDefinition in serverDefinitionDao.Enumerate(targetServerGroup))
                {
                    var childDefinition = aliveMonDefDao.ReadByTargetId(serverDefinition.Identifier);

                    if (childDefinition != null)
                    {
                        idContainingLockList.Add(childDefinition.Identifier);
                        idToDeleteList.Add(serverDefinition.Identifier);
                    }
                }
            }

            // All collected records are reserved in one call before any delete, and released in
            // finally even if a delete throws.
            var reservationIdList = LockResource(idContainingLockList.ToArray());

            try
            {
                // 対象と配下の分を削除する
                foreach (var tid in idToDeleteList)
                {
                    aliveMonDefDao.DeleteByTargetId(tid);
                }

            }
            finally
            {
                UnlockResource(reservationIdList);
            }
        }
        #endregion

    }
    #endregion
}
