using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンの入出力フォーマット取得を行います。
    /// </summary>
    public class GetVirtualMachineFormat : EntityOperation, IGetVirtualMachineFormat
    {
        /// <summary>
        /// 対象の仮想マシンです。
        /// </summary>
        public Machine Machine { get; private set; }

        /// <summary>
        /// フォーマット一覧です。
        /// </summary>
        public FileExtensionType[] Formats { get; private set; }


        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="manager"> 仮想マシンサーバです。 </param>
        /// <param name="machine"> フォーマット取得する仮想マシン情報です。 </param>
        public GetVirtualMachineFormat(Manager manager, Machine machine)
            : base(manager, 60)
        {
            this.Machine = machine;
        }

        // VMware はファイル形式の指定は、vmx,ovf
        protected override void WorkerImpl()
        {
            // The list is fixed and does not depend on the machine or server; the VM is never
            // queried.
            this.Formats = new FileExtensionType[] { FileExtensionType.Ovf, FileExtensionType.ESXi };
        }
    }
}
