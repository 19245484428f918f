/*
 * Defines an abstract ServerDefinition base for server definition conditions and one concrete
 * condition, HostName, which turns a string into a WHERE term on svrdef.HostName.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// Adds nothing to ParamCondition beyond passing the element type up; concrete server
	/// definition conditions derive from it.
	/// </summary>
	public abstract class ServerDefinition : ParamCondition
	{
		public ServerDefinition(ElementType elementType)
			: base(elementType)
		{

		}

	}

	[ConditionAttribute(TargetType = ConditionTargetType.ServerDefinition_Name, ValueType = typeof(string))]
	public class HostName : ServerDefinition
	{
		[ConditionInitializer]
		[SupportComparisonValidiate]
		public HostName(ElementType elementType,
			ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			// The string is stored unchanged, and the first term has a null join because there is
			// no earlier term to combine it with.
			SetParam(formula, value, null);
		}

		/// <summary>
		/// 条件句に値を設定する。
		/// </summary>
		internal override void SetParam(ConditionFormulaType formula
			, object value, ConditionJoinType? join)
		{
			//WhereParamsはnewしたときに初期化されないため、ここで初期化を行う。
			if (WhereParams == null)
			{
				WhereParams = new List<DataFilters>();
			}

			WhereParams.Add(new DataFilters()
			{
				Target = new WhereTargetData()
				{
					TargetField = new TargetColumn("svrdef.HostName", ParamValueType, BitComparison, InitialValue),
					Formula = formula,
					ParamValue = value,
				},
				Join = join,
			});
		}
	}

}
