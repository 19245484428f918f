using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ホスト情報の収集時の数値情報を保存して保存を行うクラスです
    /// </summary>
    internal class HostSystemCollectData
    {
        /// <summary>
        /// ハードウェア認識で作られる LUN 情報を管理するオブジェクトです。
        /// </summary>
        private Dictionary<string, VMwareLun> lunList;

        /// <summary>
        /// ハードウェア認識で作られる DistributedVirtualSwitch の情報を管理するオブジェクトです
        /// </summary>
        private List<DistributedVirtualSwitchBase> dvSwitchList;

        /// <summary>
        /// ストレージアレイを LUN 単位で RDM ディスクとして利用できるかどうか
        /// </summary>
        private bool canBlockHbaBeRdm;

        /// <summary>
        /// ファイバーチャネルストレージを LUN 単位で RDM ディスクとして利用できるかどうか
        /// </summary>
        private bool canFibreChannelHbaBeRdm;

        /// <summary>
        /// iSCSI ストレージを LUN 単位で RDM ディスクとして利用できるかどうか
        /// </summary>
        private bool canInternetScsiHbaBeRdm;
        
        /// <summary>
        /// パラレル SCSI ストレージを LUN 単位で RDM ディスクとして利用できるかどうか
        /// </summary>
        private bool canParallelScsiHbaBeRdm;

        /// <summary>
        /// 配置しているスイッチリストをもとに配列にして返却します。
        /// </summary>
        internal DistributedVirtualSwitchBase[] DvSwitches
        {
            // A copy is returned, so callers cannot change the internal list.
            get { return this.dvSwitchList.ToArray(); }
        }

        /// <summary>
        /// 含有する値を返却します
        /// </summary>
        internal bool CanBlockHbaBeRdm
        {
            get { return this.canBlockHbaBeRdm; }
        }

        /// <summary>
        /// 含有する値を返却します
        /// </summary>
        internal bool CanFibreChannelHbaBeRdm
        {
            get { return this.canFibreChannelHbaBeRdm; }
        }

        /// <summary>
        /// 含有する値を返却します
        /// </summary>
        internal bool CanInternetScsiHbaBeRdm
        {
            get { return this.canInternetScsiHbaBeRdm; }
        }

        /// <summary>
        /// 含有する値を返却します
        /// </summary>
        internal bool CanParallelScsiHbaBeRdm
        {
            get { return this.canParallelScsiHbaBeRdm; }
        }

        /// <summary>
        /// 内部構造の初期化を行います。
        /// </summary>
        internal HostSystemCollectData()
        {
            this.lunList = new Dictionary<string, VMwareLun>();
            this.dvSwitchList = new List<DistributedVirtualSwitchBase>();
            // A setting counts as enabled only when its registry value is exactly 1. Fibre Channel
            // and iSCSI default to 1, while block and parallel SCSI default to 0.
            this.canBlockHbaBeRdm = RegistryUtility.TryGetDword("CanBlockHbaBeRdm", 0) == 1;
            this.canFibreChannelHbaBeRdm = RegistryUtility.TryGetDword("CanFibreChannelHbaBeRdm", 1) == 1;
            this.canInternetScsiHbaBeRdm = RegistryUtility.TryGetDword("CanInternetScsiHbaBeRdm", 1) == 1;
            this.canParallelScsiHbaBeRdm = RegistryUtility.TryGetDword("CanParallelScsiHbaBeRdm", 0) == 1;

            Logger.Out.Trace5(
                "Block[{0}] FC[{1}] iSCSI[{2}] pSCSI[{3}]",
                this.CanBlockHbaBeRdm,
                this.CanFibreChannelHbaBeRdm,
                this.CanInternetScsiHbaBeRdm,
                this.CanParallelScsiHbaBeRdm);
        }

        /// <summary>
        /// 内部構造の初期化を行います
        /// </summary>
        /// <param name="dvSwitches">DistributedVirtualSwitch情報</param>
        internal HostSystemCollectData(DistributedVirtualSwitchBase[] dvSwitches)
            : this()
        {
            this.ResetDvSwitches(dvSwitches);
        }

        /// <summary>
        /// DistributedVirtualSwitch管理リストをリセットします
        /// </summary>
        /// <param name="dvSwitches">DistributedVirtualSwitch情報</param>
        internal void ResetDvSwitches(DistributedVirtualSwitchBase[] dvSwitches)
        {
            this.dvSwitchList.Clear();
            // A null argument simply leaves the list empty.
            if (dvSwitches != null)
                this.dvSwitchList.AddRange(dvSwitches);
        }

        /// <summary>
        /// 管理リストに同一 UUID の LUN 情報が登録されている場合、それを返却し登録されていない場合、登録してから返却します
        /// </summary>
        /// <param name="lun">LUN 情報</param>
        /// <returns>返却したい LUN 情報、同一 UUID の LUN 情報が登録されていた場合には既存の LUN 情報</returns>
        internal VMwareLun TryGetAndRegister(VMwareLun lun)
        {
            if (lun == null)
                return null;

            // LUNs are keyed by Uuid, so the first instance registered under a given Uuid is
            // always the one returned. A later duplicate is discarded.
            if (this.lunList.ContainsKey(lun.Uuid))
                return this.lunList[lun.Uuid];

            this.lunList.Add(lun.Uuid, lun);
            return lun;
        }
    }
}
