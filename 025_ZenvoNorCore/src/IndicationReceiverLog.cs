/*
 * Writes debug traces and operation logs. The Trace* helpers add a marker, or format the method,
 * conjunction and message, then call DebugLog. DebugLog splits the message and exception text into
 * lines and writes each line through one shared logger under a lock. OperationLog converts
 * IndicationData to an event history record, creates it, then completes it with a level and
 * message. DebugLog and OperationLog both swallow exceptions inside their bodies.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core
{
  /// <summary>
  /// ログ出力
  ///   ・デバッグログ
  ///   ・管理ログ
  /// </summary>
  internal static class IndicationReceiverLog
  {
    #region Constants

    private const string LOGFILENAME = "PvmIndication%d.log";
    /// <summary>
    /// Arrow markers passed as the conjunction argument, which places them between the method name
    /// and the message.
    /// </summary>
    public const string IN =   "<----";
    public const string OUT =  "---->";
    public const string TO =   "====>";
    public const string FROM = "<====";

    #endregion

    #region static varable

    /// <summary>
    /// ロガーインスタンス
    /// </summary>
    private static DebugLog debugLog;

    #endregion

    #region static constructor

    /// <summary>
    /// static constructor
    /// </summary>
    static IndicationReceiverLog() {
      try {
        // If this fails, debugLog stays null and DebugLog writes nothing.
        debugLog = new DebugLog(null, ProcID.MsgSvr, LOGFILENAME);
      }
      catch { }
    }
    #endregion

    #region static methods

    /// <summary>
    /// Prefixes each line of msg with insMsg. Trailing LFs are dropped first so no empty line gets
    /// a prefix, and CRs are trimmed from each line. Example: "a\r\nb\n" with "&gt;&gt;&gt;&gt; "
    /// gives "&gt;&gt;&gt;&gt; a" and "&gt;&gt;&gt;&gt; b" joined by a newline. A null or empty msg
    /// gives "".
    /// </summary>
    private static string msgPlus(string msg, string insMsg) {
      List<string> msgs = new List<string>();
      if (!string.IsNullOrEmpty(msg))
      {
        msgs.AddRange(msg.TrimEnd('\n').Split('\n'));
      }
      StringBuilder sb = new StringBuilder();
      //ex) include CR or not LF
      foreach (string m in msgs)
      {
        sb.AppendLine(m.Insert(0, insMsg).TrimEnd('\r'));
      }
      // Drops the newline after the last line, so DebugLog does not write an empty trailing entry.
      return sb.ToString().TrimEnd("\r\n".ToCharArray());
    }

    #region Public methods for debug logging

    public static void TraceInfo(string owner, string msg) {
      DebugLog(owner, DLevel.INFO_1, msgPlus(msg, ">>>> "));
    }
    /// <summary>
    /// These overloads skip msgPlus, so only the first line of a multi-line msg gets the marker.
    /// </summary>
    public static void TraceInfo(string owner, string method, string conjunction, string msg) {
      DebugLog(owner, DLevel.INFO_1, string.Format(">>>> {0}() {1} {2}", method, conjunction, msg));
    }

    public static void TraceWarn(string owner, string msg, Exception e = null) {
      DebugLog(owner, DLevel.WARNING, msg, e);
    }

    public static void TraceError(string owner, string msg, Exception e = null) {
      DebugLog(owner, DLevel.ERROR, msg, e);
    }
    public static void TraceError(string owner, string method, string conjunction, string msg, Exception e = null) {
      DebugLog(owner, DLevel.ERROR, string.Format("$ {0}() {1} {2}", method, conjunction, msg), e);
    }

    public static void TraceDetail(string owner, string msg, Exception e = null) {
      DebugLog(owner, DLevel.DETAIL, msgPlus(msg, "//// "), e);
    }
    public static void TraceDetail(string owner, string method, string conjunction, string msg) {
      DebugLog(owner, DLevel.DETAIL, string.Format("//// {0}() {1} {2}", method, conjunction, msg));
    }

    public static void TraceMethod(string owner, string method) {
      DebugLog(owner, DLevel.ENTER, string.Format("$ {0}()", method));
    }
    public static void TraceMethod(string owner, string method, string conjunction, string msg, Exception e = null) {
      DebugLog(owner, DLevel.ENTER, string.Format("$ {0}() {1} {2}", method, conjunction, msg), e);
    }

    #endregion

    #region Public methods for operation logging

    /// <summary>
    /// 運用ログ出力
    /// </summary>
    /// <param name="message">運用ログメッセージ</param>
    /// <param name="level">運用ログレベル</param>
    /// <param name="providerType">運用ログ プロバイダ名</param>
    public static void OperationLog(string message,
      EventHistoryLevel level = EventHistoryLevel.Detail,
      EventHistoryProviderIdType providerType = EventHistoryProviderIdType.Indication)
    {
      // A new IndicationData is used when the message is not tied to received data.
      OperationLog(new IndicationData(), message, level, providerType);
    }

    /// <summary>
    /// 運用ログ出力
    /// </summary>
    /// <param name="data">運用ログ情報</param>
    /// <param name="message">運用ログメッセージ</param>
    /// <param name="level">運用ログレベル</param>
    /// <param name="providerType">運用ログ プロバイダ名</param>
    public static void OperationLog(IndicationData data,
      string message,
      EventHistoryLevel level = EventHistoryLevel.Detail,
      EventHistoryProviderIdType providerType = EventHistoryProviderIdType.Indication) {
      try {
        // The provider type is written in brackets, e.g. "[Indication]" for the default.
        EventHistory eventHistory = IndicationUtility.ConvertDataToEventHistory(data, string.Format("[{0}]", providerType), providerType);
        ManagementLog.Create(eventHistory,data);
        // Runs only after Create succeeded, and uses that record's EventNumber to set the level
        // and message.
        ManagementLog.UpdateEventHistoryFin(eventHistory.EventNumber, level, message);
      }
      catch { }
    }
    #endregion

    /// <summary>
    /// FETシステムログ出力
    /// </summary>
    /// <param name="methodName">メソッド名</param>
    /// <param name="level">フェットログレベル</param>
    /// <param name="msg">フェットログメッセージ</param>
    public static void DebugLog(string methodName, DLevel level, string msg, Exception e = null) {
      if (debugLog == null) {
        return;
      }

      List<string> msgs;
      // Serializes writers so that the lines of one call are not interleaved with other threads
      // logging through this class.
      lock (debugLog) {
        try
        {
          msgs = new List<string>();
          if (!string.IsNullOrEmpty(msg))
          {
            // Splitting on LF alone leaves CRs, which are trimmed from each entry below; exception
            // text follows the message lines.
            msgs.AddRange(msg.Split('\n'));
          }
          if (e != null)
          {
            msgs.AddRange(e.ToString().Split('\n'));
          }
          foreach (string m in msgs)
          {
            debugLog.PutDebugLog(methodName, level, true, m.TrimEnd("\r\n".ToCharArray()));
          }
        }
        catch { }
      }
    }
    #endregion
  }
}
