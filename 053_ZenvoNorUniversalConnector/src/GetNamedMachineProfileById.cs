using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// Idを元に指定したマシンプロファイルを返します
    /// 指定したプロファイルが存在しない場合は空のプロファイルを返します。
    /// </summary>
    internal class GetNamedMachineProfileById : OperationContract<MachineProfile> {
        /// <summary>
        /// 引数のキー
        /// </summary>
        private const string namedMachineProfileIdParamKey = "namedMachineProfileId";
        
        /// <summary>
        /// プロファイルId
        /// </summary>
        private Guid sourceProfileId;

        /// <summary>
        /// 操作に必要な実行権限を取得します。
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.General;
            }
        }

        /// <summary>
        /// GetNamedMachineProfileのインスタンスを生成します。
        /// </summary>
        /// <param name="namedMachineProfileId">取得対象のプロファイルのID</param>
        public GetNamedMachineProfileById(Guid namedMachineProfileId) {
            sourceProfileId = namedMachineProfileId;
        }

        /// <summary>
        /// GetNamedMachineProfileのオペレーションの処理を実行します。
        /// </summary>
        /// <returns>取得したMachineProfile</returns>
        protected override MachineProfile InvokeImpl() {
            MachineProfile result = null;
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.MachineProfile dao = session.GetDao<Dao.MachineProfile>();
                result = dao.Find(sourceProfileId);
                // An unknown id returns an empty profile with a ComputerSystemProfile attached, so
                // the checks below can dereference it.
                if (result == null) {
                    result = new MachineProfile();
                    result.ComputerSystemProfile = new ComputerSystemProfile();
                }

                // The source is set to ManagementFunction for both found and empty profiles.
                ProfileUtility.SetMachineProfileSource(result, ProfileSource.ManagementFunction);
                // isDeletedGroup is "true" only when a tenant id is set and that tenant no longer
                // exists. A missing or empty tenant id gives "false". The else branch writes
                // through ComputerSystemProfile only when a ComputerSystemProfile is present.
                if (result.ComputerSystemProfile != null && !string.IsNullOrEmpty(result.ComputerSystemProfile.TenantId)
                    && ProfileUtility.GetTenant(session, result.ComputerSystemProfile.TenantId) == null) {
                    result.ComputerSystemProfile.ExtendedParameters["isDeletedGroup"] = "true";
                } else if (result.ComputerSystemProfile != null) {
                    result.ComputerSystemProfile.ExtendedParameters["isDeletedGroup"] = "false";
                }
            }

            return result;
        }
    }
}
