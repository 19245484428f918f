using System;
using System.Reflection;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 通知イベントの引き継ぎ（ストレージプロバイダの操作が内部で起動する操作に使います）
    /// </summary>
    internal static class OperationNotifiedEvents
    {
        private static readonly FieldInfo messageNotified =
            typeof(OperationBase).GetField("MessageNotified", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// 呼び出し元の操作（notifier）に登録されているメッセージ通知の受け手を、この操作にも登録します。
        /// 内部の操作の通知が、呼び出し元の操作の受け手にそのまま届きます。
        /// </summary>
        /// <param name="operation">内部で起動する操作</param>
        /// <param name="notifier">呼び出し元の操作</param>
        public static void CopyNotifiedEvents(this OperationBase operation, OperationBase notifier)
        {
            var handlers = messageNotified.GetValue(notifier) as EventHandler<MessageEventArgs>;
            if (handlers == null)
            {
                return;
            }
            foreach (EventHandler<MessageEventArgs> handler in handlers.GetInvocationList())
            {
                operation.MessageNotified += handler;
            }
        }
    }
}
