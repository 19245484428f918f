/*
 * Hooks object creation for classes marked with this attribute. The caller receives the
 * transparent proxy of a ClassCallProxy wrapping the object from base.CreateInstance, so the
 * constructor call itself then passes through ClassCallProxy.Invoke.
 */
using System;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Services;

namespace ZenvoNor.ConfigurationManagement.Condition.Aspect
{
    /// <summary>
    /// クラスメソッドの呼び出し前後に任意の処理を挿入する横断一貫属性クラス。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ClassCallInterceptAttribute : ProxyAttribute
    {
        /// <summary>
        /// プロキシインスタンスを生成する
        /// </summary>
        /// <param name="serverType">プロキシ対象のクラスのタイプ</param>
        /// <returns>プロキシオブジェクト</returns>
        public override MarshalByRefObject CreateInstance(Type serverType)
        {
            MarshalByRefObject src = base.CreateInstance(serverType);
            RealProxy proxy = new ClassCallProxy(src, serverType);
            return proxy.GetTransparentProxy() as MarshalByRefObject;
        }
    }
}
