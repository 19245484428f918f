/*
 * Requests a post-mortem dump from a machine by pulsing a diagnostic interrupt through its BMC.
 * Worker runs the out-of-band connector's full execute sequence, reads the power state first, and
 * sends the chassis command only when the machine is not reported as powered off.
 */
using System;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Provider.Pim
{
  /// <summary>
  /// マシンの事後調査をリクエストするオペレーション
  /// </summary>
  /// <remarks>
  /// PCI-Ready-DumpReqコマンドを使用して調査を依頼する。
  /// </remarks>
  [Operation(
    RetryFlags = RetryType.Session,
    ConnectionProcFlags = ConnectionProcType.UpdateStatus,
    ConnectorProcFlags = ConnectorProcType.UseDeviceInfo
    ),
  ClassFeatureQualifier(TALTANORSupportFeatures.InvestigateRequest | TALTANORSupportFeatures.SensorAbsent)]
  public class DumpRequest
    : PimOperationBase, IDumpRequest, ISupportCheckMachine
  {
    /// <summary>
    /// ISupportChecker用プロパティ
    /// </summary>
    public Machine SupportCheckMachine
    {
      get
      {
        return Machine;
      }
    }

    /// <summary>
    /// インスタンスを初期化します。
    /// </summary>
    /// <param name="manager"></param>
    /// <param name="machine">対象マシンの情報</param>
    public DumpRequest(Manager manager, Machine machine)
      : base(manager, machine, true, new OutBandConnector(machine)) { }

    /// <summary>
    /// マシンの事後調査をリクエストします。
    /// </summary>
    /// <remarks>
    /// PCI-Ready-DumpReqコマンドを使用して調査を依頼する。
    /// </remarks>
    protected override void Worker()
    {
      try
      {
        PimProviderLog.TraceOperation(this.Name, string.Format(Properties.Resources.TraceStart, this.TargetName, this.Owner, this.InvokeType));

        OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.PIM];
        connector.Execute(ExecuteType.All, () =>
        {
          // When the BMC reports power off, the stored machine status is updated to match and the
          // operation fails with InvalidStateException before any chassis command is sent.
          if (PimUtility.GetPowerStatus(connector.Ipmi) == PowerStatus.PowerOff)
          {
            PimUtility.UpdateMachineStatus(Machine, PowerStatus.PowerOff);
            PimProviderLog.TraceError(this.Name, string.Format(Properties.Resources.ErrorPowerStateOff, OperationName, TargetName));
            throw new InvalidStateException(string.Format(Properties.Resources.ErrorPowerStateOff, OperationName, TargetName));
          }

          // Any power state other than PowerOff, not only PowerOn, reaches this command.
          connector.Ipmi.Chassis.ChassisControl(PowerControl.PulseDiagnosticInterrupt);
        });

        PimProviderLog.TraceOperation(Name, string.Format(Properties.Resources.TraceEnd, TargetName));
      }
      catch (ThreadAbortException)
      {
        PimProviderLog.TraceInfo(this.Name, string.Format(Properties.Resources.TraceOperationCanceled, this.OperationName, TargetName));
        base.OperationCompleted(true, null);
      }
      catch (Exception ex)
      {
        // Unlike in CheckProtocol, InvalidStateException is not passed through as is here; it goes
        // through ParseException like every other exception.
        throw ParseException(PimUtility.GetMethodName(), ex);
      }
    }
  }
}
