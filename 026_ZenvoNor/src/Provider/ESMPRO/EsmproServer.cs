/*
 * Reads hardware details for one machine from ESMPRO/SM over WMI. IsConnect must run first,
 * because it is the only place that assigns the management scope used by every query.
 * GetServerInfo then finds the agent object by primary MAC address or UUID, resolves Manager and
 * Component, and gathers CPU, memory and NIC entries into partsList. Along the way it reads OS
 * name, product name and agent type through SnmpGet. Virtual and duplicate NICs are filtered out.
 * The public fields and counters hold the results of the last GetServerInfo call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;


namespace ZenvoNor.Provider.ESMPRO
{
	class EsmproServer
	{
		#region 固定値

		/// <summary>
		/// SNMP object IDs passed to SnmpGet. The three ending in a dot are prefixes that get a NIC
		/// index appended.
		/// </summary>
		private const string leafos_osName = "1.3.6.1.4.1.119.2.2.4.4.16.2.1.1.0";
		private const string genInfo_giProductName = "1.3.6.1.4.1.119.2.2.4.4.1.2.1.0";
		private const string nicInfo_nicTotalNumber = "1.3.6.1.4.1.119.2.2.4.4.33.2.1.0";
		private const string nicInfo_nicMACAddress = "1.3.6.1.4.1.119.2.2.4.4.33.2.2.1.2.";
		private const string nicInfo_nicIsPhysicalAdapter = "1.3.6.1.4.1.119.2.2.4.4.33.2.2.1.3.";
		private const string nicInfo_nicManufacturer = "1.3.6.1.4.1.119.2.2.4.4.33.2.2.1.4.";
		private const string envMibMajorRevision = "1.3.6.1.4.1.119.2.2.4.4.10.1.1.0";

		#endregion

		private ManagementScope scope;
        private string smVersion;

		/// <summary>
		/// Counts CPU entries added by the last GetServerInfo call; it is reset to zero before the
		/// CPU query.
		/// </summary>
		private int cpuSocketCount;

		/// <summary>
		/// CPUの個数
		/// </summary>
		public int CpuSocketCount
		{
			get
			{
				return this.cpuSocketCount;
			}
		}

		private ManagedStatus esmManaged;

		/// <summary>
		/// ESMPROエージェント監視状態
		/// </summary>
		public ManagedStatus EsmManaged
		{
			get
			{
				return this.esmManaged;
			}
		}

		private AgentType esmAgentType;

		/// <summary>
		/// ESMPROエージェント種類
		/// </summary>
		public AgentType EsmAgentType
		{
			get
			{
				return this.esmAgentType;
			}
		}

		/// <summary>
		/// OSの種類(DBには保存されていない。保存するようにしてもいいのかもしれない)
		/// </summary>
		public string osName;

		/// <summary>
		/// 機器名
		/// </summary>
		public string productName;

		/// <summary>
		/// 部品一覧
		/// </summary>
		public PartsCollection partsList;

		/// <summary>
		/// Set either when the agent is found by UUID or when GetServerInfo resolves it from the
		/// Component; otherwise left empty.
		/// </summary>
		public Guid uuid = Guid.Empty;

		public EsmproServer()
		{
		}

		/// <summary>
		/// Esmpro/SMに接続できたか返す
		/// </summary>
		public bool IsConnect()
		{
			string method = MethodBase.GetCurrentMethod().Name;
			try {
				// Every later query depends on this scope, so IsConnect must succeed before
				// GetServerInfo is used.
				this.scope = new ManagementScope("Root\\CALTETIX/ESMPRO/SM/PVM");
				this.scope.Connect();
				return true;
			} catch (Exception ex) {
				// Any connection failure is logged and returned as false instead of being thrown.
				EsmproProvider.PutDebugLog(method, DLevel.Information, "ESMPRO/SM not connect ({0})", ex.Message);
				return false;
			}
		}

		/// <summary>
		/// 例外に関連したデバッグログ出力
		/// </summary>
		internal void OutputExceptionDebugLog(Exception e, string func)
		{
			// A null exception writes nothing.
			if (e == null) {
				return;
			}

			try {
				string message = string.Empty;
				string source = string.Empty;

				// 例外の種類
				message = (e.Message != null ? e.Message : "None");
				source = (e.Source != null ? e.Source : "None");
				EsmproProvider.PutDebugLog(func, DLevel.ParameterError, "*** {0} occured! ({1}) Source = {2}", e.GetType().Name, message, source);

				ManagementException me = e as ManagementException;
				if (me != null) {
					// The error code is written twice, in decimal and in hexadecimal.
					EsmproProvider.PutDebugLog(func, DLevel.ParameterError, "*** Error Code = {0} (0x{1:x})", me.ErrorCode, (int)me.ErrorCode);
					// ManagementExceptionの場合はErrorInformationにシステム例外に関する追加情報が含まれている
					if (me.ErrorInformation != null) {
						EsmproProvider.PutDebugLog(func, DLevel.ParameterError, "*** Error Description = {0}", me.ErrorInformation["Description"]);
						EsmproProvider.PutDebugLog(func, DLevel.ParameterError, "*** Error Status = {0}", me.ErrorInformation["StatusCode"]);
					}
				}

				// オリジナル例外
				if (e.InnerException != null) {
					message = (e.InnerException.Message != null ? e.InnerException.Message : "None");
					source = (e.InnerException.Message != null ? e.InnerException.Source : "None");
					EsmproProvider.PutDebugLog(func, DLevel.ParameterError, "*** InnerException = {0} ({1}) Source = {2}", e.InnerException.GetType().Name, message, source);
				}
				// スタックトレース
				if (!String.IsNullOrEmpty(e.StackTrace)) {
					// Each stack trace line becomes its own log entry.
					string[] lines = e.StackTrace.Trim().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
					foreach (string line in lines) {
						EsmproProvider.PutDebugLog(func, DLevel.ParameterError, "*** StackTrace = {0}", line);
					}
				}
			} catch {
				// エラー処理中に例外が発生してもここでは何もしない
			}
		}

		/// <summary>
		/// WQLの文字列リテラルに埋め込む値をエスケープする
		/// </summary>
		private static string EscapeWql(string value)
		{
			if (value == null) {
				return null;
			}
			// Backslashes are doubled before quotes are escaped; in the reverse order, the
			// backslash added for a quote would itself be doubled. Example: a'b\c becomes a\'b\\c.
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}
        
		/// <summary>
		/// ESMPRO/SMのエージェントのマネージメントオブジェクトを返す
		/// </summary>
		private ManagementObject GetEsmproManagementObject(Machine machine)
		{
			// Tries the primary MAC address first and then the UUID; returns the first match or
			// null.
			string method = MethodBase.GetCurrentMethod().Name;
			ManagementObjectSearcher searcher;
			ManagementObjectCollection moc;
			ObjectQuery query = new ObjectQuery();
			searcher = new ManagementObjectSearcher(scope, query);

			// ESMPROエージェントが持つMACアドレスをHostのMACアドレスに変換して検索
			string mac;
			using (Transaction tran = Cmdb.Default.GetTransaction()) {
				ConfigurationManagement.Dao.Machine dao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
				// The transaction is disposed as soon as the MAC address is read, before any WMI
				// query runs.
				mac = dao.GetPrimaryMacAddress(machine);
			}
			if (mac != null) {
				EsmproProvider.PutDebugLog(method, DLevel.ProcessResult, "MacAddress=" + mac);
				query.QueryString = "SELECT * FROM NetworkInterface WHERE PhysicalAddress='" + EscapeWql(mac) + "'";
				searcher.Query = query;
				try {
					moc = searcher.Get();
					foreach (ManagementObject obj in moc) {
						// Returns the first matching network interface without setting uuid, so
						// GetServerInfo later resolves the UUID from the Component.
						return obj;
					}
				} catch (Exception e) {
					EsmproProvider.PutDebugLog(method, DLevel.ParameterError, "Query={0} failed", query.QueryString);
					this.OutputExceptionDebugLog(e, method);
				}
			}

			// UUID登録されていればそれで再検索
			if (machine.Uuid == Guid.Empty) {
				EsmproProvider.PutDebugLog(method, DLevel.Warning, "UUID none. Name={0}", machine.Name);
				return null;
			}
			EsmproProvider.PutDebugLog(method, DLevel.ProcessResult, "UUID={0}", machine.Uuid.ToString());
			query.QueryString = "SELECT * FROM Agent WHERE UUID='" + machine.Uuid.ToString() + "'";
			searcher.Query = query;
			try {
				moc = searcher.Get();
				foreach (ManagementObject obj in moc) {
					// The UUID that matched is kept so GetServerInfo can skip its own UUID lookup.
					this.uuid = machine.Uuid;
					return obj;
				}
			} catch (Exception e) {
				EsmproProvider.PutDebugLog(method, DLevel.ParameterError, "Query={0} failed", query.QueryString);
				this.OutputExceptionDebugLog(e, method);
			}

			return null;
		}

        /// <summary>
        /// 指定のOIDを持つマネージメントオブジェクトに対して
        /// SnmpGetメソッドを実行し回答を返す。
        /// </summary>
        /// <param name="AgentObject">
        /// マネージメントオブジェクト
        /// </param>
        /// <param name="ObjectId">
        /// OID
        /// </param>
        /// <returns>
        /// 回答文字列。エラーの場合は null。
        /// </returns>
        private string GetSnmpResponse(ManagementObject AgentObject, string ObjectId)
        {
            // Calls the agent's SnmpGet WMI method with a single ObjectID. Errors from the call
            // propagate to the caller; only a null Response yields null.
            ManagementBaseObject InputParams = AgentObject.GetMethodParameters("SnmpGet"); 

            InputParams["ObjectID"] = ObjectId;

            ManagementBaseObject ResultObj = AgentObject.InvokeMethod("SnmpGet",
                                                                      InputParams,
                                                                      null);
            if (ResultObj["Response"] == null) return null;
            return ResultObj["Response"].ToString();
        }

        /// <summary>
        /// 1.3.6.1.4.1.119.2.2.4.4.33.2.2.1.2 で得られる Mac address がタイプ48
        /// であることをチェックする。
        /// </summary>
        private bool IsEUI48MacAddress(string s)
        {
            // Accepts a string that splits into exactly six parts on colons or on hyphens.
            // Example: 00:11:22:33:44:55 passes, while an eight-part address fails. The parts are
            // not checked for hexadecimal digits.
            return ((s.Split(new char[] { ':' }) .Length == 6) || 
                    (s.Split(new char[] { '-' }) .Length == 6));
        }

		/// <summary>
		/// ESMPRO/SMのバージョンが指定バージョン以上か返す
		/// </summary>
		private bool CheckManagerVersion(string Version)
		{
			string method = MethodBase.GetCurrentMethod().Name;
			try {
				// The manager version is fetched once from the System=@ object and cached; later
				// calls only compare it.
				if (this.smVersion == null) {
					ManagementObject system = new ManagementObject(scope, new ManagementPath("System=@"), new ObjectGetOptions());
					system.Get();
					if (system["ManagerVersion"] == null) {
						return false;
					}
					this.smVersion = system["ManagerVersion"].ToString();
					EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "ManagerVersion={0}", this.smVersion);
				}
				// System.Version compares each component as an integer. Example: 5.4 is lower than
				// 5.31 because 4 < 31. An unparsable version string throws and ends in false.
				if (new Version(this.smVersion) >= new Version(Version)) {
					return true;
				}
			} catch (Exception e) {
				EsmproProvider.PutDebugLog(method, DLevel.ParameterError, "Cannot get ManagerVersion ({0})", e.Message);
			}
			return false;
		}

		/// <summary>
		/// 登録済みのNICと重複しているか返す
		/// </summary>
		private bool IsDuplicateNic(string mac)
		{
			if (this.partsList == null) {
				return false;
			}

			// Because NICs are added to partsList while the NIC loop runs, this also catches the
			// same address reported twice in one pass.
			foreach (Parts parts in this.partsList) {
				if (parts.Type == PartsType.Nic && parts.Address == mac) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// nic の mac アドレスを与えると、それが仮想 nic かどうか判定する
		/// </summary>
		private bool IsVirtualNic (List<string> vnics, string mac)
		{
			// No virtual NIC list means no address is treated as virtual.
			if (vnics == null) return false;
			foreach (string vnic in vnics) {
				if (vnic == mac) return true;
			}
			return false;
		}

        /// <summary>
        /// 仮想NICのAddressリストをSnmpGetで参照する。
        /// 参照するOIDはすべてESMPRO/PM5で実装されているもの。
        /// </summary>
        /// <param name="AgentObject">
        /// マネージメントオブジェクト引数
        /// </param>
		private List<string> GetVnicAddressList(ManagementObject AgentObject)
		{
			string method = MethodBase.GetCurrentMethod().Name;
			List <string> virtualNicAddressList = null;

			// SnmpGetの指定が使える最低バージョンをちぇけ
			if (!CheckManagerVersion("5.31")) {
				return null;
			}

			try {
                string responce;
                responce = GetSnmpResponse(AgentObject, nicInfo_nicTotalNumber);
                if (responce == null) {
                    EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "Not found nicTotalNumber");
                    return null;
                }

                virtualNicAddressList = new List<string> ();

				string nicMacAddress, nicIsPhysicalAdapter, nicManufacturer;
				// Indexes run from 0 to the reported total minus one, and each is appended to the
				// OID prefixes. Example: a total of 2 queries indexes 0 and 1. A non-numeric total
				// throws into the outer catch and returns the empty list.
				for (int j = 0; j < int.Parse(responce); j++) {
					try {
                        nicMacAddress = GetSnmpResponse(AgentObject, nicInfo_nicMACAddress + j);
						// An index missing its address, physical-adapter flag or manufacturer is
						// skipped, and a failing query skips only that index.
						if (string.IsNullOrEmpty(nicMacAddress)) {
							continue;
						}
						nicIsPhysicalAdapter = GetSnmpResponse(AgentObject, nicInfo_nicIsPhysicalAdapter + j);
						if (string.IsNullOrEmpty(nicIsPhysicalAdapter)) {
							continue;
						}
						nicManufacturer = GetSnmpResponse(AgentObject, nicInfo_nicManufacturer + j);
						if (string.IsNullOrEmpty(nicManufacturer)) {
							continue;
						}
					} catch (Exception e) {
						EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "No information on NIC{0} ({1})", j, e.Message);
						continue;
					}

					// A NIC counts as virtual when its physical-adapter value is anything other
					// than "1" or its manufacturer is exactly "Microsoft". Addresses are stored
					// upper-case to match the upper-cased MACs compared later.
					if (nicIsPhysicalAdapter != "1" || nicManufacturer == "Microsoft") {
						virtualNicAddressList.Add(nicMacAddress.ToUpper ());
						EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "{0} is virtual. Manufacturer={1}", nicMacAddress, nicManufacturer);
					}
				}
			} catch (Exception e) {
				EsmproProvider.PutDebugLog(method, DLevel.Warning, e.Message);
			}

			return virtualNicAddressList;
		}

		/// <summary>
		/// サーバ情報を返す
		/// </summary>
		public bool GetServerInfo(Machine machine)
		{
			string method = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(method, DLevel.Trace, MethodBase.GetCurrentMethod().ReflectedType.Name);

			// Clears the results of any earlier call so that a false return never leaves stale
			// data. Any parts collected before a failure stay in partsList.
			this.osName = null;
			this.productName = null;
			this.partsList = null;
			this.uuid = Guid.Empty;

			try {

				// ESMPROのエージェントオブジェクトを調べる
				ManagementObject esmObject = null;	// ESMPROのエージェントオブジェクト
				esmObject = this.GetEsmproManagementObject(machine);
				if (esmObject == null) {
					EsmproProvider.PutDebugLog(method, DLevel.Warning, "Not found esmObject. Machine={0}", machine.Name);
					// Managed status is set only when an agent object is found or not found. Later
					// failures leave it as Managed.
					this.esmManaged = ManagedStatus.NotManaged;
					return false;
				}
				this.esmManaged = ManagedStatus.Managed;

				// ManagerとComponentを取得
				string manager = "", component = "";
				// Manager and Component together key every later query, so a missing or empty
				// value ends collection with false.
				if (esmObject.Properties["Manager"].Value == null || esmObject.Properties["Component"].Value == null) {
					EsmproProvider.PutDebugLog(method, DLevel.ParameterError, "Invalid esmManager data");
					return false;
				}
				manager = esmObject.Properties["Manager"].Value.ToString();
				component = esmObject.Properties["Component"].Value.ToString();
				if (manager.Length == 0 || component.Length == 0) {
					EsmproProvider.PutDebugLog(method, DLevel.ProcessResult, "Not found esmManager");
					return false;
				}

				ManagementObjectSearcher searcher;
				ObjectQuery query = new ObjectQuery();
				ManagementObjectCollection objCollection;
				searcher = new ManagementObjectSearcher(scope, query);

				// Runs only when the agent was found by MAC address. The first UUID value found is
				// used, and an empty value leaves uuid empty.
				if (this.uuid == Guid.Empty) {
					query.QueryString = "select UUID from agent where Component='" + EscapeWql(component) + "'";
					searcher.Query = query;
					objCollection = searcher.Get();
					foreach (ManagementObject obj in objCollection) {
						if (obj.Properties["UUID"].Value != null) {
							string value = obj.Properties["UUID"].Value.ToString();
							if (value.Length <= 0) {
								break;
							}
							this.uuid = new Guid(value);
							EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "UUID={0}", value);
							break;
						}
					}
				}

				// 全部品一覧を取り出す
				this.partsList = new PartsCollection();

				// CPUを調べる
				query.QueryString = "select * from PhysicalCPU where Manager='" + EscapeWql(manager) + "' and Component='" + EscapeWql(component) + "'";
				searcher.Query = query;
				objCollection = searcher.Get();
				this.cpuSocketCount = 0;
				foreach (ManagementObject obj in objCollection) {
					// Entries whose OperationalStatus is exactly "9" are skipped. Entries with a
					// null status are kept.
					if (obj.Properties["OperationalStatus"].Value == null || "9" != obj.Properties["OperationalStatus"].Value.ToString()) {
						// 取外しの可能性
						if (obj.Properties["Name"].Value == null || obj.Properties["Version"].Value == null || obj.Properties["InternalSpeed"].Value == null) {
							continue;
						}
						Parts parts = new Parts();
						parts.Type = PartsType.Cpu;
						// Names are numbered by accepted CPUs only: cpu0, cpu1, and so on. Skipped
						// entries leave no gaps.
						parts.Name = "cpu" + this.cpuSocketCount.ToString();
						parts.Product = obj.Properties["Name"].Value.ToString();
						parts.Version = obj.Properties["Version"].Value.ToString();
						parts.Spec = int.Parse(obj.Properties["InternalSpeed"].Value.ToString());
						this.partsList.Add(parts);
						this.cpuSocketCount++;
						EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "Processor Product={0} Version={1} Spec={2}", parts.Product, parts.Version, parts.Spec.ToString());
					}
				}
				// A machine with no usable CPU entry returns false before memory is read.
				if (this.cpuSocketCount == 0) {
					EsmproProvider.PutDebugLog(method, DLevel.Warning, "No processor info. Skip collect. Machine={0}", machine.Name);
					return false;
				}

				// Memoryを調べる
				query.QueryString = "select * from MemoryBank where Manager='" + EscapeWql(manager) + "' and Component='" + EscapeWql(component) + "'";
				searcher.Query = query;
				objCollection = searcher.Get();
				Parts memXS = null;		// メモリの情報

				foreach (ManagementObject obj in objCollection) {
					if (obj.Properties["OperationalStatus"].Value == null || "9" != obj.Properties["OperationalStatus"].Value.ToString()) {
						// 取外しの可能性
						if (obj.Properties["Size"].Value == null) {
							continue;
						}
						// Each bank's Size is divided by 1024 with integer division and summed
						// into one memory part. Example: banks of 4096 and 8192 give Spec 12, and
						// a bank of 1000 adds 0.
						int memorySize = int.Parse(obj.Properties["Size"].Value.ToString()) / 1024;
						if (memXS == null) {
							memXS = new Parts();
							memXS.Type = PartsType.Memory;
							memXS.Name = "memory";
							memXS.Spec = 0;
							this.partsList.Add(memXS);
						}
						memXS.Spec = memXS.Spec + memorySize;
						EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "Memory Size={0}", memorySize.ToString());
					}
				}
				// Returns false when no memory bank passes the status and size checks.
				if (memXS == null) {
					EsmproProvider.PutDebugLog(method, DLevel.Warning, "No memory info. Skip collect. Machine={0}", machine.Name);
					return false;
				}

				// 仮想NICデータを作る
				List<string> vnics = null;
				query.QueryString = "select * from Agent where Manager='" + EscapeWql(manager) + "' and Component='" + EscapeWql(component) + "'";
				searcher.Query = query;
				objCollection = searcher.Get();
				foreach (ManagementObject obj in objCollection) {
					if (obj.Properties["Status"].Value == null) {
						continue;
					}
					// Agents whose Status is null or exactly "1" are skipped. Only the first
					// remaining agent supplies OS name, product name, agent type and the virtual
					// NIC list, because of the break.
					if (obj.Properties["Status"].Value.ToString() == "1") {
						continue;
					}

                    this.osName      = this.GetSnmpResponse(obj, leafos_osName);
                    this.productName = this.GetSnmpResponse(obj, genInfo_giProductName);
                    // A non-null response for the revision OID selects ESMPRO_M; a null response
                    // selects ESMPRO_S.
                    this.esmAgentType = (this.GetSnmpResponse(obj, envMibMajorRevision) != null) ? AgentType.ESMPRO_M : AgentType.ESMPRO_S;
					EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "osName={0} productName={1} esmAgentType={2}", this.osName, this.productName, this.esmAgentType.ToString());

					vnics = this.GetVnicAddressList(obj);

					break;
				}

				// NICを調べる
				query.QueryString = "associators of {Agent.Manager='" + EscapeWql(manager) + "',Component='" + EscapeWql(component) + "'} where ResultClass=NetworkInterface";
				searcher.Query = query;
				objCollection = searcher.Get();
				foreach (ManagementObject obj in objCollection) {
					if (obj.Properties["PhysicalAddress"].Value == null) {
						continue;
					}

					// Upper-cased so that it compares equal to stored and virtual-list addresses
					// written in any letter case.
					string mac = obj.Properties["PhysicalAddress"].Value.ToString().ToUpper ();
                    if (!IsEUI48MacAddress(mac))
                    {
                        EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "Delete not EUI-48 Address={0}", mac);
                        continue;
                    }
					if (this.IsDuplicateNic(mac)) {
						EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "Delete Duplicate Nic Address={0}", mac);
						continue;
					}
					if (IsVirtualNic(vnics, mac)) {
						EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "Delete Virtual Nic Address={0}", mac);
						continue;
					}

					// Only addresses that pass the six-part format check, duplicate check and
					// virtual check become NIC parts.
					Parts parts = new Parts();
					parts.Type = PartsType.Nic;
					parts.Address = mac;
					this.partsList.Add(parts);
					EsmproProvider.PutDebugLog(method, DLevel.VerboseDebug, "NIC Address={0}", parts.Address);
				}

				return true;
			} catch(Exception e) {
				EsmproProvider.PutDebugLog(method, DLevel.ParameterError, "Failed. Machine={0}", machine.Name);
				this.OutputExceptionDebugLog(e, method);
				return false;
			}

		}
	}
}
