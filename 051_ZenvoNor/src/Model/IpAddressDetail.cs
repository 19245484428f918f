/*
 * Pairs an IP address pool with the list of addresses assigned from it, so both travel together.
 * Both getters recreate an empty object when their field is null, so readers never get null back,
 * even though a setter may store null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// IPアドレスプール・IPアドレス詳細を表すモデルクラスを定義します。
    /// </summary>
    public class IpAddressDetail
    {
        // メンバー変数を宣言します。
        private IpAddressPool m_IpAddressPool = new IpAddressPool();
        private IList<AssignedIpAddress> m_Assigned = new List<AssignedIpAddress>();

        /// <summary>
        /// IPアドレスプールを取得、設定します。
        /// </summary>
        [DataMember()]
        public IpAddressPool IpAddressPool
        {
            // A null stored by the setter is replaced on the next read by a new, empty pool with
            // no ranges.
            get
            {
                if (this.m_IpAddressPool == null)
                {
                    this.m_IpAddressPool = new IpAddressPool();
                }

                return this.m_IpAddressPool;
            }
            set { this.m_IpAddressPool = value; }
        }

        /// <summary>
        /// IPアドレスリストを取得、設定します。
        /// </summary>
        [DataMember()]
        public IList<AssignedIpAddress> Assigned
        {
            get
            {
                if (this.m_Assigned == null)
                {
                    this.m_Assigned = new List<AssignedIpAddress>();
                }

                return this.m_Assigned;
            }
            // The setter keeps the caller's list itself rather than a copy, unlike
            // IpAddressPool.IpAddressRanges.
            set { this.m_Assigned = value; }
        }
    }
}
