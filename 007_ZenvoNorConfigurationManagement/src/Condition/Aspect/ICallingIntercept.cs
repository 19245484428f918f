using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace ZenvoNor.ConfigurationManagement.Condition.Aspect
{
    /// <summary>
    /// コンストラクタッ、メソッド呼び出しの情報
    /// </summary>
    public enum ClassCallElement
    {
        /// <summary>
        /// Anything other than a constructor, which includes ordinary method calls.
        /// </summary>
        OTHER = 0,					// コンストラクタ以外
        /// <summary>
        /// Constructor calls are flagged separately so interceptors can treat object creation
        /// differently from method calls.
        /// </summary>
        CONSTRUCTOR					// コンストラクタ
    }

    /// <summary>
    /// コンストラクタ、メソッド呼び出しの前後に処理を入れ込むためのインターフェース
    /// </summary>
    public interface ICallingIntercept
    {
        /// <summary>
        /// 呼び出し前処理
        /// </summary>
        /// <param name="tproxy">処理を入れ込むプロキシオブジェクト</param>
        /// <param name="targetClassInfo">プロキシオブジェクト情報</param>
        /// <param name="element">呼出要素区別情報</param>
        /// <param name="callMsg">呼び出し要求メッセージ</param>
        /// <returns>呼び出し要求メッセージ</returns>
        IMessage CallBefore(object tproxy, TargetClassTypeInfo targetClassInfo, ClassCallElement element, IMessage callMsg);

        /// <summary>
        /// 呼び出し後処理
        /// </summary>
        /// <param name="tproxy">処理を入れ込むプロキシオブジェクト</param>
        /// <param name="targetClassInfo">プロキシオブジェクト情報</param>
        /// <param name="element">呼出要素区別情報</param>
        /// <param name="callMsg">呼び出し要求メッセージ</param>
        /// <param name="retMsg">呼び出し結果メッセージ</param>
        /// <returns>呼び出し結果メッセージ</returns>
        IMessage CallAfter(object tproxy, TargetClassTypeInfo targetClassInfo, ClassCallElement element, IMessage callMsg, IMessage retMsg);
    }
}
