/*
 * Base class for engines that reconfigure an existing VM. Callers set TargetVM, add candidate
 * hosts and storage profiles, which are passed on to the strategy, and the inherited flow then
 * calls GenerateWorkflow. GenerateWorkflow throws if the strategy recorded an error. Otherwise it
 * logs warnings for new datastores that lack capacity or would go over their maximum usage, then
 * schedules the single activity that the subclass builds. Subclasses supply CreateType for
 * messages and GenerateActivity.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement.TaltanorDev;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// 再構成系エンジンクラス
	/// </summary>
	internal abstract class Engine_Reconfigure<T> : Engine_Create<T, IEngine_Reconfigure>, IEngine_Reconfigure
		where T : Strategy_Reconfigure, new()
	{
		#region メンバ変数

		private Machine targetVM = null;
		private List<string> warningMessages = null;
		#endregion

		#region プロパティ

		/// <summary>
		/// 対象VM
		/// </summary>
		public Machine TargetVM
		{
			// Must be set before GenerateWorkflow, because the error path reads its Name.
			get { return targetVM;}
			set { targetVM = value;}
		}

		/// <summary>
		/// システムディスクを格納するストレージリソースの指定
		/// </summary>
		public DiskPartition SystemDiskLocation
		{
			// The value is stored on the strategy, not on this engine.
			get { return Strategy.SystemDiskLocation; }
			set { Strategy.SystemDiskLocation = value; }
		}

		/// <summary>
		/// アラートメッセージ
		/// </summary>
		public List<string> WarningMessages
		{
			// Never assigned in this class, so it stays null unless a caller sets it; subclasses
			// pass it on to ActivityMaker.
			get { return warningMessages; }
			set { warningMessages = value; }
		}

		/// <summary>
		/// メッセージ表示用再構成要求種別文字列
		/// </summary>
		protected abstract string CreateType
		{
			get;
		}
		#endregion

		#region メソッド

		#region IEngine_Reconfigure メンバ

		/// <summary>
		/// 配置先候補ホストを追加
		/// </summary>
		public void AddHost(Machine host, List<ResourcePoolSummary> resourcePools)
		{
			// An empty pool list registers the host once with a null pool; otherwise the host is
			// added once per pool. A null list throws NullReferenceException at Count.
			if (resourcePools.Count <= 0)
			{
				Strategy.AddHost(host, null);
			}
			else
			{
				foreach (ResourcePoolSummary resourcePool in resourcePools)
				{
					Strategy.AddHost(host, resourcePool);
				}
			}
		}

		/// <summary>
		/// VM未接続ストレージプロファイルを追加
		/// </summary>
		public void AddStorageProfilesToCreate(List<StorageProfile> profiles)
		{
			Strategy.AddStorageProfilesToCreate(profiles);
		}

		#endregion

		#region ワークフロー生成

		/// <summary>
		/// ワークフローを生成する
		/// </summary>
		/// <returns>ワークフローを返す</returns>
		protected override Workflow GenerateWorkflow()
		{
			// The error check comes first, so no datastore warnings are logged for a failed
			// reconfiguration. The message combines CreateType, the VM name and the strategy's
			// error.
			if (Strategy.Error != null)
			{
				throw new FailOperationException(
					string.Format(Resource.Create_Failed, CreateType, targetVM.Name, Strategy.Error));
			}

			//新規ストレージ使用率超過のアラートメッセージをログに出力し
			WarningForLimitOverDatastores();

			Workflow workflow = new Workflow();
			// Each workflow built here holds exactly one activity.
			workflow.Schedule(GenerateActivity());
			return workflow;
		}

		#endregion

		//============================================================

		#region プライベート

		#region アラートメッセージ

		//通知の「新規ストレージ使用率超過」のアラートメッセージをログに出力。
		private void WarningForLimitOverDatastores()
		{
			//割り当てる新規作成したストレージで空き容量が足りないもの
			foreach (var datastore in Strategy.GetCapacityOverDatastores())
			{
				NotifyAndLog(EventHistoryLevel.WARNING,
							 Resource.Create_Datastore_CapacityOver,
							 datastore.Name, datastore.Capacity);
			}

			//割り当てる新規作成したストレージが最大使用率を超えるもの
			foreach (var datastore in Strategy.GetUsageOverDatastores())
			{
				NotifyAndLog(EventHistoryLevel.WARNING,
							 Resource.Create_Datastore_MaxUsageOver,
							 datastore.Name, datastore.DesiredMax);
			}
		}


		#endregion

		#region ワークフロー生成

		//アクティビティを生成する
		protected abstract Activity GenerateActivity();

		#endregion

		#endregion

		#endregion
	}
}
