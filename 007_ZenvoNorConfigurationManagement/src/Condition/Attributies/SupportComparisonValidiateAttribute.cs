/*
 * Constructor interceptor that rejects a comparison operator the condition class does not support.
 * CallBefore finds the argument named formula and asks ConditionInitializeDataAccess whether that
 * operator is allowed for the class's simple name. An unsupported operator raises an
 * ArgumentException, which ClassCallProxy returns as the constructor's failure.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition.Attributies
{
    /// <summary>
    /// Conditionクラスの比較演算子検索情報が使用可能かを調査する属性クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class SupportComparisonValidiateAttribute : Attribute, Aspect.ICallingIntercept
    {
        private const string _ARGNAME_FORMULA = "formula";
        public System.Runtime.Remoting.Messaging.IMessage CallBefore(object target, Aspect.TargetClassTypeInfo targetClassInfo, Aspect.ClassCallElement element, System.Runtime.Remoting.Messaging.IMessage callMsg)
        {
            IMethodCallMessage msg = (IMethodCallMessage)callMsg;
            // Arguments are matched by parameter name, so a constructor whose operator parameter
            // has another name is not checked. Only the first match is examined.
            for (int i = 0; i < msg.ArgCount; i++)
            {
                string argName = msg.GetArgName(i);
                if (argName == _ARGNAME_FORMULA)
                {
                    Object arg = msg.GetArg(i);
                    // A value that isn't a ConditionFormulaType, or one that is supported, ends
                    // the scan without error.
                    if (!(arg is ConditionFormulaType) || ConditionInitializeDataAccess.IsSupportComparisonOfCondition(targetClassInfo.Name, (ConditionFormulaType)arg))
                    {
                        break;
                    }
                    string message = string.Format("Unsupported 'comparison operator (formula type)' was specified.( formula = {0} )( target = {1} )",
                                                                                       Enum.GetName(typeof(ConditionFormulaType), arg),
                                                                                       targetClassInfo.Name);
                    throw new ArgumentException(message, _ARGNAME_FORMULA);
                }
            }
            return null;
        }
        public IMessage CallAfter(object target, Aspect.TargetClassTypeInfo targetClassInfo, Aspect.ClassCallElement element, IMessage msg, IMessage returnMsg)
        {
            return null;
        }
    }
}
