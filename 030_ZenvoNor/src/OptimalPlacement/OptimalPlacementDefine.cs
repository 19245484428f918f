using System;
using System.Collections.Generic;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// 配置最適化モジュールイベントコード定義
	/// </summary>
	public enum PlacementEventId
	{
		/// <summary>未定義</summary>
		Undefined					= 0000,
		/// <summary>PCパワーオン実行 開始</summary>
		Startup_Start				= 2700,
		/// <summary>PCパワーオン実行 終了</summary>
		Startup_End					= 2701,
		/// <summary>PCパワーオン実行 失敗</summary>
		Startup_Error				= 2702,
		/// <summary>PCパワーオフ実行 開始</summary>
		Shutdown_Start				= 2703,
		/// <summary>PCパワーオフ実行 終了</summary>
		Shutdown_End				= 2704,
		/// <summary>PCパワーオフ実行 失敗</summary>
		Shutdown_Error				= 2705,
		/// <summary>省電力処理スキップ（Completedで返す）</summary>
		PowerSave_Skip				= 2706,
		/// <summary>APIモードの起動要否判断 開始</summary>
		Prepare_Start				= 2707,
		/// <summary>APIモードの起動要否判断 終了</summary>
		Prepare_End					= 2708,
		/// <summary>APIモードの起動要否判断 失敗</summary>
		Prepare_Error				= 2709,
		/// <summary>履歴のロールバックを伴うUISM移動 開始</summary>
		Unseal_Start				= 2710,
		/// <summary>履歴のロールバックを伴うUISM移動 終了</summary>
		Unseal_End					= 2711,
		/// <summary>履歴のロールバックを伴うUISM移動 失敗</summary>
		Unseal_Error				= 2712,
		/// <summary>移動履歴にしたがってUISM移動を行った数</summary>
		Unseal_Executed 			= 2713,
		/// <summary>PCの再起動 開始</summary>
		Reboot_Start 				= 2714,
		/// <summary>PCの再起動 終了</summary>
		Reboot_End   				= 2715,
		/// <summary>PCの再起動 失敗</summary>
		Reboot_Error 				= 2716,
		
		/// <summary>ロードバランスの機能当たりのINFOログイベント(シナリオ)</summary>
		LoadBalance_Info 			= 2720,
		/// <summary>ロードバランスの機能当たりのWARNログイベント(シナリオ)</summary>
		LoadBalance_Warning 		= 2721,
		/// <summary>省電力の機能当たりのINFOログイベント(シナリオ)</summary>
		PowerSave_Info 				= 2722,
		/// <summary>省電力の機能当たりのログイベント(シナリオ)</summary>
		PowerSave_Warning 			= 2723,
		/// <summary>フェールオーバの機能当たりのINFOログイベント(シナリオ)</summary>
		Failover_Info 				= 2724,
		/// <summary>フェールオーバの機能当たりのログイベント(シナリオ)</summary>
		Failover_Warning 			= 2725,
		/// <summary>先行起動の機能当たりのログイベント(シナリオ)</summary>
		PredictiveStartup_Info 		= 2726,
		/// <summary>先行起動の機能当たりのログイベント(シナリオ)</summary>
		PredictiveStartup_Warning 	= 2727,
		/// <summary>先行シャットダウンの機能当たりのログイベント(シナリオ)</summary>
		PredictiveShutdown_Info 		= 2728,
		/// <summary>先行シャットダウンの機能当たりのログイベント(シナリオ)</summary>
		PredictiveShutdown_Warning 		= 2729,
		
		/// <summary>制約矛盾</summary>
		ConflictRestrictions		= 2740,
		/// <summary>マイグレーションさせることができなかった仮想サーバー</summary>
		Failover_Incomplete = 2741,
		
		/// <summary>ホームポジションの制約適用 開始</summary>
		ApplyPosition_Start			= 2751,
		/// <summary>ホームポジションの制約適用 終了</summary>
		ApplyPosition_End			= 2752,
		/// <summary>ホームポジション制約適用 失敗</summary>
		ApplyPosition_Error			= 2753,
		/// <summary>ホームポジション制約適用 中止</summary>
		ApplyPosition_Cancel		= 2754,
		
		/// <summary>ディスクボリューム結合 開始</summary>
		BindDiskVolume_Start 		= 2761,
		/// <summary>ディスクボリューム結合 終了</summary>
		BindDiskVolume_End 			= 2762,
		/// <summary>ディスクボリューム結合 失敗</summary>
		BindDiskVolume_Error 		= 2763,
		
	}
	
	
	/// <summary>
	/// 配置最適化のワークフロー検索結果
	/// </summary>
	public enum ActivityResult
	{
		/// <summary>検索しない場合の値</summary>
		unknown=0,
		/// <summary>検索成功</summary>
		success=1,
		/// <summary>検索失敗</summary>
		failure=2,
		/// <summary>キャンセル</summary>
		cancel=3,
		/// <summary>実行されなかった（先行アクティビティが成功しなかった）</summary>
		none=4,
        // the result of an activity skipped because a preceding one did not succeed
        skipped = none,
	}
	
	/// <summary>省電力の結果を表す列挙型</summary>
	public enum RecommendationResult
	{
		/// <summary>対象無し</summary>
		None,
		/// <summary>成功</summary>
		Completed,
		/// <summary>失敗</summary>
		Failed,
		/// <summary>スキップ</summary>
		Skipped,
		/// <summary>キャンセル</summary>
		Canceled,
	}
	
	/// <summary>
	/// 選択された業務サーバの状態
	/// </summary>
	[Flags]
	public enum RecommendationState
	{
		/// <summary>
		/// No flag set; a server with this value has neither shutdown nor startup selected and no
		/// hold reason.
		/// </summary>
		None = 0x0,
		
		/// <summary> シャットダウン </summary>
		WithShutdown = 0x1,
		/// <summary> 起動 </summary>
		WithStartup  = 0x2,
		
		/// <summary> 省電力対象から除外 </summary>
		Hold = 0x100,
		
		/// <summary> 環境外リソース </summary>
		Unmanaged = 0x200,
		
		/// <summary> 最低電源入りサーバ </summary>
		LowPriority= 0x400,

		/// <summary> 操作競合 </summary>
		ConflictOperation= 0x800,

		/// <summary> 複雑な制約 </summary>
		ComplexRestriction = 0x1000,

		/// <summary> 予約中 </summary>
		Reserved = 0x2000,

		/// <summary> 飽和状態 </summary>
		Flood = 0x4000,

		/// <summary> 業務サーバ起動待ち状態 </summary>
		Wait = 0x8000,
		
		/// <summary> 凍結状態 </summary>
		Freeze = 0x00010000,
		
		/// <summary> 依存関係設定によって非許可 </summary>
		NotAllowed = 0x00020000,

		/// <summary> キャパシティ飽和状態 </summary>
		Capacity = 0x00040000,

		/// <summary> 高負荷飽和状態 </summary>
		HighLoad = 0x00080000,

		/// <summary> 依存関係設定による可否待ち状態 </summary>
		Dependency = 0x00100000,

		/// <summary> スペア状態 </summary>
		Spare = 0x00200000,
	}
	
#if DUPLICATE_RestrictionErrorType
	// duplicate of 001_ZenvoNor/src/OptimalPlacement/RestrictionErrorType.cs
	/// <summary>エラー種別</summary>
	[Flags]
	public enum RestrictionErrorType
	{
		/// <summary>エラーなし</summary>
		None = 0x0000,
		
		/// <summary>制約の種別が不正である</summary>
		InvalidType = 0x0001,
		
		/// <summary>制約に矛盾がある</summary>
		ConflictType = 0x0002,
		
		/// <summary>制約に矛盾がある</summary>
		ConflictPinAndEq = 0x0004,
		
		/// <summary>制約に矛盾がある</summary>
		ConflictPriority = 0x0008,
		
		/// <summary>制約がループしている</summary>
		Loop = 0x0010,
		
		/// <summary>ソースのグループがみつからなかった場合</summary>
		SourceGroupIsNotFound = 0x0020,
		
		/// <summary>ターゲットのグループがみつからなかった場合</summary>
		TargetGroupIsNotFound = 0x0040,
		
		/// <summary>グループとサーバーの関係が成り立っていない</summary>
		ConflictRelation	  = 0x0080,
		
		/// <summary>
		/// Set for restrictions in the older form; as a flag it can combine with the other error
		/// bits, e.g. Loop | LegacyRestriction = 0x0110.
		/// </summary>
		LegacyRestriction	  = 0x0100,
	}
	
#endif
	/// <summary>
	/// What a restriction points at; Unknown is the default value 0, so an unset field reads as
	/// Unknown.
	/// </summary>
	public enum RestrictionTargetType
	{
		Unknown,
		Group,
		Host,
		// Unknown and Group under the names 053's restriction deletion uses
		None = Unknown,
		ServerGroup = Group,
	}
	
	/// <summary>
	/// 配置最適化のタイプ
	/// </summary>
	public enum OptimalPlacementType
	{
		/// <summary>その他</summary>
		Other,
		/// <summary>フェールオーバ</summary>
		Failover,
		/// <summary>省電力</summary>
		PowerSave,
		/// <summary>ロードバランス</summary>
		LoadBalance,
		/// <summary>依存関係による再起動</summary>
		DependentReboot,
		/// <summary>Other, under the name the restriction cache uses</summary>
		Default = Other,
		/// <summary>Restrictions read the legacy way, weak pins ignored</summary>
		LEGACY_IGNORE_WEAK = 517,
	}
	
	/// <summary>
	/// Severity of a pool event, in increasing order; None is the default value 0.
	/// </summary>
	public enum PoolEventLevel
	{
		None,		// デフォルト
		Info,		// 情報
		Warning,	// 警告
		Critical,	// 強い警告
		// The level of a pool that asserts nothing, under the name the event code uses
		OK = None,
	}
}
namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
	/// <summary>
	/// Read-only data a VM creation calculation needs, gathered in one place so it can be read
	/// without querying again.
	/// </summary>
	interface IDataCache_Create
	{
		CmdbCache_Create Cmdb { get; }
		RestrictionManagerCache RestrictionManagers { get; }
		List<HostMachinePerformance> AllHosts { get; }
		/// <summary>
		/// Cost of the new VM, in the same units the hosts use for placement cost.
		/// </summary>
		int VMCost { get; }
		int VMMemorySize { get; }
		int VMCpuReservation { get; }
		int VMMemoryReservation { get; }
		int SystemDiskDiffSize { get; }
		bool HostResourceUsage { get; }
		/// <summary>
		/// Returns the resource pool that the given host belongs to.
		/// </summary>
		Provider.ResourcePoolSummary GetResourcePool(HostMachinePerformance host);
	}
}
