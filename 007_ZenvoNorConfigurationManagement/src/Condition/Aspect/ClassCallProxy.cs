/*
 * Forwards each call on a proxied object to the wrapped object and runs the ICallingIntercept
 * attributes declared on the called method or constructor before and after it. In Invoke, the
 * BEFORE pass may end the call early with its own message. Constructor calls are completed through
 * the wrapped object's own real proxy and answered with this proxy. Other calls run directly on
 * the wrapped object. The AFTER pass may replace the result, and interceptor exceptions come back
 * as return messages.
 */
using System;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using System.Reflection;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Services;

namespace ZenvoNor.ConfigurationManagement.Condition.Aspect
{
    /// <summary>
    /// クラスメソッドの呼び出し前後に任意の処理を(ClassCallInterceptAttribute属性設定の無いメソッドには処理を追加しない)し、挿入する横断一貫プロキシクラス
    /// </summary>
    /// <remarks>
    /// メソッド実行前後のLog出力等の横断一貫処理を含む場合は、模擬実行等を検討し、
    /// 特定の処理の呼び出しに対する影響を与えない様にすること　また、このクラスの対象となる処理はデータベースアクセスを含まない事
    /// </remarks>
    public class ClassCallProxy : RealProxy
    {
        /// <summary>
        /// 処理挿入のタイミングを指定するためのEnum
        /// </summary>
        protected enum ClassCallTiming
        {
            /// <summary>処理前</summary>
            BEFORE,
            /// <summary>処理後</summary>
            AFTER,
        }
        
        /// <summary>
        /// Calls are executed against this wrapped object, not against the transparent proxy, which
        /// would re-enter Invoke.
        /// </summary>
        private MarshalByRefObject _tproxy;
        private TargetClassTypeInfo _targetClassTypeInfo;

        /// <summary>
        /// クラスメソッドの呼び出し前後に任意の処理を挿入する横断一貫プロキシのコンストラクタ
        /// </summary>
        /// <param name="target">プロキシ対象のオブジェクトのタイプ</param>
        /// <param name="classToProxy">呼び出し対象とする型情報</param>
        public ClassCallProxy(System.MarshalByRefObject target, Type classToProxy)
            : base(classToProxy)
        {
            _tproxy = target;
            _targetClassTypeInfo = new TargetClassTypeInfo(classToProxy);
        }

        /// <summary>
        /// プロキシクラスを通してメソッドが呼ばれた時に、本来のクラスのメソッド呼び出しを行う
        /// </summary>
        /// <param name="msg">メソッド呼び出しメッセージ</param>
        /// <returns>メソッド戻り値</returns>
        public override IMessage Invoke(IMessage msg)
        {
            IMessage retMsg;
            IMethodCallMessage callMsg = (IMethodCallMessage)msg;
            Object transparentProxy = this.GetTransparentProxy();
            ClassCallElement elementType = ClassCallElement.OTHER;
            // A construction call arrives as IConstructionCallMessage. It is used below both to
            // mark the CONSTRUCTOR element and to initialize the server object.
            IConstructionCallMessage callConstructorcMsg = callMsg as IConstructionCallMessage;
            if (callConstructorcMsg != null)
            {
                elementType = ClassCallElement.CONSTRUCTOR;
            }
            // メソッド呼び出し前に処理を挿入
            retMsg = this.CallSupportedAttribute(ClassCallTiming.BEFORE, transparentProxy, elementType, msg, null);
            // A non-null result from a BEFORE interceptor ends the call here, so the real method
            // or constructor never runs.
            if (retMsg != null)
            {
                return retMsg;
            }
            // プロキシを通さないオブジェクトに対してメソッド呼出しを行う。プロキシのメソッドを呼ぶ場合は無限ループに陥るので気をつけること
            if (elementType == ClassCallElement.CONSTRUCTOR)
            {
                // The wrapped object is itself a remoting proxy, so its real proxy runs the actual
                // constructor.
                RealProxy proxy = RemotingServices.GetRealProxy(_tproxy);
                IConstructionReturnMessage constructMsg = proxy.InitializeServerObject(callConstructorcMsg);

                if (constructMsg.Exception != null)
                {
                    retMsg = new ReturnMessage(constructMsg.Exception, callMsg);
                }
                else
                {
                    MarshalByRefObject constructorProxy = GetTransparentProxy() as MarshalByRefObject;
                    // On success the construction reply carries this proxy, so the new-expression
                    // yields the intercepting proxy and not the bare object.
                    retMsg = EnterpriseServicesHelper.CreateConstructionReturnMessage(callConstructorcMsg, constructorProxy);
                }
            }
            else
            {
                retMsg = RemotingServices.ExecuteMessage(_tproxy, callMsg);
            }
            // メソッド呼び出し後に処理を挿入
            IMessage retMsg2 = this.CallSupportedAttribute(ClassCallTiming.AFTER, transparentProxy, elementType, msg, retMsg);
            if (retMsg2 != null)
            {
                return retMsg2;
            }
            return retMsg;
        }

        private IMessage CallSupportedAttribute(ClassCallTiming timing, Object tproxy, ClassCallElement element, IMessage callMsg, IMessage retMsg)
        {
            IMessage msg = null;
            // Only attributes placed directly on the called MethodBase are found, because inherit
            // is false. A method without any has both passes return null.
            Object[] attributes = ((IMethodCallMessage)callMsg).MethodBase.GetCustomAttributes(typeof(ICallingIntercept), false);
            try
            {
                foreach (ICallingIntercept attribute in attributes)
                {
                    if (timing == ClassCallTiming.BEFORE)
                    {
                        msg = attribute.CallBefore(this.GetTransparentProxy(), _targetClassTypeInfo, element, callMsg);
                    }
                    else
                    {
                        msg = attribute.CallAfter(this.GetTransparentProxy(), _targetClassTypeInfo, element, callMsg, retMsg);
                    }
                    if (msg != null) // 異常系の場合はメッセージが返ってくるので、その場合はそのまま返す
                    {
                        return msg;
                    }
                }
            }
            catch (Exception ex) // 呼び出しもとでは例外ハンドリングを行わないので、ここでハンドリングする
            {
                // An interceptor exception, such as the ArgumentException from
                // SupportComparisonValidiateAttribute, becomes the call's ReturnMessage, and later
                // interceptors do not run.
                return new ReturnMessage(ex, (IMethodCallMessage)callMsg);
            }
            return null;
        }
    }
}
