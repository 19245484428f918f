/*
 * Models an IP address pool as a list of address ranges and works out from them the next
 * unassigned address and the number of usable addresses. Addresses are handled as BigInteger
 * numbers. The range flagged Enable becomes m_EnableRange. Disable entries are clipped to it, then
 * sorted and merged into a non-overlapping list that the lookups walk in order. GetFreeIPAddress
 * and GetFreeCount each refresh m_EnableRange first, and the private helpers read it afterwards.
 * For IPv4 the subnet mask rules out network and broadcast addresses, and a gateway inside the
 * pool is kept out as well. The NetworkId, Name, SubnetMask, Gateway, SubnetPrefixLength and
 * IpVersion setters record changes through AddDiff unless IgnoreDiffFlag is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Net;
using System.Numerics;
using PvmLogWrapper;


namespace ZenvoNor.Model
{
    /// <summary>
    /// IPアドレスプールを表すモデルクラスを定義します。
    /// </summary>
    [DataContract()]
    public class IpAddressPool : ModelBase
    {
        // メンバー変数を宣言します。
        private IList<IpAddressRange> m_IpAddressRanges = new List<IpAddressRange>();
        private Guid m_Identifier;
        private Guid m_NetworkId;
        private String m_Name;
        private IPAddress m_SubnetMask;
        private IPAddress m_Gateway;
        private Int32 m_SubnetPrefixLength;
        private ResourceAssignment m_Assignment = new ResourceAssignment();
        /// <summary>
        /// Numeric, inclusive copy of EnableRange. GetFreeIPAddress and GetFreeCount overwrite it
        /// on every call, and every range helper below clips to it or tests against it.
        /// </summary>
        private IPAddressRangeInfo m_EnableRange = new IPAddressRangeInfo(BigInteger.Zero, BigInteger.Zero);
        /// <summary>
        /// Sorted, merged unusable blocks built by the latest GetFreeIPAddress call, which walks it
        /// with a forward-only index.
        /// </summary>
        private List<IPAddressRangeInfo> m_DisableRanges = new List<IPAddressRangeInfo>();
        /// <summary>
        /// Unusable-address tally for GetFreeCount. It is set from the merged Disable entries and
        /// then raised by AddDisableCount_IPv4 or AddDisableCount_IPv6.
        /// </summary>
        private BigInteger m_DisableIPCount = BigInteger.Zero;
        private IpVersionType m_IpVersion;

        /// <summary>
        /// Orders ranges by start, then by end, so that merging sees each range after every range
        /// that starts earlier. For example, [5,9] sorts before [5,12], which sorts before [6,7].
        /// </summary>
        private int IPMergeComparer(IPAddressRangeInfo x, IPAddressRangeInfo y)
        {
            if (x.StartAddress < y.StartAddress)
            {
                return -1;
            }
            else if (x.StartAddress > y.StartAddress)
            {
                return 1;
            }
            else if (x.EndAddress < y.EndAddress)
            {
                return -1;
            }
            else if (x.EndAddress > y.EndAddress)
            {
                return 1;
            }
            return 0;
        }

        private void MergeDisableRanges(List<IPAddressRangeInfo> disablerange)
        {
            int count = 0;
            foreach (IPAddressRangeInfo temprangeinfo in disablerange)
            {
                if (this.m_DisableRanges.Count == 0)
                {
                    this.m_DisableRanges.Add(new IPAddressRangeInfo(temprangeinfo.StartAddress, temprangeinfo.EndAddress));
                    continue;
                }

                count = this.m_DisableRanges.Count - 1;
                if ((this.m_DisableRanges[count].EndAddress + 1) >= temprangeinfo.StartAddress) //前の要素と結合
                {
                    if (this.m_DisableRanges[count].EndAddress < temprangeinfo.EndAddress)
                    {
                        this.m_DisableRanges[count].EndAddress = temprangeinfo.EndAddress;
                    }
                    continue;
                }
                this.m_DisableRanges.Add(temprangeinfo);
            }
        }

        /// <summary>
        /// Sorts the given list in place, then folds each range into the last merged one when it
        /// overlaps or directly follows it. Example: [10,20],[21,25],[22,23],[30,30] gives
        /// [10,25],[30,30]. The first entry is a new object, but later entries are the input
        /// objects themselves, so widening them changes the caller's objects too.
        /// </summary>
        private List<IPAddressRangeInfo> MergeRangeInfo(List<IPAddressRangeInfo> rangeinfos)
        {
            List<IPAddressRangeInfo> mergedRangeInfos = new List<IPAddressRangeInfo>();
            int count = 0;
            rangeinfos.Sort(IPMergeComparer);
            foreach (IPAddressRangeInfo tempinfo in rangeinfos)
            {
                if (mergedRangeInfos.Count == 0)
                {
                    mergedRangeInfos.Add(new IPAddressRangeInfo(tempinfo.StartAddress, tempinfo.EndAddress));
                    continue;
                }

                count = mergedRangeInfos.Count - 1;
                // The +1 joins touching ranges as well as overlapping ones, so [10,20] and [21,25]
                // become one block.
                if ((mergedRangeInfos[count].EndAddress + 1) >= tempinfo.StartAddress) //前の要素と結合
                {
                    // A range lying inside the current block, such as [22,23] inside [10,25],
                    // leaves its end unchanged.
                    if (mergedRangeInfos[count].EndAddress < tempinfo.EndAddress)
                    {
                        mergedRangeInfos[count].EndAddress = tempinfo.EndAddress;
                    }
                    continue;
                }
                mergedRangeInfos.Add(tempinfo);
            }
            return mergedRangeInfos;
        }

        /// <summary>
        /// 使用禁止リストを作成
        /// 作成前にマージする 
        /// </summary>
        private List<IPAddressRangeInfo> CreateDisableRangeList()
        {
            List<IPAddressRangeInfo> tempRangeList = new List<IPAddressRangeInfo>();
            BigInteger startaddress = BigInteger.Zero;
            BigInteger endaddress = BigInteger.Zero;

            // Only Disable entries are taken, and each is clipped to m_EnableRange, so this must
            // run after m_EnableRange has been refreshed.
            foreach (IpAddressRange reqRange in this.IpAddressRanges)
            {
                if (reqRange.Type == IpAddressRangeType.Disable)
                {
                    startaddress = Utility.IPAddressToBigInteger(reqRange.StartAddress);
                    // A Disable entry with no end address stands for a single address.
                    endaddress = (reqRange.EndAddress != null) ? Utility.IPAddressToBigInteger(reqRange.EndAddress) : (startaddress);
                    // Entries wholly outside the pool are dropped and the rest are trimmed. For
                    // example, pool [100,200] and entry [90,110] give [100,110].
                    if ((this.m_EnableRange.StartAddress > endaddress)
                        || (this.m_EnableRange.EndAddress < startaddress)) //指定範囲外
                        continue;

                    if (this.m_EnableRange.StartAddress > startaddress)
                        startaddress = this.m_EnableRange.StartAddress;
                    if (this.m_EnableRange.EndAddress < endaddress)
                        endaddress = this.m_EnableRange.EndAddress;
                    tempRangeList.Add(new IPAddressRangeInfo(startaddress, endaddress));
                }
            }
            // Merging here gives the sorted, non-overlapping order that CountRangeInfos and
            // NextEnableArea depend on.
            return MergeRangeInfo(tempRangeList);
        }

        /// <summary>
        /// 使用禁止リストから→使用不可IPアドレス数を算出
        /// 事前にマージされたリストを使用 
        /// </summary>
        private BigInteger CountRangeInfos(List<IPAddressRangeInfo> rangeinfos)
        {
            BigInteger iprangecount = BigInteger.Zero;
            if (rangeinfos.Count == 0)
                return BigInteger.Zero;

            // Sums inclusive sizes, which is only correct for a merged list because overlapping
            // entries would be counted twice. Example: [10,25],[30,30] gives 16 + 1 = 17.
            for (int i = 0; i < rangeinfos.Count; i++)
            {
                iprangecount = iprangecount + rangeinfos[i].CountNum();
            }
            return iprangecount;
        }

        /// <summary>
        /// 使用禁止リストから→次に使用可能になるIPアドレスを探す 
        /// 事前にマージされたリストを使用 
        /// </summary>
        private BigInteger NextEnableArea(List<IPAddressRangeInfo> rangeinfos, BigInteger current)
        {
            if (rangeinfos.Count == 0)
                return current;

            // Returns current when no block covers it, otherwise the address just past the
            // covering block. The early stop at the first block starting beyond current is valid
            // only because the list is sorted. With [10,25],[30,30]: 12 gives 26, 27 gives 27, and
            // 40 gives 40.
            for (int i = 0; i < rangeinfos.Count; i++)
            {
                if (rangeinfos[i].contains(current))
                    return (rangeinfos[i].EndAddress + 1);
                else if (rangeinfos[i].StartAddress > current)
                    return current;
            }

            return current;
        }

        /// <summary>
        /// IPv4の使用不可範囲リストにゲートウェイ追加
        /// </summary>
        private void AddDisableRange_IPv4(List<IPAddressRangeInfo> disableRanges)
        {
            uint SubnetIP = 0;
            // The gateway becomes a one-address disabled range only when it lies inside the pool.
            // A missing gateway, or one outside the pool, adds nothing.
            if (this.Gateway != null)
            {
                SubnetIP = Utility.IPAddressToUint(this.Gateway);
                if (this.m_EnableRange.contains(SubnetIP))
                {
                    disableRanges.Add(new IPAddressRangeInfo(SubnetIP));
                }
            }
        }

        /// <summary>
        /// IPv4の使用不可IPアドレスを算出
        /// サブネットマスク・ブロードキャストIPをカウント
        /// マージされた使用不可範囲リスト利用
        /// </summary>
        private void AddDisableCount_IPv4(List<IPAddressRangeInfo> disableRanges)
        {
            uint lanmask = (~Utility.IPAddressToUint(this.SubnetMask));
            // Walks the pool address by address, so the cost grows with pool size. GetFreeCount
            // reaches this only when the pool size minus the Disable count is at most 200000.
            for (BigInteger i = this.m_EnableRange.StartAddress; i <= this.m_EnableRange.EndAddress; i++)
            {
                // Skips any disabled block so that addresses already in the Disable count are not
                // counted again.
                i = NextEnableArea(disableRanges, i);
                if (i > this.m_EnableRange.EndAddress)
                    break;

                // All host bits set marks a broadcast address.
                if ((i & lanmask) == lanmask)
                {
                    this.m_DisableIPCount++;
                }
                else if ((i & lanmask) == 0)
                {
                    this.m_DisableIPCount++;
                    i = i | (lanmask - 1);
                }
            }

            // GetFreeCount does not put the gateway in the disable list, so it is counted here
            // when it lies in the pool and outside every disabled block.
            if (this.Gateway != null)
            {
                if (IsFreeIpAddress(this.Gateway, disableRanges))
                    this.m_DisableIPCount++;
            }
        }

        /// <summary>
        /// IPv6の使用不可範囲リストにゲートウェイ追加
        /// </summary>
        private void AddDisableRange_IPv6(List<IPAddressRangeInfo> disableRanges)
        {
            BigInteger SubnetIP = Utility.IPAddressToBigInteger(IPAddress.IPv6None);
            // Same rule as the IPv4 version: a gateway inside the pool becomes a one-address
            // disabled range.
            if (this.Gateway != null)
            {
                SubnetIP = Utility.IPAddressToBigInteger(this.Gateway);
                if (this.m_EnableRange.contains(SubnetIP))
                {
                    disableRanges.Add(new IPAddressRangeInfo(SubnetIP));
                }
            }
        }
        /// <summary>
        /// IPv6の使用不可IPアドレスを算出
        /// マージされた使用不可範囲リスト利用
        /// </summary>
        private void AddDisableCount_IPv6(List<IPAddressRangeInfo> disableRanges)
        {
            // No network or broadcast exclusion is made for IPv6, so only the gateway can add to
            // the count.
            if (this.Gateway != null)
            {
                if (IsFreeIpAddress(this.Gateway, disableRanges))
                    this.m_DisableIPCount++;
            }
        }

        /// <summary>
        /// Every IPv4/IPv6 branch in this class goes through this check, so any IpVersion other
        /// than IPv4 takes the IPv6 path.
        /// </summary>
        internal bool IsIPv4()
        {
            return (IpVersion == IpVersionType.IPv4);
        }

        internal bool IsFreeIpAddress(IPAddress ip, List<IPAddressRangeInfo> disableRanges)
        {
            BigInteger ipnum = Utility.IPAddressToBigInteger(ip);

            // Free means inside the pool and not covered by any disabled block, because
            // NextEnableArea returns the address unchanged. disableRanges must be sorted and
            // merged.
            return (this.m_EnableRange.contains(ipnum) && (ipnum == NextEnableArea(disableRanges, ipnum)));
        }

        /// <summary>
        /// 未割り当てのIPアドレスを取得します。
        /// </summary>
        /// <param name="assignedList">割当済IPアドレス</param>
        /// <returns>未割当IPアドレス</returns>
        public IPAddress GetFreeIPAddress(List<IPAddress> assignedList)
        {
            // Without an Enable entry that has a start address, there is no pool to search.
            if ((this.EnableRange == null)
                || (this.EnableRange.StartAddress == null))
            {
                return null;
            }

            // Refreshes m_EnableRange before any helper reads it.
            this.m_EnableRange.StartAddress = Utility.IPAddressToBigInteger(this.EnableRange.StartAddress);
            if (this.EnableRange.EndAddress != null)
            {
                this.m_EnableRange.EndAddress = Utility.IPAddressToBigInteger(this.EnableRange.EndAddress);
            }
            else
            {
                if (this.IsIPv4())
                {
                    this.m_EnableRange.EndAddress = (this.m_EnableRange.StartAddress | ((~Utility.IPAddressToUint(this.SubnetMask))));
                }
                else
                {
                    // An IPv6 pool without an end address holds only its start address.
                    this.m_EnableRange.EndAddress = Utility.IPAddressToBigInteger(this.EnableRange.StartAddress);
                }
            }

            List<IPAddressRangeInfo> disableRanges = CreateDisableRangeList();
            BigInteger ipnum = BigInteger.Zero;

            // Each assigned address inside the pool becomes a one-address disabled range; assigned
            // addresses outside the pool are ignored.
            foreach (IPAddress assigned in assignedList)
            {
                ipnum = Utility.IPAddressToBigInteger(assigned);
                if (this.m_EnableRange.contains(ipnum))
                    disableRanges.Add(new IPAddressRangeInfo(ipnum));
            }

            if (this.IsIPv4())
                AddDisableRange_IPv4(disableRanges);
            else
                AddDisableRange_IPv6(disableRanges);

            this.m_DisableRanges.Clear();
            // Merging after the assigned addresses and the gateway are added gives the sorted,
            // non-overlapping list that the walk below steps through with index i.
            this.m_DisableRanges = MergeRangeInfo(disableRanges);

            int i = 0;
            uint lanmask = 0;
            if (this.IsIPv4())
                lanmask = (~Utility.IPAddressToUint(this.SubnetMask));

            uint ip = 0;
            for (BigInteger j = this.m_EnableRange.StartAddress; j <= this.m_EnableRange.EndAddress; j++)
            {
                if (this.IsIPv4())
                {
                    ip = (uint)j;
                    // Network and broadcast addresses are never handed out.
                    if (((ip & lanmask) == lanmask) || ((ip & lanmask) == 0))
                        continue;
                }

                if (this.m_DisableRanges.Count == 0)
                {
                    return (this.IsIPv4()) == true ? Utility.UintToIPAddress((uint)j) : Utility.BigIntegerToIPAddress(j);
                }
                else if (!this.m_DisableRanges[i].contains(j))
                {
                    // An address outside the current block is returned as free. This depends on
                    // the list being sorted and merged, and on i only moving forward along with j.
                    return (this.IsIPv4()) == true ? Utility.UintToIPAddress((uint)j) : Utility.BigIntegerToIPAddress(j);
                }
                else
                {
                    // Inside a block, j jumps to the block's end, and the loop's j++ lands just
                    // past it. With blocks [5,9],[12,12] starting at 5: j becomes 9, i becomes 1,
                    // and 10 is returned. Once i reaches the last block it stays there.
                    j = this.m_DisableRanges[i].EndAddress;
                    if (i + 1 < this.m_DisableRanges.Count)
                        i++;
                }
            }
            // Every address in the pool was excluded or disabled.
            return null;
        }

        /// <summary>
        /// 使用可能な未使用IPアドレスの総数を調べます。
        /// </summary>
        /// <returns>アドレスプール中の未使用IPアドレスの総数</returns>
        public BigInteger GetFreeCount()
        {
            if ((this.EnableRange == null)
                || (this.EnableRange.StartAddress == null))
            {
                // There is no pool to count without an Enable entry that has a start address.
                return BigInteger.Zero;
            }

            // Same refresh and end-address rules as in GetFreeIPAddress.
            this.m_EnableRange.StartAddress = Utility.IPAddressToBigInteger(this.EnableRange.StartAddress);
            if (this.EnableRange.EndAddress != null)
            {
                this.m_EnableRange.EndAddress = Utility.IPAddressToBigInteger(this.EnableRange.EndAddress);
            }
            else
            {
                if (this.IsIPv4())
                {
                    this.m_EnableRange.EndAddress = (this.m_EnableRange.StartAddress | ((~Utility.IPAddressToUint(this.SubnetMask))));
                }
                else
                {
                    this.m_EnableRange.EndAddress = Utility.IPAddressToBigInteger(this.EnableRange.StartAddress);
                }
            }

            List<IPAddressRangeInfo> disableRanges = CreateDisableRangeList();
            // The count starts from the merged Disable entries only; assigned addresses play no
            // part in this method.
            this.m_DisableIPCount = CountRangeInfos(disableRanges);

            // Pools with more than 200000 addresses left after the Disable entries return a fixed
            // 100000 and skip the per-address walk. For example, a 300000-address pool with
            // nothing disabled returns 100000.
            if (200000 < this.m_EnableRange.CountNum() - this.m_DisableIPCount)
            {
                //20万以上は10万固定で返す
                return 100000;
            }
            else
            {
                if (this.IsIPv4())
                    AddDisableCount_IPv4(disableRanges);
                else
                    AddDisableCount_IPv6(disableRanges);

                BigInteger count = this.m_EnableRange.CountNum() - this.m_DisableIPCount;

                return (count < 0) ? BigInteger.Zero : count;
            }
        }

        /// <summary>
        /// IPアドレス範囲リストを取得、設定します。
        /// </summary>
        [DataMember()]
        public IList<IpAddressRange> IpAddressRanges
        {
            get
            {
                // Recreated when null, which can happen after data contract deserialization
                // because that does not run field initializers.
                if (this.m_IpAddressRanges == null)
                {
                    this.m_IpAddressRanges = new List<IpAddressRange>();
                }
                return this.m_IpAddressRanges;
            }
            set
            {
                // The setter copies the items into a new list, so later changes to the caller's
                // list do not reach the pool; assigning null clears the ranges.
                this.m_IpAddressRanges = new List<IpAddressRange>();
                if (value != null)
                {
                    foreach (IpAddressRange temp in value)
                    {
                        this.m_IpAddressRanges.Add(temp);
                    }
                }
            }
        }

        /// <summary>
        /// 利用可IPアドレス範囲への参照を取得します。
        /// </summary>
        public IpAddressRange EnableRange
        {
            get
            {
                // Returns the first entry whose Type has the Enable flag. All pool calculations
                // start from it, and any later Enable entry is ignored.
                foreach (IpAddressRange temp in this.IpAddressRanges)
                {
                    if ((temp.Type & IpAddressRangeType.Enable) > 0)
                    {
                        return temp;
                    }
                }

                return null;
            }

        }

        /// <summary>
        /// クラウド監視用のIPアドレスプールであることを確認します。
        /// </summary>
        public Boolean IsMonitoring
        {
            get
            {
                IpAddressRange record = this.EnableRange;
                if (record != null)
                {
                    // Monitoring is read as a flag on that same Enable entry, so a pool with no
                    // Enable entry never counts as monitoring.
                    return (record.Type & IpAddressRangeType.Monitoring) > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// 対応するサブネットの有効なIPアドレスかどうかを示す真理値を調べます。
        /// </summary>
        /// <param name="ip">IPv4のアドレス</param>
        /// <returns>サブネット中の有効なIPv4アドレスを示す真理値</returns>
        internal Boolean IsValid(UInt32 ip)
        {
            try
            {
                uint lanmask = (~Utility.IPAddressToUint(this.SubnetMask));
                return (((ip & lanmask) != 0) && ((ip & lanmask) != lanmask));
            }
            catch (Exception e)
            {
                // Any failure is logged with its caller and method name, then rethrown.
                LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), e);
                throw e;
            }
        }


        #region プロパティ

        /// <summary>
        /// リソース割当を取得、設定します。
        /// </summary>
        [DataMember()]
        public ResourceAssignment Assignment
        {
            get
            {
                // Recreated when null, as with the range list, so readers never get null.
                if (this.m_Assignment == null)
                {
                    this.m_Assignment = new ResourceAssignment();
                }
                return this.m_Assignment;
            }
            set { this.m_Assignment = value; }
        }

        /// <summary>
        /// ElementIdを取得、設定します。
        /// </summary>
        [DataMember()]
        public override Guid ElementId
        {
            get
            {
                // ElementId and Identifier read and write the same field.
                return this.Identifier;
            }
            set
            {
                this.Identifier = value;
            }
        }

        /// <summary>
        /// Identifierを取得、設定します。
        /// </summary>
        [DataMember()]
        public Guid Identifier
        {
            get { return this.m_Identifier; }
            set { this.m_Identifier = value; }
        }

        /// <summary>
        /// ネットワークIDを取得、設定します。
        /// </summary>
        [DataMember()]
        public Guid NetworkId
        {
            get { return this.m_NetworkId; }
            set
            {
                this.m_NetworkId = value;

                // Each tracked setter passes its property name, type name and new value to
                // AddDiff; setting IgnoreDiffFlag suppresses the record but still stores the
                // value.
                if (this.IgnoreDiffFlag == false)
                {
                    AddDiff("NetworkId", "System.Guid", this.m_NetworkId);
                }
            }
        }

        /// <summary>
        /// 名称を取得、設定します。
        /// </summary>
        [DataMember()]
        public String Name
        {
            get { return this.m_Name; }
            set
            {
                this.m_Name = value;

                if (this.IgnoreDiffFlag == false)
                {
                    AddDiff("Name", "System.String", this.m_Name);
                }
            }
        }

        /// <summary>
        /// サブネットマスクを取得、設定します。
        /// </summary>
        [DataMember()]
        public IPAddress SubnetMask
        {
            get { return this.m_SubnetMask; }
            set
            {
                this.m_SubnetMask = value;

                if (this.IgnoreDiffFlag == false)
                {
                    AddDiff("SubnetMask", "System.Net.IPAddress", this.m_SubnetMask);
                }
            }
        }

        /// <summary>
        /// ゲートウェイを取得、設定します。
        /// </summary>
        [DataMember()]
        public IPAddress Gateway
        {
            get { return this.m_Gateway; }
            set
            {
                this.m_Gateway = value;

                if (this.IgnoreDiffFlag == false)
                {
                    AddDiff("Gateway", "System.Net.IPAddress", this.m_Gateway);
                }
            }
        }

        /// <summary>
        /// サブネットプレフィックス長を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 SubnetPrefixLength
        {
            get { return this.m_SubnetPrefixLength; }
            set
            {
                this.m_SubnetPrefixLength = value;

                if (this.IgnoreDiffFlag == false)
                {
                    AddDiff("SubnetPrefixLength", "System.Int32", this.m_SubnetPrefixLength);
                }
            }
        }

        /// <summary>
        /// IPバージョンを取得、設定します。
        /// </summary>
        [DataMember()]
        public IpVersionType IpVersion
        {
            get { return this.m_IpVersion; }
            set
            {
                this.m_IpVersion = value;

                if (this.IgnoreDiffFlag == false)
                {
                    AddDiff("IpVersion", "IpVersionType", this.m_IpVersion);
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// An inclusive range of addresses held as numbers, used both for the pool and for its disabled
    /// blocks. EndAddress is settable so that merging can widen a range in place.
    /// </summary>
    public class IPAddressRangeInfo
    {
        public BigInteger StartAddress { get; set; }
        public BigInteger EndAddress { get; set; }

        internal IPAddressRangeInfo(BigInteger SAddress, BigInteger EAddress)
        {
            this.StartAddress = SAddress;
            this.EndAddress = EAddress;
        }

        /// <summary>
        /// A one-address range, with the start and end the same.
        /// </summary>
        internal IPAddressRangeInfo(BigInteger SAddress)
        {
            this.StartAddress = SAddress;
            this.EndAddress = SAddress;
        }

        internal BigInteger CountNum()
        {
            // Inclusive count: [10,25] holds 16 addresses, and a one-address range holds 1.
            return (this.EndAddress - this.StartAddress + 1);
        }

        internal bool contains(BigInteger ipaddress)
        {
            // Both ends are inclusive.
            return (this.StartAddress <= ipaddress) && (this.EndAddress >= ipaddress);
        }
    }
}
