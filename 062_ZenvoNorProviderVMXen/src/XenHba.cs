/*
 * Builds the HBA part at the top of each storage tree, which runs HBA, then disk controller, then
 * volumes, then partitions. For a host, the caller makes one HBA per storage repository, each with
 * a single-volume controller. For a VM, one HBA holds a controller with a volume per attached
 * virtual disk.
 */
using System.Collections.Generic;
namespace ZenvoNor.Provider.VM.Xen {
    /// <summary>
    /// XenHbaプロバイダクラス。
    /// </summary>
    public class XenHba : PartsStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenHba(Model.Parts model)
            : base(model) {
        }

        /// <summary>
        /// SRからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="sr">SR。</param>
        /// <returns>XenHbaインスタンス。</returns>
        internal static XenHba Convert(XenApiFactory factory, XenAPI.SR sr) {

            XenHba convertResult = new XenHba(Converter.ToPartsHba(sr));

            convertResult.DiskController = XenDiskController.Convert(factory, sr);

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VBDからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vbdList">VBD</param>
        /// <returns>XenHbaインスタンス。</returns>
        internal static XenHba Convert(XenApiFactory factory, List<XenAPI.VBD> vbdList) {

            XenHba convertResult = new XenHba(Converter.ToPartsHba());

            // The controller is the only child here; all per-disk work happens in
            // XenDiskController, and the HBA model itself comes from Converter.ToPartsHba with no
            // source object.
            convertResult.DiskController = XenDiskController.Convert(factory, vbdList);

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }

    }
}
