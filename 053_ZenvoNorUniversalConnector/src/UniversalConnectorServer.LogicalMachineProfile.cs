/*
 * Gets, creates, updates, deletes and lists machine profiles tied to server definitions. Each
 * method forwards to a command object of matching name and invokes it. The two update methods
 * share one command and differ only in its boolean: false for a plain update, true when creation
 * is permitted.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// UniversalConnectorの、マシンプロファイルに関わる部分です。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// サーバ定義のマシンプロファイルを取得します。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義の識別子</param>
        /// <returns>サーバ定義のマシンプロファイル</returns>
        public MachineProfile GetLogicalMachineProfile(Guid serverDefinitionId)
        {
            // Returned exactly as the command gives it.
            return new GetLogicalMachineProfile(serverDefinitionId).Invoke();
        }

        /// <summary>
        /// サーバ定義のマシンプロファイルを作成します。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義の識別子</param>
        /// <param name="profile">作成するマシンプロファイル</param>
        /// <param name="forceUpdate">強制フラグ</param>
        public void CreateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile profile, bool forceUpdate)
        {
            // forceUpdate is passed through; its effect is decided by the command.
            new CreateLogicalMachineProfile(serverDefinitionId, profile, forceUpdate).Invoke();
        }

        /// <summary>
        /// サーバ定義のマシンプロファイルを更新します。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義の識別子</param>
        /// <param name="machineProfile">更新するマシンプロファイル</param>
        public void UpdateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile machineProfile)
        {
            // false: creation is not permitted.
            new UpdateLogicalMachineProfile(serverDefinitionId, machineProfile, false).Invoke();
        }

        /// <summary>
        /// サーバ定義のマシンプロファイルを、作成を許可して更新します。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義の識別子</param>
        /// <param name="machineProfile">更新するマシンプロファイル</param>
        public void UpdateLogicalMachineProfileWithCreate(Guid serverDefinitionId, MachineProfile machineProfile)
        {
            // true: the same command, with creation permitted.
            new UpdateLogicalMachineProfile(serverDefinitionId, machineProfile, true).Invoke();
        }

        /// <summary>
        /// サーバ定義のマシンプロファイルを削除します。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義の識別子</param>
        public void DeleteLogicalMachineProfile(Guid serverDefinitionId)
        {
            // Only the server definition id is needed.
            new DeleteLogicalMachineProfile(serverDefinitionId).Invoke();
        }

        /// <summary>
        /// マシンプロファイルを取得します。
        /// </summary>
        /// <returns>ターゲットとされているマシンプロファイル</returns>
        public IEnumerable<MachineProfile> EnumerateNamedMachineProfile()
        {
            // Takes no arguments; the command decides which profiles are listed.
            return new EnumerateNamedMachineProfile().Invoke();
        }
    }
}
