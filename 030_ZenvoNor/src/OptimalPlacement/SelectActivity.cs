/*
 * Base class for activities that run a set of child activities chosen by Select during Init and
 * wait for all of them. Execute subscribes OnChildEnd to each child's OnEnd, starts every child,
 * and blocks on an AutoResetEvent. OnChildEnd sets that event once every child has ended. The
 * combined result ranks failure over cancel over success. Lock, Unlock, Cancel and Refresh are
 * forwarded to the children under lockObject, and Cancel before Init sets NoExecFlag instead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{

	/// <summary>
	/// セレクトアクティビティ
	/// </summary>
	public  abstract class SelectActivity : Activity
	{
		#region プロパティ
		public override string NickName {
			get { return "select"; }
		} 
		#endregion

		// protected:

		#region メンバ変数
		/// <summary>
		/// メンバ保護用の排他ロック
		/// </summary>
		private Object lockObject = new Object();
		private int finishedNum;
		private WaitHandle waitHandle = new AutoResetEvent(false);
		/// <summary>
		/// Minus one is passed to WaitOne, which then waits without a time limit.
		/// </summary>
		private int timeoutForExec = -1;
		private ActivityResult result;
		private bool noExecFlag;
		private ICollection<Activity> targets;
		#endregion

		#region プロパティ
		protected object LockObject {
			get { return lockObject; }
		}
		protected EngineLogger Trace1 {
			get { return EngineLogger.Trace1; }
		}
        protected EngineLogger Trace5
        {
            get { return EngineLogger.Trace5; }
        }
		/// <summary>
		/// 制御対象のActivityセット
		/// </summary>
		protected ICollection<Activity> Targets {
			get { return targets; }
			set { targets = value; }
		}

		/// <summary>
		/// Set by Cancel when no children have been selected yet, so a later Execute returns cancel
		/// without running anything.
		/// </summary>
		protected bool NoExecFlag {
			get { return noExecFlag; }
            set { noExecFlag = value; }
		}
		#endregion

		

		#region 機能メソッド
		/// <summary>
		/// サブクラスにてオーバーロードを行うメソッド。
		/// このメソッドで、制御対象のアクティビティ集合の選択を行う。
		/// </summary>
		protected abstract ICollection<Activity> Select();
		#endregion

		// 基底クラスオーバーライド

		#region Initオーバーライド
		/// <summary>
		/// 初期化・アクティビティ集合の選択
		/// </summary>
		/// <param name="jobId"></param>
		/// <param name="stage"></param>
		public override void Init(string jobId,int stage) {
			lock (lockObject) {
				Trace5.Log("initialize and select activities : Id = " + Id);
				//基底クラスの初期化
				base.Init(jobId,stage);
				//アクティビティ集合の選択
				this.targets = Select();
				//各アクティビティの初期化
				foreach (Activity child in targets) {
                    // The reporting hookup is made before each child is initialised.
                    SetReportingEvent(child);
                    child.Init(jobId, stage);
				}
			}
		}
		#endregion

		#region Lockオーバーライド
		/// <summary>
		/// 停止できないように排他処理
		/// </summary>
		public override void Lock() {
			lock (lockObject) {
				if (targets == null) {
					return;
				}
				foreach (Activity child in targets) {
					child.Lock();
				}
			}
		}
		#endregion
		#region Executeオーバーライド
		/// <summary>
		/// 実行
		/// </summary>
		/// <returns></returns>
		public override ActivityResult Execute() {
			//キャンセル指示が来ているかチェック
			if (NoExecFlag) {
				return ActivityResult.cancel;
			}
			// Children are wired and started under the lock. A child that ends at once blocks in
			// OnChildEnd until every child has been started, so the end count cannot complete
			// early.
			lock (lockObject) {
				Trace1.Log("called : Id = " + Id);
				
				if (targets == null) {
					Trace1.Log("target is not found.");
					return ActivityResult.failure;
				}
				//終了通知のリスナ設定
				foreach (Activity target in targets) {
					target.OnEnd += new Activity.NotifyDelegate(OnChildEnd);
				}
				//実行
				foreach (Activity target in targets) {
					target.Start();
				}
				// With no children, no OnChildEnd call will ever come, so the event is set
				// directly and the result field is returned as it stands.
				if (targets.Count == 0) {
					((AutoResetEvent)waitHandle).Set();
				}
			}
            //終了を待つ
			if (!waitHandle.WaitOne(timeoutForExec, false)) {
                Trace1.Log("timeout");
                return ActivityResult.failure;
            }
			Progress = 100;
            return result;
		}
		/// <summary>
		/// 処理が終わったチャイルド・Activityの監視
		/// </summary>
		/// <param name="activity"></param>
		private void OnChildEnd(Activity activity) {
			lock (lockObject) {
				//各子Activityの実行結果取得・処理
				ActivityResult childResult = activity.Result;
				//ステートメントが実行された際に実行内容に対して結果を返す
				switch (childResult)
				{
					//エラーが起きた場合
					case ActivityResult.failure:
						// A failure always wins; the exception of the last failing child to end is
						// the one kept.
						result = ActivityResult.failure;
						//ジョブの例外に、アクティビティの例外を付与する
						this.exception = activity.Exception;
						break;
					//キャンセルが認められた場合
					case ActivityResult.cancel:
						// Cancel replaces any result except failure.
						if (result != ActivityResult.failure)
							result = ActivityResult.cancel;
						break;
					//成功が認められた時
					case ActivityResult.success:
						if (result != ActivityResult.failure &&
							 result != ActivityResult.cancel)
							result = ActivityResult.success;
						break;
				}

				//投げられた子Activityの終了イベント数を記録する
				if (targets.Count > (++finishedNum)) {
					return;
				}
				//待機してるメソッドを開放する
				((AutoResetEvent)waitHandle).Set();
			}
		}
		#endregion

		#region Cancelオーバーライド
		/// <summary>
		/// キャンセル処理
		/// アクティビティが動いている場合停止通知
		/// </summary>
		public override void Cancel() {
			lock (lockObject) {
				if (targets == null) {
					// Cancelling before Init has selected children is remembered so that Execute
					// returns cancel.
					NoExecFlag = true;
					return;
				}
				foreach (Activity child in targets) {
					child.Cancel();
				}
			}
		}
		#endregion

		#region UnLockオーバーライド
		public override void Unlock() {
			lock (lockObject) {
				if (targets == null) {
					return;
				}
				foreach (Activity child in targets) {
					child.Unlock();
				}
			}
		}
		#endregion

		#region Refreshオーバーライド
		public override void Refresh(Dictionary<Guid, object> reliable) {
			lock (lockObject) {
				//基底クラスの処理 
				base.Refresh(reliable);
				//子クラスのリフレッシュ処理
                if (targets == null)
                {
                    return;
                }
				foreach (Activity child in targets) {
					child.Refresh(reliable);
				}
			}
		} 
		#endregion

		/// <summary>
		/// 片付け
		/// </summary>
		public override void Cleanup() {
			foreach (Activity child in targets) {
				child.Cleanup();
			}
		}
	}//End of class
}
