using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.TrafficShapingPolicyTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// トラフィックシェーピング情報テーブルへのアクセスを担います。
	/// </summary>
	/// <remarks>
	/// TBL_TrafficShapingPolicy から トラフィックシェーピング情報の取得を行います。
	/// <para>PK は Id コラムと BandControl コラムの複合です。</para>
	/// <para>BandControl コラムの説明、機能。
	///		<list type="bullet">
	///			<item>
	///				<term>BandControlType.UseVlanTrafficRange</term>
	///				<description>
	///						TBL_VlanTrafficRange 内の
	///						AverageBandwidth
	///						PeakBandwidth
	///						BurstSize
	///						から転送量と帯域制限を取得する。
	///				</description>
	///			</item>
	///			<item>
	///				<term>BandControlType.User</term>
	///				<description>
	///						TBL_TrafficShapingConfigurationPolicy 内の
	///						AverageBandwidth
	///						PeakBandwidth
	///						BurstSize
	///						から転送量と帯域制限を取得する。
	///				</description>
	///			</item>
	///		</list>
	///		BandControlType.UseVlanTrafficRange を指定されている場合に限定して
	///		TBL_VlanTrafficRange からトラフィックシェーピングポリシー定義値を
	///		取得するため、上記の３つのパラメータは未指定でも TBL_VlanTrafficRange から
	///		同じ値を取得かることになります。<br/>
	///		よって、本クラスからデータを取得する場合はデータの内容を熟知して取得条件を
	///		組み立てる必要があります。<br/>
	///		仮想ネットワーク定義で使用する場合は BandControlType.UseVlanTrafficRange を
	///		使用してください。
	/// </para>
	/// </remarks>
	public class TrafficShapingPolicy : Element<Model.TrafficShapingPolicy>
	{
		/// <summary>
		/// The adapter is fetched from the session so that reads share the caller's transaction.
		/// </summary>
		internal TrafficShapingPolicy( Transaction session )
			: base( session )
		{
			this.TableAdapter = session.GetAdapter<TBL_TrafficShapingPolicyTableAdapter>();
		}

		/// <summary>
		/// トラフィックシェーピング情報 見つからない場合は null。
		/// </summary>
		/// <param name="elementId">ビルディングブロック識別子</param>
		/// <remarks>
		/// 取得データに外部参照するBandControlプロパティの
		/// アクセサメソッド<code> GetBandControl() </code>
		/// で求めた値をセットして返します。<br/>
		///	see <see cref="modelBase.BandControl"/>
		/// </remarks>
		public override Model.TrafficShapingPolicy Read( Guid elementId )
		{
			return ReadModel( delegate()
			{
				// BandControl is worked out from the bandwidth values after loading, not read from
				// a column.
				Model.TrafficShapingPolicy model = ( ( TBL_TrafficShapingPolicyTableAdapter )TableAdapter ).Read( elementId );
				// A missing row gives null, and null skips the BandControl step.
				if( model != null )
				{
					model.BandControl = this.GetBandControl( model );
				}
				return model;
			} );
		}

		/// <summary>
		/// 指定したビルディングブロックにひも付く、トラフィックシェーピング情報を取得。<br/>
		/// </summary>
		/// <param name="model">ビルディングブロック情報</param>
		/// <remarks>
		/// 取得データに外部参照するBandControlプロパティの
		/// アクセサメソッド<code> GetBandControl() </code>
		/// で求めた値をセットして返します。<br/>
		///	see <see cref="modelBase.BandControl"/>
		/// </remarks>
		public IEnumerable<Model.TrafficShapingPolicy> Enumerate( Model.DeviceVlan model )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				// The rows are copied into a list so that every item has BandControl set before
				// the caller sees it.
				IList<Model.TrafficShapingPolicy> elements = new List<Model.TrafficShapingPolicy>();
				TBL_TrafficShapingPolicyTableAdapter adapter = ( TBL_TrafficShapingPolicyTableAdapter )TableAdapter;
				foreach( Model.TrafficShapingPolicy item in adapter.Enumerate( model ) )
				{
					item.BandControl = this.GetBandControl( item );
					elements.Add( item );
				}
				return elements;
			} );
		}

		/// <summary>
		/// 指定したビルディングブロックにひも付く、トラフィックシェーピング情報を取得。<br/>
		/// </summary>
		/// <param name="model">ビルディングブロック情報</param>
		/// <remarks>
		/// 取得データに外部参照するBandControlプロパティの
		/// アクセサメソッド<code> GetBandControl() </code>
		/// で求めた値をセットして返します。<br/>
		///	see <see cref="modelBase.BandControl"/>
		/// </remarks>
		public IEnumerable<Model.TrafficShapingPolicy> Enumerate( Model.Parts model )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				IList<Model.TrafficShapingPolicy> elements = new List<Model.TrafficShapingPolicy>();
				TBL_TrafficShapingPolicyTableAdapter adapter = ( TBL_TrafficShapingPolicyTableAdapter )TableAdapter;
				foreach( Model.TrafficShapingPolicy item in adapter.Enumerate( model ) )
				{
					item.BandControl = this.GetBandControl( item );
					elements.Add( item );
				}
				return elements;
			} );
		}

		/// <summary>
		/// 指定したネットワークプロファイルにひも付く、トラフィックシェーピング情報を取得。<br/>
		/// 現状ネットワークプロファイルに トラフィックシェーピング情報を持たせるということは行いません。
		/// ネットワークプロファイルに紐付く デバイス/ポートグループ にひも付く
		/// トラフィックシェーピング情報があれば NULL では返しません。
		/// </summary>
		/// <param name="model">プロファイル情報</param>
		/// <remarks>
		/// 取得データに外部参照するBandControlプロパティの
		/// アクセサメソッド<code> GetBandControl() </code>
		/// で求めた値をセットして返します。<br/>
		///	see <see cref="modelBase.BandControl"/>
		/// </remarks>
		public IEnumerable<Model.TrafficShapingPolicy> Enumerate( Model.NetworkProfile model )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				IList<Model.TrafficShapingPolicy> elements = new List<Model.TrafficShapingPolicy>();
				TBL_TrafficShapingPolicyTableAdapter adapter = ( TBL_TrafficShapingPolicyTableAdapter )TableAdapter;
				foreach( Model.TrafficShapingPolicy item in adapter.Enumerate( model ) )
				{
					item.BandControl = this.GetBandControl( item );
					elements.Add( item );
				}
				return elements;
			} );
		}

		/// <summary>
		/// 指定したターゲットの ID にひも付く、トラフィックシェーピング情報を取得。<br/>
		/// </summary>
		/// <param name="targetid">ターゲットID</param>
		/// <remarks>
		/// 取得データに外部参照するBandControlプロパティの
		/// アクセサメソッド<code> GetBandControl() </code>
		/// で求めた値をセットして返します。<br/>
		///	see <see cref="modelBase.BandControl"/>
		/// </remarks>
		public IEnumerable<Model.TrafficShapingPolicy> EnumerateByTargetId( Guid targetid )
		{
			return EnumerateModel( delegate()
			{
				// The value is boxed so it can go through the object-based null check; a boxed
				// Guid is never null, so this check cannot throw.
				Utility.ThrowNullException( Utility.GetMethodName(), targetid, "targetid" );

				IList<Model.TrafficShapingPolicy> elements = new List<Model.TrafficShapingPolicy>();
				TBL_TrafficShapingPolicyTableAdapter adapter = ( TBL_TrafficShapingPolicyTableAdapter )TableAdapter;
				foreach( Model.TrafficShapingPolicy item in adapter.EnumerateByTargetId( targetid ) )
				{
					item.BandControl = this.GetBandControl( item );
					elements.Add( item );
				}
				return elements;
			} );
		}

		/// <summary>
		/// 指定したターゲットIDに紐付く、設定を削除。
		/// </summary>
		/// <param name="targetid">ターゲットID</param>
		public void DeleteByTarget( Guid targetid )
		{
			// Unlike the other methods, this delete is not wrapped in ModifyModel.
			Utility.ThrowNullException( Utility.GetMethodName(), targetid, "targetid" );

			( ( TBL_TrafficShapingPolicyTableAdapter )TableAdapter ).DeleteByTarget( targetid );
		}

		/// <summary>
		/// トラフィックシェーピング情報の取得レベルを取得。
		/// </summary>
		/// <param name="model">トラフィックシェーピング情報</param>
		/// <returns>取得レベルを判定、返します。</returns>
		/// <remarks>
		/// Adapter に定義されているパラメータの値
		/// （転送量 and 帯域制限 and バーストサイズ）からパラメータの設定レベルを判断します。
		///	なし =  ID 指定 and パラメータ(転送量 and 帯域制限 and バーストサイズ)の値がすべて 0
		///	あり =  ID 指定 and パラメータ(転送量 and 帯域制限 and バーストサイズ)の値がすべて 0 でない場合
		/// </remarks>
		private BandControlType GetBandControl( Model.TrafficShapingPolicy model )
		{
			// BandControl is None only when all three values are 0. A single nonzero value, for
			// example AverageBandwidth 100 with the others 0, gives User. UseVlanTrafficRange is
			// never returned from here.
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			if( model.AverageBandwidth == 0 && model.PeakBandwidth == 0 && model.BurstSize == 0 )
			{
				return BandControlType.None;
			}
			else
			{
				return BandControlType.User;
			}
		}
	}
}
