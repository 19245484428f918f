/*
 * Reads and maintains machine accounts. It covers lookups by account id, by parent id with connect
 * type, and by group; full listings; and create, update and delete of accounts on a server
 * definition. Each method builds one command object from its arguments and returns or discards
 * what Invoke yields. The three definition writers take protocol data in different shapes: create
 * takes a plain protocol array with an overwrite flag, update takes protocol/enabled pairs, and
 * delete takes connect types instead of accounts.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    /// <summary>
    /// Wsの資格情報取得
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 指定したマシンのアカウント情報を取得
        /// </summary>
        /// <param name="machineAccountId">親のアカウントID</param>
        /// <returns>アカウント情報取得</returns>
        public MachineAccount QueryMachineAccount(Guid machineAccountId)
        {
            // A single account comes back; the lookup rules live in the command.
            return new QueryMachineAccount(machineAccountId).Invoke();
        }

        /// <summary>
        /// ConnectTypeと親のアカウントIDからアカウント情報を取得
        /// </summary>
        /// <param name="parentId">親アカウントID</param>
        /// <param name="type">コネクトタイプ</param>
        /// <returns>アカウント情報</returns>
        public MachineAccount QueryMachineAccountByParentId(Guid parentId, ConnectType type)
        {
            // Parent id and connect type together select one account.
            return new QueryMachineAccountByParentId(parentId, type).Invoke();
        }

        /// <summary>
        /// マシンアカウント情報を取得
        /// </summary>
        /// <returns>アカウント情報</returns>
        public MachineAccount[] EnumerateMachineAccount()
        {
            // Returns an array, not a lazy sequence.
            return new EnumerateMachineAccount().Invoke();
        }

        /// <summary>
        /// 親IDからアカウント情報の一覧取得
        /// </summary>
        /// <param name="parentId">親アカウントID</param>
        /// <returns>アカウント情報の一覧</returns>
        public MachineAccount[] EnumerateMachineAccountByParentId(Guid parentId)
        {
            // Returns every account under the given parent, unlike the single-account lookup
            // above.
            return new EnumerateMachineAccountByParentId(parentId).Invoke();
        }

        /// <summary>
        /// 関連のあるアカウント情報の一覧取得
        /// </summary>
        /// <returns>アカウント情報の一覧</returns>
        public MachineAccount[] EnumerateMachineAccountRelatedHost()
        {
            // Takes no arguments, so the command decides which accounts count as related to hosts.
            return new EnumerateMachineAccountRelatedHost().Invoke();
        }

        /// <summary>
        /// 親グループIDからアカウント情報の一覧取得
        /// </summary>
        /// <param name="groupId">親グループID</param>
        /// <returns>アカウント情報の一覧</returns>
        public MachineAccount[] EnumerateMachineAccountByGroup(Guid groupId)
        {
            // Filtered by parent group rather than by parent account.
            return new EnumerateMachineAccountByGroup(groupId).Invoke();
        }

        /// <summary>
        /// サーバ定義のアカウント情報を作成
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義ID</param>
        /// <param name="machineAccount">作成するアカウント情報</param>
        /// <param name="protocols">アカウントに関連付けるプロトコルの一覧</param>
        /// <param name="isOverwrite">既存のアカウント情報を上書きするかどうか</param>
        public void CreateMachineAccountDefinition(Guid serverDefinitionId, MachineAccount machineAccount, Protocol[] protocols, bool isOverwrite)
        {
            // isOverwrite governs existing accounts; the protocols are handed over as given.
            new CreateMachineAccountDefinition(serverDefinitionId, machineAccount, protocols, isOverwrite).Invoke();
        }

        /// <summary>
        /// サーバ定義のアカウント情報を更新
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義ID</param>
        /// <param name="machineAccount">更新するアカウント情報</param>
        /// <param name="protocolList">プロトコルと、その有効・無効の組の一覧</param>
        public void UpdateMachineAccountDefinition(Guid serverDefinitionId, MachineAccount machineAccount, KeyValuePair<Protocol, bool>[] protocolList)
        {
            // Each pair marks a protocol as enabled (true) or disabled (false).
            new UpdateMachineAccountDefinition(serverDefinitionId, machineAccount, protocolList).Invoke();
        }

        /// <summary>
        /// サーバ定義のアカウント情報を削除
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義ID</param>
        /// <param name="connectTypes">削除するアカウントのコネクトタイプの一覧</param>
        public void DeleteMachineAccountDefinition(Guid serverDefinitionId, ConnectType[] connectTypes)
        {
            // Accounts are chosen by connect type under the definition.
            new DeleteMachineAccountDefinition(serverDefinitionId, connectTypes).Invoke();
        }
    }
}
