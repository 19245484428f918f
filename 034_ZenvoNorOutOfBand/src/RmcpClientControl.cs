/*
 * Wraps one Rmcp.RmcpClient per remote host and adds retries, reply checking and exception
 * translation around it. SendCommand uses the client's open session when there is one; otherwise
 * it sends a sessionless command carrying the stored user name and password.
 * SessionlessSendCommand and DoRmcpPing are static and need no instance. Each network call is
 * retried only when the client reports SOCKET_BIND_FAIL, up to BindRetryTime extra attempts with
 * BindRetryWaitTime between them. Command replies have their leading completion code checked and
 * stripped, so callers receive only the data bytes, while the SOL methods pass straight through to
 * the shared client.
 */
using System;
using System.Threading;
using System.Net;

namespace ZenvoNor.OutOfBand
{
  public class RmcpClientControl : IRmcpClientControl
  {
    #region define const value

    /// <summary>
    /// Fixed remote port used by the three-argument constructor and by SessionlessSendCommand; 623
    /// is the standard RMCP port.
    /// </summary>
    internal const int BMCPORT = 623;
    /// <summary>
    /// Receive timeout in milliseconds, used by the one-argument DoRmcpPing overload.
    /// </summary>
    internal const int PING_RECEIVE_TIMEOUT = 3000;    //PingMsg応答待ち時間（msec）

    /// <summary>
    /// Compared against IpmiException.ErrorCode in every retry loop; only this code leads to a
    /// retry, and any other code fails at once.
    /// </summary>
    internal const int SOCKET_BIND_FAIL = 10003120;    //SockerError Bind接続失敗法

    #endregion

    #region Property
    /// <summary>
    /// フリーポートの開始ポート番号
    /// </summary>
    internal static int LocalPort
    {
      // Start of the local port search, passed with MaxPortRange to every RmcpClient call, so the
      // settings decide which local ports may be bound.
      get { return ZenvoNor.OutOfBand.Properties.Settings.Default.LocalBindPort; }
    }

    /// <summary>
    /// フリーポートの検索範囲（フリーポートの最大）
    /// </summary>
    internal static int MaxPortRange
    {
      get { return ZenvoNor.OutOfBand.Properties.Settings.Default.PortRange; }
    }

    /// <summary>
    /// リモートポート 
    /// </summary>
    internal int RemotePort { get; set; }

    /// <summary>
    /// ソケット Bind のリトライ回数
    /// </summary>
    internal static int BindRetryTime
    {
      get { return ZenvoNor.OutOfBand.Properties.Settings.Default.SocketBindRetryTime; }
    }

    /// <summary>
    /// ソケット Bind のリトライ時のスリープ時間（単位：msec)
    /// </summary>
    internal static int BindRetryWaitTime
    {
      // The setting is in seconds and is converted here to milliseconds for Thread.Sleep; a
      // setting of 2 gives a 2000 ms wait.
      get { return ZenvoNor.OutOfBand.Properties.Settings.Default.SocketBindRetryWaitTime * 1000; }
    }

    /// <summary>remoteHost のプロパティ</summary>
    public IPAddress RemoteHostAddr
    {
      get { return _remoteHost; }
    }

    /// <summary>userNameStr のプロパティ</summary>
    public String UserName
    {
      get { return _userNameStr; }
    }

    /// <summary>passwordStr のプロパティ</summary>
    public String Password
    {
      get { return _passwordStr; }
    }

    /// <summary>
    /// RmcpClient sessionがOpenされたかどうか
    /// </summary>
    public Boolean IsSessionOpened
    {
      // False when no client object exists; otherwise the client's own session flag decides, and
      // that choice selects the session or sessionless path in SendCommand.
      get { return _rmcpClientOBJ == null ? false : _rmcpClientOBJ.IsSessionEstablished; }
    }

    /// <summary>
    /// Rmcp Response Timeout時間.通信エラーでタイムアウトさせたい場合は、0以下の値を指定すること
    /// </summary>
    public Int32? CommandTimeout
    {
      // Reads and writes go straight to the client object with no null check.
      get { return _rmcpClientOBJ.CommandTimeout; }
      set { _rmcpClientOBJ.CommandTimeout = value; }
    }
    #endregion

    #region Verbs
    /// <summary>
    /// RmcpClientのコンストラクタ
    /// </summary>
    public RmcpClientControl(IPAddress rhost, Int32 remotePort, String name, String pass)
    {
      //Check 引数
      if (rhost == null)
      {
        // Only the host is checked; the user name and password are stored as given, including
        // null.
        throw new PimIpmiArgumentException("rhost is null");					//nullエラー
      }

      //フィールドに設定
      _remoteHost = rhost;
      _userNameStr = name;
      _passwordStr = pass;
      this.RemotePort = remotePort;

      //RmcpClient Instance生成
      try
      {
        // The client is created once here and kept for the lifetime of this object; session,
        // command and SOL calls all go through it.
        _rmcpClientOBJ = new Rmcp.RmcpClient(RmcpClientControl.LocalPort, RmcpClientControl.MaxPortRange);
      }
      catch (Rmcp.IpmiException ex)
      {
        // Client-specific failures keep their error code in PimRmcpClientException; any other
        // failure becomes PimIpmiSystemException, with the stack trace in its message.
        String message = "RmcpClient initialize error. Error Code = " + ex.ErrorCode;
        Logging.Error(Utility.GetMethodName(), message, ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimRmcpClientException(message, ex.ErrorCode, ex);
      }
      catch (Exception ex)
      {
        String message = "RmcpClient initialize error. " + ex.StackTrace;
        Logging.Error(Utility.GetMethodName(), message, ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(message, ex);
      }
    }

    /// <summary>
    /// RmcpClientのコンストラクタ
    /// </summary>
    public RmcpClientControl(IPAddress rhost, String name, String pass)
      : this(rhost, BMCPORT, name, pass)
    {
    }

    /// <summary>
    /// コマンド送信処理
    /// </summary>
    public Byte[] SendCommand(Byte netfn, Byte cmd, Byte[] reqData)
    {
      Byte[] receiveMessage = null;

      // コマンド送信
      try
      {
        // The loop runs at most BindRetryTime + 1 times. With a setting of 3 there are up to four
        // attempts and three waits, and a successful call leaves through break.
        for (int ii = 0; ii <= BindRetryTime; ii++)
        {
          try
          {
            // A session opened by OpenRmcpSession is reused; without one, each call passes the
            // host, port and credentials so that the client handles the exchange on its own.
            if (IsSessionOpened)
            {
              // RMCPコマンド送信
              receiveMessage = _rmcpClientOBJ.RMCPCommand(netfn, cmd, reqData, null, null);
            }
            else
            {
              // RMCPコマンド送信(セッションレス)
              receiveMessage = ZenvoNor.OutOfBand.Rmcp.RmcpClient.DoRMCPCommand(_remoteHost.ToString(), RemotePort, RmcpClientControl.LocalPort, RmcpClientControl.MaxPortRange, netfn, cmd, reqData, _userNameStr, _passwordStr, null, null, null);
            }

            // An empty reply is not an IpmiException, so it leaves the loop without a retry and is
            // handled by the outer catches.
            if (receiveMessage == null || receiveMessage.Length == 0)
            {
              // レスポンスデータが取得できない
              throw new PimIpmiAnalyzeException("Receive Bytes is empty");
            }

            Logging.Write(Utility.GetMethodName(), Loglevel.Trace, "Response data = " + Utility.BytesToString(receiveMessage));
            break;
          }
          catch (Rmcp.IpmiException ex)
          {
            // The exception is rethrown when the attempts are used up or the failure is not a bind
            // failure; only a bind failure with attempts left is retried.
            if (ii == BindRetryTime || ex.ErrorCode != SOCKET_BIND_FAIL)
            {
              string retMessage = "SendCommand() : RmcpClient error. Error Code = " + ex.ErrorCode;
              throw new PimRmcpClientException(retMessage, ex.ErrorCode, ex);
            }

            // Socket BIND 失敗の場合はリトライ
            Logging.Warn(Utility.GetMethodName(), string.Format("Socket Bind Error. Retry {0} -> Wait {1}msec", ii, RmcpClientControl.BindRetryWaitTime), null);
            System.Threading.Thread.Sleep(RmcpClientControl.BindRetryWaitTime);
          }
        }

        //レスポンスのCompletionCode チェック
        if (receiveMessage[0] != 0)
        {
          // The first byte is the IPMI completion code; any nonzero value, such as 0xC1, aborts
          // with PimIpmiCmpCodeException, which carries that code and the request in its message.
          String str;

          str = string.Format("CompletionCode Error = {0:X2}\n", receiveMessage[0]);
          str += string.Format("Netfn = {0:X2}, Cmd = {1:X2}, reqData = {2}", netfn, cmd, Utility.BytesToString(reqData));

          throw new PimIpmiCmpCodeException(str, receiveMessage[0]);
        }

        //return
        if (receiveMessage.Length == 1)
        {   //コマンドに対するレスポンスデータがなかった場合
          // A reply of just [0x00] means success with no data, and callers get null rather than an
          // empty array.
          return null;
        }

        // The completion code is dropped: [0x00, 0x51, 0x02] returns [0x51, 0x02], so callers
        // index the data from 0.
        return Utility.GetDumpSubsetBySize(receiveMessage, 1, receiveMessage.Length - 1);
      }
      catch (PimIpmiClientException ex)
      {
        // IPMI client exceptions pass through unchanged; the next catch wraps everything else in
        // PimIpmiSystemException.
        Utility.CheckThreadAbortException(ex);
        throw;
      }
      catch (System.Exception ex)
      {
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(Utility.GetMethodName() + " Error.", ex);
      }
    }


    /// <summary>
    /// セッションレスコマンド送信処理
    /// </summary>
    public static Byte[] SessionlessSendCommand(IPAddress rhost, Byte netfn, Byte cmd, Byte[] reqData)
    {
      Byte[] receiveMessage = null;

      // コマンド送信
      try
      {
        for (int ii = 0; ii <= BindRetryTime; ii++)
        {
          try
          {
            Logging.Write(Utility.GetMethodName(), Loglevel.Trace, string.Format("Netfn={0:X} Cmd={1:X} Request={2} remoteHost = {3}", netfn, cmd, Utility.BytesToString(reqData), rhost));
            // Always sessionless, to the fixed port 623 with no credentials, and independent of
            // any instance or open session.
            receiveMessage = ZenvoNor.OutOfBand.Rmcp.RmcpClient.DoSessionLess(rhost.ToString(), BMCPORT, RmcpClientControl.LocalPort, RmcpClientControl.MaxPortRange, netfn, cmd, reqData, null, null);
            if (receiveMessage == null || receiveMessage.Length == 0)
            {
              // Completion Code 以外のレスポンスデータが取得できない
              throw new PimIpmiAnalyzeException("Receive Bytes is empty");
            }
            
            Logging.Write(Utility.GetMethodName(), Loglevel.Trace, string.Format("ReceiveMessage={0}", Utility.BytesToString(receiveMessage)));
            break;
          }
          catch (Rmcp.IpmiException ex)
          {
            if (ii == BindRetryTime || ex.ErrorCode != SOCKET_BIND_FAIL)
            {
              string message = "RmcpClient error. Error Code = " + ex.ErrorCode;
              throw new PimRmcpClientException(message, ex.ErrorCode, ex);
            }

            // Socket BIND 失敗の場合はリトライ
            Logging.Warn(Utility.GetMethodName(), string.Format("Socket Bind Error. Retry {0} -> Wait {1}msec", ii, RmcpClientControl.BindRetryWaitTime));
            System.Threading.Thread.Sleep(RmcpClientControl.BindRetryWaitTime);
          }
        }

        // Completion code checking and stripping work as in SendCommand. Client exceptions pass
        // through and other failures become PimIpmiSystemException, while the outer catch rethrows
        // everything as it arrives.
        try
        {
          //レスポンスのCompletionCode チェック
          if (receiveMessage[0] != 0)
          {
            string errMsg = String.Format("CompletionCode Error = {0:X2}\n", receiveMessage[0]);
            errMsg += String.Format("Netfn = {0:X2}, Cmd = {1:X2}, reqData = {2}", netfn, cmd, Utility.BytesToString(reqData));

            throw new PimIpmiCmpCodeException(errMsg, receiveMessage[0]);
          }

          if (receiveMessage.Length == 1)
          {   //コマンドに対するレスポンスデータがなかった場合
            return null;
          }

          return Utility.GetDumpSubsetBySize(receiveMessage, 1, receiveMessage.Length - 1);
        }
        catch (PimIpmiClientException)
        {
          throw;
        }
        catch (Exception ex)
        {
          throw new PimIpmiSystemException("System Exception", ex);
        }
      }
      catch (System.Exception ex)
      {
        Utility.CheckThreadAbortException(ex);
        throw;
      }

    }



    /// <summary>
    /// セッションオープン
    /// </summary>
    public void OpenRmcpSession()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        for (Int32 ii = 0; ii <= BindRetryTime; ii++)
        {
          try
          {
            // An already open session is left as it is, so a second call opens nothing new; in
            // both cases break ends the loop.
            if (!this.IsSessionOpened)
            {
              // Connects with the host, port and credentials stored by the constructor.
              _rmcpClientOBJ.OpenRMCPSession(_remoteHost.ToString(), RemotePort, _userNameStr, _passwordStr, null);
            }
            break;
          }
          catch (Rmcp.IpmiException ex)
          {
            if (ii == BindRetryTime || ex.ErrorCode != SOCKET_BIND_FAIL)
            {
              String message = "Open RMCP Session Error(RmcpClient Error) ErrorCode = " + ex.ErrorCode;
              throw new PimRmcpClientException(message, ex.ErrorCode, ex);
            }

            // Socket BIND 失敗の場合はリトライ
            Logging.Warn(Utility.GetMethodName(), string.Format("Socket Bind Error. Retry {0} -> Wait {1}msec", ii, RmcpClientControl.BindRetryWaitTime));
            System.Threading.Thread.Sleep(RmcpClientControl.BindRetryWaitTime);
          }
        }
        Logging.End(Utility.GetMethodName(), Loglevel.Method);
      }
      catch (Exception ex)
      {
        Utility.CheckThreadAbortException(ex);
        throw;
      }
    }

    /// <summary>
    /// セッションクローズ
    /// </summary>
    public void CloseRmcpSession()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        try
        {
          // Any failure from the client, whatever its type, is wrapped in PimIpmiSystemException.
          _rmcpClientOBJ.CloseRMCPSession();
        }
        catch (Exception ex)
        {
          throw new PimIpmiSystemException(Utility.GetMethodName() + " Error", ex);
        }

        Logging.End(Utility.GetMethodName(), Loglevel.Method);
      }

      catch (Exception ex)
      {
        Utility.CheckThreadAbortException(ex);
        throw;
      }
    }

    /// <summary>
    /// Rmcp Ping 実施
    /// </summary>
    /// <param name="rhost">リモートIP</param>
    public static Boolean DoRmcpPing(IPAddress rhost, Int32 rcvTimeout)
    {
      try
      {
        // The argument exception thrown here passes through the outer catch and is rethrown
        // unchanged.
        if (rhost == null || rcvTimeout <= 0)
        {
          Logging.Error(Utility.GetMethodName(), "Argument is Invalid. rhost is null, or rcvTimeout <= 0");
          throw new PimIpmiArgumentException("Argument is Invalid. rhost is null, or rcvTimeout <= 0");
        }

        for (Int32 ii = 0; ii <= BindRetryTime; ii++)
        {
          try
          {
            // A successful call returns the client's result directly from inside the loop; no
            // completion code handling applies to a ping.
            return ZenvoNor.OutOfBand.Rmcp.RmcpClient.DoRmcpPing(rhost.ToString(), RmcpClientControl.LocalPort, RmcpClientControl.MaxPortRange, rcvTimeout);
          }
          catch (Rmcp.IpmiException ex)
          {
            if (ii == BindRetryTime || ex.ErrorCode != SOCKET_BIND_FAIL)
            {
              String message = "RmcpClient.DoRmcpPing() Error. ErrorCode = " + ex.ErrorCode;
              Logging.Error(Utility.GetMethodName(), message);
              throw new PimRmcpClientException(message, ex.ErrorCode, ex);
            }

            // Socket BIND 失敗の場合はリトライ
            Logging.Write(Loglevel.Warn, string.Format("Socket Bind Error. Retry {0} -> Wait {1}msec", ii, RmcpClientControl.BindRetryWaitTime));
            System.Threading.Thread.Sleep(RmcpClientControl.BindRetryWaitTime);
          }
          catch (Exception ex)
          {
            // Any failure other than IpmiException is wrapped and not retried.
            throw new PimIpmiSystemException("Exception ", ex);
          }
        }

        // Reached only when the loop body never ran, which happens when BindRetryTime is negative;
        // every pass through the loop either returns, throws or goes on to the next attempt.
        string errMsg = "RmcpClientControl.DoRmcpPing() Error. SocketBindRetryTime < 0 ? ";
        Logging.Write(Loglevel.Error, errMsg);
        throw new PimIpmiSystemException(errMsg);
      }
      catch (Exception ex)
      {
        Utility.CheckThreadAbortException(ex);
        throw;
      }

    }

    /// <summary>
    /// Rmcp Ping 実施
    /// </summary>
    /// <param name="rhost">リモートIP</param>
    public static Boolean DoRmcpPing(IPAddress rhost)
    {
      // Uses the 3000 ms default receive timeout.
      return DoRmcpPing(rhost, RmcpClientControl.PING_RECEIVE_TIMEOUT);
    }

		/// <summary>
		/// SOLメッセージ送信処理
		/// </summary>
		/// <param name="message">送信メッセージ</param>
		/// <param name="seqnum">SOLシーケンス番号(送信側)</param>
    public Byte SendSOLMessage(Byte[] message, Byte seqnum)
    {
      // The SOL and peek calls go straight to the shared client, with no retry, logging or
      // exception translation.
      return _rmcpClientOBJ.SendSOLMessage(message, seqnum);
    }

		/// <summary>
		/// メッセージ受信還元
		/// </summary>
		/// <returns>TRUE: 受信  FALSE: 受信無し</returns>
    public Boolean PeekMessage()
    {
      return _rmcpClientOBJ.PeekMessage();
    }

		/// <summary>
		/// SOLメッセージ受信処理
		/// </summary>
		/// <returns>受信メッセージ</returns>
    public Byte[] ReceiveSOLMessage()
    {
      return _rmcpClientOBJ.ReceiveSOLMessage();
    }
    #endregion Verbs

    #region Field

    private IPAddress _remoteHost;

    private String _userNameStr;

    private String _passwordStr;

    /// <summary>
    /// Set once by the constructor and never replaced; IsSessionOpened, CommandTimeout and every
    /// send and SOL call read it.
    /// </summary>
    private  Rmcp.RmcpClient _rmcpClientOBJ;



    #endregion Field

  }

}
