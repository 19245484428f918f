/*
 * Declares the contract shared by every placement engine and a factory that hands out one engine
 * per kind of operation. A caller sets an engine up through its subtype's properties and Add
 * methods, then calls Search with a limit and may take one result through ImFeelingLucky. Cleanup
 * is the step for after workflows are produced. Progress, description, message and event-log
 * changes reach listeners through events typed as plain EventHandler, each paired with a property
 * or Notify method.
 */
using System;


namespace ZenvoNor.OptimalPlacement
{
	/// <summary>各エンジンの標準的な使われ方</summary>
	public interface IEngine
	{
		/// <summary>検索の進捗が変更されたときに発生するイベント</summary>
		event EventHandler ProgressChanged;
		/// <summary>現在の検索の進捗を取得する</summary>
		int Progress { get;}
		/// <summary>
		/// Raised when Description changes, pairing with it the way ProgressChanged pairs with
		/// Progress.
		/// </summary>
		event EventHandler DescriptionChanged;
		/// <summary>
		/// Has a getter only, so only the implementing engine changes this text.
		/// </summary>
		string Description { get;}
		/// <summary>メッセージログ通知イベント</summary>
		event EventHandler MessageNotified;
		/// <summary>
		/// Sends a message log; MessageNotified is its event, just as NotifyEvent goes with
		/// EventLogNotified below.
		/// </summary>
		void NotifyMessage(MessageEventArgs args);
		/// <summary>イベントログ通知イベント</summary>
		event EventHandler EventLogNotified;
		/// <summary>イベントログを通知する</summary>
		/// <param name="args">イベントログ 情報</param>
		void NotifyEvent(EventLogArgs args);

		/// <summary>ログ用オブジェクト情報収集用メソッドの生成呼び出しイベント</summary>
		event EventHandler EventCreateDescriptionLogTargetNotified;
		/// <summary>ログ用オブジェクト情報を生成する</summary>
		/// <param name="args">ログ用オブジェクト情報</param>
		void CreateDescriptionLogTarget(MachineLogTargetEventArgs args);

		/// <summary>ロードバランスのワークフローを検索する</summary>
		/// <param name="max">最大検索数</param>
		/// <returns>ワークフローの配列、制約違反の場合は返り値 null、見つからなかった場合は返り値 array length 0</returns>
		Workflow[] Search(int max);

		/// <summary>見つかったワークフローのなかで最適だと思われるのを返す</summary>
		/// <returns>ワークフローオブジェクト</returns>
		Workflow ImFeelingLucky();
		
		/// <summary>ワークフロー生成後の処理</summary>
		void Cleanup();

		/// <summary>ダウンした物理サーバーを計算に含める</summary>
		bool UseFaultedHost { get; set; }
		
		/// <summary>検索回数</summary>
		int SearchMax {get;}
	}

	/// <summary>
	/// Startup and Reboot both return IEngine_PowerControl, so only the method called tells the two
	/// apart.
	/// </summary>
	public interface IEngineFactory
	{
		/// <summary>ロードバランスを行うエンジンを取得する</summary>
		IEngine_LoadBalance LoadBalance();
		/// <summary>省電力を行うエンジンを取得する</summary>
		IEngine_PowerSave PowerSave();
		/// <summary>障害時移動を行うエンジンを取得する</summary>
		IEngine_Failover Failover();
		
		/// <summary>仮想サーバ作成を行うエンジンを取得する</summary>
		IEngine_CreateVM CreateVM();
		/// <summary>空仮想サーバ作成を行うエンジンを取得する</summary>
		IEngine_CreateEmptyVM CreateEmptyVM();
		/// <summary>仮想サーバインポートを行うエンジンを取得する</summary>
		IEngine_ImportVM ImportVM();
		/// <summary>再構成を行うエンジンを取得する</summary>
		IEngine_ReconstructVM ReconstructVM();
		/// <summary>カスタマイズを行うエンジンを取得する</summary>
		IEngine_CustomizeVM CustomizeVM();
		
		/// <summary>起動を行うエンジンを取得する</summary>
		IEngine_PowerControl Startup();
		/// <summary>再起動を行うエンジンを取得する</summary>
		IEngine_PowerControl Reboot();
		/// <summary>制約適用を行うエンジンを取得する</summary>
		IEngine_ApplyRestriction ApplyRestriction();
		/// <summary>ホームポジション適用を行うエンジンを取得する</summary>
		IEngine_ApplyHomePosition ApplyHomePosition();
		/// <summary>停止を行うエンジンを取得する</summary>
		IEngine_Shutdown Shutdown();
		/// <summary>先行起動を行うエンジンを取得する</summary>
		IEngine_PredictiveStartup PredictiveStartup();
		/// <summary>フェールオーバ時のPC起動要否判断を行う</summary>
		IEngine_FailoverStartup FailoverStartup();
	}
}
