/*
 * Builds a disk volume and the partition beneath it, either for a whole storage repository or for
 * one virtual disk attached to a VM. Both overloads convert the source through Converter, then
 * attach the partition that XenDiskPartition.Convert produces from the same inputs. Each traces
 * the name, type and size before returning.
 */
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenDiskVolumeプロバイダクラス。
    /// </summary>
    public class XenDiskVolume : DiskVolumeStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenDiskVolume(Model.DiskVolume model)
            : base(model) {
        }

        /// <summary>
        /// SRからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="sr">SR。</param>
        /// <returns>XenDiskVolumeインスタンス。</returns>
        internal static XenDiskVolume Convert(XenApiFactory factory, XenAPI.SR sr) {

            XenDiskVolume convertResult = new XenDiskVolume(Converter.ToDiskVolume(sr));

            convertResult.DiskPartition = XenDiskPartition.Convert(factory, sr);

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.TraceAll.Log("Type [" + convertResult.Model.Type + "]\n");
            Logger.TraceAll.Log("Size [" + convertResult.Model.Size + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VDIからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vdi">VDI。</param>
        /// <param name="vbd">VBD。</param>
        /// <param name="sr">SR。</param>
        /// <param name="diskCount">DISK数。</param>
        /// <returns>XenDiskVolumeインスタンス。</returns>
        internal static XenDiskVolume Convert(XenApiFactory factory, XenAPI.VDI vdi, XenAPI.VBD vbd, XenAPI.SR sr, int diskCount) {

            XenDiskVolume convertResult = new XenDiskVolume(Converter.ToDiskVolume(vdi, vbd));

            // Lun is the model's Number minus one: Number 1 gives Lun 0, and Number 3 gives Lun 2.
            // The SR overload does not set Lun at all.
            convertResult.Lun = convertResult.Model.Number - 1;
            // diskCount is the full VBD list length from the controller, passed through unchanged
            // to the partition conversion.
            convertResult.DiskPartition = XenDiskPartition.Convert(factory, vdi, vbd, sr, diskCount);
            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.TraceAll.Log("Type [" + convertResult.Model.Type + "]\n");
            Logger.TraceAll.Log("Size [" + convertResult.Model.Size + "]\n");
            Logger.TraceAll.Log("Size [" + convertResult.Model.Number + "]\n");

            return convertResult;
        }
    }
}
