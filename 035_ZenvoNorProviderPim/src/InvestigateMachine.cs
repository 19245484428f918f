/*
 * Investigates a machine after an event by reading its sensors through the BMC, and records the
 * sensor status and any message in Result. The constructor starts Result with Unknown status and
 * an empty message. Worker first decides from the event passed in whether to skip; otherwise it
 * reads the sensors for that event and accepts their status only when the machine is powered on
 * both before and after the reads. Errors are not rethrown: the catch turns them into a message
 * and, when an event was given, falls back to the event's own status.
 */
using System;
using System.Threading;

using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;

using Sensor = ZenvoNor.Model.Sensor;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.Pim
{
  /// <summary>
  /// イベントの事後調査を行います。
  /// </summary>
  [Operation(
    RetryFlags = RetryType.Session,
    ConnectorProcFlags = ConnectorProcType.UseDeviceInfo,
    ConnectionProcFlags = ConnectionProcType.UpdateStatus
    ),
  ClassFeatureQualifier(TALTANORSupportFeatures.InvestigateMachine)]
  public class InvestigateMachine
    : PimOperationBase, IInvestigateMachine, IErrorSensor, ISupportCheckMachine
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

    readonly InvestigateTargetType targetType;

    /// <summary>
    /// ErrorSensorのプロパティ
    /// </summary>
    public Sensor ErrorSensor
    {
      get { return errorSensor; }
      set { errorSensor = value; }
    }
    /// <summary>
    /// When this is non-null at failure time, its type, number and ID strings are appended to the
    /// error message.
    /// </summary>
    Sensor errorSensor;

    readonly object[] investParam;

    /// <summary>
    /// InvestigateMachineクラスのコンストラクタです。
    /// </summary>
    /// <param name="manager">Manageインスタンス</param>
    /// <param name="machine">対象マシンインスタンス</param>
    /// <param name="targetType">調査対象entity</param>
    /// <param name="investigateParam">対象となるイベント</param>
    public InvestigateMachine(Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
      : base(manager, machine, true, new OutBandConnector(machine))
    {
      // A skipped or cancelled run reports this Unknown status, plus any message set later.
      this.Result = new InvestigateResult(false, string.Empty);
      this.Result.SensorResult = SensorStatus.Unknown; //無応答
      this.targetType = targetType;
      this.investParam = investigateParam;
    }

    /// <summary>
    /// InvestigateMachineの結果を記録
    /// </summary>
    public InvestigateResult Result { get; private set; }

    /// <summary>
    /// PIMからセンサ情報を取得し、自コンポーネントで管理しているセンサ状態を更新
    /// </summary>
    protected override void Worker()
    {
      PETEntry petEvt = null;
      ESMPROEventInfo esmEvt = null;

      bool isSkip;
      try
      {
        PimProviderLog.TraceOperation(this.Name, string.Format(Properties.Resources.TraceStart, this.TargetName, this.Owner, this.InvokeType));

        isSkip = false;
        // A null or empty parameter list does not cause a skip; the sensors are then read with a
        // parameter built from this operation alone.
        if (this.investParam != null && 0 < this.investParam.Length)
        {
          if (this.investParam[0] is PETEntry)
          {
            petEvt = (PETEntry)this.investParam[0];
          }
          else if (this.investParam[0] is ESMPROEventInfo)
          {
            esmEvt = (ESMPROEventInfo)this.investParam[0];
            // An ESMPRO event is investigated only when its source, compared in lower case, is one
            // of these two names, its event ID is in the provider's ID table, and the list mapped
            // from that ID contains neither 0 nor 255.
            if (esmEvt.Source.ToLower() != "esmcommonservice" && esmEvt.Source.ToLower() != "esmlocalpolling")
            {
              //VirtualMachineアラート生成時等は該当センサなし
              isSkip = true;
            }
            else if (!PimProvider.ESMPROEventIDList.ContainsKey(esmEvt.EventID))
            {
              //Undefinedの場合 見つからずのニュアンスを変えたいが、本体を通すため判断良くない方法になっている。
              isSkip = true;
            }
            else if (PimProvider.ESMPROEventIDList[esmEvt.EventID].Contains(0) || PimProvider.ESMPROEventIDList[esmEvt.EventID].Contains(255))
            {
              isSkip = true;
            }
          }
          else if (this.investParam[0] is InvestigateSkip)
          {
            isSkip = true;
          }
          else
          {
            // Any unrecognised first parameter type also causes a skip.
            isSkip = true;
          }
        }

        // A skip returns before any connection is made, leaving the skip message and the Unknown
        // status.
        if (isSkip)
        {
          Result.ErrorMessage = Properties.Resources.ErrorInvestigateSkip;
          PimProviderLog.DebugLog(this.Name, DLevel.INFO, Properties.Resources.ErrorInvestigateSkip);
          PimProviderLog.TraceOperation(this.Name, string.Format(Properties.Resources.TraceEnd, this.TargetName));
          return;
        }

        OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.PIM];

        connector.Execute(ExecuteType.All, () =>
        {
          // The return below leaves only the delegate; Worker then writes its end trace a second
          // time at the end of the try block.
          if (false == PimUtility.IsExistSensor(connector.PhysicalMachine))
          {
            Result.ErrorMessage = Properties.Resources.ErrorInvestigateSDRNotExist;
            PimProviderLog.DebugLog(this.Name, DLevel.INFO, Properties.Resources.ErrorInvestigateSDRNotExist);
            PimProviderLog.TraceOperation(this.Name, string.Format(Properties.Resources.TraceEnd, this.TargetName));
            return;
          }

          // Power is read before and after the sensor reads, so a power change during the
          // investigation is not taken as a sensor result.
          bool firstPowerStatus = PimUtility.GetPowerStatus(connector.Ipmi) == PowerStatus.PowerOn;
          PimUtility.ReadingParameter readingParam = null;

          if (null != petEvt)
          {
            readingParam = new PimUtility.ReadingParameter(
              false, petEvt.SensorType, petEvt.SensorNumber, petEvt.SensorStatus, petEvt.AcceptDate, null, this);
          }
          else if (null != esmEvt)
          {
            // ESMPRO events carry no sensor type or number, so zeros are passed together with the
            // list mapped from the event ID; the accept date is converted to local time first.
            readingParam = new PimUtility.ReadingParameter(
              false, 0, 0, esmEvt.EventStatus, esmEvt.AcceptDate.ToLocalTime(), PimProvider.ESMPROEventIDList[esmEvt.EventID], this);
          }
          else
          {
            readingParam = new PimUtility.ReadingParameter(this);
          }

          //条件に合致するセンサを読みにいく&コンポーネント側に状態を反映
          PimUtility.InvestigateSensorResult resultSensor = PimUtility.SetSensorCurrent(
            connector,
            readingParam,
            false, true);

          bool lastPowerStatus = PimUtility.GetPowerStatus(connector.Ipmi) == PowerStatus.PowerOn;

          //調査完了ステータスと判定。
          if (firstPowerStatus && lastPowerStatus)
          {
            Result.SensorResult = resultSensor.Status;
            // An empty message leaves the message already in Result unchanged.
            if (resultSensor.Message != "")
            {
              Result.ErrorMessage = resultSensor.Message;
              PimProviderLog.DebugLog(this.Name, DLevel.INFO, Result.ErrorMessage);
            }
          }
          else
          {
            // Example: on before and off after gives ErrorInvestigatePowerOff, off both times
            // gives ErrorInvestigatePowerOffPrePost, and in either case the status is forced to
            // Unknown.
            if (!firstPowerStatus && !lastPowerStatus)
            {
              Result.ErrorMessage = Properties.Resources.ErrorInvestigatePowerOffPrePost;
              PimProviderLog.DebugLog(this.Name, DLevel.INFO, Result.ErrorMessage);
            }
            else
            {
              Result.ErrorMessage = Properties.Resources.ErrorInvestigatePowerOff;
              PimProviderLog.DebugLog(this.Name, DLevel.INFO, Result.ErrorMessage);
            }
            Result.SensorResult = SensorStatus.Unknown; //無応答
            return;
          }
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
        // The assignments below overwrite each other in order, so the last matching rule wins: the
        // RMCP or IPMI message is replaced when ParseException returns a CmdbOperationException,
        // and replaced again by the general message when the converted exception is not
        // NotSupported, Timeout or Operation.
        if (ex is PimIpmiClientException)
        {
          if (ex is PimRmcpClientException)
          {
            Result.ErrorMessage = Properties.Resources.ErrorInvestigateNetowork;
          }
          else
          {
            Result.ErrorMessage = Properties.Resources.ErrorInvestigateGetPower;
          }
        }
        Exception oex = ParseException(PimUtility.GetMethodName(), ex);
        if (oex is CmdbOperationException)
        {
          Result.ErrorMessage = Properties.Resources.ErrorInvestigateDBFailed;
        }
        if (!(oex is NotSupportedException || oex is TimeoutException || oex is OperationException))
        {
          Result.ErrorMessage = Properties.Resources.ErrorInvestigateDotNet;
        }

        // When there is an event, its status becomes the result and a note saying so is appended;
        // without one, the status stays Unknown.
        if (null != petEvt)
        {
          Result.SensorResult = petEvt.SensorStatus;
          Result.ErrorMessage += Properties.Resources.ErrorInvestigateUseEventLevel;
        }
        else if (null != esmEvt)
        {
          Result.SensorResult = esmEvt.EventStatus;
          Result.ErrorMessage += Properties.Resources.ErrorInvestigateUseEventLevel;
        }

        if (null != this.errorSensor)
        {
          // A completion-code exception adds its code as two hex digits; any other exception adds
          // Other.
          if (ex is PimIpmiCmpCodeException)
          {
            Result.ErrorMessage += string.Format(Properties.Resources.ErrrorSensor,
                this.errorSensor.SensorTypeByte.ToString("X2"), this.errorSensor.SensorNumber.ToString("X"), this.errorSensor.IDStrings,
                "Comp" + ((PimIpmiCmpCodeException)ex).CompletionCode.ToString("X2"));
          }
          else
          {
            Result.ErrorMessage += string.Format(Properties.Resources.ErrrorSensor,
                this.errorSensor.SensorTypeByte.ToString("X2"), this.errorSensor.SensorNumber.ToString("X"), this.errorSensor.IDStrings, "Other");
          }
        }
        // The exception is not rethrown, so the operation ends normally and the failure is
        // described only in Result.
        PimProviderLog.DebugLog(this.Name, DLevel.INFO, Result.ErrorMessage);
      }
    }
  }
}
