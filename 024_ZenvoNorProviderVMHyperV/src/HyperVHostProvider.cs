/*
 * Plugs Hyper-V host managers into the provider framework. IsResponsible claims a manager only
 * when its type is HyperVHost. Each factory method then wraps that manager in a new collect,
 * modify or connection-status object. The provider holds no state, so every call returns an
 * independent instance.
 */
using System;
using System.Text;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Environment = System.Environment;
using Encoding = ZenvoNor.Encoding;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-Vホストプロバイダの実装
    /// </summary>
    [Module("HyperVHostProvider", RequiredLicenses = ZenvoNor.OptionLicenses.VM )]
    public class HyperVHostProvider : ProviderBase, ICollectManagerFactory, IModifyManagerFactory, IGetConnectionStatusFactory, IOperationFactory
    {
        /// <summary>
        /// 引数で指定されたマネージャインスタンスに該当するマネージャの構築ができるか判定
        /// </summary>
        /// <param name="manager">ホストマネージャ情報</param>
        /// <returns>該当する場合はtrue、しない場合はfalse</returns>
        public override bool IsResponsible(Manager manager)
        {
            // Only the type is checked. Host name, credentials and other fields play no part in
            // the choice.
            return ((manager.Type == ManagerType.HyperVHost));
        }

        /// <summary>
        /// ホストマネージャ情報収集IFを取得します
        /// </summary>
        /// <param name="manager">ホストマネージャ情報</param>
        /// <returns>ホストマネージャ情報収集IF</returns>
        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager(manager);
        }

        /// <summary>
        /// ホストマネージャ情報変更IFを取得します
        /// </summary>
        /// <param name="manager">ホストマネージャ情報</param>
        /// <returns>ホストマネージャ情報変更IF</returns>
        /// <remarks>コネクションのナレッジ削除も実施する</remarks>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            // updatePassword is passed through so ModifyHostManager can decide whether the stored
            // password is rewritten and the cached WMI scope is reset.
            return new ModifyHostManager(manager, updatePassword);
        }

        /// <summary>
        /// 接続状態を取得IFを取得します
        /// </summary>
        /// <param name="manager">ホストマネージャ</param>
        /// <returns>接続状態を取得IF</returns>
        public IGetConnectionStatus GetConnectionStatus(Manager manager)
        {
            return new GetConnectionStatus(manager);
        }
    }
}
