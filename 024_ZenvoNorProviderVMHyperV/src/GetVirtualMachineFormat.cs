/*
 * Answers which file formats a Hyper-V manager supports for creating virtual machines. The
 * constructor stores the machine for the Machine property. WorkerImpl fills Formats, which stays
 * null until then.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 仮想マシンの作成をサポートしているフォーマット情報を返す
    /// </summary>
    public class GetVirtualMachineFormat : HyperVManagerOperation, ZenvoNor.Provider.IGetVirtualMachineFormat
    {
        private ZenvoNor.Model.Machine machine;
        private ZenvoNor.FileExtensionType[] formats;

        /// <remarks>IGetVirtualMachineFormat.Machine</remarks>
        public ZenvoNor.Model.Machine Machine
        {
            get { return this.machine; }
        }

        /// <remarks>IGetVirtualMachineFormat.Formats</remarks>
        public ZenvoNor.FileExtensionType[] Formats
        {
            get
            {
                return this.formats;
            }
        }

        /// <summary>
        /// I:フォーマット情報取得パラメータ
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="machine">対象マシン</param>
        public GetVirtualMachineFormat(ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.Machine machine)
            : base(manager)
        {
            this.machine = machine;
        }

        /// <summary>
        /// O：処理実施
        /// </summary>
        protected override void WorkerImpl()
        {
            // The answer is a fixed one-element array holding VMMachineDefaultVHD.
            this.formats = new ZenvoNor.FileExtensionType[] {
                ZenvoNor.FileExtensionType.VMMachineDefaultVHD,
            };
        }
    }
}
