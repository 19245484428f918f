using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.Xen
{
    using XenAPI;

    /// <summary>
    /// VDI 情報を取得する機能群。
    /// </summary>
    internal class VDIFactory : FactoryBase
    {
        #region Constructor

        /// <summary>
        /// セッションを元に VDIFactory を初期化します。
        /// </summary>
        /// <param name="session">XenServer へのセッションです。</param>
        /// <param name="factory">各種情報を取得するために、XenServerFactory です。</param>
        internal VDIFactory(Session session, XenApiFactory factory)
            : base(session, factory)
        {
        }

        /// <summary>
        /// キャッシュを元に VDIFactory を初期化します。
        /// </summary>
        /// <param name="cache">キャッシュです。</param>
        /// <param name="factory">各種情報を取得するために、XenServerFactory です。</param>
        internal VDIFactory(ApiCache cache, XenApiFactory factory)
            : base(cache, factory)
        {
        }

        #endregion

        /// <summary>
        /// 参照先情報から VDI 情報を取得します。
        /// </summary>
        /// <param name="reference">参照先です。</param>
        /// <returns>VDI 情報です。取得できない時は、null です。</returns>
        internal virtual VDI GetApi(XenRef<VDI> reference)
        {
            return this.GetApi(VDI.get_record, reference);
        }

        /// <summary>
        /// XenServer 上の UUID から VDI 情報を取得します。
        /// </summary>
        /// <param name="uuid">UUID です。</param>
        /// <returns>VDI 情報です。取得できない時は、null です。</returns>
        internal VDI GetApi(string uuid)
        {
            return this.GetApi(this.GetReference(uuid));
        }

        /// <summary>
        /// XenServer 上の UUID から VDI 参照先情報を取得します。
        /// </summary>
        /// <param name="uuid">VDI の UUID です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal virtual XenRef<VDI> GetReference(string uuid)
        {
            return this.GetReference(VDI.get_by_uuid, uuid);
        }

        /// <summary>
        /// タスクの結果から参照先情報を取得します。
        /// </summary>
        /// <param name="reference">タスクです。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal virtual XenRef<VDI> GetReference(XenRef<Task> reference)
        {
            // The task's result string is wrapped as a VDI reference as-is; it is not checked
            // here.
            return new XenRef<VDI>(this.GetResult(reference));
        }

        /// <summary>
        /// VDI から参照先情報を取得します。
        /// </summary>
        /// <param name="api">VDI です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VDI> GetReference(VDI api)
        {
            if (api != null)
            {
                // The reference is looked up again by the record's UUID. A null record gives null
                // with no server call.
                return this.GetReference(api.uuid);
            }

            return null;
        }

        /// <summary>
        /// VBD から VDI 情報を取得します。
        /// </summary>
        /// <param name="vbd">VBD です。</param>
        /// <returns>VDI 情報。取得できないときは null。</returns>
        internal VDI GetApi(VBD vbd)
        {
            return this.GetApi(vbd.VDI);
        }

        /// <summary>
        /// VBD の参照先から VDI 情報を取得します。
        /// </summary>
        /// <param name="reference">VBD の参照先です。</param>
        /// <returns>VDI 情報です。取得できない時は、null です。</returns>
        private VDI GetApi(XenRef<VBD> reference)
        {
            VBD vbd = this.Factory.VBD.GetApi(reference);
            if (vbd != null)
                return this.GetApi(vbd);

            return null;
        }

        /// <summary>
        /// VM に含まれているディスクを取得します。
        /// </summary>
        /// <param name="api">VM 情報です。</param>
        /// <returns>VDI 情報一覧です。取得できない時は、空リストです。</returns>
        private List<VDI> GetApiList(VM api)
        {
            List<VDI> apiList = new List<VDI>();
            foreach (XenRef<VBD> vbdRef in api.VBDs)
            {
                VDI vdi = this.GetApi(vbdRef);
                if (vdi == null)
                {
                    // A VBD with no fetchable VDI is logged and skipped, so the list can be
                    // shorter than api.VBDs.
                    Logger.Warning.Log(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "VDI"));
                    continue;
                }

                apiList.Add(vdi);
            }

            return apiList;
        }

        /// <summary>
        /// SR に含まれているディスクを取得します。
        /// </summary>
        /// <param name="api">SR 情報です。</param>
        /// <returns>VDI 情報一覧です。取得できない時は、空リストです。</returns>
        internal List<VDI> GetApiList(SR api)
        {
            List<VDI> apiList = new List<VDI>();
            foreach (XenRef<VDI> vdiRef in api.VDIs)
            {
                VDI vdi = this.GetApi(vdiRef);
                // Unfetchable VDIs are skipped here without logging, unlike in the VM-based
                // listing.
                if (vdi == null) continue;

                apiList.Add(vdi);
            }

            return apiList;
        }

        /// <summary>
        /// VM に含まれているディスクを取得します。
        /// </summary>
        /// <param name="reference">VM の参照先情報です。</param>
        /// <returns>VDI 情報一覧です。取得できない時は、空リストです。</returns>
        private List<VDI> GetApiList(XenRef<VM> reference)
        {
            return this.GetApiList(this.Factory.VM.GetApi(reference));
        }

        /// <summary>
        /// VDI の総サイズ
        /// </summary>
        /// <param name="reference">VM の参照先です。</param>
        /// <returns>総サイズ</returns>
        internal long GetSize(XenRef<XenAPI.VM> reference)
        {
            // Every VBD of the VM is counted, not only disk-type ones. VBDs whose VDI cannot be
            // fetched are skipped with a warning, and a VM with no VBDs sums to 0.
            long sum = 0L;
            foreach (VDI api in this.GetApiList(reference))
            {
                try
                {
                    // The sum saturates instead of throwing. Once the running total of
                    // virtual_size passes 9,223,372,036,854,775,807 bytes, Int64.MaxValue is
                    // returned and the remaining disks are not added.
                    sum = checked(sum + api.virtual_size);
                }
                catch (OverflowException)
                {
                    return Int64.MaxValue;
                }
            }
            return sum;
        }

        /// <summary>
        /// システムディスクを取得します。
        /// </summary>
        /// <param name="api">VM 情報です。</param>
        /// <returns>VDI 情報です。取得できない時は、null です。</returns>
        internal VDI GetApiOnlySystemDisk(VM api)
        {
            VBD apiVbd = this.Factory.VBD.GetApiOnlySystemDisk(api);
            if (apiVbd == null)
                return null;

            // Follows the system-disk VBD's VDI reference.
            return this.GetApi(apiVbd);
        }

        /// <summary>
        /// ユーザデバイス番号から VDI 情報を取得します。
        /// </summary>
        /// <param name="api">VM 情報です。</param>
        /// <param name="device">デバイス番号です。</param>
        /// <returns>VDI 情報です。取得できない時は、null です。</returns>
        internal VDI GetApiByUserdevice(VM api, int device)
        {
            List<VBD> vbdList = this.Factory.VBD.GetApiListOnlyDisk(api);

            // １つずつ見て比較
            foreach (VBD vbdApi in vbdList)
            {
                if (vbdApi == null) continue;

                // XenServer はオリジンが 0 なので、注意。
                if (0 == string.Compare((device).ToString(), vbdApi.userdevice, true))
                {
                    return this.GetApi(vbdApi);
                }
            }

            return null;
        }

        /// <summary>
        /// ストレージ名を取得する。
        /// </summary>
        /// <param name="vbd">VBD 情報。</param>
        /// <returns>ストレージ名。</returns>
        internal string GetStorageName(VBD vbd)
        {
            VDI vdi = this.Factory.VDI.GetApi(vbd);
            if (vdi == null)
                return null;

            SR sr = this.Factory.SR.GetApi(vdi.SR);
            if (sr == null)
                return null;

            if (sr.name_label == null)
                return null;

            // For example, this gives "[Local storage] " followed by the VDI's UUID. It returns
            // null if the VDI, the SR or the SR's name is missing.
            return string.Format("[{0}] {1}", sr.name_label, vdi.uuid);
        }
    }
}
