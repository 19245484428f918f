/*
 * Maps an IPMI ConnectionStatus chosen for a machine protocol condition to one WHERE term on
 * pcol.ConnectStatus. The constructor converts the enum to int and calls SetParam once. SetParam
 * creates WhereParams on first use and appends a DataFilters entry carrying the column, the
 * formula and the value.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 「IPMI通信ステータス」パラメータ条件クラス
	/// </summary>
    [ConditionAttribute(TargetType = ConditionTargetType.MachineProtocol_IpmiConnectionStatus, ValueType = typeof(ConnectionStatus))]
	public class IpmiStatus : MachineProtocol
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		/// <param name="formula">比較演算子</param>
		/// <param name="value">パラメータ値</param>
		/// <param name="conditionPattern">ConditionUtility.ConditionPattern</param>
		[SupportComparisonValidiate]
		[ConditionInitializer]
		public IpmiStatus(ElementType elementType,
			ConditionFormulaType formula, ConnectionStatus value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// Casting to int means the stored parameter is the enum's underlying number, not its
			// name; the null join marks it as the first term.
			SetParam(formula, (int)value, null);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		internal override void SetParam(ConditionFormulaType formula
			, object value, ConditionJoinType? join)
		{
			if (WhereParams == null)
			{
				WhereParams = new List<DataFilters>();
			}

			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("pcol.ConnectStatus", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}
}
