/*
 * Converts smart-group conditions between the service's SmartGroupCondition tree and the flat
 * TALTANORConditionResult rows used by the web page. Reading a group builds the target catalog
 * from the Spring context, then adds the group name and root join type and flattens the children
 * with GetConditions. Writing goes the other way: CreateSmartGroupConditionByJosn parses JSON
 * rows, and AddNestedCondition removes the "Target_", "Formula_" and "Value_" prefixes by keeping
 * the last underscore segment. It then rebuilds a tree that is at most two levels below the root.
 * AddItemToConditionList replaces the parent's list each time a child is added.
 */
using System;
using System.Collections.Generic;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Perspective.Common;
using System.Web;
using Spring.Context;
using Spring.Objects.Factory;
using System.Collections;
using Spring.Context.Support;
using WebConsole.Business;

namespace WebConsole.Web.Util
{
    public static class SmartGroupUtility
    {
        /// <summary>
        /// Create a smartgroup(with smartgroup details) json.
        /// NOTE: Only create node with element and attributes, no value or attribute value are created.
        /// </summary>
        /// <returns></returns>
        public static TALTANORSmartGroup GetTALTANORSmartGroup()
        {
            // GetAllTargets returns null when Spring raises an ArgumentException, so TargetGroup
            // can be null.
            TALTANORSmartGroup mSmartGroup = new TALTANORSmartGroup
            {
                TargetGroup = GetAllTargets()
            };
            return mSmartGroup;
        }

        /// <summary>
        /// Create a smartgroup filled with the name and conditions of an existing group.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static TALTANORSmartGroup GetTALTANORSmartGroup(Guid groupId)
        {
            TALTANORSmartGroup mSmartGroup = GetTALTANORSmartGroup();

            // Managers are found by the interface's simple name. If the object found is of the
            // wrong type, the "as" cast gives null and the next call fails.
            IPhysicalGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
            PhysicalGroup group = groupManager.QueryResource(groupId);
            mSmartGroup.GroupName = group.Name;

            ISmartGroupManager manager = TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name) as ISmartGroupManager;
            SmartGroupCondition groupCondition = manager.GetSmartGroupCondition(groupId);
            // The join type is stored as the enum's integer value. ConvertStringToJoinType later
            // reads "2" back as Or.
            mSmartGroup.JoinType = (int)groupCondition.JoinType;

            TALTANORConditionResult[] conditions = GetConditions(groupCondition);
            mSmartGroup.Conditions = conditions;

            return mSmartGroup;
        }

        /// <summary>
        /// Collects every TALTANORTargetGroup object defined in the Spring context held in application
        /// state under "AppContext", keeping only groups with at least one target.
        /// </summary>
        private static TALTANORTargetGroup[] GetAllTargets()
        {
            // Needs a live request, because HttpContext.Current is null outside one.
            HttpApplicationState app = HttpContext.Current.Application;
            IApplicationContext appContext = app["AppContext"] as IApplicationContext;

            List<TALTANORTargetGroup> resultGroups = new List<TALTANORTargetGroup>();
            try
            {
                // Spring returns object names mapped to instances, so the order of entries is not
                // defined until the list is sorted below.
                Hashtable tgs = appContext.GetObjectsOfType(typeof(TALTANORTargetGroup)) as Hashtable;
                foreach (DictionaryEntry de in tgs)
                {
                    TALTANORTargetGroup targetGroup = de.Value as TALTANORTargetGroup;
                    // A group whose Targets is null or empty is left out entirely.
                    if (targetGroup.Targets != null && targetGroup.Targets.Length > 0)
                    {
                        resultGroups.Add(targetGroup);
                    }
                }

                // Sorting relies on TALTANORTargetGroup's own comparison so the offered targets appear
                // in a stable order.
                resultGroups.Sort();

                return resultGroups.ToArray();
            }
            catch (ArgumentException)
            {               
                // A failure gives null, not a partial list.
                return null;
            }
        }

        /// <summary>
        /// Each direct child of the root becomes one row. A child with its own children becomes one
        /// row whose target and formula come from its first child. For example, two children of
        /// target type T with values a and b give FormulaValue ["Value_T_a", "Value_T_b"]. Deeper
        /// levels are not read.
        /// </summary>
        private static TALTANORConditionResult[] GetConditions(SmartGroupCondition condition)
        {
            
            List<TALTANORConditionResult> conditions = new List<TALTANORConditionResult>();
            SmartGroupCondition[] conds = condition.ConditionList.ToArray();
            if (conds != null && conds.Length > 0)
            {
                for (int i = 0; i < conds.Length; i++)
                {
                    TALTANORConditionResult cond = new TALTANORConditionResult();

                    if (conds[i].ConditionList != null && conds[i].ConditionList.Count > 0)
                    {
                        SmartGroupCondition[] innerConds = conds[i].ConditionList.ToArray();
                         
                        // Only the first inner condition supplies the target and formula.
                        // AddNestedCondition gives all siblings the same pair, so nothing is lost
                        // for trees it built.
                        cond.Target = "Target_" + innerConds[0].TargetType;
                        cond.Formula = "Formula_" + innerConds[0].FormulaType;
                        cond.FormulaValue = CreateNestValueOptions(innerConds);
                        // The join type is written as the enum name. Enum.Parse in
                        // AddNestedCondition reads that name back.
                        cond.JoinType = conds[i].JoinType.ToString();
                    }
                    else
                    {
                        cond.Target = "Target_" + conds[i].TargetType;
                        cond.Formula = "Formula_" + conds[i].FormulaType;
                        // A leaf's value is copied as it is, without the "Value_" prefix that
                        // nested values get.
                        cond.FormulaValue = conds[i].FormulaValue;
                    }

                    conditions.Add(cond);
                }
            }

            return conditions.ToArray();
        }

        public static string[] CreateNestValueOptions(SmartGroupCondition[] childValues)
        {
            string[] nestValues = new string[childValues.Length];

            for (int i = 0; i < childValues.Length; i++)
            {
                nestValues[i] = "Value_" + childValues[i].TargetType + "_" + childValues[i].FormulaValue;
            }

            return nestValues;
        }

        /// <summary>
        /// A null input gives null. Otherwise the result is a root with the given join type and one
        /// child per parsed row; an empty JSON array gives a root with no children.
        /// </summary>
        public static SmartGroupCondition CreateSmartGroupConditionByJosn(string JosnConditions,ConditionJoinType joinType)
        {
            if (JosnConditions == null)
            {
                return null;
            }
            TALTANORConditionResult[] taltanorConds = JsonSerializer.GetInstance().ArrayFromJson<TALTANORConditionResult>(JosnConditions);

            SmartGroupCondition rootCond = new SmartGroupCondition();
            rootCond.JoinType = joinType;

            foreach (TALTANORConditionResult taltanorCond in taltanorConds)
            {
                AddNestedCondition(rootCond, taltanorCond);
            }

            return rootCond;
        }

        /// <summary>
        /// Builds a leaf with JoinType None and appends it to the parent.
        /// </summary>
        public static void AddString(SmartGroupCondition parentCondition, ConditionTargetType target, ConditionFormulaType formula, string value)
        {
            SmartGroupCondition nestedCond = new SmartGroupCondition();
            nestedCond.JoinType = ConditionJoinType.None;
            nestedCond.TargetType = target;
            nestedCond.FormulaType = formula;
            nestedCond.FormulaValue = value;

            AddItemToConditionList(parentCondition, nestedCond);
        }

        public static void AddNestedCondition(SmartGroupCondition parentCondition, TALTANORConditionResult taltanorCond)
        {
            // "Target_X" gives "X". Enum.Parse is case-sensitive and throws ArgumentException when
            // no member has that name.
            String[] targetArray = taltanorCond.Target.Split('_');
            String target = targetArray[targetArray.Length - 1];
            ConditionTargetType targetType = (ConditionTargetType)Enum.Parse(typeof(ConditionTargetType), target);

            String[] formulaArray = taltanorCond.Formula.Split('_');
            String formula = formulaArray[formulaArray.Length - 1];
            ConditionFormulaType formulaType = (ConditionFormulaType)Enum.Parse(typeof(ConditionFormulaType), formula);

            Object formulaValue = taltanorCond.FormulaValue;
            // A JSON array here means the row has several values. It becomes a group node with
            // None target and formula, plus one leaf per value that carries the row's target and
            // formula.
            if (formulaValue is System.Collections.ArrayList)
            {
                SmartGroupCondition nestedCond = new SmartGroupCondition();
                nestedCond.JoinType = (ConditionJoinType)Enum.Parse(typeof(ConditionJoinType), taltanorCond.JoinType);
                nestedCond.TargetType = ConditionTargetType.None;
                nestedCond.FormulaType = ConditionFormulaType.None;
                nestedCond.FormulaValue = null;

                System.Collections.ArrayList formulaValueList = (System.Collections.ArrayList)formulaValue;
                foreach (Object o in formulaValueList)
                {
                    string value = (string)o;
                    // Only the text after the last underscore is kept. For "Value_T_a_b" the
                    // stored value is "b".
                    String[] valueValueArray = value.Split('_');
                    String valueValue = valueValueArray[valueValueArray.Length - 1];
                    AddString(nestedCond, targetType, formulaType, valueValue);
                }

                AddItemToConditionList(parentCondition, nestedCond);
            }
            else
            {
                // These formulas take no value, so whatever was sent is replaced with an empty
                // string. For any other formula the value must be a string, or the cast throws
                // InvalidCastException.
                if (formulaType.Equals(ConditionFormulaType.Empty) || formulaType.Equals(ConditionFormulaType.NotEmpty))
                {
                    formulaValue = string.Empty;
                }
                AddString(parentCondition, targetType, formulaType, (string)formulaValue);
            }

        }

        /// <summary>
        /// The existing children are copied into a new list, the new child is appended, and the
        /// parent gets the new list. A null list starts empty.
        /// </summary>
        private static void AddItemToConditionList(SmartGroupCondition parentCondition, SmartGroupCondition nestedCond)
        {
            List<SmartGroupCondition> condList = new List<SmartGroupCondition>();

            if (parentCondition.ConditionList != null)
            {
                condList = new List<SmartGroupCondition>(parentCondition.ConditionList);
            }

            condList.Add(nestedCond);

            parentCondition.ConditionList = condList;
        }

        /// <summary>
        /// Only the exact string "2" gives Or; any other string, such as "1", gives And. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public static ConditionJoinType ConvertStringToJoinType(string joinTypeStr)
        {
            ConditionJoinType joinType = ConditionJoinType.And;
            if (joinTypeStr.Equals(2.ToString()))
            {
                joinType = ConditionJoinType.Or;
            }
            return joinType;
        }
    }

}
