/*
 * Gathers the customization settings of one profile: an OS custom setting, OS and organization
 * definitions, account profiles, per-NIC network definitions, first-logon commands, custom
 * properties and OS service profiles. The list properties create an empty list whenever their
 * field is null, so reads never yield null. Identifier and ProfileName have no storage here; they
 * read from and write to the OsCustomSetting object, creating it on write. The query methods
 * filter NetworkCustomDefinitions by NIC number and name-server type, and Copy fills this profile
 * from another, rebuilding some parts and sharing others.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// カスタム設定情報をあらわします
	/// </summary>
	[DataContract()]
	public class CustomProfile : IModelSerializable
	{
		#region フィールド

		/// <summary>OSカスタマイズ設定情報</summary>
		private OsCustomSetting m_OsCustomSetting = null;
        
		/// <summary>アカウント情報</summary>
		private IList<AccountProfile> m_AccountProfiles = new List<AccountProfile>();
	
        /// <summary>OSカスタマイズ定義情報</summary>
        private OsCustomDefinition m_OsCustomDefinition = null;

        /// <summary>団体定義情報</summary>
        private OrganizedDefinition m_OrganizedDefinition = null;

        /// <summary>NetworkCustomDefinition</summary>
        private IList<NetworkCustomDefinition> m_NetworkCustomDefinitions = new List<NetworkCustomDefinition>();

        /// <summary>FirstLogonCommand</summary>
        private IList<FirstLogonCommand> m_FirstLogonCommands = new List<FirstLogonCommand>();

        /// <summary>CustomPropertie</summary>
        private IList<CustomProperty> m_CustomProperties = new List<CustomProperty>();

        /// <summary>OsServiceProfile</summary>
        private IList<OsServiceProfile> m_OsServiceProfiles = new List<OsServiceProfile>();
		#endregion

		#region プロパティ

		/// <summary>
		/// OSカスタマイズ設定情報を取得または設定します。
		/// </summary>
		/// <value>OSカスタマイズ設定情報</value>
		[DataMember()]
		public OsCustomSetting OsCustomSetting
		{
			get { return this.m_OsCustomSetting; }
			set { this.m_OsCustomSetting = value; }
		}
        
		/// <summary>
		/// アカウント情報を取得または設定します。
		/// </summary>
		/// <value>アカウント情報</value>
		[DataMember()]
		public IList<AccountProfile> AccountProfiles
        {
            get 
            {
				// The field starts as an empty list but can become null through the setter; the
				// getter then supplies a new empty list.
				if (m_AccountProfiles == null)
                {
					this.m_AccountProfiles = new List<AccountProfile>();
                }
                return this.m_AccountProfiles;
            }
			// The list is stored as given, so the caller and this profile share it.
			set { this.m_AccountProfiles = value; }
        }

		/// <summary>
		/// 管理者アカウント情報を取得します。
		/// </summary>
		/// <value>管理者アカウント情報</value>
		public AccountProfile AdminAccountProfile
		{
			get
		    {
                // Reads the field directly, so asking for the admin never creates the list; with
                // no accounts or no IsAdmin entry the result is null, and with several admins the
                // first in list order is returned.
                if (this.m_AccountProfiles == null || this.m_AccountProfiles.Count == 0) return null;
		        foreach (var account in this.m_AccountProfiles)
                {
                    if(account.IsAdmin)
                    {
                        return account;
                    }
                }
		        return null;
		    }
		}

		/// <summary>
		/// OSカスタマイズ定義情報を取得または設定します。
		/// </summary>
		/// <value>OSカスタマイズ定義情報</value>
		[DataMember()]
		public OsCustomDefinition OsCustomDefinition
		{
			get { return this.m_OsCustomDefinition; }
			set { this.m_OsCustomDefinition = value; }
		}

        /// <summary>
        /// 団体定義情報を取得または設定します。
        /// </summary>
        /// <value>団体定義情報</value>
        [DataMember()]
        public OrganizedDefinition OrganizedDefinition
        {
            get { return this.m_OrganizedDefinition; }
            set { this.m_OrganizedDefinition = value; }
        }

		/// <summary>
		///  NetworkCustomDefinitionを取得または設定します 。
		/// </summary>
		/// <value>
		///  NetworkCustomDefinitionを取得または設定します 。
		/// </value>
		[DataMember()]
		public IList<NetworkCustomDefinition> NetworkCustomDefinitions { 
			get { 
				if (m_NetworkCustomDefinitions == null) {
					this.m_NetworkCustomDefinitions = new List<NetworkCustomDefinition>();
				}
				return this.m_NetworkCustomDefinitions; 
			} 
			private set { 
				// The incoming sequence is copied into a new List, so later changes to the
				// passed-in collection do not reach this profile; null is kept and turned into an
				// empty list on the next read.
				this.m_NetworkCustomDefinitions = value == null ? null : new List<NetworkCustomDefinition>(value); 
			} 
		}

		/// <summary>
		/// FirstLogonCommandを取得または設定します。
		/// </summary>
		/// <value>
		/// FirstLogonCommandを取得または設定します。
		/// </value>
		[DataMember()]
		public IList<FirstLogonCommand> FirstLogonCommands {
			get {
				if (m_FirstLogonCommands == null) {
					this.m_FirstLogonCommands = new List<FirstLogonCommand>();
				}
				return this.m_FirstLogonCommands;
			} 
			private set {
				// Copies into a new List, as NetworkCustomDefinitions does.
				this.m_FirstLogonCommands = value == null ? null : new List<FirstLogonCommand>(value);
			} 
		}

		/// <summary>
		/// Identifierを取得または設定します。
		/// </summary>
		/// <value>
		/// Identifierを取得または設定します。
		/// </value>
		[DataMember()]
		public System.Guid Identifier
		{
			get 
			{
			    // Without an OsCustomSetting the id reads as Guid.Empty rather than throwing.
			    if (this.m_OsCustomSetting == null) return System.Guid.Empty;
				return this.m_OsCustomSetting.Identifier;
			}
			private set
			{
                // Writing creates an OsCustomSetting on demand; if OsCustomSetting is assigned
                // afterwards, that object replaces this one and the id written here is no longer
                // seen.
                if (this.m_OsCustomSetting == null) this.m_OsCustomSetting = new OsCustomSetting();
				this.m_OsCustomSetting.Identifier = value;
			} 
		}

		/// <summary>
		/// ProfileNameを取得または設定します。
		/// </summary>
		/// <value>
		/// ProfileNameを取得または設定します。
		/// </value>
		[DataMember()]
		public string ProfileName
		{
			get
			{
			    // Returns null without an OsCustomSetting; the setter below creates one on demand,
			    // with the same loss if OsCustomSetting is replaced afterwards.
			    if (this.m_OsCustomSetting == null) return null;
				return this.m_OsCustomSetting.ProfileName;
			}
			private set
			{
                if (this.m_OsCustomSetting == null) this.m_OsCustomSetting = new OsCustomSetting();
				this.m_OsCustomSetting.ProfileName = value;
			} 
		}
		#endregion

        /// <summary>
        /// 指定したNICのNetworkCustomDefinitionの列挙子を返します。
        /// </summary>
        /// <param name="nicNumber">取得する値</param>
        /// <returns>NetworkCustomDefinitionの列挙子</returns>
        public IEnumerable<NetworkCustomDefinition> EnumerateNetworkCustomDefinition(int nicNumber)
        {
            // Runs lazily: nothing is filtered until the result is enumerated, so definitions
            // added before then are included, and changing the list while enumerating makes
            // List<T> throw.
            foreach (var val in this.NetworkCustomDefinitions)
            {
                if (val.NicNumber != nicNumber) continue;
                yield return val;
            }
            yield break;
        }

        /// <summary>
        /// 指定したNICのNameServer種別のNetworkCustomDefinitionの列挙子を返します。
        /// </summary>
        /// <param name="nicNumber">取得する値</param>
        /// <param name="type">取得するネームサーバの種類</param>
        /// <returns>NetworkCustomDefinitionの列挙子</returns>
        public IEnumerable<NetworkCustomDefinition> EnumerateNetworkCustomDefinition(int nicNumber, NameServerType type)
        {
            foreach (var val in this.NetworkCustomDefinitions)
            {
                // Both NIC number and name-server type must match; for NIC 1 and one type, a NIC 1
                // entry of another type is skipped.
                if (val.NicNumber != nicNumber || val.NameServerType != type) continue;
                yield return val;
            }
            yield break;
        }

        /// <summary>
        /// 指定されたタイプのNICの最大数を取得します。
        /// <remarks>
        /// 最大値が戻りますので、最大－１をループしてください
        /// </remarks>
        /// </summary>
        /// <param name="type">取得するネームサーバの種類</param>
        /// <returns>NICの個数</returns>
        public int GetMaxNumber(NameServerType type)
        {
            // Starts at 0, so the result is 0 when no definition has the type or all matching
            // NicNumber values are 0 or below. Example: matching NicNumber values 1, 3, 2 give 3.
            int max = 0;
            foreach (var nic in this.NetworkCustomDefinitions)
            {
                if (nic.NameServerType != type) continue;
                if (max < nic.NicNumber)
                {
                    max = nic.NicNumber;
                }
            }
            return max;
        }

        /// <summary>
        /// 指定したタイプのNicNumberの一覧を取得します
        /// </summary>
        /// <param name="type">取得するネームサーバの種類</param>
        /// <returns>戻り値をList化したもの</returns>
        public List<int> GetNicNumbers(NameServerType type)
        {
            // Every matching definition adds its number, in list order and with duplicates kept:
            // two definitions of the type for NIC 1 and one for NIC 2 give 1, 1, 2.
            List<int> ret = new List<int>();
            foreach (var nic in this.NetworkCustomDefinitions)
            {
                if (nic.NameServerType != type) continue;
                ret.Add(nic.NicNumber);
               
            }
            return ret;
        }

        /// <summary>
        /// カスタム情報の列挙子を取得します。
        /// </summary>
        /// <value>
        /// CustomPropertiesを取得します。
        /// </value>
        [DataMember()]
        public IList<CustomProperty> CustomProperties
        {
            get
            {
                if (m_CustomProperties == null)
                {
                    this.m_CustomProperties = new List<CustomProperty>();
                }
                return this.m_CustomProperties;
            }
            private set
            {
                // Unlike the other private list setters, this one stores the given list itself
                // rather than a copy.
                this.m_CustomProperties = value;
            }
        }

        /// <summary>
        /// OsServiceProfilesを取得または設定します。
        /// </summary>
        /// <value>
        /// OsServiceProfilesを取得または設定します。
        /// </value>
        [DataMember()]
        public IList<OsServiceProfile> OsServiceProfiles
        {
            get
            {
                if (m_OsServiceProfiles == null)
                {
                    this.m_OsServiceProfiles = new List<OsServiceProfile>();
                }
                return this.m_OsServiceProfiles;
            }
            private set
            {
                this.m_OsServiceProfiles = value == null ? null : new List<OsServiceProfile>(value);
            }
        }

        /// <summary>
        /// CustomProfile情報のコピーをします。
        /// </summary>
        /// <param name="source">コピー元の情報</param>
        /// <param name="copyDiffFlag">差分があるかどうかをコピーするかどうか</param>
        public void Copy(CustomProfile source, bool copyDiffFlag = false)
        {
            // The source's list getters never return null, so these list blocks always run.
            // First-logon commands and network definitions are rebuilt through their own Copy with
            // copyDiffFlag and appended to this profile's existing lists, so calling Copy twice
            // adds them twice.
            if (source.FirstLogonCommands != null)
            {
                foreach (FirstLogonCommand val in source.FirstLogonCommands)
                {
                    FirstLogonCommand add = new FirstLogonCommand();
                    add.Copy(val, copyDiffFlag);
                    this.FirstLogonCommands.Add(add);
                }
            }
            if (source.NetworkCustomDefinitions != null)
            {
                foreach (NetworkCustomDefinition val in source.NetworkCustomDefinitions)
                {
                    NetworkCustomDefinition add = new NetworkCustomDefinition();
                    add.Copy(val, copyDiffFlag);
                    this.NetworkCustomDefinitions.Add(add);
                }
            }
            // The three single objects are replaced by new copies only when the source has them;
            // otherwise this profile keeps its own.
            if (source.OrganizedDefinition != null)
            {
                this.m_OrganizedDefinition = new OrganizedDefinition();
                //OrganizedDefinitionはIDを既に持っているのでcopy使用
                this.m_OrganizedDefinition.Copy(source.OrganizedDefinition, copyDiffFlag);
            }
            if (source.OsCustomDefinition != null)
            {
                this.m_OsCustomDefinition = new OsCustomDefinition();
                //OsCustomDefinitionはIDを既に持っているのでcopy使用
                this.m_OsCustomDefinition.Copy(source.OsCustomDefinition, copyDiffFlag);
            }
            if (source.OsCustomSetting != null)
            {
                this.m_OsCustomSetting = new OsCustomSetting();
                //OsCustomSettingはIDを既に持っているのでcopy使用
                this.m_OsCustomSetting.Copy(source.OsCustomSetting, copyDiffFlag);
            }
            if (source.CustomProperties != null)
            {
                // Custom properties, service profiles and accounts work differently: the list is
                // replaced by a new List holding the same element objects as the source, so an
                // edit to an element shows in both profiles, and copyDiffFlag does not apply to
                // them.
                this.m_CustomProperties = new List<CustomProperty>();
                foreach (var val in source.CustomProperties)
                {
                    this.m_CustomProperties.Add(val);
                }
            }
            if (source.OsServiceProfiles != null)
            {
                this.m_OsServiceProfiles = new List<OsServiceProfile>();
                foreach (OsServiceProfile val in source.OsServiceProfiles)
                {
                    this.m_OsServiceProfiles.Add(val);
                }
            }
            if (source.AccountProfiles != null)
            {
                // Any accounts already on this profile are dropped, unlike the commands and
                // network definitions above, which are appended.
                this.m_AccountProfiles = new List<AccountProfile>();
                foreach (AccountProfile val in source.AccountProfiles)
                {
                    this.m_AccountProfiles.Add(val);
                }
                
            }
        }
    }
}
