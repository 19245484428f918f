/*
 * Constructor interceptor that loads condition initial data before a marked condition constructor
 * runs. CallBefore returns null, so it never ends the call early, and CallAfter does nothing.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Aspect;

namespace ZenvoNor.ConfigurationManagement.Condition.Attributies
{
    /// <summary>
    /// Conditionクラスの初期化前後に処理する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class ConditionInitializerAttribute : Attribute, Aspect.ICallingIntercept
    {
        private const string _ARGNAME_ELEMENT_TYPE = "elementType";
        public System.Runtime.Remoting.Messaging.IMessage CallBefore(object target, TargetClassTypeInfo targetClassInfo, ClassCallElement element, System.Runtime.Remoting.Messaging.IMessage callMsg)
        {
            IMethodCallMessage msg = (IMethodCallMessage)callMsg;

            // With no proxy object the loading is skipped, and the call proceeds unchanged.
            if (target == null)
            {
                return null;
            }
            
            ConditionInitializeDataAccess.LoadInitialData();
            return null;
        }
        public IMessage CallAfter(object target, TargetClassTypeInfo targetClassInfo, ClassCallElement element, IMessage msg, IMessage returnMsg)
        {
            return null;
        }
    }
}
