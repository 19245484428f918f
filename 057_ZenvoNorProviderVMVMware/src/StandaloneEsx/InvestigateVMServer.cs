/*
 * Adapts the generic VM server investigation to a standalone ESX host. The manager check is simply
 * the base check, with no license inquiry added. The OS check does not call the base check when
 * the manager is marked Disconnected; instead it records Disconnected and an error message naming
 * the host machine.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// 調査インタフェースIの実装メンバクラス
    /// </summary>
    public class InvestigateVMServer : InvestigateVMServerOperation
    {
        /// <summary>
        /// <para>コンストラクタ</para>
        /// </summary>
        /// <param name="manager">マネージャカタログ</param>
        /// <param name="VMServerManager">VMサーバマネージャ</param>
        /// <param name="VMServerMachine">VMサーバマシン</param>
        /// <param name="TargetType">調査対象</param>
        public InvestigateVMServer(Manager manager, Manager VMServerManager, Machine VMServerMachine, InvestigateTargetType TargetType)
            : base(manager, VMServerManager, VMServerMachine, TargetType, 60 * 60)
        {
        }
        /// <summary>
        /// ソフトウェアバージョンの状態確認処理（スーパークラスのVMwareOperationの処理を上書き）
        /// </summary>
        protected override void CheckManagerDiag()
        {
            base.CheckManagerDiag();

            // ESXホストマネージャのライセンスエラーの可能性は設計上ありえないので問い合わせは行なわない。
        }
        /// <summary>
        /// VMS/ESXが扱うことのできるOSの中に、本アプリケーションがサポートしているOSがあるか調査する（スーパークラスのVMwareOperationの処理を上書き）
        /// </summary>
        protected override void CheckOsDiag()
        {
            // ESXマネージャが切断中の場合
            if (VMServerManager.ConnectionStatus == ConnectionStatus.Disconnected)
            {
                result.OSStatusResult = ConnectionStatus.Disconnected;
                // The message is formatted with the host machine's name, not with the manager's
                // host name.
                result.ErrorMessage = string.Format(Resource.DiagDisconnectedHost, VMServerMachine.Name);
            }
            else
            {
                base.CheckOsDiag();
            }
        }
    }
}
