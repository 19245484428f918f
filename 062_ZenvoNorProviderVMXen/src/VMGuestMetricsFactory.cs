namespace ZenvoNor.Provider.VM.Xen
{
    using XenAPI;

    /// <summary>
    /// VM_guest_metrics 情報を取得する機能群。
    /// </summary>
    internal class VMGuestMetricsFactory : FactoryBase
    {
        #region Constructor

        /// <summary>
        /// セッションを元に VMGuestMetricsFactory を初期化します。
        /// </summary>
        /// <param name="session">XenServer へのセッションです。</param>
        /// <param name="factory">各種情報を取得するために、XenServerFactory です。</param>
        internal VMGuestMetricsFactory(Session session, XenApiFactory factory)
            : base(session, factory)
        {
        }

        /// <summary>
        /// キャッシュを元に VMGuestMetricsFactory を初期化します。
        /// </summary>
        /// <param name="cache">キャッシュです。</param>
        /// <param name="factory">各種情報を取得するために、XenServerFactory です。</param>
        internal VMGuestMetricsFactory(ApiCache cache, XenApiFactory factory)
            : base(cache, factory)
        {
        }

        #endregion

        /// <summary>
        /// 参照先情報から VM_guest_metrics 情報を取得します。
        /// </summary>
        /// <param name="reference">参照先です。</param>
        /// <returns>VM_guest_metrics 情報です。取得できない時は、null です。</returns>
        internal virtual VM_guest_metrics GetApi(XenRef<VM_guest_metrics> reference)
        {
            return this.GetApi(VM_guest_metrics.get_record, reference);
        }

        /// <summary>
        /// XenServer 上の UUID から VM_guest_metrics 情報を取得します。
        /// </summary>
        /// <param name="uuid">UUID です。</param>
        /// <returns>引数に指定した UUID の情報できます。取得できない時は、null です。</returns>
        internal VM_guest_metrics GetApi(string uuid)
        {
            // This makes two lookups: the UUID becomes a reference, then the reference becomes a
            // record.
            return this.GetApi(this.GetReference(uuid));
        }

        /// <summary>
        /// XenServer 上の UUID から VM_guest_metrics 参照先情報を取得します。
        /// </summary>
        /// <param name="uuid">UUID です。</param>
        /// <returns>VM_guest_metrics 参照先です。取得できない時は、null です。</returns>
        internal virtual XenRef<VM_guest_metrics> GetReference(string uuid)
        {
            return this.GetReference(VM_guest_metrics.get_by_uuid, uuid);
        }

        /// <summary>
        /// VM_guest_metrics から参照先情報を取得します。
        /// </summary>
        /// <param name="api">VM_guest_metrics です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VM_guest_metrics> GetReference(VM_guest_metrics api)
        {
            // A null record gives a null reference with no server call. Otherwise the reference is
            // looked up again by the record's UUID.
            if (api != null)
            {
                return this.GetReference(api.uuid);
            }

            return null;
        }

        /// <summary>
        /// VM から VM_guest_metrics 情報を取得します。
        /// </summary>
        /// <param name="vm">VM 情報です。</param>
        /// <returns>VM_guest_metrics 情報です。取得できない時は、null です。</returns>
        internal VM_guest_metrics GetApi(VM vm)
        {
            // Resolves the guest_metrics reference stored on the VM record, so it reflects that
            // record as it was fetched.
            return this.GetApi(vm.guest_metrics);
        }
    }
}
