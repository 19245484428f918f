using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VirtualDiskManager関連のユーティリティーを提供するクラス
    /// </summary>
    public class VirtualDiskManagerUtils
    {
        private VirtualDiskManager vdm;

        /// <summary>
        /// Produces vSphere datastore paths, e.g. "ds1" and "VM/a.vmdk" give "[ds1] VM/a.vmdk".
        /// </summary>
        private readonly string DatastorePathFormat = "[{0}] {1}";
        private readonly string VMPathFormat = "{0}/{1}";

        public VirtualDiskManagerUtils(VirtualDiskManager vdm)
        {
            this.vdm = vdm;
        }

        /// <summary>
        /// VirtualDiskManagerSpec.VirtualDiskSpecを生成する。
        /// </summary>
        /// <param name="adapterType">Virtual Disk の Adapter Type</param>
        /// <param name="diskType">Virtual Disk の Disk Type</param>
        /// <returns>VirtualDiskSpec</returns>
        public VirtualDiskSpec makeVirtualDiskSpec(VirtualDiskAdapterType adapterType, VirtualDiskType diskType)
        {
            VirtualDiskSpec Spec = new VirtualDiskSpec();

            // adapterType入力情報からポリシーのAdapterTypeを指定
            Spec.adapterType = adapterType == VirtualDiskAdapterType.adapter_empty ? string.Empty : Enum.GetName(typeof(VirtualDiskAdapterType), adapterType);

            // diskType入力情報からポリシーのDiskTypeを指定
            Spec.diskType = diskType == VirtualDiskType.diskType_empty ? string.Empty : Enum.GetName(typeof(VirtualDiskType), diskType);

            return Spec;
        }

        /// <summary>
        /// Virtual Disk を削除します
        /// </summary>
        /// <param name="path">削除するVirtualDiskのパス</param>
        /// <param name="dc">フォルダを含む Datacenter オブジェクト</param>
        /// <returns>DeleteVirtualDisk の Taskの戻り値</returns>
        public Task DeleteFile(string path, Datacenter dc)
        {
            VMwareLogger.Trace5.Log(string.Format("delete file path[{0}]", path));
            return vdm.DeleteVirtualDisk(path, dc);
        }

        /// <summary>
        /// Virtual Disk をコピーします
        /// </summary>
        /// <param name="srcPath">コピー元となる Virtual Disk</param>
        /// <param name="srcDC">コピー元の Datacenter オブジェクト</param>
        /// <param name="dstPath">コピー先となる Virtual Disk</param>
        /// <param name="dstDC">コピー先の Datacenter オブジェクト</param>
        /// <param name="adapterType">Virtual Disk の Adapter Type</param>
        /// <param name="diskType">Virtual Disk の Disk Type</param>
        /// <param name="force">Force Flag</param>
        /// <returns>CopyVirtualDisk の Taskの戻り値</returns>
        public Task CopyFile(string srcPath, Datacenter srcDC, string dstPath, Datacenter dstDC, VirtualDiskAdapterType adapterType, VirtualDiskType diskType, bool force)
        {
            VMwareLogger.Trace5.Log(string.Format("original file path[{0}]", srcPath));
            VMwareLogger.Trace5.Log(string.Format("creating file path[{0}]", dstPath));
            return vdm.CopyVirtualDisk(srcPath, srcDC, dstPath, dstDC, makeVirtualDiskSpec(adapterType, diskType), force);
        }

        /// <summary>
        /// 同一Datacenter内で Virtual Disk をコピーします
        /// </summary>
        /// <param name="srcPath">コピー元となる Virtual Disk</param>
        /// <param name="dstPath">コピー先となる Virtual Disk</param>
        /// <param name="DC">フォルダを含む Datacenter オブジェクト</param>
        /// <param name="adapterType">Virtual Disk の Adapter Type</param>
        /// <param name="diskType">Virtual Disk の Disk Type</param>
        /// <param name="force">Force Flag</param>
        /// <returns>CopyVirtualDisk の Taskの戻り値</returns>
        public Task CopyFile(string srcPath, string dstPath, Datacenter DC, VirtualDiskAdapterType adapterType, VirtualDiskType diskType, bool force)
        {
            return CopyFile(srcPath, DC, dstPath, DC, adapterType, diskType, force);
        }

        /// <summary>
        /// Datastore名とパスを指定して Virtual Disk をコピーします
        /// </summary>
        /// <param name="srcDS">コピー元の Datastore 名</param>
        /// <param name="srcPath">コピー元のパス</param>
        /// <param name="srcDC">コピー元の Datacenter オブジェクト</param>
        /// <param name="dstDS">コピー先の Datastore 名</param>
        /// <param name="dstPath">コピー先のパス</param>
        /// <param name="dstDC">コピー先の Datacenter オブジェクト</param>
        /// <param name="adapterType">Virtual Disk の Adapter Type</param>
        /// <param name="diskType">Virtual Disk の Disk Type</param>
        /// <param name="force">Force Flag</param>
        /// <returns>CopyVirtualDisk の Taskの戻り値</returns>
        public Task CopyFile(string srcDS, string srcPath, Datacenter srcDC, string dstDS, string dstPath, Datacenter dstDC, VirtualDiskAdapterType adapterType, VirtualDiskType diskType, bool force)
        {
            // Datastore and path are combined into "[ds] path" form before calling the
            // Datacenter-based overload.
            return CopyFile(
                string.Format(DatastorePathFormat, srcDS, srcPath), srcDC,
                string.Format(DatastorePathFormat, dstDS, dstPath), dstDC,
                adapterType, diskType, force);
        }

        /// <summary>
        /// Datastore名、ディレクトリ名、ファイル名を指定して Virtual Disk をコピーします
        /// </summary>
        /// <param name="srcDS">コピー元の Datastore 名</param>
        /// <param name="srcVM">コピー元となるディレクトリ名</param>
        /// <param name="srcFile">コピー元となる Virtual Disk File 名</param>
        /// <param name="srcDC">コピー元の Datacenter オブジェクト</param>
        /// <param name="dstDS">コピー先の Datastore 名</param>
        /// <param name="dstVM">コピー先となるディレクトリ名</param>
        /// <param name="dstFile">コピー先となる Virtual Disk File 名</param>
        /// <param name="dstDC">コピー先の Datacenter オブジェクト</param>
        /// <param name="adapterType">Virtual Disk の Adapter Type</param>
        /// <param name="diskType">Virtual Disk の Disk Type</param>
        /// <param name="force">Force Flag</param>
        /// <returns>CopyVirtualDisk の Taskの戻り値</returns>
        public Task CopyFile(string srcDS, string srcVM, string srcFile, Datacenter srcDC, string dstDS, string dstVM, string dstFile, Datacenter dstDC, VirtualDiskAdapterType adapterType, VirtualDiskType diskType, bool force)
        {
            // Directory and file are joined with "/", e.g. "VM" and "a.vmdk" give "VM/a.vmdk",
            // before the "[ds] " prefix is added.
            string srcPath = string.Format(VMPathFormat, srcVM, srcFile);
            string dstPath = string.Format(VMPathFormat, dstVM, dstFile);
            return CopyFile(srcDS, srcPath, srcDC, dstDS, dstPath, dstDC, adapterType, diskType, force);
        }

        /// <summary>
        /// Thin形式の Virtual Disk を InflateVirtualDisk する
        /// </summary>
        /// <param name="vdisk">Virtual Disk オブジェクト</param>
        /// <param name="dc">フォルダを含む Datacenter オブジェクト</param>
        /// <returns>InflateVirtualDisk の Taskの戻り値。対象外の場合はnull</returns>
        public Task InflateVirtualDisk(VirtualDisk vdisk, Datacenter dc)
        {
            // Only flat ver2 backings with a file name and thin provisioning are inflated; every
            // other case returns null, so callers must handle a null Task.
            VirtualDiskFlatVer2BackingInfo backingInfo = vdisk.backing as VirtualDiskFlatVer2BackingInfo;
            if (backingInfo == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(backingInfo.fileName))
            {
                return null;
            }
            if (!backingInfo.thinProvisioned)
            {
                return null;
            }

            return vdm.InflateVirtualDisk(backingInfo.fileName, dc);
        }

        /// <summary>
        /// Disk Adapter Type を取得
        /// </summary>
        /// <param name="map">コントローラ Unit map</param>
        /// <param name="device">仮想デバイス</param>
        /// <returns>Disk Adapter Type</returns>
        public static VirtualDiskAdapterType GetAdapterType(System.Collections.Generic.Dictionary<VirtualController, System.Collections.Generic.List<VirtualDevice>> map, VirtualDevice device)
        {
            // A disk whose controller key matches no key in the map ends up in the null-controller
            // branch and yields unknown.
            if (map.Keys == null)
            {
                VMwareLogger.Trace5.Log("Not Found Controller Device Map.");

                return VirtualDiskAdapterType.unknown;
            }

            System.Collections.Generic.List<VirtualController> vCtrlList = new System.Collections.Generic.List<VirtualController>(map.Keys);
            // Matching is done by controller key, not object identity, because the device refers
            // to its controller only through controllerKey.
            VirtualController vCtrl = vCtrlList.Find(vCtrl1 => vCtrl1.key == device.controllerKey);

            return GetAdapterType(vCtrl, device);
        }

        public static VirtualDiskAdapterType GetAdapterType(VirtualController ctrl, VirtualDevice device)
        {
            if (ctrl == null)
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller is not found.");

                return VirtualDiskAdapterType.unknown;
            }
            else if (ctrl is VirtualBusLogicController)
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is BusLoigc.");

                return VirtualDiskAdapterType.busLogic;
            }
            else if (ctrl is VirtualLsiLogicController)
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is LsiLoigc.");

                return VirtualDiskAdapterType.lsiLogic;
            }
            else if (ctrl is ParaVirtualSCSIController)
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is pvscsi.");

                // PVSCSI is reported as lsiLogic, as is LSI SAS below, so every LSI-family and
                // paravirtual SCSI controller gets the same disk adapter type.
                return VirtualDiskAdapterType.lsiLogic;
            }
            else if (ctrl is VirtualLsiLogicSASController)
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is LsiLoigcSAS.");

                return VirtualDiskAdapterType.lsiLogic;
            }
            else if (VirtualControllerObject.IsVirtualIDEController(ctrl))
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is ideLoigc.");

                return VirtualDiskAdapterType.ide;
            }
            else if (VirtualControllerObject.IsVirtualSATAController(ctrl))
            {
                VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is BusLoigc.");

                // SATAはbusLogicに割り当て
                return VirtualDiskAdapterType.busLogic;
            }

            VMwareLogger.Trace5.Log("device[" + device.key + "]'s Controller Type is unknown.");

            // Controller types not listed fall through to unknown rather than throwing.
            return VirtualDiskAdapterType.unknown;
        }
    }
}
