/*
 * Reads tag cloud rows for a search condition and turns them into a TagCloudCluster.
 * GetTagCloudCluster builds SQL from the condition's target table text followed by the
 * element-type query, runs it through the condition on the shared session, and maps each row to a
 * TagCloudDroplet by column position. The droplets are then grouped by target type, each group is
 * added to the summary for its summary type, and the cluster collects those summaries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// タグクラウド情報を提供するクラス
	/// </summary>
	[HasAdapter( false )]
	public class TagCloud
	{
		/// <summary>
		/// カラム名定義
		/// </summary>
		#pragma warning disable 1591
		public enum ColumnName
		{
			/// <summary>
			/// These values are used as ordinal column indices (Keyword 0, Target 1, Count 2,
			/// Frequency 3), so the query must return its columns in this order; reordering members
			/// changes which column is read.
			/// </summary>
			Keyword,
			Target,
			Count,
			Frequency
		}
		#pragma warning restore 1591

		Transaction m_Session;
		Transaction Session { get { return m_Session; } }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">データベーストランザクション</param>
		public TagCloud( Transaction session )
		{
			m_Session = session;
		}

		#region 情報取得系

		/// <summary>
		/// タグクラウド情報取得
		/// </summary>
		/// <param name="spec">階層化規約</param>
		/// <param name="condition">検索条件</param>
		/// <returns>タグクラウドクラスタ情報</returns>
		public TagCloudCluster GetTagCloudCluster( TagCloudSpec spec, GroupCondition condition )
		{

			List<TagCloudDroplet> droplets = new List<TagCloudDroplet>();
			using( SqlDataReader sqlResult = condition.ExecuteSql( Session, getTagCloudQuery( condition ), null ) )
			{
				while ( sqlResult.Read() )
				{
					// Count is read as a 32-bit integer and Frequency as a 64-bit integer, and the
					// target column is cast straight to ConditionTargetType.
					droplets.Add( new TagCloudDroplet( sqlResult.GetString( ( int )ColumnName.Keyword ), ( ConditionTargetType )sqlResult.GetInt32( ( int )ColumnName.Target ), sqlResult.GetInt32( ( int )ColumnName.Count ), sqlResult.GetInt64( ( int )ColumnName.Frequency ) ) );
				}
			}

			//取得データに対し、計算を行う
			return calcTagCloudCluster( spec, droplets );
		}

		/// <summary>
		/// クエリ取得
		/// </summary>
		/// <param name="condition">検索条件</param>
		/// <returns>クエリ文</returns>
		private string getTagCloudQuery( GroupCondition condition )
		{
			String sql = condition.TagCloud_TargetTable 
				+ ConditionUtility.GetTagCloudSql( condition.elementType );
			return sql;
		}

		#endregion

		#region 計算系

		/// <summary>
		/// タグクラウドクラスタ情報の計算
		/// </summary>
		/// <param name="spec">階層化規約</param>
		/// <param name="droplets">タグクラウド情報一覧</param>
		/// <returns>タグクラウドクラスタ情報</returns>
		private TagCloudCluster calcTagCloudCluster( TagCloudSpec spec, IEnumerable<TagCloudDroplet> droplets )
		{
			Dictionary<Model.TagCloud.SummaryType, Model.TagCloud> summaries = new Dictionary<Model.TagCloud.SummaryType, Model.TagCloud>();

			// Node and ConnectedNode groups both map to NodeFrequency and any other target maps to
			// KeywordFrequency, so groups for Node, ConnectedNode and one other type give two
			// summaries. When no rows come back, the cluster gets no summaries.
			foreach( var iter in droplets.GroupBy( e => e.Target ) )
			{
				Model.TagCloud.SummaryType key = kindToCloudKey( iter.Key );
				if( !summaries.ContainsKey( key ) )
				{
					summaries[key] = new Model.TagCloud( spec.Levels, key );
				}
				summaries[key].AddDroplets( iter );
			}

			TagCloudCluster cluster = new TagCloudCluster();
			cluster.AddDroplets( summaries.Values );

			return cluster;
		}

		/// <summary>
		/// 対象タイプに対応するタグクラウドキーを返す
		/// </summary>
		/// <param name="target">対象タイプ</param>
		/// <returns>タグクラウドキー</returns>
		private Model.TagCloud.SummaryType kindToCloudKey( ConditionTargetType target )
		{
			Model.TagCloud.SummaryType result = Model.TagCloud.SummaryType.KeywordFrequency;

			switch( target )
			{
				case ConditionTargetType.Node:
				case ConditionTargetType.ConnectedNode:
					result = Model.TagCloud.SummaryType.NodeFrequency;
					break;
			}
			return result;
		}
		#endregion
	}
}
