/*
 * Holds one server group record as a serializable data contract: identity, parent and resource
 * group links, OS and pool settings, connection defaults, scaling counts, licensing and
 * notification settings. Every member except Identifier and ElementId follows one pattern: the
 * setter writes the backing field, then, if IgnoreDiffFlag is false, calls AddDiff with the
 * property name, a type-name string and the stored value. ElementId forwards to Identifier, so the
 * identity can be set without recording a diff. The flag is checked on each assignment, so
 * assignments made before IgnoreDiffFlag is set are already recorded.
 */
using System;
using System.Runtime.Serialization;
using System.Net;


namespace ZenvoNor.Model
{
    /// <summary>
    ///サーバグループ情報(SERVER_GROUP)
    /// </summary>
    [DataContract]
    public class ServerGroup : ModelBase
    {
        /// <summary>サーバグループID</summary>
        private Guid m_Identifier;
        /// <summary>グループ名</summary>
        private string m_Name;
        /// <summary>親グループID</summary>
        private Guid m_ParentGroupId;
        /// <summary>OSタイプ</summary>
        private OperatingSystemType m_OperatingSystemType;
        /// <summary>サーバ検索対象フラグ</summary>
        private PoolRange m_PoolServerSearchMode;
        /// <summary>優先度</summary>
        private Int32 m_Priority;
        /// <summary>DPM連携用IPアドレス</summary>
        private IPAddress m_DpmWebIpAddress;
        /// <summary>ManagerIPアドレス</summary>
        private IPAddress m_DpmManagerIpAddress;
        /// <summary>SANBOOTフラグ</summary>
        private bool m_SanBootFlag;
        /// <summary>説明</summary>
        private string m_Description;
        /// <summary>サーバグループ種別</summary>
        private ServerGroupType m_Type;
        /// <summary>リソースグループID</summary>
        private Guid m_ResourceGroupId;
        /// <summary>デフォルト接続アカウント</summary>
        private string m_DefaultAccount;
        /// <summary>デフォルト接続パスワード</summary>
        private string m_DefaultPassword;
        /// <summary>サーバグループサブ種別</summary>
        private ServerGroupSubType m_SubType;
        /// <summary>最少稼動数</summary>
        private Int32 m_MinRunningCount;
        /// <summary>最大稼動数</summary>
        private Int32 m_MaxRunningCount;
        /// <summary>拡張数(スケールアウト)</summary>
        private Int32 m_ScaleOutCount;
        /// <summary>減少数(スケールイン)</summary>
        private Int32 m_ScaleInCount;
        /// <summary>テナントID</summary>
        private string m_TenantId;
        /// <summary>拡張グループフラグ</summary>
        private bool m_ScaleOutGroup;
        /// <summary>サーバグループ減少モード</summary>
        private ScaleInMode m_ScaleInMode;
        /// <summary>VMSライセンスモード</summary>
        private VmsLicenseMode m_VmsLicenseMode;
        /// <summary>通知先メールアドレス</summary>
        private string m_MailTo;
        /// <summary>ポリシーの上位の指定を優先する</summary>
        private bool m_UseHigherPolicy;

        #region プロパティ
        /// <summary>
        /// サーバグループID<br/>
        /// ElementIdの実装
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // The base class's ElementId is implemented by forwarding to Identifier through the
            // property rather than the field, so any change to Identifier's accessors applies here
            // too.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// サーバグループID
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            // Identifier bypasses AddDiff, so assigning a new Guid here, directly or via
            // ElementId, leaves no change entry even when IgnoreDiffFlag is false.
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// グループ名
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                // Assignment comes before the flag check so AddDiff receives the value just
                // stored. A null or empty name is accepted as it is, since nothing here validates
                // it.
                m_Name = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Name", "System.String", m_Name);
            }
        }

        /// <summary>
        /// 親グループID
        /// </summary>
        [DataMember]
        public Guid ParentGroupId
        {
            get { return m_ParentGroupId; }
            set
            {
                // ParentGroupId is stored without any check against Identifier, so nothing here
                // stops a group from getting its own ID or Guid.Empty as parent.
                m_ParentGroupId = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("ParentGroupId", "System.Guid", m_ParentGroupId);
            }
        }

        /// <summary>
        /// OSタイプ
        /// </summary>
        [DataMember]
        public OperatingSystemType OperatingSystemType
        {
            get { return m_OperatingSystemType; }
            set
            {
                // For enum-typed members such as this one, the type-name string passed to AddDiff
                // is the bare enum name, while framework types use full names such as
                // System.Int32, so anything reading those names sees both forms.
                m_OperatingSystemType = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("OperatingSystemType", "OperatingSystemType", m_OperatingSystemType);
            }
        }

        /// <summary>
        /// サーバ検索対象フラグ
        /// </summary>
        [DataMember]
        public PoolRange PoolServerSearchMode
        {
            get { return m_PoolServerSearchMode; }
            set
            {
                // There is no comparison with the previous value, so each assignment made with
                // diffs enabled calls AddDiff, even when the PoolRange value is unchanged.
                m_PoolServerSearchMode = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("PoolServerSearchMode", "PoolRange", m_PoolServerSearchMode);
            }
        }

        /// <summary>
        /// 優先度
        /// </summary>
        [DataMember]
        public Int32 Priority
        {
            get { return m_Priority; }
            set
            {
                // Priority accepts any Int32, including zero and negative values, since the setter
                // does no range check.
                m_Priority = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Priority", "System.Int32", m_Priority);
            }
        }

        // 6.3[B] VDE対応＞IPアドレス拡充
        /// <summary>
        /// DPM連携用IPアドレス
        /// </summary>
        [DataMember]
        public IPAddress DpmWebIpAddress
        {
            get { return m_DpmWebIpAddress; }
            set
            {
                // IPAddress is a reference type: the instance held in the field is the one passed
                // to AddDiff, and null is accepted and recorded as null.
                m_DpmWebIpAddress = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("DpmWebIpAddress", "System.Net.IPAddress", m_DpmWebIpAddress);
            }
        }

        // 6.3[B] VDE対応＞IPアドレス拡充
        /// <summary>
        /// ManagerIPアドレス
        /// </summary>
        [DataMember]
        public IPAddress DpmManagerIpAddress
        {
            get { return m_DpmManagerIpAddress; }
            set
            {
                // Like DpmWebIpAddress, this takes any IPAddress, IPv4, IPv6 or null, with no
                // check that it differs from the other address.
                m_DpmManagerIpAddress = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("DpmManagerIpAddress", "System.Net.IPAddress", m_DpmManagerIpAddress);
            }
        }

        /// <summary>
        /// SANBOOTフラグ
        /// </summary>
        [DataMember]
        public bool SanBootFlag
        {
            get { return m_SanBootFlag; }
            set
            {
                // Booleans are recorded with the type name System.Boolean, and a false value set
                // with diffs enabled is recorded like any other.
                m_SanBootFlag = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("SanBootFlag", "System.Boolean", m_SanBootFlag);
            }
        }

        /// <summary>
        /// 説明
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Description", "System.String", m_Description);
            }
        }

        /// <summary>
        /// サーバグループ種別
        /// </summary>
        [DataMember]
        public ServerGroupType Type
        {
            get { return m_Type; }
            set
            {
                // Type and SubType are independent setters; nothing here checks that a SubType
                // fits the chosen ServerGroupType, and the order in which they are assigned does
                // not matter to this class.
                m_Type = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Type", "ServerGroupType", m_Type);
            }
        }

        /// <summary>
        /// リソースグループID
        /// </summary>
        [DataMember]
        public Guid ResourceGroupId
        {
            get { return m_ResourceGroupId; }
            set
            {
                m_ResourceGroupId = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("ResourceGroupId", "System.Guid", m_ResourceGroupId);
            }
        }

        /// <summary>
        /// デフォルト接続アカウント
        /// </summary>
        [DataMember]
        public string DefaultAccount
        {
            get { return m_DefaultAccount; }
            set
            {
                m_DefaultAccount = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("DefaultAccount", "System.String", m_DefaultAccount);
            }
        }

        /// <summary>
        /// デフォルト接続パスワード
        /// </summary>
        [DataMember]
        public string DefaultPassword
        {
            get { return m_DefaultPassword; }
            set
            {
                // The password is kept as a plain string and, like the other members, goes to
                // AddDiff when IgnoreDiffFlag is false; as a DataMember it is also part of the
                // serialized contract.
                m_DefaultPassword = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("DefaultPassword", "System.String", m_DefaultPassword);
            }
        }

        /// <summary>
        /// サーバグループサブ種別
        /// </summary>
        [DataMember]
        public ServerGroupSubType SubType
        {
            get { return m_SubType; }
            set
            {
                m_SubType = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("SubType", "ServerGroupSubType", m_SubType);
            }
        }

        /// <summary>
        /// 最少稼動数
        /// </summary>
        [DataMember]
        public Int32 MinRunningCount
        {
            get { return m_MinRunningCount; }
            set
            {
                // MinRunningCount and MaxRunningCount are set independently with no check that the
                // minimum is at most the maximum; assigning a minimum of 5 while the maximum is 3
                // is accepted, and each is recorded on its own.
                m_MinRunningCount = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("MinRunningCount", "System.Int32", m_MinRunningCount);
            }
        }

        /// <summary>
        /// 最大稼動数
        /// </summary>
        [DataMember]
        public Int32 MaxRunningCount
        {
            get { return m_MaxRunningCount; }
            set
            {
                m_MaxRunningCount = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("MaxRunningCount", "System.Int32", m_MaxRunningCount);
            }
        }

        /// <summary>
        /// 拡張数(スケールアウト)
        /// </summary>
        [DataMember]
        public Int32 ScaleOutCount
        {
            get { return m_ScaleOutCount; }
            set
            {
                // ScaleOutCount accepts zero or negative values, because the setter stores
                // whatever Int32 it is given.
                m_ScaleOutCount = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("ScaleOutCount", "System.Int32", m_ScaleOutCount);
            }
        }

        /// <summary>
        /// 減少数(スケールイン)
        /// </summary>
        [DataMember]
        public Int32 ScaleInCount
        {
            get { return m_ScaleInCount; }
            set
            {
                // ScaleInCount is independent of ScaleInMode and the running counts; for example,
                // a minimum of 2, a maximum of 4 and a scale-in of 10 are all stored as given.
                m_ScaleInCount = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("ScaleInCount", "System.Int32", m_ScaleInCount);
            }
        }

        /// <summary>
        /// テナントID
        /// </summary>
        [DataMember]
        public string TenantId
        {
            get { return m_TenantId; }
            set
            {
                // TenantId is a string, unlike the Guid IDs above, so it is recorded with
                // System.String and may be null or empty.
                m_TenantId = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("TenantId", "System.String", m_TenantId);
            }
        }

        /// <summary>
        /// 拡張グループフラグ
        /// </summary>
        [DataMember]
        public bool ScaleOutGroup
        {
            get { return m_ScaleOutGroup; }
            set
            {
                // ScaleOutGroup is kept separately from ScaleOutCount; setting one does not change
                // the other.
                m_ScaleOutGroup = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("ScaleOutGroup", "System.Boolean", m_ScaleOutGroup);
            }
        }

        /// <summary>
        /// サーバグループ減少モード
        /// </summary>
        [DataMember]
        public ScaleInMode ScaleInMode
        {
            get { return m_ScaleInMode; }
            set
            {
                // The property shares its name with its enum type, so the property name and the
                // type-name string passed to AddDiff are the same text.
                m_ScaleInMode = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("ScaleInMode", "ScaleInMode", m_ScaleInMode);
            }
        }

        /// <summary>
        /// VMSライセンスモードを設定または取得します。
        /// </summary>
        [DataMember]
        public VmsLicenseMode VmsLicenseMode
        {
            get { return m_VmsLicenseMode; }
            set
            {
                // As with ScaleInMode, the property name and the type name match, and both are
                // given as VmsLicenseMode.
                m_VmsLicenseMode = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("VmsLicenseMode", "VmsLicenseMode", m_VmsLicenseMode);
            }
        }

        /// <summary>
        /// 通知先メールアドレスを設定または取得します。
        /// </summary>
        [DataMember]
        public string MailTo
        {
            get { return m_MailTo; }
            set
            {
                // MailTo is a single string with no format check; whatever is assigned, including
                // null, is stored and recorded.
                m_MailTo = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("MailTo", "System.String", m_MailTo);
            }
        }

        /// <summary>
        /// ポリシーの上位の指定を優先を設定または取得します。
        /// </summary>
        [DataMember]
        public bool UseHigherPolicy
        {
            get { return m_UseHigherPolicy; }
            set
            {
                // This is the last tracked member. A property added to this class needs its own
                // IgnoreDiffFlag check and AddDiff call to be tracked, and a DataMember attribute
                // to be serialized.
                m_UseHigherPolicy = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("UseHigherPolicy", "System.Boolean", m_UseHigherPolicy);
            }
        }

        #endregion
    }
}
