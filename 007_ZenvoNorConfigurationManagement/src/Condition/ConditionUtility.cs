/*
 * Builds trees of search conditions for an element type from GUI conditions, tag-cloud histories,
 * ad-hoc smart searches and stored smart groups. The public GetCondition overloads funnel into
 * mergeCondition, which puts one child group per supplied source under a top-level And group. Each
 * source tree is walked recursively. Each leaf becomes an instance of a condition class looked up
 * by target type in a registry, which is filled by reflection over classes carrying
 * ConditionAttribute. Before the class's constructor is invoked, the leaf value is coerced by
 * ConvertValue to the attribute's value type. The rest of the file holds log-dump helpers,
 * pass-throughs to ConditionInitializeDataAccess, the GUI-side TargetCondition, related enums and
 * Confirmed as one registered leaf class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using System.Reflection;
using ZenvoNor.Model;
using System.Xml;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data;
using System.Collections;

namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// Utility methods for building search conditions.
	/// </summary>
	public class ConditionUtility
	{
		/// <summary>
		/// Maps each target type to the condition class whose ConditionAttribute names it; filled
		/// once from the static constructor and refilled lazily through ConditionTypes if it is
		/// ever null.
		/// </summary>
		private static Dictionary<ConditionTargetType, Type> conditionTypes;
		/// <summary>
		/// Cache of tag-cloud SQL per element type, loaded on first use by GetTagCloudSql and never
		/// reloaded afterwards.
		/// </summary>
		private static Dictionary<ElementType, string> tagCloudSqls;

		static ConditionUtility()
		{
			initConditionTypes();
		}

		/// <summary>
		/// Builds one child group per entry of assignConds and joins those groups with formula, so
		/// formula Or gives "any of these GUI conditions".
		/// </summary>
		static public GroupCondition GetCondition(ElementType targetElement, ConditionJoinType formula, List<TargetCondition> assignConds)
		{

			GroupCondition gCondition = new GroupCondition(targetElement, formula);
			foreach (var cond in assignConds)
			{
				GroupCondition gCondition2 = buildCondition(targetElement, cond, ConditionPattern.Gui);
				gCondition.AddGroup(gCondition2);
			}
			
			return gCondition;
		}

		static public GroupCondition GetCondition(ElementType targetElement, TargetCondition guiCond)
		{
			// Each overload passes null or Guid.Empty for the sources it lacks; mergeCondition
			// skips those, so only the given sources become child groups.
			return mergeCondition(null, targetElement, guiCond, null, null, Guid.Empty);
		}

		static public GroupCondition GetCondition(ElementType targetElement, TargetCondition guiCond, List<TagCloudHistory> tagHistories)
		{
			return mergeCondition(null, targetElement, guiCond, tagHistories, null, Guid.Empty);
		}

		static public GroupCondition GetCondition(ElementType targetElement, TargetCondition guiCond, SmartGroupCondition smartSearch)
		{
			return mergeCondition(null, targetElement, guiCond, null, smartSearch, Guid.Empty);
		}

		static public GroupCondition GetCondition(Transaction session, ElementType targetElement, TargetCondition guiCond, Guid smartGroupId)
		{
			return mergeCondition(session, targetElement, guiCond, null, null, smartGroupId);
		}

		static public GroupCondition GetCondition(Transaction session, ElementType targetElement,
			TargetCondition guiCond, List<TagCloudHistory> tagHistories,
			Guid smartGroupId)
		{
			return mergeCondition(session, targetElement, guiCond, tagHistories, null, smartGroupId);
		}

		static public GroupCondition GetCondition(Transaction session, ElementType targetElement, Guid smartGroupId)
		{
			return mergeCondition(session, targetElement, null, null, null, smartGroupId);
		}

		static public GroupCondition GetCondition(ElementType targetElement, SmartGroupCondition smartSearch)
		{
			return mergeCondition(null, targetElement, null, null, smartSearch, Guid.Empty);
		}

		/// <summary>
		/// Every supplied source becomes its own child group under an And group, so the final
		/// result must satisfy all of them. For example, a GUI condition plus a smart group id
		/// yields two or three children: the GUI group, the smart group's stored tree, and, when
		/// that group is not top-level, a parent-group restriction.
		/// </summary>
		static private GroupCondition mergeCondition(
			Transaction session, ElementType targetElement, TargetCondition guiCond, List<TagCloudHistory> tagHistories,
			SmartGroupCondition smartSearch, Guid smartGroupId)
		{
            GroupCondition gCondition = new GroupCondition(targetElement, ConditionJoinType.And);

			if (guiCond != null)
			{
				GroupCondition primaryCond = buildCondition(targetElement, guiCond, ConditionPattern.Gui);
				gCondition.AddGroup(primaryCond);
			}

			if (tagHistories != null)
			{
				GroupCondition primaryCond2 = buildCondition(targetElement, tagHistories, ConditionJoinType.And, ConditionPattern.TagHistory);
				gCondition.AddGroup(primaryCond2);
			}

			if (smartSearch != null)
			{
				GroupCondition secondaryCond = buildCondition(targetElement, smartSearch, ConditionPattern.SmartSearch);
				gCondition.AddGroup(secondaryCond);
			}
			// A smart group id requires a non-null session, because its stored rows are read
			// through the session's DAO.
			if (smartGroupId != Guid.Empty)
			{
				Dao.SmartGroupCondition sgCondition = session.GetDao<Dao.SmartGroupCondition>();
				SmartGroupCondition sgCondition2 = MakeHierarchy(sgCondition.Enumerate(smartGroupId));
				// MakeHierarchy returns null when no stored row has an empty ParentId, which
				// includes an id with no rows at all; this is reported as a bad argument after
				// logging.
				if (sgCondition2 == null)
				{
					string msgStr = "smartGroupId is illegal parameter.";
					LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msgStr);
					throw new ArgumentException(msgStr);
				}
				GroupCondition secondaryCond = buildCondition(targetElement, sgCondition2, ConditionPattern.SmartGroup);
				gCondition.AddGroup(secondaryCond);
				session.GetDao<Dao.PhysicalGroup>();
				SmartGroupParentDetail sgpd = new SmartGroupParentDetail(session, smartGroupId, true);
				// A non-top smart group gets an extra Gui-pattern group built from
				// SmartGroupParentDetail, ANDed with its own conditions.
				if (!sgpd.IsTop)
				{
					TargetCondition tc = sgpd.GetRecursiveParentGroupIdCondition(targetElement);
					GroupCondition parentCond = buildCondition(targetElement, tc, ConditionPattern.Gui);
					gCondition.AddGroup(parentCond);
				}
			}
			return gCondition;
		}

		/// <summary>
		/// Returns null for a null input. Otherwise the top group takes the root's JoinType, and
		/// buildSqlCondition fills that group in place rather than nesting a second group under it.
		/// </summary>
		static private Core.GroupCondition buildCondition(ElementType targetElement, SmartGroupCondition sgCondition, ConditionPattern conditionPattern)
		{
			Core.GroupCondition resultCondition = null;
			if (sgCondition != null)
			{
				resultCondition = new Core.GroupCondition(targetElement, sgCondition.JoinType);
				resultCondition = (ZenvoNor.ConfigurationManagement.Condition.Core.GroupCondition)buildSqlCondition(targetElement, resultCondition, sgCondition, true, conditionPattern);
			}
			return resultCondition;
		}
		
		/// <summary>
		/// Walks a SmartGroupCondition tree recursively and always returns baseCon. A node with a
		/// JoinType becomes a nested group: it is added to baseCon, or at the top it reuses
		/// baseCon. A node with JoinType NotSet is a leaf and becomes a parameter condition on
		/// baseCon.
		/// </summary>
		static private Core.NestedCondition buildSqlCondition(ElementType targetElement, Core.NestedCondition baseCon, SmartGroupCondition sgCondition, bool isTop, ConditionPattern conditionPattern)
		{
			if (sgCondition != null)
			{
				if (sgCondition.JoinType != ConditionJoinType.NotSet)
				{
					Core.NestedCondition nestedCon = null;
					if (isTop == true)
					{
						nestedCon = baseCon;
					}
					else
					{
						nestedCon = baseCon.AddNested(sgCondition.JoinType);
					}
					if (sgCondition.ConditionList != null)
					{
						foreach (var con in sgCondition.ConditionList)
						{
							// The recursive call returns the container it was given, so nestedCon
							// stays the same group, and every child of this node lands in it.
							nestedCon = buildSqlCondition(targetElement, nestedCon, con, false, conditionPattern);
						}
					}
				}
				else
				{
					baseCon = addParamCondition(targetElement, baseCon,
						sgCondition.TargetType, sgCondition.FormulaType, sgCondition.FormulaValue, conditionPattern);
				}
			}
			return baseCon;
		}


		/// <summary>
		/// Adds every tag history as a flat parameter condition directly in one group joined by
		/// joinType; an empty list gives an empty group, and a null list gives null.
		/// </summary>
		static private GroupCondition buildCondition(ElementType targetElement, List<TagCloudHistory> tagCloudHistories, ConditionJoinType joinType, ConditionPattern conditionPattern)
		{
			Core.GroupCondition resultCondition = null;
			if (tagCloudHistories != null)
			{
				// NotSet is rejected here because a group needs a real join operator.
				if ( joinType == ConditionJoinType.NotSet)
				{
					string msgStr = "joinType is illegal parameter.";
					LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msgStr);
					throw new ArgumentException(msgStr);
				}
				resultCondition = new Core.GroupCondition(targetElement, joinType);
				foreach (var tagHistory in tagCloudHistories)
				{
					resultCondition = (Core.GroupCondition)addParamCondition(targetElement, resultCondition,
						tagHistory.Target, tagHistory.Formula, tagHistory.Value, conditionPattern);
				}
			}
			return resultCondition;
		}
		static private GroupCondition buildCondition(ElementType targetElement, TargetCondition param, ConditionPattern conditionPattern)
		{
			// TargetCondition derives from SmartGroupCondition, so GUI conditions reuse the
			// smart-group tree walk.
			return buildCondition(targetElement, (SmartGroupCondition)param, conditionPattern);
		}

		static private NestedCondition addParamCondition(ElementType targetElement, 
			Core.NestedCondition parentCon, ConditionTargetType target, ConditionFormulaType formula, Object value,
			ConditionPattern conditionPattern)
		{
			// Returns the same parent so callers can chain or reassign without changing which
			// group they hold.
			parentCon.AddCondition(createParamCondition(targetElement, target, formula, value, conditionPattern));
			return parentCon;
		}

		static public SmartGroupCondition MakeHierarchy(IEnumerable<SmartGroupCondition> condList)
		{
			return makeHierarchy(condList, false);
		}

		static public SmartGroupCondition MakeHierarchyWithConvertValue(IEnumerable<SmartGroupCondition> condList)
		{
			return makeHierarchy(condList, true);
		}

		/// <summary>
		/// Turns flat rows linked by ParentId into a tree. The first pass indexes every row by
		/// Identifier and clears its children. The second pass attaches each row to its parent, so
		/// rows may come in any order. The row with an empty ParentId is returned; if there are
		/// several, the last one wins, and if there are none, the result is null. A ParentId
		/// missing from the list throws KeyNotFoundException.
		/// </summary>
		static private SmartGroupCondition makeHierarchy(IEnumerable<SmartGroupCondition> condList, bool isConvertValue)
		{
			Dictionary<Guid, SmartGroupCondition> toBeCond = new Dictionary<Guid, SmartGroupCondition>();
			foreach (var cond in condList)
			{
				// Resetting ConditionList keeps repeated calls on the same objects from attaching
				// children twice.
				cond.ConditionList = new List<SmartGroupCondition>();
				toBeCond[cond.Identifier] = cond;
				// With conversion on, an enum-typed stored value such as "2" is replaced by the
				// name of the member whose value is 2. A value with no matching member keeps its
				// original text.
				if (isConvertValue == true)
				{
					if (cond.TargetType != ConditionTargetType.None)
					{
						Type valType = GetConditionValueType(cond.TargetType);
						if (valType.IsEnum == true)
						{
							string valName = Enum.GetName(valType, ConvertValue(cond.FormulaValue, valType));
							cond.FormulaValue = valName != null ? valName : cond.FormulaValue;
						}
					}
				}
			}

			SmartGroupCondition topCondition = null;
			foreach (var cond in condList)
			{
				if (cond.ParentId == Guid.Empty)
				{
					topCondition = toBeCond[cond.Identifier];
				}
				else
				{
					toBeCond[cond.ParentId].AddCondition(toBeCond[cond.Identifier]);
				}
			}
			return topCondition;
		}

		/// <summary>
		/// Lazy guard that refills the registry if it is null. initConditionTypes also assigns
		/// through this setter.
		/// </summary>
		static private Dictionary<ConditionTargetType, Type> ConditionTypes
		{
			get
			{
				if (conditionTypes == null)
				{
					initConditionTypes();
				}
				return conditionTypes;
			}
			set
			{
				conditionTypes = value;
			}
		}

		static public string GetTagCloudSql(ElementType elmType)
		{
			if (tagCloudSqls == null)
			{
				tagCloudSqls = ConditionInitializeDataAccess.GetTagCloudSqlDictionary();
			}
			// An element type with no entry in the loaded dictionary throws KeyNotFoundException.
			return tagCloudSqls[elmType];
		}

		/// <summary>
		/// Creates the leaf condition by invoking the registered class's constructor with (element
		/// type, formula, converted value, pattern). The value is converted to the attribute's
		/// ValueType so that the argument matches the constructor's parameter type. For example,
		/// target EventHis_Confirmed with value "1" becomes true and constructs Confirmed.
		/// </summary>
		static private Core.ParamCondition createParamCondition(ElementType targetElement,
			ConditionTargetType target, ConditionFormulaType formula, Object value,
			ConditionPattern conditionPattern)
		{
			Core.ParamCondition condition = null;
			try
			{
				Type classType = ConditionTypes[target];
				ConditionAttribute attr = getConditionAttribute(classType);
				condition = (Core.ParamCondition)classType.InvokeMember(
													null
													, BindingFlags.CreateInstance
													, null
													, null
													, new Object[] { 
														targetElement, formula, ConvertValue(value, attr.ValueType), conditionPattern 
													});
			}
			catch (Exception ex)
			{
				// Any failure, such as an unregistered target, a class without the attribute or no
				// matching constructor, is logged with the target, formula and value, then
				// rethrown unchanged.
				string innerMsg = ex.Message != null ? ex.Message : string.Empty;
				string msg = string.Empty;
				if (ex.InnerException != null && string.IsNullOrEmpty(ex.InnerException.Message) == false)
				{
					msg = ex.InnerException.Message;
				}
				string msgStr = string.Format
				(
					"Making of the sql condition class' failed. [ TargetType: {0} ], [ FormulaType: {1} ], [ Value: {2} ], [ Exception: {3} ], [ InnerException: {4} ] ",
					Convert.ToString(target),
					Convert.ToString(formula),
					Convert.ToString(value),
					innerMsg,
					msg
				);

				LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msgStr);
				throw;
			}
			return condition;
		}

		/// <summary>
		/// Scans every type of the executing assembly whose full name contains ".Condition." and
		/// registers those whose attribute names a target other than None. When two classes claim
		/// the same target, the one seen later overwrites the earlier.
		/// </summary>
		static private void initConditionTypes()
		{
			ConditionTypes = new Dictionary<ConditionTargetType, Type>();
			Type[] allTypes = Assembly.GetExecutingAssembly().GetTypes();
			IEnumerable<Type> conditionClasses = allTypes.Where(t => t.FullName.IndexOf(".Condition.") >= 0);
			foreach (Type classType in conditionClasses)
			{
				ConditionAttribute attr = getConditionAttribute(classType);
				if (attr != null && attr.TargetType != ConditionTargetType.None)
				{
					ConditionTypes[attr.TargetType] = classType;
				}
			}
		}

		static public ConditionAttribute GetConditionAttribute(ConditionTargetType typ)
		{
			return getConditionAttribute(ConditionTypes[typ]);
		}

		/// <summary>
		/// Returns the first ConditionAttribute, inherited ones included. If the type has none,
		/// indexing the empty array throws, and that exception is turned into null.
		/// </summary>
		static private ConditionAttribute getConditionAttribute(Type classType)
		{
			ConditionAttribute attr = null;
			try
			{
				attr = (ConditionAttribute)classType.GetCustomAttributes(typeof(ConditionAttribute), true)[0];
			}
			catch (IndexOutOfRangeException) { }
			return attr;
		}

		/// <summary>
		/// Coerces value to valueType and returns null if any conversion throws, so callers get
		/// null rather than an exception. Strings, Guids and numeric, date and bool types have
		/// fixed branches. Other types go through the type's TypeConverter unless value already has
		/// that type.
		/// </summary>
		static public object ConvertValue(object value, Type valueType)
		{
			object converted = null;
			try
			{
				if (valueType == typeof(string)) 
				{
					converted = Convert.ToString(value);
				} 
				else if (valueType == typeof(Guid)) 
				{
					// XmlConvert.ToGuid accepts the plain hyphenated form, such as the text that
					// Guid.ToString produces.
					converted = XmlConvert.ToGuid(Convert.ToString(value));
				}
				else if (valueType == typeof(int)) 
				{
					converted = Convert.ToInt32(value);
				} 
				else if (valueType == typeof(long)) 
				{
					converted = Convert.ToInt64(value);
				} 
				else if (valueType == typeof(DateTime)) 
				{
					converted = Convert.ToDateTime(value);
				} 
				else if ( valueType == typeof(bool))
				{
					// Numeric text maps to a bool by zero or non-zero, so "1" gives true and "0"
					// gives false. Other text such as "True" goes to Convert.ToBoolean.
					int result = 0;
					if (int.TryParse(Convert.ToString(value), out result))
					{
						converted = Convert.ToBoolean(result);
					}
					else
					{
						converted = Convert.ToBoolean(value);
					}
				}
				else if (valueType == typeof(double))
				{
					converted = Convert.ToDouble(value);
				}
				else if (value.GetType() != valueType)
				{
					// For other types the string form goes through the type's TypeConverter, which
					// covers enums given by name (ignoring case): a name spelled as an enum member is that
					// member, not another member's name differing in case (ConditionFormulaType's EQUAL, Equal).
					TypeConverter cv = TypeDescriptor.GetConverter(valueType);
					converted = valueType.IsEnum && Enum.IsDefined(valueType, Convert.ToString(value)) ? Enum.Parse(valueType, Convert.ToString(value)) : cv.ConvertFromString(Convert.ToString(value));
				}
				else
				{
					converted = value;
				}
			}
			catch (Exception)
			{
			}
			return converted;
		}

		/// <summary>
		/// Dumps the condition tree line by line at error level, starting at nesting level 1, which
		/// is two spaces of indent.
		/// </summary>
		static public void LogWriteCondition(GroupCondition mergeCond)
		{
			List<string> log = conditionToStrList(new List<string>(), mergeCond, 1);
			foreach (string s in log)
			{
				LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), s);
			}
		}

		/// <summary>
		/// Indents two spaces per nesting level. Only the exact types GroupCondition and
		/// NestedCondition are treated as groups; any other type is read as a ParamCondition and
		/// its three filter lists are listed.
		/// </summary>
		static private List<string> conditionToStrList(List<string> conditionData, BaseCondition cond, int nest)
		{
			Type classType = cond.GetType();
			string wsNest = "";
			wsNest = wsNest.PadLeft(nest * 2, ' ');
			conditionData.Add(wsNest + classType);
			if (classType == typeof(GroupCondition) || classType == typeof(NestedCondition))
			{
				conditionData.Add(wsNest + "Join = " + ((NestedCondition)cond).JoinType);
				if (((NestedCondition)cond).ConditionList != null)
				{
					// The increment only affects the children printed below, because nest is local
					// to this call.
					nest++;
					foreach (var condLst in ((NestedCondition)cond).ConditionList)
					{
						conditionData = conditionToStrList(conditionData, condLst, nest);
					}
				}
			}
			else
			{
				conditionData.Add(wsNest + "DataFilters");
				if (((ParamCondition)cond).DataFilters != null)
				{
					foreach (var condLst in ((ParamCondition)cond).DataFilters)
					{
						conditionData = conditionToStr(conditionData, condLst, nest);
					}
				}
				conditionData.Add(wsNest + "WhereParam");
				if (((ParamCondition)cond).WhereParams != null)
				{
					foreach (var condLst in ((ParamCondition)cond).WhereParams)
					{
						conditionData = conditionToStr(conditionData, condLst, nest);
					}
				}

				conditionData.Add(wsNest + "HavingParam");
				if (((ParamCondition)cond).HavingParams != null)
				{
					foreach (var condLst in ((ParamCondition)cond).HavingParams)
					{
						conditionData = conditionToStr(conditionData, condLst, nest);
					}
				}
			}
			return conditionData;
		}

		static private List<string> conditionToStr(List<string> conditionData, DataFilters target, int nest)
		{
			if (target != null)
			{
				string wsSql = "";
				// Filter lines sit four spaces deeper than their condition header; at nest 1 that
				// is six spaces.
				wsSql = wsSql.PadLeft((nest * 2) + 4, ' ');
				conditionData.Add(wsSql + "Join = " + target.Join);
				conditionData.Add(wsSql + "Formula = " + target.Target.Formula);
				conditionData.Add(wsSql + "Value = " +  target.Target.ParamValue);
			}
			return conditionData;
		}

		/// <summary>
		/// Writes each parameter as a DECLARE and SET pair ahead of the command text, so the logged
		/// block reads as a script that can be rerun by hand.
		/// </summary>
		static public void LogWriteSql(SqlCommand sqlCmd)
		{
			LogWriter.Information(Utility.GetMethodName(), "=== EXEC SQL START =============================================================================");
			foreach (SqlParameter prm in sqlCmd.Parameters)
			{
				string valueGrave = "";
				// NVarChar and UniqueIdentifier values are wrapped in single quotes so the SET
				// line is a valid literal.
				if (prm.SqlDbType == SqlDbType.NVarChar || prm.SqlDbType == SqlDbType.UniqueIdentifier)
				{
					valueGrave = "'";
				}
				string declare = "DECLARE " + prm.ParameterName + " AS " + prm.SqlDbType + ";";
				string set = "SET " + prm.ParameterName + " = " + valueGrave + prm.SqlValue + valueGrave + ";";
				LogWriter.Information(Utility.GetMethodName(), declare);
				LogWriter.Information(Utility.GetMethodName(), set);

			}
			LogWriter.Information(Utility.GetMethodName(), sqlCmd.CommandText);
			LogWriter.Information(Utility.GetMethodName(), "=== EXEC SQL END ===============================================================================");
		}

		public static CheckConditionResult CheckConditionSetting(TargetView view, ConditionTargetType target, ConditionFormulaType formula, object value)
		{
			// The condition class's short type name, such as "Confirmed", is the key the
			// data-access layer checks against.
			return ConditionInitializeDataAccess.CheckConditionSetting(view, ConditionTypes[target].Name, target, formula, value);
		}

		public static Type GetConditionValueType(ConditionTargetType target)
		{
			DataRow formulaRow = null;
			// The data row returned alongside the type is not needed here and is discarded.
			return ConditionInitializeDataAccess.GetConditionValueType(ConditionTypes[target].Name, out formulaRow);
		}

		internal static Dictionary<string, ConditionXmlData> GetConditionXmlList()
		{
			return ConditionInitializeDataAccess.EnumerateConditionXmlData();
		}

		internal static string ConvertSqlTag(string baseSql)
		{
			return SqlElementExtract.SpecialTagToLiteralValue(baseSql.ToString());
		}

		/// <summary>
		/// Condition that is built from the values passed by the GUI.
		/// </summary>
		public class TargetCondition : SmartGroupCondition
		{
			/// <summary>
			/// A GUI-built condition tree whose Add methods accept untyped values and convert them
			/// before storing.
			/// </summary>
			public TargetCondition(ConditionJoinType joinType)
				: base(joinType)
			{
			}

			public void AddString(ConditionTargetType target, ConditionFormulaType formula, object value)
			{
				base.AddString(target, formula, value.ToString());
			}

			public void AddGuid(ConditionTargetType target, ConditionFormulaType formula, object value)
			{
				base.AddGuid(target, formula, new Guid(value.ToString()));
			}

			public void AddNumeric(ConditionTargetType target, ConditionFormulaType formula, object value)
			{
				base.AddNumeric(target, formula, Convert.ToInt32(value));
			}

			/// <summary>
			/// Dates are stored as their string form and parsed back through ConvertValue when the
			/// leaf is built.
			/// </summary>
			public void AddDatetime(ConditionTargetType target, ConditionFormulaType formula, object value)
			{
				base.AddString(target, formula, value.ToString());
			}

			/// <summary>
			/// A bool is stored as 1 or 0; ConvertValue's bool branch later reads that number back
			/// as true or false.
			/// </summary>
			public void AddBool(ConditionTargetType target, ConditionFormulaType formula, object value)
			{
				base.AddNumeric(target, formula, Convert.ToInt32(value));
			}

			public TargetCondition AddNested(ConditionJoinType joinType)
			{
				// The child is itself a TargetCondition, so nested groups keep these untyped Add
				// methods.
				return (TargetCondition)base.AddNested(new TargetCondition(joinType), joinType);
			}
		}

		/// <summary>
		/// Result codes of CheckConditionSetting.
		/// </summary>
		public enum CheckConditionResult
		{
			Success,
			TargetError_Invalid,
			TargetError_View,
			FormulaError_Invalid,
			FormulaError_Target,
			ValueError_DataType,
			ValueError_Lower,
			ValueError_Upper,
			ValueError_Accept,
			// another version's names (053 ImportSmartGroup)
			IllegalTarget = TargetError_Invalid,
			IllegalView = TargetError_View,
			IllegalFormula = FormulaError_Invalid,
			FormulaNotCompatible = FormulaError_Target,
			ValueInvalid = ValueError_DataType,
			ValueUnderMinimum = ValueError_Lower,
			ValueUpperMaximum = ValueError_Upper,
			NonPermissibleValue = ValueError_Accept
		}

		/// <summary>
		/// Tells a leaf condition which kind of source produced it; mergeCondition passes Gui for
		/// GUI and parent-group conditions.
		/// </summary>
		public enum ConditionPattern
		{
			Gui = 1,
			SmartGroup = 2,
			TagHistory = 3,
			SmartSearch = 4
		}

		/// <summary>
		/// Flag values for the views in which a condition target may be used, combinable with
		/// bitwise OR.
		/// </summary>
		[Flags]
		public enum TargetView
		{
			None = 0,
			ResourceView = 1,
			OperationView = 2,
			VirtualView = 4,
			MonitorView = 8,
			// another version's names (053 smart group commands)
			Invalid = None,
			Resource = ResourceView,
			ResourceMachine = ResourceView,
			Operation = OperationView,
			Virtual = VirtualView,
			Detail = 16,
			/// <summary>
			/// All is 15 and does not include Detail (16).
			/// </summary>
			All = ResourceView | OperationView | VirtualView | MonitorView
		}
	}

	/// <summary>
	/// Registers this class for the EventHis_Confirmed target with a bool value, so
	/// createParamCondition converts values to bool and calls the constructor below.
	/// </summary>
	[ConditionAttribute(TargetType = ConditionTargetType.EventHis_Confirmed, ValueType = typeof(bool))]
	public class Confirmed : EventHistory
	{
		/// <summary>
		/// The parameter order must match the argument array in createParamCondition for
		/// InvokeMember to find this constructor.
		/// </summary>
		[SupportComparisonValidiate]
		[ConditionInitializer]
		public Confirmed(ElementType elementType, ConditionFormulaType formula, bool value,
			ConditionUtility.ConditionPattern conditionPattern)
			: base(elementType)
		{
			this.SetParam(formula, value, null);
		}

		/// <summary>
		/// Creates the WhereParams list on first use and appends one filter comparing the
		/// evthis.Confirmed column with the value; the join passed in is stored as given, and the
		/// constructor passes null.
		/// </summary>
		internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
		{
			if (this.WhereParams == null)
			{
				this.WhereParams = new List<Core.DataFilters>();
			}
			WhereParams.Add(new Core.DataFilters
			{
				Target = new Core.WhereTargetData
				{
					TargetField = new TargetColumn("evthis.Confirmed", this.ParamValueType, this.BitComparison, this.InitialValue),
					Formula = formula,
					ParamValue = value
				},
				Join = join
			});
		}
	}
}
