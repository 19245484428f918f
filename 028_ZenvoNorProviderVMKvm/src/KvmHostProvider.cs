/*
 * Plugs the KVM host manager type into the provider framework. The Module attribute ties it to the
 * VM option license. The class acts as a factory: each call returns a fresh operation object, for
 * collection, connection status or manager modification, bound to the given manager. IsResponsible
 * decides which managers it serves. CollectableInformation advertises status, system and network
 * data as collectable.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Core;
using ZenvoNor;
using ZenvoNor.Provider.VM.Kvm;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using ZenvoNor.Model;
using System.Runtime.ExceptionServices;


namespace ZenvoNor.Provider.VM.Kvm {
	/// <summary>
	/// VM管理ホストのプロバイダインタフェース実装クラス
	/// </summary>
	[Module("KvmHostProvider",
		RequiredLicenses = OptionLicenses.VM)
	]
	public class KvmHostProvider : ProviderBase,
		ICollectManagerFactory,
		IGetConnectionStatusFactory,
		IModifyManagerFactory,
		IOperationFactory
	{
		/// <summary>
		/// 収集可能性能情報フラグ
		/// </summary>
		public CollectTargetMap CollectableInformation
		{
			get
			{
				return
					CollectTargetMap.Status |
					CollectTargetMap.System |
					CollectTargetMap.Network;
			}
		}
		/// <summary>
		/// マネージャの管理対象判定
		/// </summary>
		/// <param name="manager">対象マネージャ</param>
		/// <returns>判定結果</returns>
		public override bool IsResponsible(Model.Manager manager) {
			// Exact equality, so a manager whose Type combines KvmHost with other flags is not
			// claimed here, although GetConnectionStatus itself accepts such types.
			return manager.Type == ManagerType.KvmHost;
		}

		/// <summary>
		/// 収集管理用IOperationインスタンスを返す。
		/// </summary>
		/// <param name="manager">ICollectManagerを生成するためのパラメタを持ったManager</param>
		/// <returns>ICollectManagerを生成ファクトリ</returns>
		public ICollectManager CollectManager(Model.Manager manager) {
			return new CollectManager(manager);
		}

		/// <summary>
		/// 指定したManagerへの接続状態取得用のIOperationインスタンスを返す。
		/// </summary>
		/// <param name="manager">接続対象となるManager</param>
		/// <returns>接続状態取得用IOperation</returns>
		public IGetConnectionStatus GetConnectionStatus(Model.Manager manager) {
			return new GetConnectionStatus(manager);
		}

		/// <summary>
		/// ModifyManager用のIOperationインスタンスを返す。
		/// </summary>
		/// <param name="manager">修正対象のmanager</param>
		/// <param name="updatePassword">パスワード更新の有無</param>
		/// <returns>ModifyManager用のIOperation</returns>
		public IModifyManager ModifyManager(Model.Manager manager, bool updatePassword) {
			// updatePassword is passed through unchanged and decides whether the stored password
			// is rewritten.
			return new ModifyHostManager(manager, updatePassword);
		}
	}
}
