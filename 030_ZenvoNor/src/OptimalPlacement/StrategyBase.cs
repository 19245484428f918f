/*
 * Base for placement strategies, adding an abstract Search, a Description that raises
 * DescriptionChanged only when the text actually changes, and Output, which asks the NotifyResult
 * subscriber whether results should be output. The generic form only adds a typed Engine property.
 */
using System;

namespace ZenvoNor.OptimalPlacement
{
	internal abstract class StrategyBase<T> : StrategyBase
		where T : IEngine
	{
		private T engine;

		public T Engine
		{
			get { return engine; }
			set { engine = value; }
		}


	}

	/// <summary>
	/// 配置シミュレーション計算に必要な主処理を提供する非ジェネリック抽象基底クラスです。
	/// </summary>
	internal abstract class StrategyBase : PerformanceSimulator
	{
		public delegate bool NotifyHandler();

		/// <summary>
		/// この戦略での計算結果の出力を要求できるデリゲートを登録します。
		/// </summary>
		public event NotifyHandler NotifyResult;

		/// <summary>
		/// Descriptionの値が変更された場合に呼び出されるデリゲートを登録します。
		/// </summary>
		public event EventHandler DescriptionChanged;

		protected static readonly EngineLogger Trace1 = EngineLogger.Trace1;
		protected static readonly EngineLogger Trace5 = EngineLogger.Trace5;
		/// <summary>
		/// 配置シミュレーションを実行します。
		/// </summary>
		public abstract void Search();

		private string description;
		/// <summary>
		/// 戦略の説明を取得または設定します。
		/// </summary>
		public virtual string Description
		{
			get { return description; }
			set
			{
				// Strings compare by value, so setting the same text again raises no event.
				if (description == value) { return; }
				description = value;
				if (DescriptionChanged != null) { DescriptionChanged(this, EventArgs.Empty); }
			}
		}

		/// <summary>
		/// 配置シミュレーション実行状態をクリーンアップします。
		/// </summary>
		public virtual void Cleanup() { }

		/// <summary>
		/// NotifyResultに登録された出力判定処理を評価します。
		/// </summary>
		/// <returns></returns>
		protected bool Output()
		{
			// Returns the handler's answer; with several subscribers, the last one's result is
			// returned.
			return NotifyResult();
		}
	}

}
