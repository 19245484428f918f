/*
 * Builds a single job action for one physical machine and reports the id of the job that ran it.
 * The constructor stores the machine id in ParameterList and the mode flag in a field.
 * GetActionOrder reads both back, loads the machine in a short transaction, and picks one of two
 * orders: a hardware parts status check, or a total investigation. GetResult maps the finished job
 * to its JobId.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 筐体にある部品群の状態を確認する。
    /// </summary>
    /// <seealso cref="ZenvoNor.ComprehensiveDiagnosisHardwarePartsStatus"/>
    internal class ComprehensiveDiagnosisHardwarePartsStatus : JobOperation<string> {

        /// <summary>物理マシンの特定するためのパラメータキー</summary>
        private const string MachineIdentifierParamKey = "machineIdentifier";

        /// <summary>マシンが見つからない場合のメッセージのリソースキー</summary>
        private const string MachineNotFoundResourceKey = "ArgumentExceptionMessageServerNotFound";

        /// <summary>
        /// オペレーションを実行するために必要な権限を返す。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>ハードウェアステータスを取得するかのフラグ</summary>
        private bool isFlagForHWStutas; 

        /// <summary>
        /// 筐体にある部品群の状態確認処理の構築する。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンを特定する識別子</param>
        public ComprehensiveDiagnosisHardwarePartsStatus(Guid machineIdentifier, bool isFlagForHWStutas) {
            // The id is kept in ParameterList under MachineIdentifierParamKey and cast back to
            // Guid in GetActionOrder, so the key and the stored type must stay in step on both
            // sides.
            ParameterList[MachineIdentifierParamKey] = machineIdentifier;
            this.isFlagForHWStutas = isFlagForHWStutas ;
        }

        /// <summary>
        /// オペレーションの遂行に必要なActionOrderを構築する。
        /// </summary>
        /// <returns>オペレーションの遂行に必要なActionOrder</returns>
        protected override ActionOrder[] GetActionOrder() {
            Guid machineIdentifier = (Guid)ParameterList[MachineIdentifierParamKey];
            Machine machine = null;
            using (Transaction session = Cmdb.Default.GetTransaction()) {

                Dao.Machine dao = session.GetDao<Dao.Machine>();
                machine = dao.Read(machineIdentifier);
                // An unknown machine id stops the operation before any order is built, with the
                // localized server-not-found message.
                if (machine == null) {
                    throw new ArgumentException(GetLocalizedMessage(MachineNotFoundResourceKey));
                }
            }

            // The machine model loaded inside the transaction is still used here, after the
            // session has been disposed. True builds only the hardware parts status order; false
            // builds a total investigation order.
            if (this.isFlagForHWStutas) {
                // ハードウェアステータスの取得
                ActionOrder operation = ActionOrder.InvestigateMachineAndSetReadyOrder(Guid.Empty, 0, machine, InvestigateActionType.HardwarePartsStatus, null, false, true);
                // The machine name is appended in parentheses, so a description "X" for a machine
                // named "srv01" becomes "X (srv01)".
                operation.Description += String.Format(Culture, " ({0})", machine.Name);
                return new ActionOrder[] { operation };
            }
            else
            {

                // On this path the last argument passed to TotalInvestigationOrder is always
                // false.
                bool HWInvestigation = false;

                // 総合診断 
                ActionOrder operation = ActionOrder.TotalInvestigationOrder(Guid.Empty, 0, machine, InvestigateActionType.HardwarePartsStatus, null, false, true, HWInvestigation);
                operation.Description += String.Format(Culture, " ({0})", machine.Name);
                return new ActionOrder[] { operation };

            }

        }//GetActionOrder()

        /// <summary>
        /// 関連処理の遂行結果からオペレーションの結果を抽出する。
        /// </summary>
        /// <param name="job">関連処理の遂行結果</param>
        /// <returns>オペレーションの結果</returns>
        protected override string GetResult(Job job) {
            // The caller receives the job id string, not the results of the investigation.
            return job.JobId;
        }//GetResult()
    }
}
