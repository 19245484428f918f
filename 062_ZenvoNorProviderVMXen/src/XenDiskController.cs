/*
 * Builds the disk controller level of the storage tree, which sits between an HBA and its disk
 * volumes. The SR overload creates a controller holding exactly one volume for that storage
 * repository. The VBD overload creates a model from Converter.ToDiskController with no source
 * object. It fills it with one volume per VBD whose VDI can be resolved, looking up each VDI and
 * then its SR through the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenDiskControllerプロバイダクラス。
    /// </summary>
    public class XenDiskController : DiskControllerStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenDiskController(Model.DiskController model)
            : base(model) {
        }

        /// <summary>
        /// SRからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="sr">SR。</param>
        /// <returns>XenDiskControllerインスタンス。</returns>
        internal static XenDiskController Convert(XenApiFactory factory, XenAPI.SR sr) {

            XenDiskController convertResult = new XenDiskController(Converter.ToDiskController(sr));

            convertResult.DiskVolumeCollection.Add(XenDiskVolume.Convert(factory, sr));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VBDからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vbdList">VBD一覧。</param>
        /// <returns>XenDiskControllerインスタンス。</returns>
        internal static XenDiskController Convert(XenApiFactory factory, List<XenAPI.VBD> vbdList) {

            // Volumes are added in list order, and null VBDs or VBDs without a VDI add nothing.
            // The diskCount passed on is still vbdList.Count: with three VBDs of which one has no
            // VDI, two volumes are built and each receives 3.
            XenDiskController convertResult = new XenDiskController(Converter.ToDiskController());

            foreach (XenAPI.VBD vbd in vbdList) {
                if (vbd != null) {
                    XenAPI.VDI vdi = factory.VDI.GetApi(vbd);
                    if (vdi != null) {
                        XenAPI.SR sr = factory.SR.GetApi(vdi.SR);
                        convertResult.DiskVolumeCollection.Add(XenDiskVolume.Convert(factory, vdi, vbd, sr, vbdList.Count));
                    }
                }
            }

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;

        }

    }
}
