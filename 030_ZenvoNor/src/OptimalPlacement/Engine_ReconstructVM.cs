/*
 * Reconfiguration engine that rebuilds a VM. GenerateActivity splits the strategy's best storages
 * into partitions and volumes and passes them, together with the request type and the force flag,
 * to ActivityMaker.ReconstructVM. The request type defaults to normal and the force flag to false.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement.TaltanorDev;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// VM再構成エンジンクラス
	/// </summary>
	internal class Engine_ReconstructVM<T> : Engine_Reconfigure<T>, IEngine_ReconstructVM
		where T : Strategy_Reconfigure, new()
	{
		#region メンバ変数

		private ReconstructRequestType requestType = ReconstructRequestType.normal;

		private bool force = false;
		#endregion

		#region IEngine_ReconstructVM メンバ

		/// <summary>
		/// 再構成要求種別
		/// </summary>
		public ReconstructRequestType RequestType
		{
			get { return requestType; }
			set { requestType = value; }
		}

		/// <summary>
		/// 強制実行の有無
		/// </summary>
		public bool Force
		{
			get { return force; }
			set { force = value; }
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Engine_ReconstructVM()
		{
			// Base constructors run before this body, so Strategy can already be reached here;
			// this line links it back to this engine instance.
			Strategy.Engine = this;
		}

		#endregion

		#region ワークフロー生成

		/// <summary>
		/// メッセージ表示用再構成要求種別文字列作成
		/// </summary>
		protected override string CreateType
		{
			get { return Resource.Create_Type_Reconstruct; }
		}

		/// <summary>
		/// アクティビティを生成する
		/// </summary>
		protected override Activity GenerateActivity()
		{
			DiskPartition[] partitions;
			DiskVolume[] volumes;
			// Fills both arrays from the chosen storages before the activity is built.
			ExtractRdmStorages(Strategy.GetBestStorages(), out partitions, out volumes);

			return ActivityMaker.ReconstructVM(TargetVM, requestType, force, VMProfile, WarningMessages, partitions, volumes);
		}

		#endregion
	}
}
