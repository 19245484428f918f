using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンのバックアップを行います。
    /// </summary>
    public class ExportVM : ExportVirtualMachine, IExportVM
    {
        /// <summary>
        /// バックアップ対象仮想マシンの情報です。
        /// </summary>
        public ZenvoNor.Model.Machine VM { get; private set; }


        /// <summary>
        /// アーカイブするファイル名を取得します。
        /// </summary>
        /// <value> アーカイブするファイル名 </value>
        protected override string ArchiveName
        {
            get
            {
                // The archive is named after the virtual machine, so exports of two machines with
                // the same name get the same archive name.
                return this.VM.Name;
            }
        }

        /// <summary>
        /// プロバイダのインスタンスを作成し、指定された引数によって初期化を行います。
        /// </summary>
        /// <param name="manager"> ターゲットマネージャーを取得します。 </param>
        /// <param name="vm">バックアップする仮想マシン情報</param>
        /// <param name="format">出力する仮想マシンフォーマット</param>
        /// <param name="contents"> 出力するファイル形式 </param>
        /// <param name="snapshot">スナップショット名</param>
        /// <param name="vmServerManager">仮想マシンサーバの管理情報</param>
        public ExportVM(ZenvoNor.Model.Manager manager,
                        ZenvoNor.Model.Machine vm,
                        ZenvoNor.Model.VirtualMachineFormat format,
                        DirectoryContents contents,
                        ZenvoNor.Model.Snapshot snapshot,
                        ZenvoNor.Model.Manager vmServerManager)
            : base(manager, format, contents, vmServerManager, snapshot, VMwareOperation.GetTimeout("Export", 3600))
        {
            this.VM = vm;
        }

        /// <summary>
        /// VMwareの管理権限から、変換する仮想マシンの仮想マシンオブジェクトを探し出します。
        /// </summary>
        /// <param name="conn"> 管理権限情報です。 </param>
        /// <returns> 変換する仮想マシンオブジェクトを返却します。 </returns>
        protected override VirtualMachine FindTargetVirtualMachine(Connection conn)
        {
            // The lookup goes through this machine's record, not the snapshot or the VM server
            // manager passed to the base class.
            return FindVirtualMachine(conn, this.VM);
        }
    }
}
