/*
 * Builds the network profile list for the newer model version by reusing the older logic's merge
 * steps in a different order. Virtual factory and add methods swap in the newer model types.
 * CreateNetworkProfilesFromCmdbModel2 first has the profile logic adjust the machine profile
 * against the machine configuration. ConvertNetworkProfiles2 then fills a dictionary keyed by NIC
 * number: the machine profile and MAC addresses may add NICs, while IP addresses and host settings
 * only enrich NICs that already exist. The casts in this class rely on the overrides making each
 * profile and address a Models20131013 type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using Models20131013 = ZenvoNor.WebConnector.Models.Common.v20131013;
using MachineProfile = ZenvoNor.Model.MachineProfile;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
   /// <summary>
   /// NIC ロジッククラス
   /// </summary>
   public class NetworkProfileLogic : v20110902.NetworkProfileLogic
   {
      /// <summary>
      /// 複数の CMDB 情報をネットワークプロファイルの Dictionary に変換します。
      /// </summary>
      /// <param name="machineProfile">マシン情報 Model</param>
      /// <param name="hostProfile">ホスト情報 Model</param>
      /// <param name="addressDefinitions">IP アドレス情報 Model</param>
      /// <param name="macAddresses">NIC 番号をキーとする MAC アドレス</param>
      [SuppressMessage("Microsoft.Design", "CA1062:引数を null チェックしてください")]
      internal Dictionary<int, NetworkProfileBase> ConvertNetworkProfiles2(MachineProfile machineProfile,
                                                                           CustomProfile hostProfile,
                                                                           IEnumerable<IpAddressDefinition> addressDefinitions,
                                                                           Dictionary<int, string> macAddresses) {
         // Only the first two steps pass true for createProfile, so the NIC set comes from the
         // machine profile and the MAC table; an address row or DNS/WINS entry for any other NIC
         // number is dropped. For example, with no machine profile NICs, MAC keys 1 and 2 and an
         // address row for NIC 3, the result holds NICs 1 and 2 only. The machine step creates a
         // profile even for a non-logical NIC, before its type is checked.
         Dictionary<int, NetworkProfileBase> networkProfiles = new Dictionary<int, NetworkProfileBase>();

         // マシン情報変換
         base.UpdateNetworkProfiles(networkProfiles, machineProfile, true);

         // マシン情報(NIC 情報、MAC アドレス) 変換
         UpdateNetworkProfiles(networkProfiles, macAddresses, true);

         // IP アドレス情報変換
         base.UpdateNetworkProfiles(networkProfiles, addressDefinitions, false);

         // ホスト情報変換
         base.UpdateNetworkProfiles(networkProfiles, hostProfile, false);

         // IPアドレス情報が未登録の場合は、DHCPアドレス情報を登録する
         AddDummyDhcpIPAddressDefinition(networkProfiles);
         // Each returned profile came from this class's CreateNetworkProfile and holds at least
         // one address entry, which is the DHCP entry when no address row matched its NIC number.
         return networkProfiles;
      }

      /// <summary>
      /// Profile 情報モデルからリストに変換します。
      /// </summary>
      /// <param name="machineProfile">マシンプロファイル情報モデル</param>
      /// <param name="machineConfiguration">マシンコンフィグレーション情報モデル</param>
      /// <param name="hostProfile">ホスト情報 Model</param>
      /// <param name="addressDefinitions">IP アドレス情報 Model</param>
      /// <param name="macAddresses">NIC 番号をキーとする MAC アドレス</param>
      [SuppressMessage("Microsoft.Design", "CA1062:引数を null チェックしてください")]
      public IEnumerable<NetworkProfileBase> CreateNetworkProfilesFromCmdbModel2(MachineProfile machineProfile,
                                                                                 MachineProfile machineConfiguration,
                                                                                 CustomProfile hostProfile,
                                                                                 IEnumerable<IpAddressDefinition> addressDefinitions,
                                                                                 Dictionary<int, string> macAddresses) {
         // プロファイルロジックを取得
         var logic = this.LogicFactory.Get<IProfileLogic>();

         // ネットワークプロファイルにシナリオファイルのエントリが存在している場合は削除
         logic.RemoveScenarioNetworkProfiles(machineProfile);

         // ネットワークプロファイルにマシンコンフィグレーションが持たない情報が存在している場合に削除
         logic.RemoveOrphanNetworkProfiles(machineProfile, machineConfiguration);
         // マシンプロファイル情報に不足している項目について
         // マシンコンフィグレーションから情報を補う
         logic.ComplementNetworkProfiles(machineProfile, machineConfiguration);

         // NIC 番号順に並べたネットワークプロファイルを返却
         return ConvertNetworkProfiles2(machineProfile, hostProfile, addressDefinitions, macAddresses).OrderBy(e => e.Key).Select(e => e.Value);
      }

      /// <summary>
      /// <paramref name="macAddresses"/> の内容で <paramref name="networkProfiles"/> を更新します。
      /// </summary>
      /// <param name="networkProfiles">ネットワークプロファイル Model の Dictionary。キーは NIC 番号</param>
      /// <param name="macAddresses">MAC アドレスのリスト</param>
      internal void UpdateNetworkProfiles(Dictionary<int, NetworkProfileBase> networkProfiles,
                                          Dictionary<int, string> macAddresses,
                                          bool createProfile) {
         // Keys at or below zero are skipped by GetOrCreateNetworkProfile, which logs the MAC
         // string as the ignored value.
         if (macAddresses.IsEmpty()) {
            return;
         }

         // MAC アドレス
         foreach (KeyValuePair<int, string> pair in macAddresses) {

            // NIC 情報の取得もしくは作成
            NetworkProfileBase np = GetOrCreateNetworkProfile(networkProfiles, pair.Key, pair.Value, createProfile);
            // With createProfile false, MAC entries for NIC numbers not yet in the dictionary are
            // ignored; ConvertNetworkProfiles2 passes true, so each positive key gets a profile.
            if (np == null) {
               continue;
            }

            // MACアドレス情報を登録
            ((Models20131013.NetworkProfile)np).MACAddress = pair.Value;
         }
      }

      /// <summary>
      /// IP アドレス情報 Model を IP アドレス情報 Model に変換します。
      /// </summary>
      /// <param name="addr">変換対象</param>
      internal override IPAddressDefinition ConvertIPAddressDefinition(IpAddressDefinition addr) {
         // The base conversion builds its result through the overridden CreateIPAddressDefinition,
         // so this cast holds; it also makes NicIndex zero-based, e.g. NicIndex 1 becomes Index 0.
         IPAddressDefinition ret = base.ConvertIPAddressDefinition(addr);
         Models20131013.IPAddressDefinition ipaddr = (Models20131013.IPAddressDefinition)ret;
         ipaddr.SubnetPrefixLength = addr.SubnetPrefixLength;
         // Replaces the IPv4 default set at creation with the row's own version, lowercased.
         ipaddr.IPVersion = addr.IpVersion.ToLowerString();
         return ret;
      }

      /// <summary>
      /// Both casts require the profile and address to come from this class's CreateNetworkProfile
      /// and CreateIPAddressDefinition.
      /// </summary>
      internal override void AddIPAddressDefinition(NetworkProfileBase prof, IPAddressDefinition addr) {
         ((Models20131013.NetworkProfile)prof).IPAddresses.Add((Models20131013.IPAddressDefinition)addr);
      }

      /// <summary>
      /// Used for the DHCP entry: a profile that already has any address keeps only its own
      /// entries.
      /// </summary>
      internal override void AddIPAddressDefinitionIfEmpty(NetworkProfileBase prof, IPAddressDefinition addr) {
         if (((Models20131013.NetworkProfile)prof).IPAddresses.IsNotEmpty()) {
            return;
         }
         AddIPAddressDefinition(prof, addr);
      }

      /// <summary>
      /// ネットワークプロファイルを初期化します。
      /// </summary>
      internal override NetworkProfileBase CreateNetworkProfile() {
         // The address list is created with the profile, so the Add and IsNotEmpty calls above
         // have a collection to work on.
         return new Models20131013.NetworkProfile { IPAddresses = new Models20131013.IPAddressDefinitions() };
      }

      /// <summary>
      /// IP アドレス情報を初期化します。
      /// </summary>
      internal override IPAddressDefinition CreateIPAddressDefinition() {
         // The DHCP entry keeps this IPv4 default, since only converted rows overwrite IPVersion.
         return new Models20131013.IPAddressDefinition { IPVersion = IpVersionType.IPv4.ToLowerString() };
      }
   }
}
