using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using log4net;

using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    /// <summary>將程式執行時所發生的例外狀況訊息保存在 Session 之中。
    /// 此類別以 Singleton 設計模式設計
    /// </summary>
    public class TALTANORExceptionHandler
    {
        private static ILog logger = LogManager.GetLogger(typeof(TALTANORExceptionHandler).Name);

        private const string exceptionStackKey = "exceptionStackKey";

        private TALTANORExceptionHandler() { }

        public static TALTANORExceptionHandler GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Logs the exception first, then stores it in the current session.
        /// </summary>
        public void Push(TALTANORException exception)
        {
            logger.Error(exception.Message, exception);
            PushToSession(exception);
        }

        public TALTANORException Pop()
        {
            return PopFromSession();
        }

        /// <summary>
        /// Reads the stack by popping it until it is empty and then pushing the items back. Items
        /// come out most recent first and are pushed back oldest first, which keeps the stored
        /// order. This must run inside a request that has a session.
        /// </summary>
        public TALTANORException[] ToArray()
        {
            List<TALTANORException> exceprionLsit = new List<TALTANORException>();
            try
            {
                // The loop ends only when InvalidOperationException is thrown, which a stack gives
                // on Pop when it is empty. If no stack exists yet, it is treated as empty.
                while (true)
                {
                    TALTANORException ex = this.PopFromSession();
                    exceprionLsit.Add(ex);
                }
            }
            catch (InvalidOperationException) { }

            foreach (TALTANORException ex in Enumerable.Reverse(exceprionLsit))
            {
                this.PushToSession(ex);
            }

            return exceprionLsit.ToArray();
        }

        public void Clear()
        {
            try
            {
                while (true)
                {
                    this.PopFromSession();
                }
            }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Creates the stack in the session on first use. An error while reading the session is
        /// swallowed and treated as a missing stack.
        /// </summary>
        private void PushToSession(TALTANORException exception)
        {
            TALTANORStack stack = null;
            try
            {
                stack = (TALTANORStack)HttpContext.Current.Session[exceptionStackKey];
            }
            catch { }

            if (stack == null)
            {
                stack = new TALTANORStack();
                HttpContext.Current.Session[exceptionStackKey] = stack;
            }

            stack.push(exception);
        }

        private TALTANORException PopFromSession()
        {
            TALTANORStack stack = (TALTANORStack)HttpContext.Current.Session[exceptionStackKey];
            if (stack == null)
            {
                throw new InvalidOperationException("Stack empty.");
            }
            return (TALTANORException)stack.Pop();
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static TALTANORExceptionHandler _instance = new TALTANORExceptionHandler();
    }
}
