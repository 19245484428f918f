/*
 * Reports whether the operating system inside a domain is recognized, for use as an
 * IWatcherHelper. It keeps no state besides the domain, so each Check asks the domain again and
 * returns false until the status reads Recognize.
 */
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// 起動完了を監視するヘルパーです。
    /// </summary>
    internal class VMAgentWatcherHelper : IWatcherHelper
    {
        /// <summary>
        /// 起動完了を監視するドメインです。
        /// </summary>
        private LibvirtDomain domain;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="domain">ドメイン</param>
        internal VMAgentWatcherHelper(LibvirtDomain domain)
        {
            this.domain = domain;
            Logger.Trace.Log("New Helper: VM:{0}", domain.Name);
        }

        #region IWatcherHelper メンバ
        /// <summary>
        /// 起動完了の確認ができたか判定します。
        /// </summary>
        /// <returns>確認できたらtrue。</returns>
        public bool Check()
        {
            // Any status other than Recognize counts as not yet started, and this helper sets no
            // time limit of its own.
            var status = domain.GetOperatingSystemStatus();
            if (status == OperatingSystemStatus.Recognize)
            {
                Logger.Trace.Log("Status OK: VM:{0}", domain.Name);
                return true;
            }
            return false;
        }
        #endregion
    }
}
