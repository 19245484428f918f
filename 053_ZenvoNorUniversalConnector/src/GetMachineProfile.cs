/*
 * Returns the machine profile in effect for one of four kinds of target: a scenario, a server
 * group, a host, or a physical machine. The kind is set by an element type and the target by an
 * id, both given to the constructor. ValidateParameter rejects an empty id and any other element
 * type. InvokeImpl then dispatches to one private lookup per type. Each lookup opens its own
 * transaction, reads the target, and throws ArgumentException when it is missing. It then asks the
 * MachineProfile DAO for the profile with inheritance applied. When the DAO gives null, each
 * lookup builds a bare profile whose ComputerSystemProfile names the target and its source kind,
 * so InvokeImpl returns either a profile or an exception, never null.
 */
using System;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 仮想マシン、またはサーバグループ、ホスト、筐体に設定されたプロファイルを取得します。
    /// 引数の指定に誤りがあります
    /// targetIdで指定されるIdがtargetTypeで指定される関連付けのタイプと
    /// 一致しない場合にこの例外が発生します。
    /// </summary>
    internal class GetMachineProfile: OperationContract<MachineProfile> {

        /// <summary>
        /// 関連付けのタイプを取得または設定します。
        /// 関連付けタイプが仮想マシンの場合は、ElementTypeSoftwareを指定します
        /// 関連付けタイプがサーバグループの場合は、ElementTypeServerを指定します。
        /// 関連付けタイプがホストの場合は、ElementTypeServerDefinitionを指定します。
        /// 関連付けタイプが筐体の場合は、ElementTypeMachineを指定します。
        /// </summary>
        private ElementType targetType;

        /// <summary>
        /// 関連付ける対象のId。
        /// 関連付けのタイプにElementTypeSoftwareを設定している場合は、
        /// 仮想マシンのIdを設定します。
        /// 関連付けのタイプにElementTypeServerを設定している場合は、
        /// サーバグループのIdを設定します。
        /// 関連付けのタイプにElementTypeServerDefinitionを設定している場合は、
        /// ホストのIdを設定します。
        /// 関連付けのタイプにElementTypeMachineを設定している場合は、
        /// 筐体のIdを設定します。
        /// </summary>
        private Guid targetId = Guid.Empty;

        /// <summary>
        /// 機種ID
        /// </summary>
        private Guid modelId;

        /// <summary>
        /// 操作に必要な実行権限を取得します。
        /// </summary>
        protected override UserAccountType Authority {
            // Any account of the General type may call this read-only operation.
            get {
                return UserAccountType.General;
            }
        }

        /// <summary>
        /// GetMachineProfileのインスタンスを生成します。
        /// </summary>
        /// <param name="targetType">関連付けのタイプ</param>
        /// <param name="targetId">関連付ける対象のID</param>
        /// <param name="targetModelId">targetType がServerDefinitionの場合に必要な機種ID</param>
        public GetMachineProfile(ElementType targetType, Guid targetId, Guid targetModelId) {
            // modelId is read only on the ServerDefinition path; the scenario, server group and
            // machine lookups ignore it.
            this.targetId = targetId;
            this.targetType = targetType;
            this.modelId = targetModelId;
        }

        /// <summary>
        /// 引数のValidationを行います。
        /// </summary>
        /// <exception cref="System.ArgumentException">Targetが設定されていない場合や不適切な場合にスローされます。</exception>
        protected override void ValidateParameter() {
            // Guid.Empty counts as no target at all. The parameter name "targetId" is formatted
            // into the localized argument message, so the caller can see which argument failed.
            if (targetId == Guid.Empty) {
                throw new System.ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetId"));
            }
            // Only Scenario, ServerGroup, ServerDefinition and Machine get past this check, and each
            // maps to one branch of the switch in InvokeImpl. A new type accepted here also needs
            // its own branch there, or it falls through to the empty default profile.
            if (targetType != ElementType.ServerDefinition
                && targetType != ElementType.ServerGroup
                && targetType != ElementType.Scenario
                && targetType != ElementType.Machine) {
                // Here the name formatted into the same localized message is "targetType".
                throw new System.ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetType"));
            }
        }

        /// <summary>
        /// GetMachineProfileによるオペレーションの処理を実行します。
        /// </summary>
        /// <returns>取得したMachineProfile</returns>
        /// <exception cref="System.ArgumentException">特定のSoftwareIdに該当する仮想マシンが見つからない場合。</exception>
        protected override MachineProfile InvokeImpl() {
            // The default case returns a new empty profile directly instead of going through
            // result_profile and the return at the end.
            MachineProfile result_profile = null;

            switch (targetType) {
            case ElementType.Scenario:
                result_profile = this.GetMachineprofileByScenarioId(this.targetId);
                break;
            case ElementType.ServerGroup:
                result_profile = this.GetMachineProfileByServerGroupId(this.targetId);
                break;
            case ElementType.ServerDefinition:
                result_profile = this.GetMachineProfileByHostId(this.targetId, this.modelId);
                break;
            case ElementType.Machine:
                result_profile = this.GetMachineProfileByMachineId(this.targetId);
                break;
            default:
                return new MachineProfile();
            }

            return result_profile;
        }

        /// <summary>
        /// シナリオ連携用のマシンプロファイルを取得する
        /// </summary>
        /// <param name="targetId">シナリオId</param>
        /// <returns>マシンプロファイル</returns>
        private MachineProfile GetMachineprofileByScenarioId(Guid targetId) {
            // This initial value is replaced by the DAO result, or by the fallback, before it is
            // returned.
            MachineProfile result = new MachineProfile();

            //コンフィグレーションマネージャーにアクセスする
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                //daoを取得
                Dao.Scenario dao_scenario = session.GetDao<Dao.Scenario>();
                Dao.Machine dao_machine = session.GetDao<Dao.Machine>();
                Dao.MachineProfile dao_machineprofile = session.GetDao<Dao.MachineProfile>();

                // シナリオ情報の取得
                Model.Scenario model_scenario = dao_scenario.Read(targetId);
                // An unknown scenario id is reported with the software-not-found message,
                // formatted with the current culture and no extra arguments.
                if (model_scenario == null) {
                    throw new ArgumentException(
                                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSoftwareNotFound));
                } 

                //継承を含めて必要な情報を取得する。
                result = dao_machineprofile.GetMachineProfileByScenario(model_scenario);

                //開始とか終了だけ編集されてプロファイルがなかった場合
                if (result == null) {
                    // The fallback carries only the scenario name and the ScenarioAttribute
                    // source. Every other profile setting stays at the default of a new object.
                    result = new MachineProfile();
                    result.ComputerSystemProfile = new ComputerSystemProfile();
                    result.ComputerSystemProfile.SourceName = model_scenario.Name;
                    result.ComputerSystemProfile.Source = ProfileSource.ScenarioAttribute;
                }
            }

            return result; 
        }

        /// <summary>
        /// サーバ連携用のマシンプロファイルを取得する
        /// </summary>
        /// <param name="targetId">サーバグループId</param>
        /// <returns>プロファイル</returns>
        private MachineProfile GetMachineProfileByServerGroupId(Guid targetId) {
            MachineProfile result = new MachineProfile();

            //コンフィグレーションマネージャーにアクセスする
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                //daoを取得
                Dao.MachineProfile dao_machineprofile = session.GetDao<Dao.MachineProfile>();
                Dao.ServerGroup dao_server_group = session.GetDao<Dao.ServerGroup>();

                // サーバグループ情報の取得
                ServerGroup model_server_group = dao_server_group.Read(targetId);
                // A group that is neither a general group (this version's General where another version
                // had Server: the console asks for a general group's profile), a Common nor a VM model
                // group (the kind SetMachineProfile writes) is rejected the same way as a missing one.
                if ((model_server_group == null) ||
                    (model_server_group.Type != ServerGroupType.General) && (model_server_group.Type != ServerGroupType.Common) && (model_server_group.Type != ServerGroupType.Vm)) {
                    // A missing group and a group of a rejected type give the same exception, with
                    // "ServerGroup" as the missing item, so the message does not say which of the
                    // two applied.
                    throw new ArgumentException(
                                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ServerGroup"));
                }

                //継承を含めて必要な情報を取得する。
                result = dao_machineprofile.GetMachineProfile(model_server_group);

                //開始とか終了だけ編集されてプロファイルがなかった場合
                if (result == null) {   
                    // The fallback is named after the group itself; of its settings, only the
                    // source tag depends on the group type.
                    result = new MachineProfile();
                    result.ComputerSystemProfile = new ComputerSystemProfile();
                    result.ComputerSystemProfile.SourceName = model_server_group.Name;
                    // The source tag follows the group type: a general group's is the Server one, any
                    // other group that reaches this line is marked as Common.
                    result.ComputerSystemProfile.Source = (model_server_group.Type == ServerGroupType.General ? ProfileSource.ServerGroupServerAttribute : ProfileSource.ServerGroupCommonAttribute);
                }
            }

            return result; 
        }

        /// <summary>
        /// 装置連携用のマシンプロファイルを取得する
        /// </summary>
        /// <param name="targetId">ホストId</param>
        /// <returns>プロファイル</returns>
        private MachineProfile GetMachineProfileByHostId(Guid targetId, Guid targetModelId) {
            MachineProfile result = new MachineProfile();

            //コンフィグレーションマネージャーにアクセスする
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                //daoを取得
                Dao.MachineProfile dao_machineprofile = session.GetDao<Dao.MachineProfile>();
                Dao.ServerDefinition dao_server_def = session.GetDao<Dao.ServerDefinition>();
                Dao.ServerGroup dao_server_group = session.GetDao<Dao.ServerGroup>();

                // ホスト情報の取得
                ServerDefinition model_host = dao_server_def.Read(targetId);
                // An unknown host throws before targetModelId is looked at, with "Host" named in
                // the not-found message.
                if (model_host == null) {
                    throw new ArgumentException(
                                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Host"));
                }

                // 機種情報の取得
                ServerGroup model_server_group = null;
                // An empty model id skips the read, so the profile is looked up for the host alone
                // with a null model group.
                if (targetModelId != Guid.Empty) {
                    model_server_group = dao_server_group.Read(targetModelId);
                    // Only a Common group is kept as the model. A group of any other type is
                    // dropped to null, just like an unknown id, and no error is raised. For
                    // example, passing a General group's id as targetModelId gives the same result
                    // as passing Guid.Empty.
                    if (model_server_group != null && model_server_group.Type != ServerGroupType.Common) {
                        model_server_group = null;
                    }
                }

                //継承を含めて必要な情報を取得する。
                result = dao_machineprofile.GetMachineProfile(model_host, model_server_group);

                //開始とか終了だけ編集されてプロファイルがなかった場合
                if (result == null) {
                    result = new MachineProfile();
                    result.ComputerSystemProfile = new ComputerSystemProfile();
                    result.ComputerSystemProfile.SourceName = model_host.HostName;
                    result.ComputerSystemProfile.Source = ProfileSource.ServerDefinitionAttribute;
                    // ModelName is the name of the accepted Common group when one survived the
                    // checks above. Otherwise it is the empty string rather than null.
                    if (model_server_group != null) {
                        result.ComputerSystemProfile.ModelName = model_server_group.Name;
                    } else {
                        result.ComputerSystemProfile.ModelName = "";
                    }
                }
            }

            return result; 
        }

        /// <summary>
        /// 装置連携用のマシンプロファイルを取得する
        /// </summary>
        /// <param name="targetId">マシンId</param>
        /// <returns>プロファイル</returns>
        private MachineProfile GetMachineProfileByMachineId(Guid targetId) {
            MachineProfile result = new MachineProfile();

            //コンフィグレーションマネージャーにアクセスする
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                //daoを取得
                Dao.MachineProfile dao_machineprofile = session.GetDao<Dao.MachineProfile>();
                Dao.Machine dao_machine = session.GetDao<Dao.Machine>();

                // マシン情報の取得
                Machine model_machine = dao_machine.Read(targetId);
                // An unknown machine id is reported with the same not-found message, naming
                // "Machine".
                if (model_machine == null) {
                    throw new ArgumentException(
                                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Machine"));
                }

                // 継承を含めて必要な情報を取得する。
                result = dao_machineprofile.GetMachineProfile(model_machine);

                //開始とか終了だけ編集されてプロファイルがなかった場合
                if (result == null) {
                    // The fallback identifies the machine only by its name and the
                    // MachineAttribute source.
                    result = new MachineProfile();
                    result.ComputerSystemProfile = new ComputerSystemProfile();
                    result.ComputerSystemProfile.SourceName = model_machine.Name;
                    result.ComputerSystemProfile.Source = ProfileSource.MachineAttribute;
                }
            }

            return result; 
        }
    }
}
