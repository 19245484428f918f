/*
 * Checks that a machine's BMC accepts the given account, and records the outcome and the IPMI
 * version on the supplied Protocol object. The constructor rejects blank host names and unknown
 * host name types. Worker resets the protocol status, initialises the out-of-band connector with
 * the account and protocol, and runs a ping, connect, machine-matching and disconnect sequence.
 * Some connection failures become a ConnectStatus value rather than an error, while a failed match
 * becomes an InvalidStateException.
 */
using System;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Provider.Pim
{
  /// <summary>
  /// BMCパスワードの有効性の確認と、ファームウエアバージョンの取得を行います。
  /// </summary>
  [Operation(
    RetryFlags = RetryType.Command | RetryType.Session,
    OperationProcFlags = OperationProcType.NonNotify
    )]
  public class CheckProtocol
    : PimOperationBase, ICheckProtocol
  {
    /// <summary>
    /// MachineAccountフィールド
    /// </summary>
    MachineAccount _account;
    /// <summary>
    /// Protocolフィールド
    /// </summary>
    Protocol _protocol;

    /// <summary>
    /// MachineAccountのプロパティ。
    /// </summary>
    public MachineAccount Account
    {
      get { return _account; }
    }

    /// <summary>
    /// Protocolのプロパティ。
    /// </summary>
    public Protocol Protocol
    {
      get { return _protocol; }
    }

    /// <summary>
    /// CheckProtocolの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="manager"></param>
    /// <param name="machine">対象マシンインスタンス</param>
    /// <param name="account">MachineAccount（ユーザーアカウント）</param>
    /// <param name="protocol">Protocol</param>
    /// <exception cref="System.ArgumentException">
    /// ・MachineAccountのHostNameが空文字
    /// ・MachineAccountのHostNameTypeがUnknown。
    /// </exception>
    public CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol)
      : base(manager, machine, true, new OutBandConnector(machine))
    {
      // Because of Trim, a host name made only of spaces is also rejected; a null account or host
      // name throws NullReferenceException here instead.
      if (account.Hostname.Trim() == "")
      {
        throw new ArgumentException("MachineAccount.HostName");
      }
      else if (account.HostnameType == HostnameType.Unknown)
      {
        throw new ArgumentException("MachineAccount.HostnameType unknown");
      }

      this._account = account;
      // Worker writes its status, end point type and version into this object, which callers read
      // back through the Protocol property.
      this._protocol = protocol;
    }

    /// <summary>
    /// 指定したマシンの死活監視対象の設定します。
    /// </summary>
    protected override void Worker()
    {
      try
      {
        PimProviderLog.TraceOperation(Name, string.Format(Properties.Resources.TraceStart, TargetName, Owner, InvokeType));
        this._protocol.EndPointType = EndPointType.Pim;
        // The status is reset first so that a run ending in an unhandled exception leaves Unknown,
        // not a status from an earlier run.
        this._protocol.ConnectStatus = ConnectionStatus.Unknown;

        OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.PIM];
        connector.Initialize(this._account, this._protocol);
        try
        {
          connector.Execute(ExecuteType.Ping | ExecuteType.Connect | ExecuteType.MachineMatching | ExecuteType.Disconnect, () =>
            {
              try
              {
                // A failed match marks the protocol Failure and is rethrown as
                // InvalidStateException, which the outer catch lets through unchanged.
                connector.MachineMatching();
              }
              catch (OperationException ex)
              {
                this._protocol.ConnectStatus = ConnectionStatus.Failure;
                PimProviderLog.TraceError(this.Name, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), this.OperationName, TargetName, "<<<< Failed CheckProtocol"), ex);
                throw new InvalidStateException(string.Format(Properties.Resources.ErrorInvalidStateOutBand, TargetName), ex);
              }

              // This line is reached only after matching succeeds; the version comes from the
              // BMC's device ID.
              this._protocol.Version = connector.Ipmi.App.GetDeviceId().IpmiVersion;
            });
          // Success is set only when the whole Execute sequence completes without an exception.
          this._protocol.ConnectStatus = ConnectionStatus.Success;
        }
        catch (PimRmcpClientException ex)
        {
          // A timeout or communication failure maps to CannnotConnect, and a closed session maps
          // to CloseSession; both end the operation normally with that status, while any other
          // cause is rethrown and then converted by ParseException.
          if (ex.ErrorCause == ErrorCause.ConnectTimeout || ex.ErrorCause == ErrorCause.ComunicationFailure)
          {
            this._protocol.ConnectStatus = ConnectionStatus.CannnotConnect;
          }
          else if (ex.ErrorCause == ErrorCause.SessionClose)
          {
            this._protocol.ConnectStatus = ConnectionStatus.CloseSession;
          }
          else
          {
            throw;
          }
          PimProviderLog.TraceError(this.Name, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), this.OperationName, TargetName, "<<<< Failed CheckProtocol"), ex);
        }
        PimProviderLog.TraceInfo(this.Name, string.Format("ConnectStatus: {0}", this._protocol.ConnectStatus));
        PimProviderLog.TraceOperation(Name, string.Format(Properties.Resources.TraceEnd, TargetName));
      }
      catch (ThreadAbortException)
      {
        PimProviderLog.TraceInfo(this.Name, string.Format(Properties.Resources.TraceOperationCanceled, this.OperationName, TargetName));
        base.OperationCompleted(true, null);
      }
      catch (Exception ex)
      {
        // InvalidStateException passes through unchanged; every other exception is converted
        // through ParseException.
        if (ex is InvalidStateException) throw;
        else throw ParseException(PimUtility.GetMethodName(), ex);
      }

    }
  }
}
