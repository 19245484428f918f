using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement.TaltanorDev;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	/// <summary>
	/// VMカスタマイズエンジンクラス
	/// </summary>
	internal class Engine_CustomizeVM<T> : Engine_Reconfigure<T>, IEngine_CustomizeVM
		where T : Strategy_Reconfigure, new()
	{
		#region メンバ変数

		private ServerGroup vmModelGroup;
		#endregion

		#region IEngine_CustomizeVM メンバ

		/// <summary>
		/// VMモデルグループ
		/// </summary>
		public ServerGroup VMModelGroup
		{
			get { return vmModelGroup; }
			set { vmModelGroup = value; }
		}

		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Engine_CustomizeVM()
		{
			// The strategy needs a reference back to this engine, so the link is set as soon as
			// the engine is constructed.
			Strategy.Engine = this;
		}

		#endregion

		#region ワークフロー生成

		/// <summary>
		/// メッセージ表示用再構成要求種別文字列作成
		/// </summary>
		protected override string CreateType
		{
			get { return Resource.Create_Type_Customize; }
		}

		/// <summary>
		/// アクティビティを生成する
		/// </summary>
		protected override Activity GenerateActivity()
		{
			DiskPartition[] partitions;
			DiskVolume[] volumes;
			ExtractRdmStorages(Strategy.GetBestStorages(), out partitions, out volumes);

			// Unlike reconstruction, customisation also passes the model group and VM definition.
			return ActivityMaker.CustomizeVM(TargetVM, VMModelGroup, VMDefinition, VMProfile, WarningMessages, partitions, volumes);
		}

		#endregion
	}
}
