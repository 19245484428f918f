/*
 * Sends a problem notification by reading mail and event-log settings from a registry key under a
 * named mutex, then emailing the message over SMTP and/or writing it to the Windows event log
 * according to two flags. PvmSendReport drives the flow. ReportInfo.GetMutexAndValue fills the
 * settings. ReportAction.SMTPMailSend runs when the mail flag is 1 and all three mail fields are
 * non-empty, and ReportAction.WinEventLogWrite runs when the event flag is 1. The static debug and
 * usual logs are created once by the static constructor, and m_bDlogCheck gates every debug-log
 * call so an unavailable debug log is skipped. The outcome is a bool plus one usual-log entry.
 */
using System;
using Microsoft.Win32;
using System.Threading;
namespace ZenvoNor
{
  /// <summary>
  /// クライアントPC退避・再構築システム用問題通知プログラムクラス
  /// </summary>
  public class PvmReport
  {
    #region private class
    
    /// <summary>
    /// ReportInfo holds one snapshot of the notification settings; its public method
    /// GetMutexAndValue fills it through the private GetValue while holding the mutex.
    /// </summary>
    [System.Obsolete("このクラスは利用しなくなったので、いずれ消します")]
    private class ReportInfo
    {
      // レジストリ項目格納変数
      public int ReportFlag;
      /// <summary>
      /// Address and server strings are trimmed in GetValue, so a whitespace-only value ends up
      /// empty and fails the completeness check in PvmSendReport.
      /// </summary>
      public string FromAddress;
      public string ToAddress;
      public string SMTPServer;
      /// <summary>
      /// Only the value 1 enables the event-log write, and the same holds for ReportFlag and mail;
      /// any other value counts as off.
      /// </summary>
      public int ESMPROFlag;
      /// <summary>
      /// mutex取得 + レジストリ情報をメンバに格納
      /// </summary>
      public bool GetMutexAndValue(DebugLog dlog)
      {
        // ミューテックス作成。
        Mutex mutex = new Mutex(false, ZenvoNor.Core.Resource.INFO_PVMREPORT);
        // The mutex is named, so it is shared system-wide and serializes these registry reads
        // across processes using the same name; WaitOne blocks with no timeout. Exceptions other
        // than ObjectDisposedException propagate to the catch-all in PvmSendReport, which returns
        // false.
        try
        {
          // ミューテックスを所有する。
          mutex.WaitOne();
        }
        catch (ObjectDisposedException e)
        {
          if (PvmReport.m_bDlogCheck) {
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MUTEX_INFO);
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.CNST_EXCEPTION_MSG + e.Message);
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, e.ToString());
          }
          // Returning here, before ownership is taken, means no release is attempted.
          return false;
        }

        // レジストリキーの取得+格納変数への格納
        if (GetValue(dlog) == false)
        {
          // Released before returning so that a failed read does not leave the mutex owned and
          // block the next caller.
          mutex.ReleaseMutex();
          return false;
        }

        try
        {
          // ReleaseMutex throws ApplicationException when the calling thread does not own the
          // mutex; that case is logged and reported as failure even though the settings were
          // already read.
          mutex.ReleaseMutex();
        }
        catch (System.ApplicationException e)
        {
          if (PvmReport.m_bDlogCheck) {
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MUTEX_INFO_EXCEPTION);
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.CNST_EXCEPTION_MSG + e.Message);
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, e.ToString());
          }
          return false;
        }
        return true;
      }

      /// <summary>
      /// レジストリ項目取得
      /// </summary>
      /// <returns>true : ReportList構造体格納フル、false : ReportList構造体格納失敗</returns>
      private bool GetValue( DebugLog ReportLog )
      {
        // Function : GetValue
        // return code : true[Success], false[fail];

        // Local Parameter
        int spoint = 0;

        // ベースレジストリ開始値取得
        RegistryKey regkey = null;
        // Opened read-only under HKEY_LOCAL_MACHINE; a missing key yields null rather than an
        // exception, which is logged and ends the read with false before any field is set.
        regkey = Registry.LocalMachine.OpenSubKey( ZenvoNor.Core.Resource.INFO_REGKEY_SOFTWARE_CALTETIX_PVM_BASE_REPORT );
        if (regkey == null)
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_REGKEY_GET_ERROR, spoint);
          }
          return false;
        }

        try
        {
          // Values are read in order and an exception stops at that point, leaving earlier fields
          // set and later ones at their defaults. The (int) and (string) casts throw
          // InvalidCastException when the stored value has another type, which the second catch
          // logs.
          this.ReportFlag = (int)regkey.GetValue("Mail", "0");
          this.FromAddress = (string)regkey.GetValue("MailFrom", "");
          this.FromAddress = this.FromAddress.Trim();
          this.ToAddress = (string)regkey.GetValue("MailTo", "");
          this.ToAddress = this.ToAddress.Trim();
          this.SMTPServer = (string)regkey.GetValue(ZenvoNor.Core.Resource.INFO_SMTPSERVER, "");
          this.SMTPServer = this.SMTPServer.Trim();
          this.ESMPROFlag = (int)regkey.GetValue(ZenvoNor.Core.Resource.CNST_ESMALERT, "0");
          regkey.Close();
        }
        catch (System.NullReferenceException e)
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_REG_GET_ABEND, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_EXCEPTION + e.Message, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_2 + e.ToString(), spoint);
          }
          regkey.Close();
          return false;
        }
        catch (System.InvalidCastException e)
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_REGKEY_GET_ERROR2, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_EXCEPTION + e.Message, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_2 + e.ToString(), spoint);
          }
          regkey.Close();
          return false;
        }
        catch (Exception e)
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_GEGKEY_GET_APP_ERROR, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_EXCEPTION + e.Message, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_1 + e.ToString(), spoint);
          }
          return false;
        }
        return true;
      }

    }

    /// <summary>
    /// ReportAction groups the two static delivery routines; each reports success as a bool and
    /// logs its own failures, so the caller only branches on the result.
    /// </summary>
    private class ReportAction
    {
      public const int REPORT_OFF	= 0;
      public const int REPORT_ON		= 1;

      /// <summary>
      /// メール送信関数
      /// </summary>
      /// <param name="GetMailInfo">送信元アドレス・送信先アドレス・SMTPサーバネーム</param>
      /// <param name="SetMailMsg">メール送信内容</param>
      /// <param name="ReportLog">共通ログ</param>
      /// <param name="eLevel">事象認識時の情報/問題レベル</param>
      /// <returns>true : 問題通知メッセージ送信成功、false : 問題通知メッセージ送信失敗</returns>
      [System.Obsolete("機能はEscalationActionクラスに移設済みで利用しなくなったので、いずれ消します")]
      public static bool SMTPMailSend(ReportInfo GetMailInfo, string SetMailMsg, DebugLog ReportLog, EventLevel eLevel)
      {
        // The subject is chosen by the numeric value of eLevel: 0 takes the error text, 1 the
        // warning text and 2 the fixed "Information Message". Any other value indexes outside the
        // array and ends in the generic catch with false.
        string[] eMessage = {
                              ZenvoNor.Core.Resource.CNST_ERR_MSG,
                              ZenvoNor.Core.Resource.WAR_WAR_MSG,
                              "Information Message"
                            };

        try 
        {
          // A new client is built per call with only Host set, so port and credentials stay at
          // SmtpClient defaults.
          System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();
          smtpClient.Host = GetMailInfo.SMTPServer;
          // Send is synchronous. SmtpException covers server and delivery errors, and other
          // failures, such as a null or malformed address, go to the second catch.
          smtpClient.Send(GetMailInfo.FromAddress, GetMailInfo.ToAddress, eMessage[(int)eLevel], SetMailMsg);
        }
        catch ( System.Net.Mail.SmtpException e ) 
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_SMTP_MAIL);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_EXCEPTION_MSG + e.Message );
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_MAIL_NOTIFY + e.ToString() );
          }
          return false ;
        }
        catch ( Exception e ) 
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_MAIL_SEND_ERROR);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_EXCEPTION_MSG + e.Message );
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_MAIL_NOTIFY + e.ToString() );
          }
          return false ;
        }
        return true ;
      }

      /// <summary>
      /// イベントログ出力
      /// </summary>
      /// <param name="EventMessage">イベントログメッセージ</param>
      /// <param name="eLevel">イベントログ出力レベル</param>
      /// <param name="ReportLog">共通ログ</param>
      /// <returns>true : イベントログ出力成功、false : イベントログ出力失敗</returns>
      [System.Obsolete("機能はEscalationActionクラスに移設済みで利用しなくなったので、いずれ消します")]
      public static bool WinEventLogWrite(string EventMessage, EventLevel eLevel, DebugLog ReportLog)
      {
        // 変数定義
        Int32 ReportId;
        System.Diagnostics.EventLogEntryType ReportFlag;
        Int32 spoint = 0;
        // The level is mapped once to an event ID and entry type: 0 gives 501/Error, 1 gives
        // 503/Warning, 2 gives 502/Information.
        Int32 level = (int)eLevel;
        EventLogOutput el = null;

        // 問題通知レベル別処理定義
        switch( level )
        {
          // error
          case 0:
            ReportId = 501;
            ReportFlag = System.Diagnostics.EventLogEntryType.Error;
            break ;

          // info 
          case 2:
            ReportId = 502;
            ReportFlag = System.Diagnostics.EventLogEntryType.Information;
            break ;

          // warning
          case 1:
            ReportId = 503;
            ReportFlag = System.Diagnostics.EventLogEntryType.Warning;
            break ;

          // Unknown levels write nothing to the event log and return false. This exit also
          // satisfies the language's definite-assignment rule, since ReportId and ReportFlag are
          // set only in the known cases.
          default:
            {
              if (PvmReport.m_bDlogCheck) {
                ReportLog.PutDebugLog("PvmSendReport", DLevel.WARN, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_ERR, spoint);
              }
              return false;
            }
        }

        // イベントログ出力
        try
        {
          // WriteEntry signals failure by throwing, so the catch below is the only failure path of
          // this method.
          el = new EventLogOutput();
          el.WriteEntry(EventMessage, ReportFlag, ReportId);
          if (PvmReport.m_bDlogCheck) {
            // Success is echoed to the debug log at the level matching the entry, using the same
            // 0/1/2 mapping as the switch above.
            switch (level)
            {
              case 0:
                ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_WRT_ERR, spoint);
                break;
              case 2:
                ReportLog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_WRT_INFO, spoint);
                break;
              case 1:
                ReportLog.PutDebugLog("PvmSendReport", DLevel.WARN, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_WAR, spoint);
                break;
            }
          }
        }
        catch ( Exception e )
        {
          if (PvmReport.m_bDlogCheck) {
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_APP_ERR, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_EXCPT + e.Message, spoint);
            ReportLog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NOTIFY_EVENT_LOG_2 + e.ToString(), spoint);
          }
          return false;
        }
        return true;
      }

    }

    /// <summary>
    /// イベントログ出力クラス
    /// </summary>
    internal class EventLogOutput : IDisposable
    {
      //イベントログ出力
      public EventLogOutput()
      {
      }

      /// <summary>
      /// Returns true whenever it returns; failures surface as exceptions from the static
      /// EventLog.WriteEntry, which writes under the source name held in INFO_PVM.
      /// </summary>
      public bool WriteEntry(string evOutMsg ,System.Diagnostics.EventLogEntryType evLogType, Int32 evLogId)
      {
        System.Diagnostics.EventLog.WriteEntry(ZenvoNor.Core.Resource.INFO_PVM, evOutMsg, evLogType, evLogId);
        return true;
      }

      #region IDisposable メンバー
      //Dispose処理
      public void Dispose()
      {
        // Calls the virtual hook, which is empty because the class holds no resources of its own;
        // a derived class could override it.
        Dispose(true);
      }

      //Dispose処理
      protected virtual void Dispose(bool disposable)
      {
      }
      #endregion
    }
    
#endregion // private class
    
    
    #region privateメンバ
    
    /// <summary>
    /// dlog and ulog are created once in the static constructor and shared by every call; either
    /// stays null when its constructor threw PvmLogException.
    /// </summary>
    private static DebugLog dlog;
    private static UsualLog ulog;
    /// <summary>
    /// Starts true and is cleared only when the debug log cannot be created; debug-log calls check
    /// it first so a null dlog is not used.
    /// </summary>
    private static bool m_bDlogCheck = true;

    #endregion

    #region コンストラクタ

    //コンストラクタ
    static PvmReport()
    {
      try
      {
        // Runs once before PvmReport is first used. A PvmLogException here turns debug logging off
        // for the life of the process instead of stopping notification.
        dlog = new DebugLog(null, ProcID.PMGR, ZenvoNor.Core.Resource.INFO_PVMREPORT_LOG, ZenvoNor.Core.Resource.INFO_PVMDEBUG_LOG);
      }
      catch (PvmLogException)
      {
        // 無視
        m_bDlogCheck = false;
      }

      // 共通ログの初期化（退避として止めない）
      try
      {
        // A failed usual log leaves ulog null, and each later use checks for null before writing.
        ulog = new UsualLog(ProcID.PMGR);
      }
      catch (PvmLogException)
      {
        //無視
      }
    }

    #endregion
    
    #region public関数
    /// <summary>
    /// 問題通知レベル判定後、問題通知関数呼び出し
    /// </summary>
    /// <param name="mailMsg">メール送信メッセージ</param>
    /// <param name="infoLevel">問題通知メッセージレベル</param>
    /// <returns>true : 問題通知成功、 false : 問題通知失敗</returns>
    [System.Obsolete("このAPIは利用しなくなったので、いずれ消します")]
    public static bool PvmSendReport2(string mailMsg, EventLevel infoLevel)
    {
      // Forwards unchanged, so both entry points behave identically.
      return PvmReport.PvmSendReport(mailMsg, infoLevel);
    }

    /// <summary>
    /// 問題通知関数
    /// </summary>
    /// <param name="mailMsg">メール送信メッセージ</param>
    /// <param name="infoLevel">問題通知メッセージレベル</param>
    /// <returns>true : 問題通知成功、 false : 問題通知失敗</returns>
    [System.Obsolete("機能はEscalationActionクラスに移設済みで利用しなくなったので、いずれ消します")]
    public static bool PvmSendReport(string mailMsg, EventLevel infoLevel)
    {
      // Three partial results: bResultOp for unexpected exceptions, bResultMail for the mail step
      // and bResultLog for the event step. All must be true for the call to succeed.
      bool bResultOp = true;
      bool bResultMail = true;
      bool bResultLog = true;

      // リポート情報初期化
      ReportInfo ReportLocalVar;
      try
      {
        // A new ReportInfo per call means a setting changed in the registry takes effect on the
        // next report.
        ReportLocalVar = new PvmReport.ReportInfo();
        if (ReportLocalVar.GetMutexAndValue(dlog) == false)
        {
          // ミューテックス取得失敗
          throw new PvmLogException( "GetMutexAndValue() Error" );
        }
      }
      catch
      {
          // The bare catch covers both the thrown PvmLogException and anything escaping
          // GetMutexAndValue, returning false before any delivery is tried.
          if (ulog != null)
            ulog.PutUsualLog(ULevel.ERROR, ZenvoNor.Core.Resource.CNST_FAIL_NOTIFICATION);
          return false;
      }

      // フラグ判定
      try
      {
          // Mail is attempted only when ReportFlag is exactly 1; with any other value the mail
          // step counts as succeeded.
          if (ReportLocalVar.ReportFlag == 1)
          {
              // 必要情報はあるか？
              if (string.IsNullOrEmpty(ReportLocalVar.FromAddress) ||
                  string.IsNullOrEmpty(ReportLocalVar.ToAddress) || string.IsNullOrEmpty(ReportLocalVar.SMTPServer))
              {
                  if (PvmReport.m_bDlogCheck) {
                    // All three fields must be non-empty after trimming. If any is empty, the
                    // values are logged and the mail step fails without contacting a server.
                    // Example: MailFrom and server set but MailTo blank gives bResultMail false,
                    // and the whole call returns false.
                    dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_MAIL_SEND_FOR + ReportLocalVar.FromAddress + " )");
                    dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_MAIL_SEND_ADDRESS + ReportLocalVar.ToAddress + " )");
                    dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_MAIL_SERVERNAME + ReportLocalVar.SMTPServer + " )");
                  }
                  bResultMail = false;
              }
              
              // メール送信
              else if (PvmReport.ReportAction.SMTPMailSend(ReportLocalVar, mailMsg, dlog, infoLevel) == false)
              {
                  // 送信失敗
                  bResultMail = false;
                  if (PvmReport.m_bDlogCheck) {
                    dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_MAIL_FAIL_NOTIFICATION + ReportLocalVar.ToAddress);
                  }
              }
              else
              {
                  // 送信成功
                  bResultMail = true;
                  if (PvmReport.m_bDlogCheck) {
                    dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_MAIL_SUCCESS_NOTIFICATION + ReportLocalVar.ToAddress);
                  }
              }
          }
          else
          {
              // 問題通知フラグoff
              if (PvmReport.m_bDlogCheck) {
                dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_MAI_NO_NOTIFICATION);
              }
              bResultMail = true;
          }
          
          // ESMPROフラグ判定
          if (ReportLocalVar.ESMPROFlag == 1)
          {
              // EventLogへの情報登録
              PvmReport.ReportAction.WinEventLogWrite(mailMsg, infoLevel, dlog);
              // The return value of WinEventLogWrite is not read, so bResultLog is true on both
              // branches and an event-log failure shows only in the debug log.
              bResultLog = true;
          }
          else
          {
              // ESMPRO通知フラグoff
              if ( PvmReport.m_bDlogCheck ) {
                dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.CNST_ESMPRO_NO_NOTIFICATION);
              }
              bResultLog = true;
          }
      }
      catch (Exception e)
      {
          // Error
          if ( PvmReport.m_bDlogCheck ) {
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_MAIN_ERROR);
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_EXCEPTION + e.Message);
            dlog.PutDebugLog("PvmSendReport", DLevel.ERROR, true, ZenvoNor.Core.Resource.INFO_NOTIFY_1 + e.ToString());
          }

          // An exception skips the remaining steps, for example the event-log write when the mail
          // step threw, and forces overall failure.
          bResultOp = false;
      }

      // 入口判定
      if ( ( bResultOp == true ) && ( bResultMail != false ) && ( bResultLog != false ) )
      {
        // Success needs all three results true. Example: ReportFlag 0 and ESMPROFlag 0 give true,
        // true, true, and the call succeeds with nothing sent.
        if ( PvmReport.m_bDlogCheck ) {
          dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_NOTIFY_SUCCESS);
        }
      }
      else
      {
        // 結果退避
        if ( PvmReport.m_bDlogCheck ) {
          // On any failure the three results are logged together so the failing step can be
          // identified.
          dlog.PutDebugLog("PvmSendReport", DLevel.INFO, true, ZenvoNor.Core.Resource.INFO_RESULT_TITLE + bResultOp +
                                                        " - MailResult :" + bResultMail + " - " +
                                                        ZenvoNor.Core.Resource.CNST_EVENT_RESULT_TITLE + bResultLog);
        }

        // Folds the mail and event results into bResultOp, which becomes the single return value.
        bResultOp = false;
      }

      // 処理結果とコードを戻す
      if (!bResultOp)
      {
          //失敗？
          if (ulog != null)
            ulog.PutUsualLog(ULevel.ERROR, ZenvoNor.Core.Resource.CNST_FAIL_NOTIFICATION);
      }
      else
      {
          //成功
          if (ulog != null)
            ulog.PutUsualLog(ULevel.INFO, ZenvoNor.Core.Resource.INFO_NOTIFY_SUCCESS2);
      }
      // When available, the usual log receives exactly one entry for the outcome before returning.
      return bResultOp;
    }
    
    #endregion // public関数
  }
}
