using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using NetworkProfile = ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfile;
using MachineProfile = ZenvoNor.Model.MachineProfile;

namespace ZenvoNor.WebConnector.Logics.Impl.v20110902
{
   /// <summary>
   /// NIC ロジッククラス
   /// </summary>
   public class NetworkProfileLogic : LogicBase, ILogic
   {
      /// <summary>
      /// Profile 情報モデルからリストに変換します。
      /// </summary>
      /// <param name="machineProfile">マシン情報 Model</param>
      /// <param name="hostProfile">ホスト情報 Model</param>
      /// <param name="addressDefinitions">IP アドレス情報 Model</param>
      [SuppressMessage("Microsoft.Design", "CA1062:引数を null チェックしてください")]
      public IEnumerable<NetworkProfileBase> CreateNetworkProfilesFromCmdbModel(MachineProfile machineProfile,
                                                                                CustomProfile hostProfile,
                                                                                IEnumerable<IpAddressDefinition> addressDefinitions) {

         // ネットワークプロファイル、IP アドレス情報 Model を Web Connector モデルに変換
         return ConvertNetworkProfiles(machineProfile, hostProfile, addressDefinitions).OrderBy(e => e.Key).Select(e => e.Value);
      }

      /// <summary>
      /// <paramref name="addressDefinitions"/> の内容で <paramref name="networkProfiles"/> を更新します。
      /// </summary>
      /// <param name="networkProfiles">ネットワークプロファイル Model の Dictionary。キーは NIC 番号</param>
      /// <param name="addressDefinitions">IP アドレス情報 Model</param>
      internal void UpdateNetworkProfiles(Dictionary<int, NetworkProfileBase> networkProfiles,
                                          IEnumerable<IpAddressDefinition> addressDefinitions,
                                          bool createProfile) {

         // 必須テーブルへデータが登録されていない
         if (addressDefinitions.IsEmpty()) {
            // Nothing to add when there are no address rows, so profiles created later get only
            // the DHCP placeholder.
            return;
         }

         // Rows are grouped by NIC number so each NIC is looked up once and its addresses are
         // appended together.
         foreach (var grouping in addressDefinitions.ToLookup(e => e.NicNumber)) {

            // NIC 情報の取得もしくは作成
            NetworkProfileBase np = GetOrCreateNetworkProfile(networkProfiles, grouping.Key, grouping, createProfile);
            // Null means the NIC number is not positive, or the profile is absent and creation is
            // off; that group's addresses are dropped.
            if (np == null) {
               continue;
            }

            // IP アドレス情報
            foreach (IpAddressDefinition addr in grouping.OrderBy(e => e.NicIndex)) {
               // Addresses are appended in NicIndex order, so the list order follows the stored
               // index and not the row order.
               AddIPAddressDefinition(np, ConvertIPAddressDefinition(addr));
            }
         }
      }

      /// <summary>
      /// IP アドレス情報が未登録のネットワークプロファイルに DHCP 向けの IP アドレス情報を追加します。
      /// </summary>
      /// <param name="networkProfiles">ネットワークプロファイル Model の Dictionary。キーは NIC 番号</param>
      internal void AddDummyDhcpIPAddressDefinition(Dictionary<int, NetworkProfileBase> networkProfiles) {

         // IPアドレス情報
         foreach (NetworkProfileBase netprof in networkProfiles.Values) {
            // Every profile gets a fresh instance because the add may store it; sharing one object
            // would put it in several lists.
            IPAddressDefinition dummyDhcpIpAddrDef = CreateIPAddressDefinition();
            dummyDhcpIpAddrDef.Index = 0;
            // The literal "DHCP" stands in for an address and is only added when the profile has
            // no addresses yet.
            dummyDhcpIpAddrDef.IPAddress = "DHCP";
            AddIPAddressDefinitionIfEmpty(netprof, dummyDhcpIpAddrDef);
         }
      }

      /// <summary>
      /// <paramref name="machineProfile"/> の内容で <paramref name="networkProfiles"/> を更新します。
      /// </summary>
      /// <param name="networkProfiles">ネットワークプロファイル Model の Dictionary。キーは NIC 番号</param>
      /// <param name="machineProfile">マシン情報 Model</param>
      internal void UpdateNetworkProfiles(Dictionary<int, NetworkProfileBase> networkProfiles,
                                          MachineProfile machineProfile,
                                          bool createProfile) {
         if (machineProfile == null || machineProfile.NetworkProfiles.IsEmpty()) {
            return;
         }

         // MAC アドレス、ロジカルネットワーク情報
         foreach (var np in machineProfile.NetworkProfiles) {

            // NIC 情報の取得もしくは作成
            NetworkProfileBase dst = GetOrCreateNetworkProfile(networkProfiles, np.IndexId, np, createProfile);
            if (dst == null) {
               continue;
            }

            // Non-logical NICs still get a profile (it was created above) but keep their
            // LogicalNetwork unset.
            if (np.Type != NetworkType.Logical) {
               this.Logger.Warn("NIC{0} connected to {1} ({2}), not logical network.", np.IndexId, np.ConnectedDevice, np.Type);
               continue;
            }
            dst.LogicalNetwork = np.ConnectedDevice;
         }
      }

      /// <summary>
      /// <paramref name="hostProfile"/> の内容で <paramref name="networkProfiles"/> を更新します。
      /// </summary>
      /// <param name="networkProfiles">ネットワークプロファイル Model の Dictionary。キーは NIC 番号</param>
      /// <param name="hostProfile">ホスト情報 Model</param>
      internal void UpdateNetworkProfiles(Dictionary<int, NetworkProfileBase> networkProfiles,
                                          CustomProfile hostProfile,
                                          bool createProfile) {
         if (hostProfile == null || hostProfile.NetworkCustomDefinitions.IsEmpty()) {
            return;
         }
         // OsCustomSetting is read without a null check, so a host profile with network
         // definitions must carry OS settings.
         OperatingSystemType osType = hostProfile.OsCustomSetting.OperatingSystemType;

         // DNS/WINS 情報
         foreach (NetworkCustomDefinition ncd in hostProfile.NetworkCustomDefinitions) {

            // NIC 情報の取得もしくは作成
            NetworkProfileBase np = GetOrCreateNetworkProfile(networkProfiles, ncd.NicNumber, ncd, createProfile);
            if (np == null) {
               continue;
            }

            // The tertiary DNS server is copied only for the Linux family; WINS is copied only for
            // the Windows family and ignored otherwise.
            if (ncd.NameServerType == NameServerType.Dns) {
               np.PrimaryDNS = ncd.PrimaryIpAddress.SafeToString();
               np.SecondaryDNS = ncd.SecondaryIpAddress.SafeToString();
               if (osType.IsLinuxFamily()) {
                  np.TertiaryDNS = ncd.TertiaryIpAddress.SafeToString();
               }
            } else if (ncd.NameServerType == NameServerType.Wins &&
                       osType.IsWindowsFamily()) {
               np.PrimaryWINS = ncd.PrimaryIpAddress.SafeToString();
               np.SecondaryWINS = ncd.SecondaryIpAddress.SafeToString();
            }
         }
      }

      /// <summary>
      /// 指定した NIC 番号に対応するネットワークプロファイルを取得します。
      /// 未登録の場合、<paramref name="createProfile"/> が true なら新規プロファイルを登録します。
      /// false なら、<c>null</c> を返却します。
      /// </summary>
      /// <param name="networkProfiles">更新対象</param>
      /// <param name="nicNumber">NIC番号</param>
      /// <param name="obj">パース対象</param>
      /// <param name="createProfile">true: 新規プロファイル登録有り, false 登録無し</param>
      /// <returns><paramref name="networkProfiles"/> に登録されたネットワークプロファイル</returns>
      internal NetworkProfileBase GetOrCreateNetworkProfile(Dictionary<int, NetworkProfileBase> networkProfiles,
                                                            int nicNumber,
                                                            Object obj,
                                                            bool createProfile) {

         // NIC 番号が不正
         if (nicNumber <= 0) {
            // Zero and negative NIC numbers are skipped, not treated as errors; the caller's data
            // is logged at trace level only.
            this.Logger.Trace("Invalid NIC number (ignored): Index={0}, Value={1}", nicNumber, obj);
            return null;
         }

         // 指定した NiC 番号を持つネットワークプロファイルが無い場合、作成
         if (!networkProfiles.ContainsKey(nicNumber)) {
            // With creation off, only NICs already in the dictionary are updated, so this input
            // cannot add new NICs.
            if (!createProfile) {
               return null;
            }
            NetworkProfileBase np = CreateNetworkProfile();
            np.NicNumber = nicNumber;
            networkProfiles[nicNumber] = np;
         }

         return networkProfiles[nicNumber];
      }

      /// <summary>
      /// 複数の CMDB 情報(ネットワークプロファイル Model、IPアドレス情報 Model)をネットワークプロファイルリストに変換します。
      /// </summary>
      /// <param name="machineProfile">マシン情報 Model</param>
      /// <param name="hostProfile">ホスト情報 Model</param>
      /// <param name="addressDefinitions">IPアドレス情報 Model</param>
      internal Dictionary<int, NetworkProfileBase> ConvertNetworkProfiles(MachineProfile machineProfile,
                                                                          CustomProfile hostProfile,
                                                                          IEnumerable<IpAddressDefinition> addressDefinitions) {

         // IP アドレス情報から変換
         Dictionary<int, NetworkProfileBase> networkProfiles = new Dictionary<int, NetworkProfileBase>();
         // All three sources may create profiles here, so the NIC set is the union of addresses,
         // host and machine data.
         UpdateNetworkProfiles(networkProfiles, addressDefinitions, true);

         // ホスト情報変換
         UpdateNetworkProfiles(networkProfiles, hostProfile, true);

         // マシン情報変換
         UpdateNetworkProfiles(networkProfiles, machineProfile, true);

         // IPアドレス情報が未登録の場合は、DHCPアドレス情報を登録する
         AddDummyDhcpIPAddressDefinition(networkProfiles);

         return networkProfiles;
      }

      /// <summary>
      /// IP アドレス情報 Model を IP アドレス情報 Model に変換します。
      /// </summary>
      /// <param name="addr">変換対象</param>
      internal virtual IPAddressDefinition ConvertIPAddressDefinition(IpAddressDefinition addr) {
         IPAddressDefinition ret = CreateIPAddressDefinition();
         // Stored NicIndex is 1-based and the output Index is 0-based: NicIndex 1 becomes Index 0,
         // matching the DHCP placeholder.
         ret.Index = addr.NicIndex - 1;
         ret.IPAddress = addr.IpAddress.SafeToString();
         ret.SubnetMask = addr.NetMask.SafeToString();
         ret.DefaultGateway = addr.Gateway.SafeToString();
         ret.ManagementLan = addr.Monitoring;
         return ret;
      }

      /// <summary>
      /// IP アドレス情報を、ネットワークプロファイルに追加します。
      /// </summary>
      /// <param name="prof">ネットワークプロファイル</param>
      /// <param name="addr">IP アドレス情報</param>
      internal virtual void AddIPAddressDefinition(NetworkProfileBase prof, IPAddressDefinition addr) {
         ((NetworkProfile)prof).IPAddresses.Add(addr);
      }

      /// <summary>
      /// IP アドレス情報が未登録の場合に、ネットワークプロファイルに追加します。
      /// </summary>
      /// <param name="prof">ネットワークプロファイル</param>
      /// <param name="addr">IP アドレス情報</param>
      internal virtual void AddIPAddressDefinitionIfEmpty(NetworkProfileBase prof, IPAddressDefinition addr) {
         if (((NetworkProfile)prof).IPAddresses.IsNotEmpty()) {
            return;
         }
         AddIPAddressDefinition(prof, addr);
      }

      /// <summary>
      /// ネットワークプロファイルを初期化します。
      /// </summary>
      internal virtual NetworkProfileBase CreateNetworkProfile() {
         // The list is created up front because the add and empty checks cast and use IPAddresses
         // without a null check.
         return new NetworkProfile { IPAddresses = new IPAddressDefinitions() };
      }

      /// <summary>
      /// IP アドレス情報を初期化します。
      /// </summary>
      internal virtual IPAddressDefinition CreateIPAddressDefinition() {
         return new IPAddressDefinition();
      }
   }
}
