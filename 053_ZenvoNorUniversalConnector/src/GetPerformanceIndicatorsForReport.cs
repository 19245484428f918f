/*
 * Returns the performance indicator names that a report definition needs for a given server group
 * type. A new ReportManager computes them as a HashSet, which is copied into an array. The element
 * order follows HashSet enumeration and is not sorted.
 */
using System.Collections.Generic;
using ZenvoNor.ReportDocument;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 帳票定義プロパティの情報を取得するデータコントラクトクラスです。
	/// </summary>
	internal class GetPerformanceIndicatorsForReport : OperationContract<string[]>
	{
		/// <summary>
		/// 使用する権限を返します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Admin; }
		}

		private string definitionFile;
		private ServerGroupType type;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="definitionFile">帳票定義プロパティ</param>
		/// <param name="type">グループタイプ</param>
		public GetPerformanceIndicatorsForReport(string definitionFile, ServerGroupType type)
		{
			this.definitionFile = definitionFile;
			this.type = type;
		}

		/// <summary>
		/// GetPerformanceIndicatorsForReport操作を実行します。
		/// </summary>
		protected override string[] InvokeImpl()
		{
			var reportManager = new ReportManager();
			HashSet<string> set = reportManager.GetRequiredPerformanceIndicators(definitionFile, type);
			// A null set becomes a zero-length array, so callers always receive a non-null array;
			// for example, a set of two names becomes a two-element array.
			if(set != null)
			{
				return new List<string>(set).ToArray();
			}
			return new string[0];
		}
	}
}
