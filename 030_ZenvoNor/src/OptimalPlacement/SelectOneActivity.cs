using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement {

	/// <summary>
	///	選択用Activity
	/// 一つのActivity集合をメンバーに保持。ただし実行する子Activityは１つのみ。
	/// そのため、実行しない子ActivityはnoExecのステートメントに変動
	/// </summary>
	public abstract class SelectOneActivity : SelectActivity
	{
		private Activity target;

		// protected:

		#region 機能メソッド
		/// <summary>
		/// 実行する子アクティビティを一つ決定する
		/// </summary>
		/// <returns></returns>
		protected abstract Activity SelectOne();
		#endregion

		// 基底クラスオーバーライド

		#region Select
		protected sealed override ICollection<Activity> Select() {
            List<Activity> activities = new List<Activity>();
            // The selected child is kept so Execute can run it directly; a null selection is
            // left out of the list, and Execute then fails.
            target = SelectOne();
            if (target != null) {
                activities.Add(target);
            }
            return activities;
		}
		#endregion

		#region Executeオーバーライド
		/// <summary>
		/// 実行する子アクティビティを1つ取得し、実行する
		/// </summary>
		/// <returns></returns>
		public override ActivityResult Execute() {
			if (NoExecFlag) {
				return ActivityResult.cancel;
			}
			lock (LockObject) {
				Trace1.Log("called : Id = " + Id);
				if (target == null) {
					Trace1.Log("target activity is null.");
					return ActivityResult.failure;
				}
				Trace1.Log(target.ToString());
			}
			// The child runs synchronously through Invoke, outside the lock, and its exception and
			// result become this activity's own.
			target.Invoke();
			this.exception = target.Exception;
			return target.Result;
		}
		#endregion

		public override void Cleanup() {
			target.Cleanup();
		}
	}
}
