/*
 * Reports whether a domain has reached a requested power state, for use as an IWatcherHelper. The
 * target state is fixed at construction. Each Check refreshes the domain's info, keeps the last
 * seen state in status, and returns true only when it equals the target.
 */
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// 電源の状態を監視するヘルパーです。
    /// </summary>
    internal class VMPowerStateWatcherHelper : IWatcherHelper
    {
        /// <summary>
        /// 電源の状態を監視するドメインです。
        /// </summary>
        private LibvirtDomain domain;

        /// <summary>
        /// ドメインの現在の状態を保持します。
        /// </summary>
        private VirDomainState status;

        /// <summary>
        /// 終了の確認を行うドメインの状態だります。
        /// </summary>
        private readonly VirDomainState targetStatus;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="domain">ドメイン</param>
        /// <param name="targetStatus">終了の確認を行うドメインの状態</param>
        internal VMPowerStateWatcherHelper(LibvirtDomain domain, VirDomainState targetStatus)
        {
            this.domain = domain;
            this.targetStatus = targetStatus;
            Logger.Trace.Log("New Helper: VM:{0} Target:{1}", domain.Name, targetStatus);
        }

        #region IWatcherHelper メンバ
        /// <summary>
        /// ドメインの現在の状態を取得して、期待する状態であればtrueを返します。
        /// </summary>
        /// <returns>期待の状態ならtrue</returns>
        public bool Check()
        {
            // Without this refresh, State could hold a stale value from an earlier read, and the
            // check could never change its answer.
            domain.Update(RequiredDomainInfo.DomainInfo);
            status = domain.State;
            // The match must be exact; any other state, including a transitional one, returns
            // false.
            if (status == targetStatus)
            {
                Logger.Trace.Log("Status OK: VM:{0} Target:{1}", domain.Name, status);
                return true;
            }
            return false;
        }
        #endregion
    }
}
