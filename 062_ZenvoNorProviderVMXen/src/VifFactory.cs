using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.Xen
{
    using XenAPI;

    /// <summary>
    /// VIF 情報を取得する機能群。
    /// </summary>
    internal class VIFFactory : FactoryBase
    {
        #region Constructor

        /// <summary>
        /// セッションを元に VIFFactory を初期化します。
        /// </summary>
        /// <param name="session">XenServer へのセッションです。</param>
        /// <param name="factory">各種情報を取得するために、XenServerFactory です。</param>
        internal VIFFactory(Session session, XenApiFactory factory)
            : base(session, factory)
        {
        }

        /// <summary>
        /// キャッシュを元に VIFFactory を初期化します。
        /// </summary>
        /// <param name="cache">キャッシュです。</param>
        /// <param name="factory">各種情報を取得するために、XenServerFactory です。</param>
        internal VIFFactory(ApiCache cache, XenApiFactory factory)
            : base(cache, factory)
        {
        }

        #endregion

        /// <summary>
        /// 参照先情報から VIF 情報を取得します。
        /// </summary>
        /// <param name="reference">参照先です。</param>
        /// <returns>VIF 情報です。取得できない時は、null です。</returns>
        internal virtual VIF GetApi(XenRef<VIF> reference)
        {
            // Fetches the full VIF record in a separate call from the reference.
            return this.GetApi(VIF.get_record, reference);
        }

        /// <summary>
        /// XenServer 上の UUID から VIF 情報を取得します。
        /// </summary>
        /// <param name="uuid">UUID です。</param>
        /// <returns>VIF 情報です。取得できない時は、null です。</returns>
        internal VIF GetApi(string uuid)
        {
            return this.GetApi(this.GetReference(uuid));
        }

        /// <summary>
        /// XenServer 上の UUID から VIF 参照先情報を取得します。
        /// </summary>
        /// <param name="uuid">UUID です。</param>
        /// <returns>VIF 参照先です。取得できない時は、null です。</returns>
        internal virtual XenRef<VIF> GetReference(string uuid)
        {
            return this.GetReference(VIF.get_by_uuid, uuid);
        }

        /// <summary>
        /// MAC アドレスから VIF 参照先情報を取得します。
        /// </summary>
        /// <param name="mac">MAC アドレスです。</param>
        /// <returns>VIF 参照先です。取得できない時は、null です。</returns>
        internal virtual XenRef<VIF> GetReferenceByMac(string mac)
        {
            string uuid = null;

            // 全 VIF を取得。
            List<VIF> VIFList = this.Factory.VIF.GetAllApi(VIF.get_all_records);
            // Without a VIF list nothing can match, so this returns null just as an unmatched MAC
            // does.
            if (VIFList == null) return null;

            // 存在チェック。
            foreach (VIF vif in VIFList)
            {
                // MACs match case-insensitively, so upper- and lower-case hex forms are equal. The
                // first VIF that matches wins, and any later duplicates are ignored.
                if (0 == string.Compare(mac, vif.MAC, true))
                {
                    uuid = vif.uuid;
                    break;
                }
            }

            // A null uuid means no VIF carries this MAC. The reference is then looked up again by
            // UUID, not taken from the listed record.
            if (uuid == null) return null;
            return this.GetReference(VIF.get_by_uuid, uuid);
        }

        /// <summary>
        /// VIF から参照先情報を取得します。
        /// </summary>
        /// <param name="api">VIF です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VIF> GetReference(VIF api)
        {
            if (api != null)
            {
                return this.GetReference(api.uuid);
            }

            return null;
        }

        /// <summary>
        /// Parts から参照先情報を取得します。
        /// </summary>
        /// <param name="parts">Parts です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VIF> GetReference(Model.Parts parts)
        {
            // The part is located by the MAC held in Address, not by a UUID.
            return this.GetReferenceByMac(parts.Address);
        }

        /// <summary>
        /// NetworkProfile から参照先情報を取得します。
        /// </summary>
        /// <param name="networkProfile">NetworkProfile です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VIF> GetReference(Model.NetworkProfile networkProfile)
        {
            // The profile is located by the MAC held in Address, not by a UUID.
            return this.GetReferenceByMac(networkProfile.Address);
        }

        /// <summary>
        /// 物理情報番号から VIF 情報を取得します。
        /// </summary>
        /// <param name="vifList">VIF 情報一覧です。</param>
        /// <param name="nicNumber">物理情報番号です。</param>
        /// <returns>VIF 情報です。取得できない時は、null です。</returns>
        internal VIF GetApi(List<VIF> vifList, int nicNumber)
        {
            // A NIC number below 1 would map to device "-1" or lower, which no VIF has. It returns
            // null before scanning.
            if (vifList == null || vifList.Count == 0 || nicNumber < 1)
            {
                return null;
            }

            foreach (VIF vif in vifList)
            {
                if (vif == null) continue;

                // XenSercer では NIC 番号は 0 からで、DB は 1 からになるので。
                if (0 == string.Compare(vif.device, (nicNumber - 1).ToString(), true))
                {
                    return vif;
                }
            }

            return null;
        }

        /// <summary>
        /// VM から VIF 情報一覧を取得します。
        /// </summary>
        /// <param name="api">VM 情報です。</param>
        /// <returns>VIF 情報一覧です。取得できない時は、空リストです。</returns>
        internal List<VIF> GetApiList(VM api)
        {
            // Each reference in the VM's VIFs list is resolved to a full record through GetApi.
            return this.GetApiList(api.VIFs, this.GetApi);
        }

        /// <summary>
        /// 参照先から VIF 情報一覧を取得します。
        /// </summary>
        /// <param name="refrenece">VM の参照先です。</param>
        /// <returns>VIF 情報一覧です。取得できない時は、空リストです。</returns>
        internal List<VIF> GetApiList(XenRef<VM> refrenece)
        {
            VM vm = this.Factory.VM.GetApi(refrenece);
            if (vm == null) return new List<VIF>();
            // The VM record is fetched again from the reference before its VIFs are read.
            return this.GetApiList(vm);
        }

        /// <summary>
        /// ネットワーク情報から VIF 情報一覧を取得します。
        /// </summary>
        /// <param name="api">ネットワーク情報です。</param>
        /// <returns>VIF 情報一覧です。取得できない時は、空リストです。</returns>
        internal List<VIF> GetApiList(Network api)
        {
            // Covers every VIF attached to the network, across all VMs.
            return this.GetApiList(api.VIFs, this.GetApi);
        }
    }
}
