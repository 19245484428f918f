/*
 * Lists the virtual machine file formats offered by the VM servers of a server group, keeping only
 * the formats whose type is in a filter set. The constructor puts the group and the filter into
 * ParameterList and the resource pool id into a field. The serverGroup and filteringTypes
 * properties read them back by key. InvokeImpl enumerates the group's VM servers and looks up each
 * server's manager. It returns formats from the first server only when all managers share one
 * type. Otherwise, or when no server is found, it logs a warning and returns an empty array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 仮想マシンのファイル形式の取得
    /// </summary>
    internal class GetVirtualMachineFormatByGroup : OperationContract<VirtualMachineFormat[]> {

        /// <summary>
        /// 引数の仮想マシンサーバーグループ情報のキー名称を取得
        /// </summary>
        private ServerGroup serverGroup { get { return this.ParameterList["serverGroup"] as ServerGroup; } }

        /// <summary>
        /// 引数のファイル拡張のキー名称を取得
        /// </summary>
        private FileExtensionType[] filteringTypes { get { return (FileExtensionType[])this.ParameterList["filteringTypes"]; } }

        /// <summary>
        /// 権限を取得
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.General; } }

        /// <summary>
        /// インスタンスを生成
        /// </summary>
        /// <param name="serverGroup">仮想マシン情報</param>
        internal GetVirtualMachineFormatByGroup(ServerGroup serverGroup, Guid resourcePoolId)
            : this(serverGroup, resourcePoolId, (FileExtensionType[])Enum.GetValues(typeof(FileExtensionType))) {
        }

        /// <summary>
        /// リソースプールのID
        /// </summary>
        private Guid resourcePoolId = Guid.Empty;
        /// <summary>
        /// インスタンスを生成
        /// </summary>
        /// <param name="serverGroup">仮想マシン情報</param>
        internal GetVirtualMachineFormatByGroup(ServerGroup serverGroup, Guid resourcePoolId, FileExtensionType[] filteringTypes) {
            // Without an explicit filter, the other constructor passes every FileExtensionType
            // value, so only null format entries get removed.
            this.ParameterList["serverGroup"] = serverGroup;
            this.ParameterList["filteringTypes"] = filteringTypes;
            this.resourcePoolId = resourcePoolId;
        }

        /// <summary>
        /// 仮想マシンのファイル形式の取得
        /// </summary>
        /// <returns>仮想マシンのファイル形式</returns>
        protected override VirtualMachineFormat[] InvokeImpl() {
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();

                IEnumerable<Machine> vmList = MachineUtility.EnumerateVMServerByGroupInfo(session, Guid.Empty, serverGroup.Identifier, resourcePoolId);
                IEnumerable<Manager> managerList = vmList.Select(m=>managerDao.Find(m));

                IEnumerable<ManagerType> types = managerList.Select(m=>m.Type);
                ManagerType firstOne = types.FirstOrDefault();
                // All is true for an empty sequence, so with no VM servers the check passes, the
                // foreach below runs zero times, and control falls through to the warning.
                // Example: manager types A, A, B fail the check; A, A pass.
                if (types.All(t=>t==firstOne)) {
                    foreach (var vmServerMachine in vmList) {
                        // The loop returns on its first pass, so only the first VM server's
                        // formats are used.
                        return MachineUtility.GetVirtualMachineFormat(vmServerMachine).Where(IsFilteringOut).ToArray();//上から順に取得して配列を返す
                    }
                }
            }

            Logger.DebugLogging(DLevel.WARNING, "vmServerMachine == null");
            return new VirtualMachineFormat[] { };
        }

        /// <summary>
        /// フィルタリング対象かを判定する
        /// </summary>
        private bool IsFilteringOut(VirtualMachineFormat format) {
            // Where keeps a format when this returns true, that is when its type is listed in
            // filteringTypes. A null entry is always dropped.
            if (format == null) {
                return false;
            } else {
                return Array.Exists(this.filteringTypes, f => f == format.Type);
            }
        }
    }
}
