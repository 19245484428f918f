/*
 * Creates server definitions in a group, one or many at a time, in the configuration database,
 * along with their IP address records, scenario link, machine and OS custom profiles, service
 * profile and tags. The transaction-less CreateHostInfo fills in IPv6 defaults through Supplement,
 * runs the transaction-based overload inside one transaction, commits, and then logs every IP
 * address that is found on more than one server. The transaction-based overload validates the
 * input and resolves the operating group. It then numbers host names with SplitNumberInternal and
 * MakeHostName, steps addresses with GetNextIPAddress and collects shared addresses with
 * GenerateSameIpAddressAndGroupPathPair. The remaining helpers derive group types, IPv4 capacity
 * and a host's operating system type.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ServerGroup = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using Model = ZenvoNor.Model;
using ServerDefinition = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ServiceProfile = ZenvoNor.ConfigurationManagement.Dao.ServiceProfile;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Host操作に関する便利ユーティリティ関数を提供するクラスです。
	/// </summary>
	internal class HostUtility
	{
		/// <summary>
		/// 指定された情報からサーバ情報を作成します。
		/// </summary>
		/// <param name="session">トランザクションオブジェクト。</param>
		/// <param name="groupId">グループID。</param>
		/// <param name="host">Host情報。</param>
		/// <param name="hostCount">作成ホスト数。</param>
		/// <param name="ipAddressDefinition">IPアドレス定義情報。</param>
		/// <param name="tag">タグ。</param>
		/// <param name="deployScenario">シナリオ。</param>
		/// <param name="machineProfile">物理サーバプロファイル。</param>
		/// <param name="customProfile">OSカスタム設定プロファイル。</param>
		/// <param name="serviceProfile">サービス利用プロファイル。</param>
		/// <param name="ipAndGroupPathPair">IPアドレスとグループパスのペア。</param>
		/// <returns>作成したHost情報のリスト。</returns>
		public static List<Model.ServerDefinition> CreateHostInfo(Transaction session, Guid groupId,
			Model.ServerDefinition host, int hostCount, Model.IpAddressDefinition ipAddressDefinition,
			string tag, Model.Scenario deployScenario, Model.MachineProfile machineProfile,
			Model.CustomProfile customProfile, Model.ServiceProfile serviceProfile, out Dictionary<string, string> ipAndGroupPathPair)
		{
			// These checks reject the call before any logging or database work; only an
			// out-of-range Priority is corrected instead of rejected.
			if (groupId == Guid.Empty)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, "groupId"));
			}
			if (host == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessageServerDefinitionNotFound));
			}
			if (string.IsNullOrEmpty(host.HostName))
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, "HostName of host"));
			}
			// The host name must be 1 to 63 characters of letters, digits, hyphen and the listed
			// punctuation; MakeHostName applies the same pattern again to each numbered name.
			if (!Utility.IsFreeString(host.HostName, @"^[-a-zA-Z0-9!%*+,/:=?@\[\]^_{}~]{1,63}$"))
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessageDataIsTooLong, host.HostName));
			}

			// Priorities outside 1 to 5, including an unset 0, fall back to 3 on the caller's
			// object.
			if (host.Priority < 1 || host.Priority > 5)
			{
				host.Priority = 3;
			}
			Logger.DebugLogging(DLevel.TRACE, "Group Identifier : " + groupId);
			Logger.DebugLogging(DLevel.TRACE, "Host Count       : " + hostCount);
			Logger.DebugLogging(DLevel.TRACE, "Tag              : " + tag);
			Logger.ServerDefinitionLogging(host);

			// hostCount is checked only after logging, so a rejected count still appears in the
			// trace.
			if (hostCount < 1)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, "hostCount:" + hostCount));
			}

			if (ipAddressDefinition != null)
			{
				Logger.IpAddressDefinitionLogging(ipAddressDefinition);

				IPAddress ip = ipAddressDefinition.IpAddress;
				if (ip == null)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessage, "ipaddres"));
				}

				// IPv4 capacity is checked from the start address; an IPv6 definition is only
				// range-checked on its prefix length and has no count limit.
				if (ipAddressDefinition.IpVersion == IpVersionType.IPv4)
				{
					IPAddress mask = ipAddressDefinition.NetMask;
					if (mask == null)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessage, "netmask"));
					}

					if (!Utility.IsNetmask(mask.ToString()))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageInputDataIsInvalid, "netmask : " + mask.ToString()));
					}

					// 割り当て可能なIP数を取得
					uint unusedCount = 0; 
					// GetHostCountInternal fails when the start address has a host part of all
					// zeros or all ones, so both are rejected as invalid before the count
					// comparison.
					if (!GetHostCountInternal(ip, mask, out unusedCount))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageInputDataIsInvalid, "ipaddress : " + ip.ToString()));
					}

					// unusedCount is the number of addresses from the start address up to, but not
					// including, the all-ones host address, so a start with last byte 10 and a
					// mask ending in a 0 byte allows at most 245 hosts.
					if (hostCount > unusedCount)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ExecuteExceptionMaxRegistered, unusedCount));
					}
				}

				if (ipAddressDefinition.IpVersion == IpVersionType.IPv6)
				{
					int prefixLength = ipAddressDefinition.SubnetPrefixLength;
					if (prefixLength < 0 || prefixLength > 128)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageInputDataIsInvalid, "prefixLength : " + prefixLength));
					}
				}
			}

			// Locking on the server type serializes creation within this process, so the
			// existing-name list read below and the names generated from it are not raced by
			// another call of this method.
			lock (typeof(UniversalConnectorServer))
			{
				ipAndGroupPathPair = new Dictionary<string, string>();

				ServerDefinition daoServerDefinition = session.GetDao<ServerDefinition>();
				IpAddressDefinition daoIpAddressDefinition = session.GetDao<IpAddressDefinition>();
				ServerGroup daoServerGroup = session.GetDao<ServerGroup>();
				Dao.Scenario daoScenario = session.GetDao<Dao.Scenario>();
				ComputerSystemProfile daoComputerSystemProfile =session.GetDao<ComputerSystemProfile>();
				MachineProfile daoMachineProfile = session.GetDao<MachineProfile>();
				OsCustomSetting daoOsCustomProfile = session.GetDao<OsCustomSetting>();
				CustomProfile daoCustomProfile = session.GetDao<CustomProfile>();
				ServiceProfile daoServiceDefinition = session.GetDao<ServiceProfile>();

				List<Model.IpAddressDefinition> targetIpAddressList =
				new List<Model.IpAddressDefinition>(daoIpAddressDefinition.Enumerate());

				// groupId names the group the caller asked for; it must exist and must not be a
				// general group.
				Model.ServerGroup group = daoServerGroup.Read(groupId);
				if (group == null)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageGroupNotFound));
				}
				if (group.Type == ServerGroupType.GeneralGroup)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageGeneralGroupNotFound));
				}
				// Groups other than operating groups are swapped for their parent. Later the host
				// list, the OS type and the VM check all use the operating group, while
				// OwnerGroupId keeps the original groupId.
				// (this version's general group is the operating group)
				if (group.Type != ServerGroupType.OperatingGroup && group.Type != ServerGroupType.General)
				{
					group = daoServerGroup.GetParent(group);
					if (group == null)
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageGroupNotFound));
					}
				}

				// グループ配下のHOST情報一覧を取得
				List<Model.ServerDefinition> hostList;
				// hostList is read once before the loop and is not updated with the hosts created
				// here; numbered names still stay distinct because MakeHostName's counter only
				// moves forward.
				hostList = new List<Model.ServerDefinition>(daoServerDefinition.Enumerate(group));
				string baseName = "";
				int nameNumber = 0;
				int numberLength = 0;
				// For a single host the name is used as given. For several, a trailing number in
				// the name sets the base, the start and the zero padding, and a name without one
				// starts at 1, so "web" gives "web1", "web2" and so on.
				if (hostCount > 1)
				{
					nameNumber = SplitNumberInternal(host.HostName, out baseName, out numberLength);
					if (nameNumber < 0)
					{
						nameNumber = 1;
					}
				}

				// ホスト情報を生成する
				host.OwnerGroupId = groupId;
				host.OperatingSystem = group.OperatingSystemType;
				// Passwords must be 1 to 256 characters without double quotes or commas; when the
				// operating group's first child group is a VM guest group, any character outside
				// printable ASCII (space to tilde) is also rejected.
				if (!string.IsNullOrEmpty(host.Password))
				{
					ServerGroupType type = GetServerGroupType(session, group);
					if (!Utility.IsFreeString(host.Password, "^[^\",]{1,256}$") ||
						((type == ServerGroupType.VmGuestGroup) && Utility.IsFreeString(host.Password, @"[^ -~]")))
					{
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
					}
					// The password is encoded once, before the loop, so every host created below
					// stores the same encoded value.
					host.Password = Encoding.Encode(host.Password);
				}
				// hostname keeps the requested name for the error message, since host.HostName is
				// overwritten on each pass.
				String hostname = host.HostName;
				List<Guid> createdHostIds = new List<Guid>();
				// hasVmModel is evaluated once and decides for every host whether a machine
				// profile is stored.
				bool hasVmModel = HasVmModel(session, group);
				// The same host object is reused on every pass and only its name and identifier
				// change, so the caller's object ends up describing the last host created.
				for (int i = 0; i < hostCount; i++)
				{
					if (hostCount > 1)
					{
						host.HostName = MakeHostName(baseName, ref nameNumber, numberLength, hostList);
						// A counter that has gone negative ends the batch with an error naming the
						// requested host name.
						if (nameNumber < 0 || nameNumber > Int32.MaxValue)
						{
							throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
								Resource.ArgumentExceptionMessageDataIsTooLong, hostname));
						}
					}
					else
					{
						// With a single host, a name already present in the operating group,
						// compared case-insensitively, rejects the whole call.
						foreach (Model.ServerDefinition h in hostList)
						{
							if (host.HostName.Equals(h.HostName, StringComparison.CurrentCultureIgnoreCase))
							{
								throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
							}
						}
					}

					// The identifier is cleared before Create and read back after it, so each pass
					// relies on Create filling in a new identifier on the reused object.
					host.Identifier = Guid.Empty;
					daoServerDefinition.Create(host);
					createdHostIds.Add(host.Identifier);

					if (deployScenario != null)
					{
						// The scenario is linked as the operating scenario of each new host, with
						// an empty Guid as its paired value.
						Dictionary<Guid, Guid> scenario = new Dictionary<Guid, Guid>();
						scenario.Add(deployScenario.Identifier, Guid.Empty);
						daoScenario.Relate(host.Identifier, scenario, ScenarioPoint.OperatingScenario);
					}

					if (machineProfile != null)
					{
						if (hasVmModel)
						{
							// A missing ComputerSystemProfile is filled in on the caller's
							// profile, so the copy below always has one to read.
							if (machineProfile.ComputerSystemProfile == null)
							{
								machineProfile.ComputerSystemProfile = new Model.ComputerSystemProfile();
							}

							// Each host gets its own copy with traffic shaping values filtered. A
							// named profile is only connected, while an unnamed one is first
							// created as a new record for this host.
							var mprofile = new Model.MachineProfile();
							mprofile.Copy(machineProfile);

							// トラフィックシェーピングアルゴリズム値のチェック
							Utility.FilterTrafficShaping(mprofile);

							if (!mprofile.ComputerSystemProfile.NamedFlag)
							{
								daoMachineProfile.Create(mprofile);
							}
							daoComputerSystemProfile.Connect(host, mprofile.ComputerSystemProfile);
						}
					}

					if (customProfile != null)
					{
						// The OS custom setting follows the same pattern: fill in a missing
						// setting, copy it, create only unnamed settings, then connect the setting
						// to the host.
						if (customProfile.OsCustomSetting == null)
						{
							customProfile.OsCustomSetting = new Model.OsCustomSetting();
						}

						Model.CustomProfile cprofile = new Model.CustomProfile();
						cprofile.Copy(customProfile, false);
						if (!cprofile.OsCustomSetting.NamedFlag)
						{
							daoCustomProfile.Create(cprofile);
						}
						daoOsCustomProfile.Connect(host.Identifier, cprofile.OsCustomSetting);
					}

					if (serviceProfile != null)
					{
						// The one service profile object is pointed at each new host in turn and
						// created again; a missing start date is set to the current UTC time on
						// the first pass and reused for later hosts.
						serviceProfile.ParentId = host.Identifier;
						if (!serviceProfile.ServiceStartDate.HasValue)
						{
							serviceProfile.ServiceStartDate = DateTime.UtcNow;
						}
						daoServiceDefinition.Create(serviceProfile);
					}

					if (!string.IsNullOrEmpty(tag))
					{
						// SetTagKeyword replaces any tags already on the new host with those built
						// from tag.
						SetTagKeyword(host.Identifier, tag, ElementType.ServerDefinition, session);
					}

					if (ipAddressDefinition != null)
					{
						// The first host gets the given address and each later host the next one,
						// so three hosts starting at last byte 10 get 10, 11 and 12; the caller's
						// definition keeps the last address.
						if (i > 0)
						{ 
							ipAddressDefinition.IpAddress = GetNextIPAddress(ipAddressDefinition.IpAddress);
						}

						// The address record is cleared, bound to this host and created, so it
						// exists before GenerateSameIpAddressAndGroupPathPair looks for other
						// records with the same address.
						ipAddressDefinition.Identifier = Guid.Empty;
						ipAddressDefinition.ServerDefinitionId = host.Identifier;
						daoIpAddressDefinition.Create(ipAddressDefinition);

						GenerateSameIpAddressAndGroupPathPair(session, ipAddressDefinition, ipAndGroupPathPair);
					}
				}

				// The result is re-read from the database by the collected identifiers rather than
				// taken from the reused host object.
				List<Model.ServerDefinition> createHostList = new List<Model.ServerDefinition>(daoServerDefinition.Enumerate(createdHostIds));
				return createHostList;
			}
		}

		/// <summary>
		/// 指定された情報からサーバ情報を作成します。
		/// </summary>
		/// <param name="groupId">グループID。</param>
		/// <param name="host">Host情報。</param>
		/// <param name="hostCount">作成ホスト数。</param>
		/// <param name="ipAddressDefinition">IPアドレス定義情報。</param>
		/// <param name="tag">タグ。</param>
		/// <param name="serviceProfile">サービス利用プロファイル。</param>
		/// <param name="eventData">イベントデータ。</param>
		/// <returns>作成したHost情報のリスト。</returns>
		public static List<Model.ServerDefinition> CreateHostInfo(Guid groupId, Model.ServerDefinition host, int hostCount,
			Model.IpAddressDefinition ipAddressDefinition, string tag, Model.ServiceProfile serviceProfile, UniversalConnectorEvent eventData)
		{
			// Supplement runs before the transaction, so an IPv6 address arrives with the IPv6
			// version, no netmask and a prefix length.
			Supplement(ipAddressDefinition);

			List<Model.ServerDefinition> createHostList = null;
			Dictionary<string, string> ipAndGroupPathPair = null;
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				// Scenario, machine profile and custom profile are passed as null, so this path
				// creates only hosts, addresses, service profiles and tags.
				createHostList = HostUtility.CreateHostInfo(session, groupId, host, hostCount, ipAddressDefinition,
					tag, null, null, null, serviceProfile, out ipAndGroupPathPair);

				// Commit is reached only when creation succeeded; an exception leaves the using
				// block without it.
				session.Commit();
			}

			// Shared-address messages are written only after the commit, one per address key, each
			// listing the group paths and host names that share that address.
			if (eventData != null)
			{
				foreach (string ipAddress in ipAndGroupPathPair.Keys)
				{
					ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.None,
						string.Format(CultureInfo.CurrentCulture, Resource.IPAddressIsRegisteredInDuplicate, ipAddress, ipAndGroupPathPair[ipAddress]));
				}
			}

			return createHostList;
		}

		/// <summary>
		/// [仮想サーバモデル]のモデルが配下にあるかをチェックします。
		/// </summary>
		/// <param name="session">トランザクションオブジェクト</param>
		/// <param name="group">モデルのグループ情報</param>
		/// <returns>true</returns>仮想サーバモデルモデルが存在する。
		/// false/</returns>仮想サーバモデルモデルが存在しない。
		public static bool HasVmModel(Transaction session, Model.ServerGroup group)
		{
			// Only operating groups can hold a VM model; every other group type gives false.
			if (group.Type != ServerGroupType.OperatingGroup)
			{
				return false;
			}
			ServerGroup daoGroup = session.GetDao<ServerGroup>();
			// The loop returns on the first child group, so the answer depends on that group's
			// type alone.
			foreach (Model.ServerGroup subGroup in daoGroup.Enumerate(group))
			{
				if (subGroup.Type == ServerGroupType.VmGuestGroup)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// 指定したIPアドレスとネットマスクからホストに付与できるIPアドレスの合計数を取得します。
		/// </summary>
		/// <param name="ip">IPアドレス</param>
		/// <param name="mask">subnet mask</param>
		/// <param name="unusedCount">IP数</param>
		/// <returns>true:取得完了/false:取得失敗</returns>
		static bool GetHostCountInternal(IPAddress ip, IPAddress mask, out uint unusedCount)
		{
			// For each mask byte, 255 minus the byte counts the host values at that byte position;
			// the address bits in the same positions show how far into the range the start address
			// lies.
			Byte[] addressBytes = ip.GetAddressBytes();
			Byte[] netmaskBytes = mask.GetAddressBytes();

			uint ipCount = 0;
			uint useIpCount = 0;
			unusedCount = 0;

			// The shifts assume four bytes; within this class the method is called only for IPv4
			// definitions.
			for (int i = 0; i < netmaskBytes.Length; i++)
			{
				uint hostBytes = (uint)(255 - netmaskBytes[i]);

				if (hostBytes > 0)
				{
					// For example, a mask ending in bytes 254 and 0 gives 1 shifted by 8 plus 255,
					// 511 in all. A start address whose last two bytes are 1 and 5 uses 256 plus
					// 5, 261, which leaves 250.
					ipCount += hostBytes << ((3 - i) * 8);
					uint maxUsedBytes = addressBytes[i] & hostBytes;
					useIpCount += maxUsedBytes << ((3 - i) * 8);
				}
			}
			Logger.DebugLogging(DLevel.ALL, "Host IP Count : " + ipCount);
			Logger.DebugLogging(DLevel.ALL, "Max Used Host IP Count : " + useIpCount);
			Logger.DebugLogging(DLevel.ALL, "Max unused Host IP Count : " + (ipCount - useIpCount));

			unusedCount = ipCount - useIpCount;
			// An unused count equal to the total means the host part is zero, and an unused count
			// of zero means the host part is all ones; both report failure.
			if (ipCount == unusedCount || unusedCount == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ホスト名をベース名と連番付加桁数に分けます。
		/// </summary>
		/// <param name="targetName">ホスト名</param>
		/// <param name="baseName">ベース名</param>
		/// <param name="numberLength">連番付加桁数</param>
		/// <returns>ホスト名の連番の初期値</returns>
		internal static int SplitNumberInternal(string targetName, out string baseName, out int numberLength)
		{
			baseName = "";
			int number = -1;
			// The lazy first group takes everything up to a trailing run of digits, which the
			// second group captures. "web007" splits into "web", 7 and width 3, and "123" into an
			// empty base, 123 and width 3.
			Regex regx = new Regex(@"^(.*?)([0-9]*)$");
			Match match = regx.Match(targetName);

			if (!string.IsNullOrEmpty(match.Groups[1].Value))
			{
				baseName = match.Groups[1].Value;
			}

			// Without trailing digits the result is -1 with width 1, and the caller then starts
			// numbering at 1.
			numberLength = 1;
			if (!string.IsNullOrEmpty(match.Groups[2].Value))
			{
				int result = 0;
				// A digit run too large for int, such as eleven digits, raises the too-long error
				// instead of overflowing.
				if (!int.TryParse(match.Groups[2].Value, out result))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageDataIsTooLong, targetName));
				}
				number = int.Parse(match.Groups[2].Value, CultureInfo.CurrentCulture);
				numberLength = match.Groups[2].Value.Length;
			}
			return number;
		}

		/// <summary>
		/// 作成予定のホスト名が重複しないホスト名を作成します。
		/// </summary>
		/// <param name="baseName">ベース名</param>
		/// <param name="hostNo">ホスト名の連番の初期値</param>
		/// <param name="numberLength">連番付加桁数</param>
		/// <param name="hostList">ホスト一覧</param>
		/// <returns>ホスト名</returns>
		static string MakeHostName(string baseName, ref int hostNo, int numberLength, List<Model.ServerDefinition> hostList)
		{
			string hostname = null;
			bool isDuplicate = false;

			do
			{
				CultureInfo culture = CultureInfo.CurrentCulture;
				// The format is the base name followed by a zero-padded placeholder, so base
				// "web", width 3 and number 7 give "web007". Numbers wider than the padding just
				// grow, so 1000 gives "web1000".
				string format = string.Format(CultureInfo.CurrentCulture,
					"{0}{{0:{1}}}", baseName, new string('0', numberLength));
				hostname = string.Format(culture, format, hostNo);
				// A generated name longer than 63 characters raises an error instead of being
				// shortened.
				if (!Utility.IsFreeString(hostname, @"^[-a-zA-Z0-9!%*+,/:=?@\[\]^_{}~]{1,63}$"))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageDataIsTooLong, hostname));
				}

				isDuplicate = false;
				foreach (Model.ServerDefinition h in hostList)
				{
					if (hostname.Equals(h.HostName, StringComparison.CurrentCultureIgnoreCase))
					{
						isDuplicate = true;
						break;
					}
				}
				// hostNo is advanced after every attempt, including the one returned, so the next
				// call starts past the name just used and does not retry names skipped as
				// duplicates.
				hostNo++;
			} while (isDuplicate == true);

			return hostname;
		}

		/// <summary>
		/// 指定したIPアドレスの１つ後のIPアドレスを取得します。
		/// </summary>
		/// <param name="ipAddress">現在のIPアドレス</param>
		/// <returns>１つ後のIPアドレス</returns>
		public static IPAddress GetNextIPAddress(IPAddress ipAddress)
		{
			try
			{
				byte[] addressBytes = ipAddress.GetAddressBytes();

				// Bytes are incremented from the last one with carry, so a last byte of 255
				// becomes 0 and the byte before it goes up by one; when every byte is 255 the
				// address wraps to all zeros. The loop follows the byte length, so IPv4 and IPv6
				// are both handled.
				for (int i = addressBytes.Length - 1; i >= 0; i--)
				{
					if (addressBytes[i] == 255)
					{
						addressBytes[i] = 0;
					}
					else
					{
						addressBytes[i]++;
						break;
					}
				}

				return new IPAddress(addressBytes);
			}
			catch
			{
				// Any failure, such as a null address, is reported as invalid input naming the
				// address.
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					  Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddress));
			}
		}

		/// <summary>
		/// 新しいタグを作成します。
		/// </summary>
		/// <param name="parentIdentifier">親要素の識別子。</param>
		/// <param name="tag">由来情報の文字列。</param>
		/// <param name="elementType">親要素の種別。</param>
		/// <param name="session">セッション。</param>
		static void SetTagKeyword(Guid parentIdentifier, string tag,
			ElementType elementType, Transaction session)
		{
			Dao.Tag daoTag = session.GetDao<Dao.Tag>();
			// The parent's existing tags are deleted first, so the keywords in tag replace them
			// rather than add to them.
			daoTag.Delete(parentIdentifier);
			IEnumerable<Model.Tag> tagCollection =
				Model.Tag.CreateFromKeywords(tag, parentIdentifier, elementType);
			foreach (Model.Tag t in tagCollection)
				daoTag.Create(t);
		}

		// IPアドレスが同一のサーバ定義が複数ある場合、IPアドレスと使用しているサーバ定義のグループバスのペアを作成する
		public static void GenerateSameIpAddressAndGroupPathPair(Transaction session, Model.IpAddressDefinition ipAddress, Dictionary<string, string> ipAndGroupPathPair)
		{
			if (ipAddress == null || ipAndGroupPathPair == null)
			{
				return;
			}

			ServerGroup daoServerGroup = session.GetDao<ServerGroup>();
			ServerDefinition daoServerDefinition = session.GetDao<ServerDefinition>();
			IpAddressDefinition daoIpAddressDefinition = session.GetDao<IpAddressDefinition>();

			// IPアドレスが同一のサーバ定義一覧を取得
			List<Model.ServerDefinition> serverList = new List<Model.ServerDefinition>();
			// The scan covers every address record, including the one just created, so a single
			// match means the address is not shared.
			foreach (Model.IpAddressDefinition item in daoIpAddressDefinition.Enumerate())
			{
				if (ipAddress.IpAddress.Equals(item.IpAddress))
				{
					serverList.Add(daoServerDefinition.Read(item.ServerDefinitionId));
				}
			}

			// IPアドレスが同一のサーバ定義が複数ない場合は作成不要
			if (serverList == null || serverList.Count <= 1)
			{
				return;
			}

			Model.ServerDefinition addServerDefinition = daoServerDefinition.Read(ipAddress.ServerDefinitionId);
			if (addServerDefinition == null)
			{
				return;
			}

			Model.ServerGroup addServerGroup = daoServerGroup.Read(addServerDefinition.OwnerGroupId);
			if (addServerGroup == null)
			{
				return;
			}

			// The value starts with the new host's group path and name, and each other host
			// sharing the address is appended after a comma, as in "groupA\web01, groupB\db01".
			// The entry under the address text is rewritten with the longer value on each pass.
			string value = string.Format("{0}\\{1}", daoServerGroup.GetFullPath(addServerGroup), addServerDefinition.HostName);

			foreach (Model.ServerDefinition item in serverList)
			{
				// Address records whose server definition can no longer be read, or whose owner
				// group is missing, are left out of the list.
				if (item == null)
				{
					continue;
				}

				if (item.Identifier == addServerDefinition.Identifier)
				{
					continue;
				}

				Model.ServerGroup sourceServerGroup = daoServerGroup.Read(item.OwnerGroupId);
				if (sourceServerGroup == null)
				{
					continue;
				}

				// IPアドレスが同一のサーバ定義のパスをすべて取得する
				value = value + ", " + daoServerGroup.GetFullPath(sourceServerGroup) + "\\" + item.HostName;

				if (ipAndGroupPathPair.ContainsKey(ipAddress.IpAddress.ToString()))
				{
					ipAndGroupPathPair[ipAddress.IpAddress.ToString()] = value;
				}
				else
				{
					ipAndGroupPathPair.Add(ipAddress.IpAddress.ToString(), value);
				}
			}
			return;
		}

		/// <summary>
		/// グループからサーバグループタイプを取得する。
		/// </summary>
		/// <param name="serverGroup">サーバグループ情報。</param>
		/// <returns>サーバグループタイプ。不明時は0。</returns>
		public static ServerGroupType GetServerGroupType(Model.ServerGroup serverGroup)
		{
			if (null == serverGroup)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessageGroupNotFound));
			}
			// A general group reports its own type, and an operating group reports the type of its
			// first child group, or Unknown when it has none; any other group reports its own
			// type.
			ServerGroupType serverGroupType = ServerGroupType.Unknown;
			if (serverGroup.Type == ServerGroupType.GeneralGroup)
			{
				serverGroupType = serverGroup.Type;
			}
			else if (serverGroup.Type == ServerGroupType.OperatingGroup)
			{
				// This overload reads child groups through the static data access class instead of
				// a transaction.
				foreach (Model.ServerGroup group in DataAccess.ServerGroup.Enumerate(serverGroup))
				{
					serverGroupType = group.Type;
					break;
				}
			}
			else
			{
				serverGroupType = serverGroup.Type;
			}
			return serverGroupType;
		}
		/// <summary>
		/// グループからサーバグループタイプを取得する。
		/// </summary>
		/// <param name="session">トランザクションオブジェクト。</param>
		/// <param name="serverGroup">サーバグループ情報。</param>
		/// <returns>サーバグループタイプ。不明時は0。</returns>
		public static ServerGroupType GetServerGroupType(Transaction session, Model.ServerGroup serverGroup)
		{
			if (null == serverGroup)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessageGroupNotFound));
			}
			ServerGroup daoGroup = session.GetDao<ServerGroup>();
			ServerGroupType serverGroupType = ServerGroupType.Unknown;
			if (serverGroup.Type == ServerGroupType.GeneralGroup)
			{
				serverGroupType = serverGroup.Type;
			}
			else if (serverGroup.Type == ServerGroupType.OperatingGroup)
			{
				// Same rules as the other overload, but child groups are read through the
				// session's DAO; CreateHostInfo uses this overload for the password rule.
				foreach (Model.ServerGroup group in daoGroup.Enumerate(serverGroup))
				{
					serverGroupType = group.Type;
					break;
				}
			}
			else
			{
				serverGroupType = serverGroup.Type;
			}
			return serverGroupType;
		}

		/// <summary>
		/// IPアドレスを補完する。 
		/// IPv6指定可能時で、IPアドレスだけIPv6アドレスである場合、IPバージョンを
		/// IPv6に変更する。
		/// </summary>
		/// <param name="ipDef">補完するIPアドレス</param>
		public static void Supplement(Model.IpAddressDefinition ipDef)
		{
			// Anything that is not an IPv4 address is treated as IPv6: the netmask is dropped and
			// a prefix length of 0 becomes 64, so an address given without a prefix lands in a
			// /64.
			if (ipDef == null || ipDef.IpAddress.AddressFamily == AddressFamily.InterNetwork)
			{
				return;
			}
			ipDef.IpVersion = IpVersionType.IPv6;
			ipDef.NetMask = null;
			if (ipDef.SubnetPrefixLength == 0)
			{
				ipDef.SubnetPrefixLength = 64;
			}
		}

		/// <summary>
		/// 指定したHostが所属しているオペレーティンググループの種別を取得します。
		/// </summary>
		/// <param name="session">トランザクションオブジェクト。</param>
		/// <param name="host">サーバ定義。</param>
		/// <param name="group">オペレーティンググループ。</param>
		/// <returns>取得したオペレーティンググループ種別。</returns>
		public static OperatingSystemType GetOSType(Transaction session, Model.ServerDefinition host, Model.ServerGroup group)
		{
			// Missing arguments give UnKnown rather than an exception.
			if (session == null || host == null || group == null)
			{
				return OperatingSystemType.UnKnown;
			}

			CustomProfile daoCustomProfile = session.GetDao<CustomProfile>();
			// The host's own OS custom setting wins, then the group's setting, and the group's
			// stored operating system type is used only when neither exists.
			Model.CustomProfile customProfile = daoCustomProfile.GetCustomProfile(host);
			if (customProfile.OsCustomSetting == null)
			{
				customProfile = daoCustomProfile.GetCustomProfile(group);
			}

			if (customProfile.OsCustomSetting == null)
			{
				return group.OperatingSystemType;
			}
			else
			{
				return customProfile.OsCustomSetting.OperatingSystemType;
			}
		}

	}
}
