/*
 * Builds datastore structures from Xen storage objects through two static Convert methods, the
 * only way to create one because the constructor is private. The SR form describes a whole storage
 * repository. The VDI form describes one virtual disk, built from the VDI, its VBD, the SR and the
 * disk count, and links an SR-based partition as its DiskPartition. Both forms log name, size and
 * usage at debug level and the file system at TraceAll.
 */
using System;
using v65 = ZenvoNor.Model;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// 仮想サーバマシンデータストア情報処理クラス
    /// </summary>
    public class XenDiskPartition : DiskPartitionStructure
    {
        /// <summary>
        /// Modelオブジェクトを指定して初期化します。
        /// </summary>
        /// <param name="model">モデルオブジェクト</param>
        private XenDiskPartition(v65.DiskPartition model)
            : base(model)
        {
            // 処理なし
        }

        /// <summary>
        /// Xen APIのSR情報からデータストア情報処理クラスのインスタンスを作成します。
        /// </summary>
        /// <param name="factory">作成したXenOperationFactoryインスタンス</param>
        /// <param name="sr">Xen APIのSR情報</param>
        /// <returns>作成したインスタンス</returns>
        internal static XenDiskPartition Convert(XenApiFactory factory, SR sr)
        {
            // The result describes the SR itself: its name, size, usage and file system.
            XenDiskPartition partition = new XenDiskPartition(Converter.ToDiskPartition(sr));

            Logger.Debug.Log("Name [" + partition.Model.Name + "]\n");
            Logger.Debug.Log("Size [" + partition.Model.Size + "]\n");
            Logger.Debug.Log(string.Format("Usage [{0}]\n", partition.Model.Usage));
            Logger.TraceAll.Log("FileSystem [" + partition.Model.FileSystem + "]\n");

            return partition;
        }

        /// <summary>
        /// Xen APIのVDI情報,VBD情報,SR情報からデータストア情報処理クラスのインスタンスを作成します。
        /// </summary>
        /// <param name="factory">XenOperationFactoryのインスタンス</param>
        /// <param name="vdi">XenAPIのVDI情報</param>
        /// <param name="vbd">XenAPIのVBD情報</param>
        /// <param name="sr">XenAPIのSR情報</param>
        /// <param name="diskCount">ディスク枚数</param>
        /// <returns>作成したインスタンス</returns>
        internal static XenDiskPartition Convert(XenApiFactory factory, VDI vdi, VBD vbd, SR sr, int diskCount)
        {
            // The disk comes from the VDI, VBD and SR together with the disk count and
            // factory.VDI.
            XenDiskPartition partition = new XenDiskPartition(Converter.ToDiskPartition(vdi, vbd, sr, diskCount, factory.VDI));
            // The containing SR is converted separately and attached, so each disk carries the
            // datastore it lives on.
            partition.DiskPartition = new XenDiskPartition(Converter.ToDiskPartition(sr));

            Logger.Debug.Log("Name [" + partition.Model.Name + "]\n");
            Logger.Debug.Log("Size [" + partition.Model.Size + "]\n");
            Logger.Debug.Log(string.Format("Usage [{0}]\n", partition.Model.Usage));
            Logger.TraceAll.Log("FileSystem [" + partition.Model.FileSystem + "]\n");

            return partition;
        }

    }
}
