/*
 * Holds one disk partition as a serializable model: identity, owning volume Guid, name, number,
 * size, file system, mount point, device file path, description, usage, disk type, capacity, a
 * DesiredMax value, LUN status, three availability flags, a default directory and a remote host
 * name. Each setter except ElementId and Identifier stores its value, then passes the property
 * name, a type name and the value to AddDiff unless IgnoreDiffFlag is set. ElementId forwards to
 * Identifier, and neither records changes.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class DiskPartition : ModelBase
    {
        #region << Fields>>
        /// <summary>
        /// Shared by Identifier and ElementId; neither setter reports changes to it.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_DiskVolumeId;
        private String m_Name;
        /// <summary>
        /// The explicit zeros on m_Number and m_Size are set by initializer, not by setter, so they
        /// are never recorded.
        /// </summary>
        private int m_Number = 0;
        /// <summary>
        /// Size, Usage, Capacity and DesiredMax are separate ints; nothing here checks that Usage
        /// stays within Size or Capacity, or fixes their units.
        /// </summary>
        private int m_Size = 0;
        private FileSystemType m_FileSystem;
        private String m_MountPoint;
        private String m_DeviceFilePath;
        private String m_Description;
        /// <summary>
        /// No initializer, so Usage starts at the int default of zero, the same as the fields given
        /// an explicit zero.
        /// </summary>
        private int m_Usage;
        private DiskType m_Type;
        private int m_Capacity;
        private int m_DesiredMax;
        private LunStatus m_LunStatus;
        /// <summary>
        /// The three availability flags start false and are independent of each other and of Type.
        /// </summary>
        private bool m_RdmAvailable;
        private String m_DefaultDirectory;
        private bool m_IsoAvailable;
        private bool m_VmAvailable;
        /// <summary>
        /// Null until set; no check ties it to MountPoint or DeviceFilePath.
        /// </summary>
        private String m_RemoteHostName;

        #endregion
        #region << Properties >>
        /// <summary>
        /// 一般的なID（モデル毎の独自IDではなく共通のID）を取得・設定します。
        /// このプロパティはデータベースへの登録では使用されません。
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Reads and writes Identifier, so both names always hold the same Guid.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        /// <summary>
        /// ディスクパーティションIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return this.m_Identifier; }
            set { this.m_Identifier = value; }
        }

        /// <summary>
        /// ディスクボリュームIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid DiskVolumeId
        {
            get { return m_DiskVolumeId; }
            set
            {
                // Stored before the flag check, so the link is kept even when recording is off.
                m_DiskVolumeId = value;
                if (!this.IgnoreDiffFlag)
                {
                    // A Guid link only; nothing here checks that the volume exists or that
                    // Guid.Empty is excluded.
                    this.AddDiff("DiskVolumeId", "System.Guid", m_DiskVolumeId);
                }
            }
        }

        /// <summary>
        /// ボリューム名を取得または設定します。
        /// </summary>
        [DataMember]
        public String Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Names need not be unique here; null and empty strings are recorded as given.
                    this.AddDiff("Name", "System.String", m_Name);
                }
            }
        }

        /// <summary>
        /// パーティション番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int Number
        {
            get { return m_Number; }
            set
            {
                m_Number = value;
                if (!this.IgnoreDiffFlag)
                {
                    // No range check; any int, including negatives, is accepted.
                    this.AddDiff("Number", "System.Int32", m_Number);
                }
            }
        }

        /// <summary>
        /// サイズを取得または設定します。
        /// </summary>
        [DataMember]
        public int Size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Example: setting Size to 2048 with IgnoreDiffFlag false calls
                    // AddDiff("Size", "System.Int32", 2048); with the flag true only m_Size
                    // changes.
                    this.AddDiff("Size", "System.Int32", m_Size);
                }
            }
        }

        /// <summary>
        /// ファイルシステムを取得または設定します。
        /// </summary>
        [DataMember]
        public FileSystemType FileSystem
        {
            get { return m_FileSystem; }
            set
            {
                m_FileSystem = value;
                if (!this.IgnoreDiffFlag)
                {
                    // The property is FileSystem but the type string is the enum name
                    // FileSystemType, given without namespace.
                    this.AddDiff("FileSystem", "FileSystemType", m_FileSystem);
                }
            }
        }

        /// <summary>
        /// マウントポイントを取得または設定します。
        /// </summary>
        [DataMember]
        public String MountPoint
        {
            get { return m_MountPoint; }
            set
            {
                m_MountPoint = value;
                if (!this.IgnoreDiffFlag)
                {
                    // No format or path check; the string is stored and recorded as given.
                    this.AddDiff("MountPoint", "System.String", m_MountPoint);
                }
            }
        }

        /// <summary>
        /// デバイスファイルパスを取得または設定します。
        /// </summary>
        [DataMember]
        public String DeviceFilePath
        {
            get { return m_DeviceFilePath; }
            set
            {
                m_DeviceFilePath = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Independent of MountPoint; each path is recorded only when its own setter
                    // runs.
                    this.AddDiff("DeviceFilePath", "System.String", m_DeviceFilePath);
                }
            }
        }

        /// <summary>
        /// 説明を取得または設定します。
        /// </summary>
        [DataMember]
        public String Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Description", "System.String", m_Description);
                }
            }
        }

        /// <summary>
        /// 使用量をを取得または設定します。
        /// </summary>
        [DataMember]
        public int Usage
        {
            get { return m_Usage; }
            set
            {
                m_Usage = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Stored as given; a Usage above Size or Capacity is not rejected.
                    this.AddDiff("Usage", "System.Int32", m_Usage);
                }
            }
        }

        /// <summary>
        /// ディスク種別を取得または設定します。
        /// </summary>
        [DataMember]
        public DiskType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Recorded under "Type" with the bare enum name DiskType; renaming the enum
                    // does not update this string.
                    this.AddDiff("Type", "DiskType", m_Type);
                }
            }
        }

        /// <summary>
        /// 通知容量量を取得または設定します。
        /// </summary>
        [DataMember]
        public int Capacity
        {
            get { return m_Capacity; }
            set
            {
                m_Capacity = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Capacity and Size are kept separately; setting one never changes or records
                    // the other.
                    this.AddDiff("Capacity", "System.Int32", m_Capacity);
                }
            }
        }

        /// <summary>
        /// DesiredMaを取得または設定します。
        /// </summary>
        [DataMember]
        public int DesiredMax
        {
            get { return m_DesiredMax; }
            set
            {
                m_DesiredMax = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Any int is stored; no relation to Capacity is enforced.
                    this.AddDiff("DesiredMax", "System.Int32", m_DesiredMax);
                }
            }
        }

        /// <summary>
        /// 状態を取得または設定します。
        /// </summary>
        [DataMember]
        public LunStatus LunStatus
        {
            get { return m_LunStatus; }
            set
            {
                m_LunStatus = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Property and enum share the name LunStatus, so both string arguments are the
                    // same here.
                    this.AddDiff("LunStatus", "LunStatus", m_LunStatus);
                }
            }
        }

        /// <summary>
        /// RDM使用可能を取得または設定します。
        /// </summary>
        [DataMember]
        public bool RdmAvailable
        {
            get { return m_RdmAvailable; }
            set
            {
                m_RdmAvailable = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Flag changes are recorded with their value, so a change to false is reported
                    // just as a change to true.
                    this.AddDiff("RdmAvailable", "System.Boolean", m_RdmAvailable);
                }
            }
        }

        /// <summary>
        /// デフォルト格納ディレクトリを取得または設定します。
        /// </summary>
        [DataMember]
        public String DefaultDirectory
        {
            get { return m_DefaultDirectory; }
            set
            {
                m_DefaultDirectory = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Null until set; no check that it lies under MountPoint.
                    this.AddDiff("DefaultDirectory", "System.String", m_DefaultDirectory);
                }
            }
        }

        /// <summary>
        /// ISO使用可能を取得または設定します。
        /// </summary>
        [DataMember]
        public bool IsoAvailable
        {
            get { return m_IsoAvailable; }
            set
            {
                m_IsoAvailable = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Set independently of RdmAvailable and VmAvailable; each setter records only
                    // its own flag.
                    this.AddDiff("IsoAvailable", "System.Boolean", m_IsoAvailable);
                }
            }
        }

        /// <summary>
        /// VM使用可能を取得または設定します。
        /// </summary>
        [DataMember]
        public bool VmAvailable
        {
            get { return m_VmAvailable; }
            set
            {
                m_VmAvailable = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Same pattern as the other flags; setting the same value again still calls
                    // AddDiff.
                    this.AddDiff("VmAvailable", "System.Boolean", m_VmAvailable);
                }
            }
        }

        /// <summary>
        /// リモートホスト名を取得または設定します。
        /// </summary>
        [DataMember]
        public String RemoteHostName
        {
            get { return m_RemoteHostName; }
            set
            {
                m_RemoteHostName = value;
                if (!this.IgnoreDiffFlag)
                {
                    // The last tracked property; a new property needs its own AddDiff call with a
                    // matching name and type string to be recorded.
                    this.AddDiff("RemoteHostName", "System.String", m_RemoteHostName);
                }
            }
        }
        #endregion
    }
}
