/*
 * Holds one disk controller as a serializable model: its identity, name, number, host name, two
 * address strings, WWN mode, the Guid of its disk array, description, bus number, controller type
 * and a separate UUID. Each setter other than ElementId and Identifier stores the value and then,
 * unless IgnoreDiffFlag is set, reports the property name, a type name and the value to AddDiff.
 * ElementId reads and writes Identifier.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class DiskController : ModelBase
    {
        #region << Fields >>
        private Guid m_Identifier;
        private String m_Name;
        /// <summary>
        /// The explicit zero equals the int default; the initializer bypasses the setter, so it is
        /// never recorded.
        /// </summary>
        private int m_Number = 0;
        private String m_HostName;
        private String m_Address1;
        private String m_Address2;
        /// <summary>
        /// Holds the WwnMode zero value until the setter runs.
        /// </summary>
        private WwnMode m_WwnMode;
        /// <summary>
        /// A Guid link only; nothing here checks that it refers to an existing disk array.
        /// </summary>
        private Guid m_DiskArrayId;
        private String m_Description;
        private int m_BusNumber = 0;
        private ControllerType m_Type;
        /// <summary>
        /// Distinct from Identifier: setting Uuid is recorded as a change, while setting Identifier
        /// is not.
        /// </summary>
        private Guid m_Uuid;
        #endregion

        #region << Properties >>
        /// <summary>
        /// 一般的なID（モデル毎の独自IDではなく共通のID）を取得・設定します。
        /// このプロパティはデータベースへの登録では使用されません。
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Forwarding keeps ElementId and Identifier one value; neither path calls AddDiff.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        /// <summary>
        /// ディスクコントローラIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// ディスクコントローラ名を取得または設定します。
        /// </summary>
        [DataMember]
        public String Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                // Checked after the assignment, so turning recording off skips only the AddDiff
                // call, not the change.
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Name", "System.String", m_Name);
                }
            }
        }

        /// <summary>
        /// ディスクコントローラー番号を取得または設定します。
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
                    // Example: setting Number to 3 with IgnoreDiffFlag false calls
                    // AddDiff("Number", "System.Int32", 3); setting 3 again repeats the call,
                    // since the old value is not compared.
                    this.AddDiff("Number", "System.Int32", m_Number);
                }
            }
        }

        /// <summary>
        /// ホスト名を取得または設定します。
        /// </summary>
        [DataMember]
        public String HostName
        {
            get { return m_HostName; }
            set
            {
                m_HostName = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("HostName", "System.String", m_HostName);
                }
            }
        }

        /// <summary>
        /// アドレス１を取得または設定します。
        /// </summary>
        [DataMember]
        public String Address1
        {
            get { return m_Address1; }
            set
            {
                m_Address1 = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Address1 and Address2 are independent strings with no format check; nothing
                    // keeps them ordered or distinct.
                    this.AddDiff("Address1", "System.String", m_Address1);
                }
            }
        }

        /// <summary>
        /// アドレス２を取得または設定します。
        /// </summary>
        [DataMember]
        public String Address2
        {
            get { return m_Address2; }
            set
            {
                m_Address2 = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Address2", "System.String", m_Address2);
                }
            }
        }

        /// <summary>
        /// WWNモードを取得または設定します。
        /// </summary>
        [DataMember]
        public WwnMode WwnMode
        {
            get { return m_WwnMode; }
            set
            {
                m_WwnMode = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Property and enum share the name WwnMode, so the first and second arguments
                    // are the same string here.
                    this.AddDiff("WwnMode", "WwnMode", m_WwnMode);
                }
            }
        }

        /// <summary>
        /// ディスクアレイIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid DiskArrayId
        {
            get { return m_DiskArrayId; }
            set
            {
                m_DiskArrayId = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("DiskArrayId", "System.Guid", m_DiskArrayId);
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
        /// バス番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int BusNumber
        {
            get { return m_BusNumber; }
            set
            {
                m_BusNumber = value;
                if (!this.IgnoreDiffFlag)
                {
                    // No range check; negative bus numbers are stored and recorded as given.
                    this.AddDiff("BusNumber", "System.Int32", m_BusNumber);
                }
            }
        }

        /// <summary>
        /// コントローラータイプ
        /// </summary>
        [DataMember]
        public ControllerType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (!this.IgnoreDiffFlag)
                {
                    // The property is named Type, so the first argument is "Type" while the second
                    // is the enum name ControllerType.
                    this.AddDiff("Type", "ControllerType", m_Type);
                }
            }
        }

        /// <summary>
        /// UUID
        /// </summary>
        [DataMember]
        public Guid Uuid
        {
            get { return this.m_Uuid; }
            set
            {
                this.m_Uuid = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Recorded as System.Guid like DiskArrayId, though Identifier, also a Guid, is
                    // not recorded at all.
                    this.AddDiff("Uuid", "System.Guid", m_Uuid);
                }
            }
        }
        #endregion
    }
}
