/*
 * Wraps one libvirt storage pool handle together with facts parsed from its XML description. The
 * constructor stores the handle and parses at once, so path, UUID, sizes, type and NFS source data
 * are fixed from that moment. The volume methods make live libvirt calls through the same handle,
 * so they must run before Free. The classification methods map the parsed type string to volume
 * format and allowed uses. CreateNfsXml is a static helper that only builds a definition string
 * and does not use a handle.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// LibvirtライブラリのStoragePool情報をカプセル化したクラスです。<br />
    /// (製品内でいうストレージです)
    /// </summary>
    internal class LibvirtStoragePool : LibvirtWrapperBase
    {
        #region フィールド
        /// <summary>Libvirtライブラリアクセス用の構造体。</summary>
        internal VirStoragePoolPtr ptr;
        /// <summary>Xml要素。</summary>
        private XElement root;
        /// <summary>プールパス。</summary>
        private string path;
        /// <summary>プール名。</summary>
        private string name;
        /// <summary>プールのUUID。</summary>
        private string uuid;
        /// <summary>プールのサイズ。(単位：byte)</summary>
        private ulong capacity;
        /// <summary>割り当て済みサイズ。(単位：byte)</summary>
        private ulong allocation;
        /// <summary>プールの空きサイズ。(単位：byte)</summary>
        private ulong available;
        /// <summary>プールのタイプ。</summary>
        private string type;
        /// <summary>プールの実体。(NFSの場合ホストネーム)</summary>
        private string sourceName;
        /// <summary>プールの実体。(NFSのディレクトリパス)</summary>
        private string sourcePath;
        #endregion

        #region プロパティ
        /// <summary>
        /// プールパスを提示します。
        /// </summary>
        internal string Path
        {
            get { return path; }
        }

        /// <summary>
        /// プール名を提示します。
        /// </summary>
        internal string Name
        {
            get { return name; }
        }

        /// <summary>
        /// プールのUUIDを提示します。
        /// </summary>
        internal string Uuid
        {
            get { return uuid; }
        }

        /// <summary>
        /// プールのサイズを提示します。<br />
        /// (単位：byte)
        /// </summary>
        internal ulong Capacity
        {
            get { return capacity; }
        }

        /// <summary>
        /// 割り当て済みプールのサイズを提示します。<br />
        /// (単位：byte)
        /// </summary>
        internal ulong Allocation
        {
            get { return allocation; }
        }

        /// <summary>
        /// プールの空きサイズを提示します。<br />
        /// (単位：byte)
        /// </summary>
        internal ulong Available
        {
            get { return available; }
        }

        /// <summary>
        /// プールのタイプを提示します。
        /// </summary>
        internal string Type
        {
            get { return type; }
        }

        /// <summary>
        /// プールの実体のホスト名を提示します。<br />
        /// (NFSタイプの場合のみ設定されます)
        /// </summary>
        internal string SourceName
        {
            get { return sourceName; }
        }

        /// <summary>
        /// プールの実体のディレクトリパスを提示します。<br />
        /// (NFSタイプの場合のみ設定されます)
        /// </summary>
        internal string SourcePath
        {
            get { return sourcePath; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 名前、ポインタ情報で初期化を行います。
        /// </summary>
        /// <param name="name">プール名</param>
        /// <param name="ptr">プールのポインタ</param>
        internal LibvirtStoragePool(string name, VirStoragePoolPtr ptr)
        {
            this.name = name;
            this.ptr = ptr;
            // Parsing happens during construction, so the handle must be valid when it is passed
            // in.
            Update();
        }
        #endregion

        #region メソッド
        /// <summary>
        /// プールのXMLを取得し、内部のpath、uuid、capacity、allocation、available、typeなどのパラメータを更新するための関数です。<br />
        /// XMLのパースの際に例外が発生した場合は、警告を出力して処理を続行します。
        /// </summary>
        private void Update()
        {
            try
            {
                // Any exception from the XML fetch or parse is logged and swallowed. Fields set
                // before the failure keep their parsed values and the rest stay at their defaults.
                root = XElement.Parse(LibvirtWrapperBase.Convert(virStoragePoolGetXMLDesc(ptr, 0)));
                path = ParseStringElement(
                    root.Element("target"), "path");

                uuid = ParseStringElement(root, "uuid");
                capacity = ParseUlongElement(
                    root.Element("capacity"));
                allocation = ParseUlongElement(
                    root.Element("allocation"));
                available = ParseUlongElement(
                    root.Element(XML_STORAGE_POOL_AVAILABLE));

                type = ParseStringAttribute(root, "type");
                // Source host name and directory are read only for NFS-type pools that have a
                // source element; for other types they stay null.
                if (!string.IsNullOrEmpty(type) &&
                    type.Equals(STORAGE_POOL_TYPE_NETFS) &&
                     root.Element("source") != null)
                {
                    sourceName = ParseStringAttribute(
                        root.Element("source").Element(XML_STORAGE_POOL_HOST),
                        "name");
                    sourcePath = ParseStringAttribute(
                        root.Element("source").Element("dir"),
                        "path");
                }
            }
            catch (Exception e)
            {
                Warning.Log("Parsing pool xml failed. {0}", e);
            }
        }

        /// <summary>
        /// ポインタを解放するときに使用する。
        /// </summary>
        internal void Free()
        {
            // Releases the native handle; later calls to GetVolumeNameList, GetVolumeByName or
            // Refresh go through this same handle.
            Free(ptr);
        }

        /// <summary>
        ///  LibvirtStorageVolume情報オブジェクトを取得します。
        /// </summary>
        /// <param name="volumeName">ボリューム名</param>
        /// <returns>LibvirtStorageVolume</returns>
        internal LibvirtStorageVolume GetVolumeByName(string volumeName)
        {
            try
            {
                // Each volume receives this pool's name, UUID and type. LibvirtNode uses the pool
                // name to drop a pool's volumes when it reloads that pool.
                LibvirtStorageVolume volume = new LibvirtStorageVolume(name, uuid, type, volumeName,
                    virStorageVolLookupByName(ptr, StrToByteUtf8(volumeName)));
                return volume;
            }
            catch (Exception e)
            {
                Warning.Log("Obtaining volume[{0}] object failed. {1}", volumeName, e);
                // A lookup failure is logged and returned as null, and callers skip the volume.
                return null;
            }
        }

        /// <summary>
        /// 指定プール内に存在するLibvirtStorageVolume(実体は .xml, .qcow2, .iso)の一覧を取得する関数です。
        /// </summary>
        /// <returns>ボリューム名の一覧</returns>
        internal List<string> GetVolumeNameList()
        {
            // 最新情報に更新
            if (!Refresh())
            {
                // A failed refresh does not stop the listing, which then reflects libvirt's last
                // known state.
                Warning.Log("Failed to refresh volume list. Continue with old list.");
            }

            // 個数を取得
            int count = virStoragePoolNumOfVolumes(ptr);
            Trace.Log("Num of volume in pool[{0}]:{1}", Name, count);
            // Zero volumes and a failed count both return null, never an empty list, so callers
            // check for null.
            if (count < 1)
            {
                return null;
            }

            // 実体取得
            IntPtr[] volumePoiterList = new IntPtr[count];
            // The array is sized from the earlier count and filled with name pointers by libvirt;
            // a FAIL result returns null.
            if (virStoragePoolListVolumes(ptr, volumePoiterList, count) == LibvirtError.FAIL)
            {
                Warning.Log("Failed to obtain volume list for pool[{0}]", Name);
                return null;
            }

            // キャストしてならす
            List<string> results = new List<string>();
            foreach (IntPtr volumePtr in volumePoiterList)
            {
                string castedName = Convert(volumePtr);
                // Names that convert to an empty string are left out, so the result can be shorter
                // than the count.
                if (!castedName.Equals(string.Empty))
                {
                    results.Add(castedName);
                }
            }

            return results;
        }

        /// <summary>
        /// プールの情報を再読み込みする関数です。
        /// </summary>
        /// <returns>リフレッシュ成功の有無</returns>
        internal bool Refresh()
        {
            // Success means libvirt's return code equals LibvirtError.SUCCESS (0).
            return LibvirtError.IsSuccess(virStoragePoolRefresh(ptr, 0));
        }

        /// <summary>
        /// ストレージプールのディスクのフォーマットを割り出すために利用する。<br />
        /// ディレクトリタイプ/ファイルシステムタイプ/ネットワークタイプならファイル型を、 <br />
        /// デバイスタイプ/LVM/マルチパス/SCSIタイプならブロック型を返す。
        /// </summary>
        /// <returns>ストレージプールのディスクのフォーマット</returns>
        internal VirStorageVolType GetVolType()
        {
            // A missing type is replaced by the text "null" and stored in the field, so later
            // checks see that string instead of null and fall to their default branches.
            if (type == null)
            {
                type = "null";
            }

            // File-backed pool types (dir, fs, netfs) map to file volumes, and device-backed types
            // (disk, logical, mpath, scsi) map to block volumes.
            switch (type)
            {
                case "dir":
                case STORAGE_POOL_TYPE_FS:
                case STORAGE_POOL_TYPE_NETFS:
                    return VirStorageVolType.VIR_STORAGE_VOL_FILE;

                case "disk":
                case STORAGE_POOL_TYPE_LOGICAL:
                case STORAGE_POOL_TYPE_MPATH:
                case "scsi":
                    return VirStorageVolType.VIR_STORAGE_VOL_BLOCK;

                // Unknown types, including the "null" placeholder, are logged and treated as file
                // volumes.
                default:
                    Warning.Log("Vol type unknown for pool[{0}].", type);
                    return VirStorageVolType.VIR_STORAGE_VOL_FILE;
            }
        }

        /// <summary>
        /// プールでボリュームを作成できるタイプかを判定し、可否を返す。
        /// </summary>
        /// <returns>ボリューム作成出来るタイプか</returns>
        internal bool IsCreateVolumeSupported()
        {
            if (type == null)
            {
                return false;
            }

            // Only dir, fs, netfs and logical pools allow volume creation; the listed device
            // types, iSCSI and any unknown type return false.
            switch (type)
            {
                case "dir":
                case STORAGE_POOL_TYPE_FS:
                case STORAGE_POOL_TYPE_NETFS:
                case STORAGE_POOL_TYPE_LOGICAL:
                    return true;

                case "disk":
                case STORAGE_POOL_TYPE_MPATH:
                case "scsi":
                case STORAGE_POOL_TYPE_ISCSI:
                    return false;

                default:
                    Warning.Log("Unknown pool[{0}].", type);
                    return false;
            }
        }

        /// <summary>
        /// CDドライブを接続させるためIso格納タイプかを判定し、可否を返す。
        /// </summary>
        /// <returns>Iso格納タイプか</returns>
        internal bool IsIsoAvailable()
        {
            if (type == null)
            {
                return false;
            }

            // Only dir and netfs pools can hold ISO images for CD drives; every other type returns
            // false.
            switch (type)
            {
                case "dir":
                case STORAGE_POOL_TYPE_NETFS:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// VMの配置のためにVM格納タイプかを判定し、可否を返す。<br />
        /// ※スナップショット格納場所をVM配置可能とする場合もこれを使用すること。
        /// </summary>
        /// <returns>VM格納タイプか</returns>
        internal bool IsVmAvailable()
        {
            if (type == null)
            {
                return false;
            }

            // VM placement is allowed for dir, netfs and logical pools, the same set as ISO
            // storage plus LVM.
            switch (type)
            {
                case "dir":
                case STORAGE_POOL_TYPE_NETFS:
                case STORAGE_POOL_TYPE_LOGICAL:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// LVMかどうか
        /// </summary>
        /// <returns>bool値</returns>
        internal bool IsLvm()
        {
            // A null type counts as not LVM.
            return (type != null) && type.Equals(STORAGE_POOL_TYPE_LOGICAL);
        }

        /// <summary>
        /// NFS用のPool作成XMLドキュメントを作る。
        /// </summary>
        /// <param name="name">プール名</param>
        /// <param name="host">NFSサーバのホスト名</param>
        /// <param name="source">ソースパス</param>
        /// <param name="target">ターゲットパス</param>
        /// <returns>NFS作成用Xmlのドキュメント</returns>
        internal static string CreateNfsXml(string name, string host, string source, string target)
        {
            // The result is a netfs pool definition containing name, source host, source
            // directory, NFS format and target path. The arguments are inserted as given, with no
            // checks.
            XElement doc = new XElement(XML_STORAGE_POOL,
                new XAttribute("type", STORAGE_POOL_TYPE_NETFS),
                new XElement("name", name),
                new XElement("source",
                    new XElement(XML_STORAGE_POOL_HOST,
                        new XAttribute("name", host)),
                    new XElement("dir",
                        new XAttribute("path", source)),
                    new XElement("format",
                        new XAttribute("type", STORAGE_POOL_FORMAT_TYPE_NFS))),
                new XElement("target",
                    new XElement("path", target)));

            return doc.ToString();
        }
        #endregion
    }
}
