/*
 * Works out a power status for a VMware virtual machine or host and keeps it in a private field
 * that the read-only PowerStatus property exposes. The field is set only by the three protected
 * overrides of GetStatusOperation below: one maps a virtual machine, one maps a host, and one
 * covers the unknown case.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// --------------------------------------------------------
    /// <summary>
    ///     仮想マシンの電源の状態を返す画面要素参照操作を表します。
    /// </summary>
    /// --------------------------------------------------------
    public class GetPowerStatus : GetStatusOperation, IGetPowerStatus
    {

        //================================================================
        //  フィールド
        //================================================================

        //----------------------------------------------------------------
        // power status
        private ZenvoNor.PowerStatus powerStatus;


        //================================================================
        //  プロパティ
        //================================================================

        //----------------------------------------------------------------
        // PowerStaus
        //----------------------------------------------------------------
        public ZenvoNor.PowerStatus PowerStatus
        {
            // Returns the field's default value until one of the overrides has run.
            get { return this.powerStatus; }
        }


        //================================================================
        //  コンストラクタ/デストラクタ 
        //================================================================

        public GetPowerStatus(Manager manager, Machine machine) : base(manager, machine) { }

        //================================================================
        //  メソッド 
        //================================================================

        protected override void ConvertStatus(VirtualMachine vm)
        {
            // Each override logs a "called" line and an "ok" line; if the conversion throws, the
            // "ok" line is never written.
            VMwareOperation.Trace.Log("called : " + machine.Name);

            // For a virtual machine only the power state is mapped; connection state is not
            // consulted.
            this.powerStatus = VMwareVirtualMachine.ConvertPS(vm.PowerState);

            VMwareOperation.Trace.Log("ok : " + machine.Name);
        }


        protected override void ConvertStatus(HostSystem  host )
        {
            // The host status comes from both connection state and power state. When
            // IsVersionAbove30x is false, any result other than FINE becomes STOP, so only FINE
            // passes through unchanged.
            VMwareOperation.Trace.Log("called : " + machine.Name);

            // 対象サーバのステータスから、プロビジョニング要素状態を取得し、
            // 設定する。
            this.powerStatus = VMwareHostMachine.ConvertPS(host.ConnectionState, host.PowerState);

            // リモートサーバのバージョンで、3.0.xが不正な場合、0を返す.
            if ((!host.IsVersionAbove30x()) && (this.powerStatus != PowerStatus.FINE))
            {
                // 0を返す. 
                this.powerStatus = PowerStatus.STOP;
                VMwareOperation.Trace.Log("ESX server version is below 3.0.x.");
            }

            VMwareOperation.Trace.Log("ok : " + machine.Name);
        }

        protected override void SetUnknownStatus()
        {
            VMwareOperation.Trace.Log("called : " + machine.Name);

            // Unknown status is reported as STOP, the same value the old-version host branch falls
            // back to.
            this.powerStatus = PowerStatus.STOP;

            VMwareOperation.Trace.Log("ok : " + machine.Name);
        }


    }
}
