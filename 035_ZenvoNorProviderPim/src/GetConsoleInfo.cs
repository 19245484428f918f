/*
 * Builds the connection details a client needs for an IPMI serial-over-LAN console, without
 * sending any command to the BMC. Worker initialises the out-of-band connector and copies its
 * address, account credentials and protocol version into a new ConsoleInfo, together with the
 * target machine's name and identifier.
 */
using System;
using System.Threading;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim
{
  /// <summary>
  /// IPMI over LANでコンソール接続するための繋ぎ先情報を返す
  /// 本オペレーションのクラスです。
  /// </summary>
  [Operation]
  public class GetConsoleInfo : PimOperationBase, IGetConsoleInfo
  {
    /// <summary>
    /// コンソールに繋ぎに行くための先接続情報
    /// </summary>
    public ConsoleInfo ConsoleInfo { get; protected set; }
    public ConsoleInfo[] CandidateConsoleInfo { get; protected set; }

    /// <summary>
    /// ローカルインスタンスを初期化します。
    /// </summary>
    /// <param name="manager">manager</param>
    /// <param name="machine">マシンの情報</param>
    public GetConsoleInfo(Manager manager, Machine machine)
      : base(manager, machine, true, new OutBandConnector(machine))
    { }


    protected override void Worker()
    {
      try
      {
        PimProviderLog.TraceOperation(this.Name, string.Format(Properties.Resources.TraceStart, this.TargetName, this.Owner, this.InvokeType));

        OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.PIM];
        // Initialize is called here without arguments, unlike in CheckProtocol; the IP, Account
        // and Protocol read below are taken from the connector after this call.
        connector.Initialize();

        this.ProgressPercentage = 50;

        //ConsoleInfo
        ConsoleInfo = new ConsoleInfo();
        ConsoleInfo.Type = ConsoleType.IPMI_OPEN_SOL;
        ConsoleInfo.IsGui = false;
        ConsoleInfo.HostName = connector.IP.ToString();
        // 623 is the standard RMCP port used for IPMI over LAN.
        ConsoleInfo.PortNo = 623;
        ConsoleInfo.Target = TargetName;
        ConsoleInfo.TargetId = Machine.Identifier.ToString();
        ConsoleInfo.Account = connector.Account.UserName;
        // The connector's password is copied as is into the returned ConsoleInfo.
        ConsoleInfo.Password = connector.Account.Password;
        ConsoleInfo.Version = connector.Protocol.Version;

        PimProviderLog.TraceDetail(Name, string.Format("Return Console Account. Machine:{0}", ConsoleInfo.HostName));

        PimProviderLog.TraceOperation(Name, string.Format(Properties.Resources.TraceEnd, TargetName));
      }
      catch (ThreadAbortException)
      {
        PimProviderLog.TraceInfo(this.Name, string.Format(Properties.Resources.TraceOperationCanceled, this.OperationName, TargetName));
        base.OperationCompleted(true, null);
      }
      catch (Exception ex)
      {
        throw ParseException(PimUtility.GetMethodName(), ex);
      }
    }
  }
}
