/*
 * Common base for the PIM provider operations. The constructor reads the subclass's
 * OperationAttribute once and wires each connector passed in with this operation's names, notify
 * and exception-trace callbacks, and the attribute's flags. The connectors are stored by type.
 * Subclass Worker methods fetch their connector from Connectors and send failures through
 * ParseException. ParseException keeps known exception kinds, lets each connector translate the
 * rest and wraps data access errors in CmdbOperationException. TryNotifyMessage and TraceException
 * decide whether a message goes to the event history, the debug log or both.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.Pim.Properties;
using System.Reflection;
using System.Threading;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    public abstract class PimOperationBase : OperationBase
    {
        private readonly Machine _machine;
        private Dictionary<ConnectType, IConnector> _connectors;
        private OperationProcType _opeFlags;

        /// <summary>
        /// Static and writable, so its value is shared by every operation; GetErasureStatus
        /// compares Owner against it.
        /// </summary>
        public static string DefaultOwner = "Provider";

        public string Name
        {
            get { return GetType().Name; }
        }

        public string OperationName
        {
            // Looks up the resource "OperationName_" plus the concrete class name, e.g.
            // OperationName_ClearSELRecord. ResourceManager.GetString returns null when no such
            // entry exists.
            get { return Resources.ResourceManager.GetString("OperationName_" + GetType().Name); }
        }

        public string TargetName
        {
            get
            {
                if (this._machine == null)
                    return "Unknown";
                return this._machine.Name;
            }
        }

        protected string InvokeType
        {
            get
            {
                if (IsAsync)
                    return "Async";
                else
                    return "Sync";
            }
        }

        /// <summary>
        /// Declared with new, this public field hides the base Owner, so code that reaches the
        /// object through the base type does not see this value.
        /// </summary>
        public new string Owner = DefaultOwner;

        public Machine Machine
        {
            get { return _machine; }
        }

        protected Dictionary<ConnectType, IConnector> Connectors
        {
            get { return _connectors; }
        }

        protected bool DoNotify
        {
            get { return (_opeFlags & OperationProcType.NonNotify) != OperationProcType.NonNotify; }
        }

        protected PimOperationBase(Manager manager, Machine machine, bool cancelSupported, params IConnector[] connectors)
            : base(manager, cancelSupported)
        {
            _machine = machine;
            _connectors = new Dictionary<ConnectType, IConnector>();

            // GetType() reads the attribute of the concrete subclass. Without one, connectors keep
            // their own default flags.
            OperationAttribute opeAttribute = (OperationAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(OperationAttribute));
            if (opeAttribute != null)
            {
                _opeFlags = opeAttribute.OperationProcFlags;
            }

            foreach (var cnct in connectors)
            {
                // Name, OperationName and TargetName are read during base construction. They
                // depend only on the type and on _machine, which is why _machine is set first.
                cnct.Owner = this.Name;
                cnct.OperationName = this.OperationName;
                cnct.TargetName = this.TargetName;
                cnct.NotifyMessage = new NotifyMessageCallback(TryNotifyMessageEx);
                cnct.TraceException = new TraceExceptionCallback(TraceException);
                if (opeAttribute != null)
                {
                    cnct.ConnectionProcFlags = opeAttribute.ConnectionProcFlags;
                    cnct.ConnectorProcFlags = opeAttribute.ConnectorProcFlags;
                    cnct.RetryFlags = opeAttribute.RetryFlags;
                }
                // Dictionary.Add throws ArgumentException if two connectors report the same Type,
                // so each type can hold at most one connector.
                _connectors.Add(cnct.Type, cnct);
            }
        }
        /// <summary>
        /// ログに出力する。
        /// </summary>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.OutOfMemoryException"/>
        /// <param name="level">ログの重要度</param>
        /// <param name="messageFormat">複合書式指定文字列</param>
        /// <param name="args">書式設定対象オブジェクト</param>
        /// <returns>true 書き込めた、false 書き込めなかった</returns>
        protected bool TryNotifyMessage(ZenvoNor.EventHistoryLevel level, string messageFormat, params object[] args)
        {
            try
            {
                if (!DoNotify)
                    return true;

                NotifyMessage(level, messageFormat, args);
                return true;
            }
            catch (Exception ex)
            {
                // A failure while notifying is traced and reported as false instead of being
                // thrown.
                PimProviderLog.TraceError(Name, string.Format(Resources.TraceError,
                        PimUtility.GetMethodName(), OperationName, TargetName, string.Format(messageFormat, args)), ex);
            }
            return false;
        }

        protected bool TryNotifyMessageEx(ZenvoNor.EventHistoryLevel level, string messageFormat, params object[] args)
        {
            // Writes the debug log first, with the event-history level converted to a debug level
            // by ParamConverter, then tries the event history.
            PimProviderLog.DebugLog(this.Name, (ZenvoNor.DLevel)new ParamConverter(level), string.Format(messageFormat, args));
            return TryNotifyMessage(level, messageFormat, args);
        }

        protected bool TryNotifyMessageEx(Exception ex, ZenvoNor.EventHistoryLevel level, string messageFormat, params object[] args)
        {
            PimProviderLog.DebugLog(this.Name, (ZenvoNor.DLevel)new ParamConverter(level), string.Format(messageFormat, args), ex);
            return TryNotifyMessage(level, messageFormat, args);
        }

        /// <summary>
        /// 例外をパースしながら「PIMのExceptionか？」「オペレーションに投げていいExceptionか？」の審査を行う。
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="ex"></param>
        /// <returns>オペレーションに投げて良し判定のExceptionが返る。</returns>
        protected Exception ParseException(string methodName, Exception ex)
        {
            return ParseException(Logging.Auto, methodName, ex, TargetName, "");
        }
        /// <summary>
        /// 例外をパースしながら「PIMのExceptionか？」「オペレーションに投げていいExceptionか？」の審査を行う。
        /// </summary>
        /// <param name="logging"></param>
        /// <param name="methodName"></param>
        /// <param name="ex"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns>オペレーションに投げて良し判定のExceptionが返る。</returns>
        protected Exception ParseException(Logging logging, string methodName, Exception ex, string arg1, string arg2)
        {
            // PimのExceptionなら、パースしないでリターンする。
            if (ex is NotSupportedException         // NotSupported
                || ex is System.TimeoutException    // TimeoutException
                || ex is System.Threading.ThreadAbortException  // ThreadAbortException
                || ex is OperationException         // OperationException
                )
                return ex;

            // 各Connectorに対して、個別パースを行う。
            foreach (var con in _connectors.Values)
            {
                // A connector signals that it handled the exception by returning a different
                // object. The first connector in enumeration order to do so wins.
                Exception exipm = con.ParseException(logging, methodName, ex, arg1, arg2);
                if (ex != exipm)
                    return exipm;   // 各Connectorで、CmdbOperationExceptionをパースしていたら、そのExceptionを戻す。
            }

            // 各Connectorをパースしても、そのほかとして扱われる例外ならば、
            // 下層で認識できない例外としてCmdbOperationExceptionに返還してあげる。
            PimProviderLog.TraceError(Name, string.Format(Resources.TraceError,
                    methodName, OperationName, arg1, arg2));

            // Only DataAccessException is wrapped. Through the two-argument overload, arg1 is
            // TargetName, so the message names the target machine.
            if (ex is DataAccessException)
            {
                var exMessage = Resources.ErrorDataBaseFailedWithName;
                var args = new object[] { arg1 };
                var exInner = new CmdbOperationException(string.Format(exMessage, args), ex);

                // Logging.Auto, which the two-argument overload passes, sends this to the debug
                // log only.
                TraceException(logging, EventHistoryLevel.Error, exInner, exMessage, args);
                return exInner;
            }

            PimProviderLog.DebugLog(Name, ZenvoNor.DLevel.Error, ex);

            // Unrecognised exceptions come back unchanged after logging, so callers rethrow the
            // original object.
            return ex;
        }

        protected void TraceException(Logging logging, ZenvoNor.EventHistoryLevel level, Exception ex, string format, params object[] args)
        {
            // Both writes the debug log and the event history. Usual writes only the event
            // history, subject to DoNotify. Debug and Auto write only the debug log, and any other
            // value writes nothing.
            switch (logging)
            {
                case Logging.Both:
                    TryNotifyMessageEx(ex, level, format, args);
                    break;
                case Logging.Usual:
                    TryNotifyMessage(level, format, args);
                    break;
                case Logging.Debug:
                case Logging.Auto:
                    PimProviderLog.DebugLog(Name, (ZenvoNor.DLevel)new ParamConverter(level), string.Format(format, args), ex);
                    break;
            }
        }
    }

}
