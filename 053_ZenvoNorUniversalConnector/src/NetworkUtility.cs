/*
 * Validates and prepares network configuration objects (port details, VLANs, private VLANs, IP
 * address pools, firewall settings, virtual tenant networks, routers) and provides IPv4 address
 * helpers. Most methods take a Transaction, get the DAOs they need from it and throw
 * ArgumentException on the first rule an input breaks. The DAO create, update and delete calls
 * here all sit in the IP address pool path: GenarateIpAddressPool validates each pool, then
 * CreateIpAddressPool or UpdateIpAddressPool, and deletes unmatched pools. The address helpers
 * GetNetMask, GetMaskNumber and AdjustIpAddress share the read-only netMasks table, where the
 * array index is the prefix length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using DevicePort = ZenvoNor.Model.DevicePort;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using License = ZenvoNor.Model.License;
    using Manager = ZenvoNor.Model.Manager;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// Stateless static helpers: the only shared data is the read-only netMasks table, so methods
    /// can be called in any order and from separate sessions.
    /// </summary>
    internal class NetworkUtility
    {
        /// <summary>
        /// 指定したセッションとポートオブジェクトからポートの詳細情報を作成します。
        /// </summary>
        /// <param name="session">セッション</param>
        /// <param name="port">ポートオブジェクト</param>
        /// <returns>ポートの詳細情報が格納されているオブジェクト</returns>
        public static PortDetail ConvertPortDetail(Transaction session, DevicePort port)
        {
            // The four DAOs are taken from the session even when port is null, because the null
            // check comes after them.
            Dao.Parts partDao = session.GetDao<Dao.Parts>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.DeviceVlan deviceVlanDao = session.GetDao<Dao.DeviceVlan>();
            Dao.DeviceVlanRelation deviceVlanRelationDao = session.GetDao<Dao.DeviceVlanRelation>();

            PortDetail detail = new PortDetail();

            // A null port returns an empty PortDetail instead of throwing, with DevicePort, Parts
            // and Machine left unset.
            if (port == null)
            {
                return detail;
            }

            detail.DevicePort = port;

            // Both loops exit with break, so only the first parts record of the port is used, and
            // only the first machine of that parts record; when the port has no parts, Parts and
            // Machine stay unset.
            foreach (var parts in partDao.Enumerate(port))
            {
                foreach (var machine in machineDao.Enumerate(parts))
                {
                    // Machine is set inside the inner loop, so a parts record with no machine
                    // leaves Machine unset while Parts is still filled in below.
                    detail.Machine = machine;

                    break;
                }

                detail.Parts = parts;

                break;
            }

            // Each VLAN attached to the port gets one entry, paired with the connection status of
            // its VLAN/port relation record.
            foreach (var vlan in deviceVlanDao.Enumerate(port))
            {
                var vlanStatus = deviceVlanRelationDao.Read(vlan.Identifier, port.Identifier);

                // A VLAN with no relation record for this port is reported as
                // BindStatus.NotConnected rather than being left out.
                if (vlanStatus == null)
                {
                    detail.VlanInfo.Add(vlan, BindStatus.NotConnected);
                }
                else
                {
                    detail.VlanInfo.Add(vlan, vlanStatus.ConnectionStatus);
                }
            }

            return detail;
        }

        /// <summary>
        /// Vlan IDの重複を検証します。
        /// 重複が存在すれば例外処理にする。
        /// </summary>
        /// <param name="session">DBセッション</param>
        /// <param name="vDSwitch">vDSwitch</param>
        /// <param name="vlanId">alan ID</param>
        public static void CheckVirutualPortGroupId(Transaction session, NetworkDevice vDSwitch, int vlanId)
        {
            Dao.PrivateVlan privateVlanDao = session.GetDao<Dao.PrivateVlan>();

            // The switch must exist and be of type vDSwitch before its private VLANs are read;
            // otherwise an ArgumentException names the missing or unusable device.
            if (vDSwitch == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                  "NetworkDevice"));
            }
            if (vDSwitch.Type != NetworkDeviceType.vDSwitch)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed,
                                  vDSwitch.Name));
            }

            // すでに登録されている指定されたvDSwitchのプライベートVlanからVLAN IDが重複しないかチェックする
            foreach (var privateVlanData in privateVlanDao.Enumerate(vDSwitch))
            {
                // The ID is compared with both the primary and secondary IDs of every private VLAN
                // on the switch; for example, 100 clashes with a private VLAN whose pair is
                // 100/101, because it equals the primary.
                if (vlanId == privateVlanData.PrimaryId || vlanId == privateVlanData.SecondaryId)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageProfileAlreadyUsed, "VLAN ID (" + vlanId + ")",
                        Resource.PrivateVLAN));
                }
            }
        }

        /// <summary>
        /// プライベートVLANのパラメータで、データの重複や入力制限に反していないか、確認する。
        /// </summary>
        /// <param name="session">DBセッション</param>
        /// <param name="vDSwitch">vDSwitch</param>
        /// <param name="privateVlan">privateVlan参照</param>
        public static void CheckPrivateVlanId(Transaction session, NetworkDevice vDSwitch, PrivateVlan privateVlan)
        {
            Dao.PrivateVlan privateVlanDao = session.GetDao<Dao.PrivateVlan>();
            Dao.DeviceVlan deviceVlanDao = session.GetDao<Dao.DeviceVlan>();

            // Counts Isolated private VLANs under the new entry's primary ID, including the new
            // entry itself; more than one is rejected.
            int isolatedCount = 0;

            if (vDSwitch == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                  "NetworkDevice"));
            }
            if (vDSwitch.Type != NetworkDeviceType.vDSwitch)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed,
                                  vDSwitch.Name));
            }
            if (privateVlan == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                  "PrivateVlan"));
            }

            // When the entry being checked is Isolated it counts as the first one, so any stored
            // Isolated VLAN with the same primary ID raises the count to 2.
            if (privateVlan.PrivateType == PrivateVlanType.Isolated)
            {
                isolatedCount++;
            }

            // すでに登録されている指定されたvDSwitchのプライベートVlanから名前、型、VLAN IDが重複しないかチェックする
            foreach (var privateVlanData in privateVlanDao.Enumerate(vDSwitch))
            {
                // 登録されているもののprimaryvlan id がisolatedならばisolatedを1つカウントアップする。
                if (privateVlan.PrimaryId == privateVlanData.PrimaryId &&
                    privateVlanData.PrivateType == PrivateVlanType.Isolated)
                {
                    // Example: new Isolated entry with primary 200 gives count 1; a stored
                    // Isolated entry with primary 200 raises it to 2, and the check below throws
                    // and reports that stored entry's primary ID.
                    isolatedCount++;
                }

                // The check runs inside the loop right after each increment, so it throws at the
                // first stored record that pushes the count above one instead of after counting
                // them all.
                if (isolatedCount > 1)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionAlreadyRegisteredIsolatedVlanType,
                                      privateVlanData.PrimaryId));
                }

                // A stored private VLAN with the same primary and the same secondary ID counts as
                // a duplicate; matching only one of the two IDs is allowed here.
                if (privateVlanData.PrimaryId == privateVlan.PrimaryId &&
                    privateVlanData.SecondaryId == privateVlan.SecondaryId)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
                }
            }

            // すでに登録されている指定されたvDSwitchのtrunk Vlanからprimary, secondary idが重複しないか確認する。
            foreach (var deviceVlan in deviceVlanDao.Enumerate(vDSwitch))
            {
                // Uses strict equality, so only device VLANs whose Type is exactly
                // PortBaseAndTrunk are compared; GenerateVLANDefinition instead tests whether all
                // those flag bits are set.
                if (deviceVlan.Type != VlanType.PortBaseAndTrunk)
                {
                    continue;
                }

                // vDSwitch内に入力したVLAN IDと同じものが登録されている場合は例外処理する
                if (privateVlan.PrimaryId == deviceVlan.VlanId || privateVlan.SecondaryId == deviceVlan.VlanId)
                {
                    // The message names the primary ID when it matches, and otherwise the
                    // secondary ID, which must be the one that matched for control to get here.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageProfileAlreadyUsed,
                        (privateVlan.PrimaryId == deviceVlan.VlanId
                              ? "Primary ID (" + privateVlan.PrimaryId + ")"
                              : "Secondary ID (" + privateVlan.SecondaryId + ")"), deviceVlan.Name));
                }
            }
        }

        /// <summary>
        /// ネットワーク情報からIPアドレスプールの文言チェックを実施し、
        /// 該当データ有り→更新処理、無しの場合は新規作成 残データは削除処理
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="network">ネットワーク情報</param>
        /// <param name="ipAddressPoolList">設定するIPアドレスプールリスト</param>
        public static void GenarateIpAddressPool(Transaction session, Network network, IList<IpAddressPool> ipAddressPoolList)
        {
            // A null network is rejected first, because the existing pools are read from it and
            // new pools take its Identifier.
            if (network == null)
            {
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Network"));
            }

            Dao.IpAddressPool ipPoolDao = session.GetDao<Dao.IpAddressPool>();
            // Copies the stored pools into a list; pools matched below are removed from it, so
            // what is left at the end is deleted.
            List<IpAddressPool> remainIpPoolList = new List<IpAddressPool>(ipPoolDao.Enumerate(network));
            IpAddressPool remainIpPool;

            //各データの文言チェックを実施
            foreach (IpAddressPool ipPool in ipAddressPoolList)
            {
                if (ipPool == null)
                {
                    continue;
                }

                // Each non-null pool is validated before any write for that pool, so an invalid
                // pool throws before it is written; writes already made for earlier pools in the
                // loop are not undone here.
                CheckIpAddressPool(ipPool);
                // Pools are matched by IP version only, and Find returns the first match; since a
                // matched pool is removed, a second input pool of the same version finds nothing
                // and is created as a new pool.
                remainIpPool = remainIpPoolList.Find(target => target.IpVersion == ipPool.IpVersion);

                // Example: stored IPv4 and IPv6 pools, input has only IPv4: the IPv4 pool is
                // updated and removed from the list, and the IPv6 pool is deleted at the end.
                if (remainIpPool == null)
                {
                    // ipPoolデータが無ければ新規作成処理
                    CreateIpAddressPool(session, network, ipPool);
                }
                else
                {
                    //該当データがあるならば上書き処理し、残リストから削除
                    UpdateIpAddressPool(session, ipPool, remainIpPool);
                    // Removing the match here stops the cleanup below from deleting it, including
                    // when UpdateIpAddressPool has already deleted a pool with no ranges.
                    remainIpPoolList.Remove(remainIpPool);
                }
            }

            // 該当データ無しは削除処理
            remainIpPoolList.ForEach(delegate(IpAddressPool ipPool)
            {
                // Stored pools whose IP version matched no input pool are deleted.
                ipPoolDao.Delete(ipPool);
            });
        }

        /// <summary>
        /// IPアドレスプールの新規作成処理
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="network">ネットワーク定義情報</param>
        /// <param name="ipPool">IPアドレスプール定義情報</param>
        private static void CreateIpAddressPool(Transaction session, Network network, IpAddressPool ipPool)
        {
            // A pool with no ranges is skipped without writing anything, so an empty input pool
            // with no stored match leaves no record at all.
            if (ipPool == null || ipPool.IpAddressRanges.Count == 0)
            {
                return;
            }

            // The new pool is tied to the network by copying the network's Identifier into the
            // input object itself before Create.
            ipPool.NetworkId = network.Identifier;
            Dao.IpAddressPool ipPoolDao = session.GetDao<Dao.IpAddressPool>();
            ipPoolDao.Create(ipPool);
        }

        /// <summary>
        /// IPアドレスプールの更新上書き処理
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="ipPool">IPアドレスプール定義情報</param>
        /// <param name="remainIpPool">現存データのIPアドレスプールデータ </param>
        private static void UpdateIpAddressPool(Transaction session, IpAddressPool ipPool, IpAddressPool remainIpPool)
        {
            // The stored pool is updated in place, so it keeps its own identity, network and IP
            // version, and only the fields copied below change.
            Dao.IpAddressPool ipPoolDao = session.GetDao<Dao.IpAddressPool>();
            Dao.IpAddressRange ipRangeDao = session.GetDao<Dao.IpAddressRange>();

            //現存するIpRangeデータを削除
            foreach (IpAddressRange remainIpRange in remainIpPool.IpAddressRanges)
            {
                // All stored ranges are deleted first, whatever happens next, so the input's
                // ranges replace them instead of being merged.
                ipRangeDao.Delete(remainIpRange);
            }

            // An input pool with no ranges deletes the stored pool as well, after its ranges were
            // removed above.
            if (ipPool == null || ipPool.IpAddressRanges.Count == 0)
            {
                //ipPoolが空ならば、ipPoolデータも削除
                ipPoolDao.Delete(remainIpPool);
                return;
            }

            // 現存するIpAddressPoolを更新
            remainIpPool.Name = ipPool.Name;
            remainIpPool.SubnetMask = ipPool.SubnetMask;
            remainIpPool.SubnetPrefixLength = ipPool.SubnetPrefixLength;
            remainIpPool.Gateway = ipPool.Gateway;
            // The range collection is replaced by the input's list, whose entries were validated
            // by CheckIpAddressRange; the stored ones were deleted above.
            remainIpPool.IpAddressRanges = ipPool.IpAddressRanges;
            ipPoolDao.Update(remainIpPool);
        }

        /// <summary>
        /// IPアドレスプール情報の文言チェック
        /// </summary>
        /// <param name="ipPool">IPアドレスプール定義情報</param>
        private static void CheckIpAddressPool(IpAddressPool ipPool)
        {
            // An IPv4 pool requires a subnet mask, and it must pass Utility.IsNetmask in its
            // string form; the prefix length is not checked for IPv4.
            if (ipPool.IpVersion == IpVersionType.IPv4)
            {
                //IPv4：subcetmask
                if (ipPool.SubnetMask == null || !Utility.IsNetmask(ipPool.SubnetMask.ToString()))
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageInputDataIsInvalid, @"SubNetMask"));
                }
            }
            // Separate if, not else-if, so a pool of any other version skips both the mask and the
            // prefix checks.
            if (ipPool.IpVersion == IpVersionType.IPv6)
            {
                //IPv6::prefix_length
                if (ipPool.SubnetPrefixLength < 0 || 128 < ipPool.SubnetPrefixLength)
                {
                    // IPv6 prefix lengths from 0 to 128 are accepted; for example, 64 passes and
                    // 129 throws.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageInputDataIsInvalid, @"SubnetPrefixLength"));
                }
            }

            // gateway :option
            if (ipPool.Gateway != null && !IsMatchIpVersion(ipPool.Gateway, ipPool.IpVersion))
            {
                // The gateway is optional, but when set it must belong to the pool's address
                // family.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, @"Default GateWay : " + ipPool.Gateway));
            }

            // ipアドレス情報の文言チェック
            List<IpAddressRange> usedRangeList = new List<IpAddressRange>();
            // Null ranges are skipped without error and are not added to the list used for
            // comparison.
            foreach (IpAddressRange ipRange in ipPool.IpAddressRanges)
            {
                if (ipRange == null)
                {
                    continue;
                }

                // Each range is compared with the earlier non-null ranges before its own fields
                // are validated.
                foreach (IpAddressRange usedrange in usedRangeList)
                {
                    // Range names must be unique within a pool, ignoring case, so "Web" and "web"
                    // are duplicates.
                    if (ipRange.Name.Equals(usedrange.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageExistsDuplicate, @"Range Name : " + ipRange.Name));
                    }

                    // At most one range per pool may carry the Unknown flag; a second one throws
                    // even when the names differ.
                    if ((ipRange.Type & IpAddressRangeType.Unknown) == IpAddressRangeType.Unknown
                        && (usedrange.Type & IpAddressRangeType.Unknown) == IpAddressRangeType.Unknown)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageExistsDuplicate, "Range Type : " + ipRange.Type));
                    }
                }
                // A range is added to the comparison list only after it passes its own validation,
                // so later ranges are compared only with ranges that passed.
                CheckIpAddressRange(ipRange, ipPool.IpVersion);
                usedRangeList.Add(ipRange);
            }
        }

        /// <summary>
        /// IPアドレスレンジ情報の文言チェック
        /// </summary>
        /// <param name="ipRange">IPアドレスレンジ定義情報</param>
        /// <param name="ipVersion">OSで使われているIPバージョン</param>
        private static void CheckIpAddressRange(IpAddressRange ipRange, IpVersionType ipVersion)
        {
            // name:必須
            if (string.IsNullOrEmpty(ipRange.Name) || !Utility.StringChecke(Utility.StringCheckType.IpRangeName, ipRange.Name))
            {
                // The name is required and must pass the IpRangeName string check.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "IpAddressRange"));
            }

            // StartAddress必須
            if (ipRange.StartAddress == null || !IsMatchIpVersion(ipRange.StartAddress, ipVersion))
            {
                // The start address is required and must belong to the pool's address family.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "Start Address"));
            }

            // Unknownの場合EndAddressは必須
            if ((ipRange.Type & IpAddressRangeType.Unknown) == IpAddressRangeType.Unknown &&
                ipRange.EndAddress == null)
            {
                // An end address is required only for ranges with the Unknown flag; other ranges
                // may leave it null.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "End Address"));
            }

            // EndAddressのIPバージョンチェック
            if (ipRange.EndAddress != null && !IsMatchIpVersion(ipRange.EndAddress, ipVersion))
            {
                // An end address, when given, must belong to the same family as the pool.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "End Address"));
            }

            // Typeがv4だが、StartAddressがIPv6はエラー
            if ((ipRange.Type & IpAddressRangeType.Ipv4) == IpAddressRangeType.Ipv4 &&
                IsMatchIpVersion(ipRange.StartAddress, IpVersionType.IPv6))
            {
                // A range flagged Ipv4 may not start with an IPv6 address.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "Range Type"));
            }

            // 公開IP StartAddress はV6はエラー
            if (ipVersion == IpVersionType.IPv6 && ipRange.PublicStartAddress != null)
            {
                // Public start addresses are not allowed in an IPv6 pool, and in other pools they
                // must be IPv4.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "Public Start Address"));
            }
            if (ipRange.PublicStartAddress != null && !IsMatchIpVersion(ipRange.PublicStartAddress, IpVersionType.IPv4))
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "Public Start Address"));
            }

            // 公開IP　EndAddress はV6はエラー
            if (ipVersion == IpVersionType.IPv6 && ipRange.PublicEndAddress != null)
            {
                // Public end addresses follow the same rule as public start addresses: not allowed
                // in an IPv6 pool, and IPv4 only otherwise.
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "Public End Address"));
            }
            if (ipRange.PublicEndAddress != null && !IsMatchIpVersion(ipRange.PublicEndAddress, IpVersionType.IPv4))
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "Public End Address"));
            }
        }

        /// <summary>
        /// VLAN定義情報のリストをチェック&DBにセットするリストにマージしたリストを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="vlanDefinitionList">vlandefinition</param>
        /// <returns>マージ後のリスト</returns>
        public static IEnumerable<VlanDefinition> GenerateVLANDefinition(Transaction session, IList<VlanDefinition> vlanDefinitionList)
        {
            // Despite the name, nothing is merged with stored data: the result holds the input
            // definitions in their order, each one having passed the checks below.
            List<VlanDefinition> mergeVlanDefinitionList = new List<VlanDefinition>();

            //比較データがなければ早期リターンする。
            if (vlanDefinitionList == null || vlanDefinitionList.Count == 0)
            {
                // Null or empty input returns an empty list before any DAO is obtained.
                return mergeVlanDefinitionList;
            }

            //DBから取得するデータ
            Dao.NetworkDevice dnDao = session.GetDao<Dao.NetworkDevice>();
            Dao.DeviceVlan deviceVlanDao = session.GetDao<Dao.DeviceVlan>();

            //ServiceInterfaceの処理内で利用するデータ
            List<VlanDefinition> isolatedVlanDefList = new List<VlanDefinition>();
            List<NetworkDevice> existVDSwitchList = new List<NetworkDevice>();
            List<string> usedNameList = new List<string>();
            string currentSwitchName = "";

            // Only existing vDSwitches are kept; they are used to check pSwitch names and VLAN ID
            // clashes below.
            IEnumerable<NetworkDevice> netdevList = dnDao.Enumerate();
            foreach (NetworkDevice item in netdevList)
            {
                if (item.Type == NetworkDeviceType.vDSwitch)
                {
                    existVDSwitchList.Add(item);
                }
            }


            // Checks are kept in three local lists and one string: earlier Isolated definitions,
            // names already used by pSwitch/vDSwitch definitions, and the switch name set by the
            // last non-Isolated definition that had one.
            foreach (VlanDefinition vlanDefinition in vlanDefinitionList)
            {
                // An Isolated definition is compared only with earlier Isolated definitions on the
                // same switch name: the name and the primary ID must both be new. It does not add
                // to usedNameList and does not change currentSwitchName.
                if (vlanDefinition.Type == VlanType.Isolated)
                {
                    //Isolated info
                    foreach (VlanDefinition reg in isolatedVlanDefList)
                    {
                        if (vlanDefinition.SwitchName == reg.SwitchName)
                        {
                            //NameとVlanIDのチェック
                            if (vlanDefinition.Name == reg.Name)
                            {
                                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageAlreadyRegistered, vlanDefinition.Name));
                            }
                            if (vlanDefinition.PrimaryId == reg.PrimaryId)
                            {
                                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageAlreadyRegistered, vlanDefinition.PrimaryId));
                            }
                        }
                    }
                    // Isolated definitions are recorded here for comparison with later Isolated
                    // ones.
                    isolatedVlanDefList.Add(vlanDefinition);
                }
                else if (vlanDefinition.SwitchType == NetworkDeviceType.pSwitch)
                {
                    //pSwitchの名前はユニークであること。pSwitchには名前を付けられない。
                    if (!string.IsNullOrEmpty(vlanDefinition.SwitchName) && !string.IsNullOrEmpty(currentSwitchName) &&
                        !currentSwitchName.Equals(vlanDefinition.SwitchName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // All non-Isolated definitions that give a switch name must give the same
                        // one, ignoring case; for example, "SW1" then "sw1" passes, and a later
                        // "SW2" throws. A definition with an empty switch name is not checked.
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotUsed, vlanDefinition.SwitchName));
                    }
                    // The name lookup is case-sensitive, and pSwitch and vDSwitch definitions
                    // share usedNameList, so the two kinds cannot reuse each other's names.
                    if (usedNameList.Contains(vlanDefinition.Name))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageAlreadyRegistered, vlanDefinition.Name));
                    }
                    // A pSwitch definition may not use the exact name of an existing vDSwitch.
                    foreach (NetworkDevice netdev in existVDSwitchList)
                    {
                        if (vlanDefinition.SwitchName == netdev.Name)
                        {
                            throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessageAlreadyRegistered, vlanDefinition.SwitchName));
                        }
                    }
                    usedNameList.Add(vlanDefinition.Name);
                }
                else if (vlanDefinition.SwitchType == NetworkDeviceType.vDSwitch)
                {
                    // attach可否：vSwitchが登録されていない場合
                    if (existVDSwitchList.Count == 0)
                    {
                        // A vDSwitch definition is rejected when no vDSwitch exists at all.
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkDevice"));
                    }
                    if (!string.IsNullOrEmpty(vlanDefinition.SwitchName) && !string.IsNullOrEmpty(currentSwitchName) &&
                        !currentSwitchName.Equals(vlanDefinition.SwitchName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotUsed, vlanDefinition.SwitchName));
                    }
                    //pSwitchの名前、vDSwitch名前はユニークであること。pSwitchには名前を付けられない。
                    if (usedNameList.Contains(vlanDefinition.Name))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageAlreadyRegistered, vlanDefinition.Name));
                    }
                    // Only the existing vDSwitch with the exact switch name is checked; a name
                    // that matches none passes this loop without any ID check.
                    foreach (NetworkDevice item in existVDSwitchList)
                    {
                        // switchのチェック
                        // （switchが重複していること）
                        if (vlanDefinition.SwitchName != item.Name)
                        {
                            continue;
                        }
                        // （VLAN定義のtypeがprivateまたはtrunkの場合はスルーする）
                        if ((vlanDefinition.Type & VlanType.Private) == VlanType.Private ||
                            (vlanDefinition.Type & VlanType.Trunk) == VlanType.Trunk)
                        {
                            // Definitions with the Private or Trunk flag skip the ID clash check.
                            continue;
                        }
                        // vDSwitchとVLANの紐づきを抽出
                        Dictionary<string, DeviceVlan> deviceTrunkAndPrivateVlanDictionary = new Dictionary<string, DeviceVlan>();
                        // Collects the switch's VLANs that have all the PortBaseAndTrunk flag bits
                        // set, keeping the first VLAN for each name.
                        IEnumerable<DeviceVlan> deviceVlanList = deviceVlanDao.Enumerate(item);
                        foreach (DeviceVlan deviceVlan in deviceVlanList)
                        {
                            if ((deviceVlan.Type & VlanType.PortBaseAndTrunk) != VlanType.PortBaseAndTrunk)
                            {
                                continue;
                            }
                            // ContainsKey keeps a second VLAN with the same name from making
                            // Dictionary.Add throw; the later one is ignored.
                            if (!deviceTrunkAndPrivateVlanDictionary.ContainsKey(deviceVlan.Name))
                            {
                                deviceTrunkAndPrivateVlanDictionary.Add(deviceVlan.Name, deviceVlan);
                            }
                        }
                        // attach可否：vSwitch内に入力したVLAN IDと同じものが登録されている場合は例外処理する
                        if (!deviceTrunkAndPrivateVlanDictionary.ContainsKey(vlanDefinition.Name))
                        {
                            // The ID check runs only when the definition's name is not already a
                            // VLAN on the switch, so reusing an existing name may keep its ID.
                            // Example: the switch has "web" with ID 10; "app" with primary 10
                            // throws, "web" with primary 10 passes.
                            foreach (DeviceVlan deviceVlan in deviceTrunkAndPrivateVlanDictionary.Values)
                            {
                                if (vlanDefinition.PrimaryId == deviceVlan.VlanId)
                                {
                                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageAlreadyRegistered, vlanDefinition.PrimaryId));
                                }
                            }
                        }
                    }
                    // The vDSwitch definition's name is recorded only after all its checks pass.
                    usedNameList.Add(vlanDefinition.Name);
                }

                // Non-Isolated definitions that give a switch name set the name later definitions
                // must match; this runs after the checks, so the first such definition sets it.
                if (vlanDefinition.Type != VlanType.Isolated)
                {
                    if (!string.IsNullOrEmpty(vlanDefinition.SwitchName))
                    {
                        currentSwitchName = vlanDefinition.SwitchName;
                    }
                }
                // Definitions of any other switch type that are not Isolated reach this point with
                // only the switch name tracking applied.
                mergeVlanDefinitionList.Add(vlanDefinition);
            }

            return mergeVlanDefinitionList;
        }

        /// <summary>
        /// ファイアウォール定義情報のリストをチェック&DBにセットするリストにマージしたリストを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="firewallSettingList">firewallsetting</param>
        /// <returns>マージ後のリスト</returns>
        public static IEnumerable<FirewallSetting> GenerateFirewallSetting(Transaction session, IList<FirewallSetting> firewallSettingList)
        {
            // The result has one entry per input setting, in the same order.
            List<FirewallSetting> mergeFirewallSettingList = new List<FirewallSetting>();

            foreach (FirewallSetting firewallSetting in firewallSettingList)
            {
                if (firewallSetting == null || string.IsNullOrEmpty(firewallSetting.FirewallName))
                {
                    // A null or nameless setting is replaced by an empty FirewallSetting instead
                    // of being dropped, so list positions are kept.
                    mergeFirewallSettingList.Add(new FirewallSetting());
                    continue;
                }

                // FirewallProfileのIDのチェック
                List<Guid> ids = new List<Guid>();
                // Profile identifiers seen so far within one setting are kept here; the list
                // starts again for each setting.
                foreach (FirewallProfile fprof in firewallSetting.FirewallProfiles)
                {
                    // An empty Guid is never a duplicate, so several new, unsaved profiles can
                    // share it.
                    if (fprof.Identifier != Guid.Empty && ids.Contains(fprof.Identifier))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionExistSameFirewallProfile, fprof.Name));
                    }
                    // Only non-direct profiles record their identifier, so a later profile with
                    // the same identifier as a direct one is not caught.
                    if (!fprof.DirectFlag)
                    {
                        ids.Add(fprof.Identifier);
                        continue;
                    }

                    // ダイレクト指定の場合、IPアドレスをマスク付きに補完
                    foreach (PacketFilteringProfile pfilter in fprof.PacketFilteringProfiles)
                    {
                        // Direct profiles have the source and destination of each packet filter
                        // normalized by AdjustIpAddress, which changes the filter objects in place
                        // and throws for text that does not parse.
                        pfilter.SourceIpAddress = AdjustIpAddress(pfilter.SourceIpAddress);
                        pfilter.DestinationIpAddress = AdjustIpAddress(pfilter.DestinationIpAddress);
                    }
                }

                // The caller's own setting object is added, carrying the normalized addresses.
                mergeFirewallSettingList.Add(firewallSetting);
            }

            return mergeFirewallSettingList;
        }

        /// <summary>
        /// VirtualBridgeDefinitionリストをチェック&DBにセットするリストにマージしたリストを返す。
        /// </summary>
        /// <param name="vtnSetting">VirtualTenantNetworkSetting</param>
        /// <returns>マージ後のリスト</returns>
        public static VirtualTenantNetworkSetting GenerateVirtualTenantNetworkSetting(VirtualTenantNetworkSetting vtnSetting)
        {
            // A null setting or one with no controller name returns null instead of throwing.
            if (vtnSetting == null || string.IsNullOrEmpty(vtnSetting.ControllerName))
            {
                return null;
            }

            // The network name is optional, but when given it must pass the VtnName check; the
            // reported message is the too-long one for any failure.
            if (!string.IsNullOrEmpty(vtnSetting.VirtualTenantNetworkName) &&
                !Utility.StringChecke(Utility.StringCheckType.VtnName, vtnSetting.VirtualTenantNetworkName))
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessageDataIsTooLong, vtnSetting.VirtualTenantNetworkName));
            }

            // This list is used only to find duplicates, and the caller's setting is returned as
            // it was.
            List<VirtualBridgeDefinition> vbrDefList = new List<VirtualBridgeDefinition>();

            foreach (VirtualBridgeDefinition vbrDef in vtnSetting.VirtualBridgeDefinitions)
            {
                if (!Utility.StringChecke(Utility.StringCheckType.VtnName, vbrDef.Name))
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageDataIsTooLong, vbrDef.Name));
                }
                // Bridge definitions must differ both in name (case-sensitive) and in VLAN ID; for
                // example, bridges "a"/10 and "b"/10 clash on the ID.
                if (vbrDefList.Exists(vbr => vbr.Name.Equals(vbrDef.Name) || vbr.VlanId == vbrDef.VlanId))
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionExistSameVirtualBridgeDefinition, vbrDef.Name, vbrDef.VlanId));
                }

                vbrDefList.Add(vbrDef);
            }

            return vtnSetting;
        }

        /// <summary>
        /// PFC上に仮想ルータが存在しない時に対象仮想ルータの情報が登録されていないか確認
        /// 仮想ルータの情報をチェック&DBにセットするリストにマージしたリストを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="routerDefList">仮想ルータ定義情報のリスト</param>
        /// <param name="existPfc">PFC上に仮想ルータが存在しているか</param>
        /// <returns>マージ後のリスト</returns>
        public static IEnumerable<RouterDefinition> GenerateRouterDefinitions(Transaction session, IEnumerable<RouterDefinition> routerDefList, bool existPfc)
        {
            Dao.NetworkDevice dnDao = session.GetDao<Dao.NetworkDevice>();
            // Existing routers are loaded once so that each definition can be compared with them
            // by name.
            List<NetworkDevice> existRouterList = new List<NetworkDevice>(dnDao.Enumerate(NetworkDeviceType.Router));
            List<RouterDefinition> mergeRouterDefinitionList = new List<RouterDefinition>();

            foreach (RouterDefinition routerDef in routerDefList)
            {
                // Definitions without a name are skipped and left out of the result.
                if (string.IsNullOrEmpty(routerDef.Name))
                {
                    continue;
                }

                // Router names are matched ignoring case; only routers not yet stored need the PFC
                // flag and the name check.
                if (!existRouterList.Exists(router => router.Name.Equals(routerDef.Name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    if (!existPfc)
                    {
                        // A router that is not yet stored can be accepted only when existPfc is
                        // true.
                        throw new ArgumentException(Resource.ArgumentExceptionNoSettingPfc);
                    }

                    if (!string.IsNullOrEmpty(routerDef.Name) &&
                        !Utility.StringChecke(Utility.StringCheckType.VtnName, routerDef.Name))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, routerDef.Name));
                    }
                }

                // Interface and routing entries are checked for duplicates only within one router
                // definition, not across routers.
                List<NetworkProfile> uniqueRouterIF = new List<NetworkProfile>();
                foreach (NetworkProfile routerIF in routerDef.InterfaceList)
                {
                    if (!Utility.StringChecke(Utility.StringCheckType.VtnName, routerIF.Name))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, routerIF.Name));
                    }
                    if (routerIF.Netmask != null && !Utility.IsNetmask(routerIF.Netmask.ToString()))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, routerIF.Netmask));
                    }
                    // The interface's Address field is validated as a MAC address, and IpAddress
                    // is compared separately for duplicates below.
                    if (!string.IsNullOrEmpty(routerIF.Address) && !Utility.IsMACAddress(routerIF.Address))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, routerIF.Address));
                    }
                    if (!Utility.StringChecke(Utility.StringCheckType.VtnName, routerIF.ConnectedDevice))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, routerIF.ConnectedDevice));
                    }

                    // Two interfaces clash when they share a name ignoring case, an IP address, or
                    // a non-empty MAC address ignoring case; a null IP or empty MAC on an earlier
                    // interface never clashes.
                    if (uniqueRouterIF.Exists(rtIF => rtIF.Name.Equals(routerIF.Name, StringComparison.CurrentCultureIgnoreCase)
                        || (rtIF.IpAddress != null && rtIF.IpAddress.Equals(routerIF.IpAddress)) ||
                        (!string.IsNullOrEmpty(rtIF.Address) && string.Equals(rtIF.Address, routerIF.Address, StringComparison.CurrentCultureIgnoreCase))))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionExistSameInterface, routerIF.Name, routerIF.IpAddress, routerIF.Address));
                    }

                    uniqueRouterIF.Add(routerIF);
                }

                List<RoutingDefinition> uniqueRouterRT = new List<RoutingDefinition>();
                foreach (RoutingDefinition routerRT in routerDef.RoutingList)
                {
                    if (routerRT.Netmask != null && !Utility.IsNetmask(routerRT.Netmask.ToString()))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageDataIsTooLong, routerRT.Netmask));
                    }

                    // Routes clash when their destination addresses are equal; a route with a null
                    // destination never clashes with a later one.
                    if (uniqueRouterRT.Exists(routing => routing.DestinationAddress != null && routing.DestinationAddress.Equals(routerRT.DestinationAddress)))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionExistSameRouting, routerRT.DestinationAddress));
                    }

                    uniqueRouterRT.Add(routerRT);
                }
                // The caller's definition object is added unchanged once all its interfaces and
                // routes pass.
                mergeRouterDefinitionList.Add(routerDef);
            }

            return mergeRouterDefinitionList;
        }

        /// <summary>
        /// 利用可能なネットワークを取得する。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="type">Type</param>
        /// <param name="targetId">ターゲットID</param>
        /// <returns>指定した条件に該当するネットワークのリスト</returns>
        public static IEnumerable<Network> EnumerateAvailableNetworkByTragetId(Transaction session, ElementType type, Guid targetId)
        {
            Dao.Network networkDao = session.GetDao<Dao.Network>();

            // Keyed by network Identifier, so a network returned by both queries below is listed
            // once.
            Dictionary<Guid, Network> networkDic = new Dictionary<Guid, Network>();
            foreach (Network network in networkDao.EnumeratePublicResource())
            {
                // Direct networks are left out of both the public and the tenant results.
                if (!network.DirectFlag && !networkDic.ContainsKey(network.Identifier))
                {
                    networkDic.Add(network.Identifier, network);
                }
            }

            // With an empty target ID, only the public networks are returned.
            if (targetId == Guid.Empty)
            {
                return networkDic.Values;
            }

            // targetIdのCMDBデータが引けなくても共通リソースのみを返す
            string tenantId = ProfileUtility.GetTenantIdByTargetId(session, targetId, type);
            // When no tenant can be found for the target, the public networks are still returned
            // instead of an error.
            if (string.IsNullOrEmpty(tenantId))
            {
                return networkDic.Values;
            }

            ServerGroup tenant = ProfileUtility.GetTenant(session, tenantId);
            if (tenant == null)
            {
                return networkDic.Values;
            }

            // Networks from the tenant's Extended resource pool are added to the public ones.
            foreach (Network network in networkDao.EnumerateInTenant(tenant, ResourcePoolType.Extended))
            {
                if (!network.DirectFlag && !networkDic.ContainsKey(network.Identifier))
                {
                    networkDic.Add(network.Identifier, network);
                }
            }

            // The returned collection is the dictionary's value view, not a separate copy.
            return networkDic.Values;
        }

        /// <summary>
        /// 指定したIPアドレスとサブネットマスクを元にネットワークアドレスを算出して返却する。
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="submask">サブネットマスク</param>
        /// <returns>ネットワークアドレス</returns>
        public static IPAddress GetNetAddress(IPAddress ipAddress, IPAddress submask)
        {
            byte[] ips = ipAddress.GetAddressBytes();
            byte[] masks = submask.GetAddressBytes();

            for (int i = 0; i < ips.Length; i++)
            {
                ips[i] = (byte)(ips[i] & masks[i]);
            }

            // The masked bytes are written into the array returned by GetAddressBytes and then
            // turned into a new IPAddress.
            return new IPAddress(ips);
        }

        /// <summary>
        /// 指定したIPアドレスから、対応する（1の並びの）ネットマスクビット数を返却する。
        /// ただし、「1の並びのネットマスク形式」でないIPアドレスを渡された場合は-1を返す。
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <returns>ネットマスクビット数</returns>
        public static int GetMaskNumber(IPAddress ipAddress)
        {
            // Array.IndexOf compares with IPAddress.Equals, so the result is the index of an equal
            // entry in netMasks, which is its prefix length; a mask with no equal entry returns
            // -1.
            return Array.IndexOf(netMasks, ipAddress);
        }

        /// <summary>
        /// 指定したサブネットマスクビット数から、対応するネットマスクIPアドレスを返却する。
        /// ただし、「prefix」が「ネットマスクビット長 未満、かつ以上」でない場合はネットマスク32ビット数 を返す。
        /// </summary>
        /// <param name="prefix">サブネットマスクビット数</param>
        /// <returns>ネットマスク IPアドレス</returns>
        public static IPAddress GetNetMask(int prefix)
        {
            // A prefix below 0 or beyond the table's last index gets the last entry, the full
            // mask; for example, 40 or -1 both return netMasks[32], because the table has 33
            // entries.
            if (prefix < 0 || netMasks.Length <= prefix)
            {
                return netMasks[netMasks.Length - 1];
            }

            return netMasks[prefix];
        }

        /// <summary>
        /// プライベートネットワーク帯域の範囲内かどうか
        /// </summary>
        /// <param name="startIpAddress">開始IPアドレス</param>
        /// <param name="endIpAddress">終了IPアドレス</param>
        /// <returns>true:プライベートネットワーク帯域内 false:プライベートネットワーク帯域外</returns>
        public static bool IsPermissionRange(IPAddress startIpAddress, IPAddress endIpAddress)
        {
            // A range with no end address counts as allowed.
            if (endIpAddress == null)
            {
                return true;
            }

            // Both addresses are converted with Utility.IPAddressToUint and compared as unsigned
            // numbers.
            uint sip = ZenvoNor.Utility.IPAddressToUint(startIpAddress);
            uint eip = ZenvoNor.Utility.IPAddressToUint(endIpAddress);

            // The unsigned subtraction wraps when the end is below the start, so a reversed range
            // fails; for example, an end 5 below the start gives 4294967291, above 2147483647, and
            // returns false, while a difference of 254 returns true.
            return (eip - sip) <= UInt32.MaxValue / 2;
        }

        
        /// <summary>
        /// IpAddress型のIPアドレスがネットマスクビット数を持たない場合は「0」を付与した文字列を返す。
        /// </summary>
        /// <param name="ipAddressString">文字列に変換したIpAddress型変数</param>
        /// <returns>IPアドレスの文字列</returns>
        public static string AdjustIpAddress(string ipAddressString)
        {
            // Null or empty text is passed back as it is.
            if (string.IsNullOrEmpty(ipAddressString))
            {
                return ipAddressString;
            }

            // CIDR
            if (ipAddressString.Contains("/"))
            {
                // CIDR text is split at '/'; the address part must parse, and anything after a
                // second '/' is ignored.
                string[] ipAddress = ipAddressString.Split('/');
                if (ipAddress.Length < 2)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
                }

                IPAddress ip = null;
                if (!IPAddress.TryParse(ipAddress[0], out ip))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
                }

                int prefix = 0;
                // The prefix must be an integer smaller than the 33 entries of netMasks.
                if (!int.TryParse(ipAddress[1], out prefix) || netMasks.Length <= prefix)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
                }

                return string.Format("{0}/{1}", GetNetAddress(ip, GetNetMask(prefix)), prefix);
            }

            // ハイフンあり
            if (ipAddressString.Contains("-"))
            {
                // Range text is split at '-', and only the first two parts are used.
                string[] ipAddress = ipAddressString.Split('-');
                if (ipAddress.Length < 2)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
                }

                IPAddress stIp = null;
                if (!IPAddress.TryParse(ipAddress[0], out stIp))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
                }

                IPAddress edIp = null;
                if (!IPAddress.TryParse(ipAddress[1], out edIp))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
                }

                if (ZenvoNor.Utility.IPAddressToUint(edIp) < ZenvoNor.Utility.IPAddressToUint(stIp))
                {
                    return string.Format("{0}-{1}", edIp, stIp);
                }
                else
                {
                    return string.Format("{0}-{1}", stIp, edIp);
                }
            }

            // ハイフンなしの場合
            IPAddress ipObj = null;
            // A single address must parse as an IPAddress.
            if (!IPAddress.TryParse(ipAddressString, out ipObj))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, ipAddressString));
            }

            // A single address that parses is returned as the original text, without any prefix
            // added.
            return ipAddressString;
        }

        /// <summary>
        /// ハードウェアリソースのライセンスを確認を行うためのメソッド
        /// </summary>
        /// <param name="session">トランザクションセッション</param>
        /// <param name="license">ライセンス情報クラス</param>
        /// <param name="eventData">実行　プラグインのイベント情報</param>
        /// <param name="isZeroPermitted">ライセンス数0を許可するかどうか</param>
        public static void ConfirmHardwareLicense(Transaction session, HardwareLicense license, UniversalConnectorEvent eventData, bool isZeroPermitted)
        {
            try
            {
                Dao.License licenseDao = session.GetDao<Dao.License>();
                License permittedLicense = licenseDao.GetTotalLicense();
                // The total licensed amount is read through the license DAO, and Confirm does the
                // check against the hardware license asked for.
                permittedLicense.Confirm(license, isZeroPermitted);
            }
            catch (LicenseException e)
            {
                //LicenseException ライセンス違反の場合に専用のイベントを登録する
                ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.ActError,
                    string.Format(CultureInfo.CurrentCulture, e.Message.ToString()));
                // License violations are written as an information log at ActError level with the
                // exception message, then rethrown to the caller.
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure, including a failure to read the license, is written as an
                // action exception log and rethrown; the LicenseException catch has to come first
                // so that it is not taken by this general one.
                ManagementLog.ActionExceptionLog(EventHistoryLevel.ActError, eventData.ID, e);
                throw e;
            }
        }

        /// <summary>
        /// 仮想テナントネットワーク情報にデスティネーションマネージャ情報を設定する
        /// </summary>
        /// <param name="dao">Managerデータアクセスオブジェクト</param>
        /// <param name="vtn">対象の仮想テナントネットワーク</param>
        public static void SetDestinationManagerData(Dao.Manager dao, VirtualTenantNetwork vtn)
        {
            // Only the first manager returned for the network is used.
            List<Manager> managerList = new List<Manager>(dao.Enumerate(vtn));

            // With no manager, DestinationManager is left as it was.
            if (managerList.Count <= 0)
            {
                return;
            }

            vtn.DestinationManager = managerList[0];
        }

        /// <summary>
        /// IPアドレスのバージョンが一致しているかどうか
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        /// <param name="ipVersion">確認するバージョン</param>
        /// <returns>true：バージョンが一致 false：バージョンが一致しない</returns>
        public static bool IsMatchIpVersion(IPAddress ip, IpVersionType ipVersion)
        {
            // IPv6 requires the InterNetworkV6 family; any other version value falls through to
            // the IPv4 check.
            if (ipVersion == IpVersionType.IPv6)
            {
                return ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6;
            }

            // For IPv4, an IPv6 address returns false, and so does any address family other than
            // InterNetwork.
            return ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        /// <summary>
        /// ネットマスクビット数と対応するネットマスクIPアドレスの配列
        /// </summary>
        private static readonly IPAddress[] netMasks = new IPAddress[] {
            new IPAddress(0x00000000L),
            new IPAddress(0x00000080L),
            new IPAddress(0x000000c0L),
            new IPAddress(0x000000e0L),
            new IPAddress(0x000000f0L),
            new IPAddress(0x000000f8L),
            new IPAddress(0x000000fcL),
            new IPAddress(0x000000feL),
            new IPAddress(0x000000ffL),
            new IPAddress(0x000080ffL),
            new IPAddress(0x0000c0ffL),
            new IPAddress(0x0000e0ffL),
            new IPAddress(0x0000f0ffL),
            new IPAddress(0x0000f8ffL),
            new IPAddress(0x0000fcffL),
            new IPAddress(0x0000feffL),
            new IPAddress(0x0000ffffL),
            new IPAddress(0x0080ffffL),
            new IPAddress(0x00c0ffffL),
            new IPAddress(0x00e0ffffL),
            new IPAddress(0x00f0ffffL),
            new IPAddress(0x00f8ffffL),
            new IPAddress(0x00fcffffL),
            new IPAddress(0x00feffffL),
            new IPAddress(0x00ffffffL),
            new IPAddress(0x80ffffffL),
            new IPAddress(0xc0ffffffL),
            new IPAddress(0xe0ffffffL),
            new IPAddress(0xf0ffffffL),
            new IPAddress(0xf8ffffffL),
            new IPAddress(0xfcffffffL),
            new IPAddress(0xfeffffffL),
            new IPAddress(0xffffffffL),
        };
    }
}
