/*
 * Registers the ESMPRO provider module and hands the framework its collection and refresh objects.
 * Each factory method first checks that its EsmproServerRest client exists and that
 * IsConnect(true) succeeds, and returns null otherwise, so no work object is created without a
 * connection. RefreshMachine also filters out some machines before it checks the connection. The
 * static PutDebugLog writes the debug log that the provider's other classes use.
 */
namespace ZenvoNor.Provider.ESMPRO {
	using System;
	using ZenvoNor.InformationCollect;
	using ZenvoNor.Core;
	using ZenvoNor.Model;
	//============================================================================
	//【概要】
	//		ESMPROプロバイダ管理クラス
	//============================================================================
	[Module("EsmproProvider", RequiredLicenses = OptionLicenses.ManagerlessProvider)]
	public class EsmproProvider :
			ManagerlessProviderBase,
			ICollectAllFactory,
			ICollectGroupFactory,
			IRefreshAllFactory,
			IRefreshMachineFactory, 
			ICollectOperationFactory, 
			IOperationFactory {

		private EsmproServerRest esmpro = null;
		/// <summary>
		/// 情報採取を行う情報
		/// </summary>
		public CollectTargetMap CollectableInformation {
			// Advertises Basic and Operation collection; Basic is also the value that
			// EsmproCollectors sets as completed.
			get {
				return CollectTargetMap.Basic | CollectTargetMap.Operation;
			}
		}
		//============================================================================
		//【概要】
		//　	コンストラクタ
		//============================================================================
		public EsmproProvider() {
			this.esmpro = new EsmproServerRest();
		}
	
		//============================================================================
		//【概要】
		//　	監視システム管理下の配下の機器の情報収集
		//============================================================================
		public ICollectAll CollectAll () {
			if (this.esmpro == null) {
				return null;
			}
			if (this.esmpro.IsConnect(true) == false) {
				return null;
			}

			return new EsmproCollectAll();
		}

		//============================================================================
		//【概要】
		//　    物理グループ配下マシン群の情報収集
		//【引数】
		//		manager		マネージャ
		//		group	物理グループ情報
		//============================================================================
		public ICollectGroup CollectGroup (Manager manager, PhysicalGroup group) {
			if (this.esmpro == null) {
				return null;
			}
			if (this.esmpro.IsConnect(true) == false) {
				return null;
			}

			return new EsmproCollectGroup(manager, group);
		}

		//============================================================================
		//【概要】
		//　　監視システム管理下の配下の機器と情報の突合
		//============================================================================
		public IRefreshAll RefreshAll() {
			if (this.esmpro == null) {
				return null;
			}
			if (this.esmpro.IsConnect(true) == false) {
				return null;
			}

			return new EsmproRefreshAll();
		}

		//============================================================================
		//【概要】
		//　　監視システム管理下の配下の機器と情報の突合(ESMPRO)
		//【引数】
		//		machine 機器
		//================================================================================
		public IRefreshMachine RefreshMachine (Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest) {
			// Virtual machines get no refresher, which matches the skip in
			// EsmproCollectors.Refresh.
			if ((machine.Type & (MachineType.VirtualPrimaryMask | MachineType.VirtualSecondaryMask)) != 0) {
				return null;
			}
			// Unless Operation is requested, only machines whose running status is Registered are
			// refreshed. For example, a Basic-only request for a machine in any other status
			// returns null.
			if ((collectTargetRequest & CollectTargetMap.Operation) == 0 &&
				machine.RunningStatus != RunningStatus.Registered) {
				return null;
			}

			if (this.esmpro == null) {
				return null;
			}
			if (this.esmpro.IsConnect(true) == false) {
				return null;
			}

			return new EsmproRefreshMachine(machine, collectTargetRequest, reserveMachineRequest);
		}

		//================================================================================
		//　【概要】
		//　　	デバッグログ出力
		//　【引数】
		//　    FuncName		メソッド名
		//       Level			出力レベル
		//		 format			書式
		//		 args			出力値
		//================================================================================
		private static DebugLog debugLog = null;
		/// <summary>
		/// Creates the shared DebugLog on first use and swallows every exception, so a logging
		/// failure never reaches the caller.
		/// </summary>
		internal static void PutDebugLog(string FuncName, DLevel Level, string format, params object[] args) {
			try {
				if (null == debugLog) {
					debugLog = new DebugLog(null, ProcID.ProviderBin, "EsmproProvider%d.log", "EsmproProviderLog");
				}
				debugLog.PutDebugLog(FuncName, Level, true, format, args);
			} catch { }
		}
	}
}
