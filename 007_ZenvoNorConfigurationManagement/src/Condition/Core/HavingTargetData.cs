/*
 * Builds filter text for a target item that is tested per group through HAVING rather than per
 * row. ConditionFormatPatternList picks one of two row-level pattern tables, based on whether the
 * target field is compared bitwise. createExpression then runs three steps in a fixed order: it
 * converts the set value by pattern, rewrites the four negative formula types to their positive
 * counterparts, and applies special-expression handling with the rewritten type. HavingFmtList
 * holds the outer templates that count matching rows. A negative formula therefore becomes "no row
 * matches the positive test" instead of a negated test on each row.
 */
using System.Collections.Generic;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    public class HavingTargetData :
        TargetData
    {
        /// <summary>
        /// Counts the rows in the group for which the inner expression holds, and the group passes
        /// when at least one does. Example: three rows of which one matches give SUM = 1, and 1
        /// &gt; 0 is true.
        /// </summary>
        private const string HAVING_TEMPLATE_AFFIRMATIVE = "SUM(CASE WHEN ({0}) THEN 1 ELSE 0 END) > 0";
        /// <summary>
        /// Same count, but the group passes only when no row matches. With one matching row, SUM =
        /// 1 and 1 &lt;= 0 is false.
        /// </summary>
        private const string HAVING_TEMPLATE_NEGATIVE = "SUM(CASE WHEN ({0}) THEN 1 ELSE 0 END) <= 0";

        /// <summary>
        /// NBIT, NLIKE, NBLANK and VALID get the negative template here, and they are exactly the
        /// four types that createExpression_ChangingFormula rewrites. Their inner expression tests
        /// the positive counterpart, and this template adds the negation.
        /// </summary>
        public static readonly Dictionary<ConditionFormulaType, string> HavingFmtList =
            new Dictionary<ConditionFormulaType, string>() {
            {ConditionFormulaType.EQUAL     , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.LIKE      , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.BIT       , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.NBIT      , HAVING_TEMPLATE_NEGATIVE},
            {ConditionFormulaType.NLIKE     , HAVING_TEMPLATE_NEGATIVE},
            {ConditionFormulaType.NEQUAL    , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.LE        , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.GE        , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.BLANK     , HAVING_TEMPLATE_AFFIRMATIVE},
            {ConditionFormulaType.NBLANK    , HAVING_TEMPLATE_NEGATIVE},
            {ConditionFormulaType.VALID     , HAVING_TEMPLATE_NEGATIVE},
            {ConditionFormulaType.NVALID    , HAVING_TEMPLATE_AFFIRMATIVE},
            };

        /// <summary>
        /// Row-level patterns used when the field is not compared bitwise, with {0} and {1} as the
        /// two format slots. Each negative type shares its positive counterpart's pattern, because
        /// the negation is carried only by the HAVING template.
        /// </summary>
        private static readonly Dictionary<ConditionFormulaType, string> _fmtList =
            new Dictionary<ConditionFormulaType, string>() {
            {ConditionFormulaType.EQUAL     ,"{0} LIKE {1}"},
            {ConditionFormulaType.LIKE      ,"{0} LIKE {1}"},
            {ConditionFormulaType.BIT       ,"{0} = {1}"},
            {ConditionFormulaType.NBIT      ,"{0} = {1}"},
            {ConditionFormulaType.NLIKE     ,"{0} LIKE {1}"},
            {ConditionFormulaType.NEQUAL    ,"{0} LIKE {1}"},
            {ConditionFormulaType.LE        ,"{0} <= {1}"},
            {ConditionFormulaType.GE        ,"{0} >= {1}"},
            {ConditionFormulaType.BLANK     ,"{0} = {1}"},
            {ConditionFormulaType.NBLANK    ,"{0} = {1}"},
            {ConditionFormulaType.VALID     ,"{0} IS NOT NULL"},
            {ConditionFormulaType.NVALID    ,"{0} IS NOT NULL"},
            };

        /// <summary>
        /// Bitwise variant: BIT and NBIT require every bit of {1} to be set in {0}, while BLANK and
        /// NBLANK require any one of them. Example: column 6 with mask 2 gives 6 &amp; 2 = 2, which
        /// passes both tests; mask 1 gives 0, which passes neither. All other types keep the plain
        /// patterns.
        /// </summary>
        private static readonly Dictionary<ConditionFormulaType, string> _fmtList_BitComparison =
            new Dictionary<ConditionFormulaType, string>() {
            {ConditionFormulaType.EQUAL     ,"{0} LIKE {1}"},
            {ConditionFormulaType.LIKE      ,"{0} LIKE {1}"},
            {ConditionFormulaType.BIT       ,"{0} & {1} = {1}"},
            {ConditionFormulaType.NBIT      ,"{0} & {1} = {1}"},
            {ConditionFormulaType.NLIKE     ,"{0} LIKE {1}"},
            {ConditionFormulaType.NEQUAL    ,"{0} LIKE {1}"},
            {ConditionFormulaType.LE        ,"{0} <= {1}"},
            {ConditionFormulaType.GE        ,"{0} >= {1}"},
            {ConditionFormulaType.BLANK     ,"{0} & {1} != 0"},
            {ConditionFormulaType.NBLANK    ,"{0} & {1} != 0"},
            {ConditionFormulaType.VALID     ,"{0} IS NOT NULL"},
            {ConditionFormulaType.NVALID    ,"{0} IS NOT NULL"},
            };

        protected internal override Dictionary<ConditionFormulaType, string> ConditionFormatPatternList
        {
            get
            {
                // Evaluated on every read, so TargetField must already be set when this property
                // is used.
                if (TargetField.IsBitComparison == false)
                {
                    return _fmtList;
                }
                else
                {
                    return _fmtList_BitComparison;
                }
            }
        }

        /// <summary>
        /// Processing of the rule definition to the condition expression impart to Target item.
        /// </summary>
        /// <param name="setValue">Set value</param>
        /// <returns>Substitution value strings of the expression in accordance with rules of filter condition.</returns>
        protected internal override StringBuilder createExpression(
            string setValue)
        {
            StringBuilder ret = new StringBuilder(string.Empty);
            // The set value is turned into the base expression first; the special-expression step
            // then works on that result.
            ret = createExpression_PatternConverter(ret, setValue);
            // The rewritten type is used only for the special-expression step; this.Formula itself
            // is not changed.
            ConditionFormulaType formula = createExpression_ChangingFormula();
            ret = createExpression_SpecialExpression(ret, formula);
            return ret;

        }

        /// <summary>
        /// Maps each negative type to the positive counterpart whose row test the "&lt;= 0"
        /// template negates. Any type not listed is returned as it is.
        /// </summary>
        private ConditionFormulaType createExpression_ChangingFormula()
        {
            ConditionFormulaType ret = this.Formula;
            switch (ret)
            {
                case ConditionFormulaType.NBIT:
                    ret = ConditionFormulaType.BIT;
                    break;
                case ConditionFormulaType.NLIKE:
                    ret = ConditionFormulaType.NEQUAL;
                    break;
                case ConditionFormulaType.NBLANK:
                    ret = ConditionFormulaType.BLANK;
                    break;
                case ConditionFormulaType.VALID:
                    ret = ConditionFormulaType.NVALID;
                    break;
                default:
                    break;
            }

            return ret;
        }

    }
}
