/*
 * Lists the protocols that can be used over a given management segment type. Only the PIM type
 * yields an entry: a single IPMI protocol whose monitoring flag is read from the BMC
 * alive-monitoring setting held in the configuration database. Every other type gives an empty
 * array, and each returned protocol is traced in detail.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Protocol = ZenvoNor.Model.Protocol;

namespace ZenvoNor.Provider.Pim
{
  using GeneralParameter = ZenvoNor.ConfigurationManagement.Dao.GeneralParameter;
  /// <summary>
  /// 通信に使用可能なプロトコル情報の一覧を返す
  /// 本オペレーションのクラスです。
  /// </summary>
  [Operation]
  public class GetProtocols : PimOperationBase, IGetProtocols
  {
    /// <summary>
    /// ConnectTypeフィールド
    /// </summary>
    ConnectType _connectType;

    /// <summary>
    /// プロトコル情報の一覧フィールド
    /// </summary>
    Protocol[] _protocols;


    /// <summary>
    /// ConnectTypeのプロパティ。
    /// </summary>
    public ConnectType ConnectType
    {
      get { return _connectType; }
    }

    /// <summary>
    /// 通信に使用可能なプロトコル情報の一覧のプロパティ。
    /// </summary>
    public Protocol[] SupportProtocols
    {
      get { return _protocols; }
    }

    /// <summary>
    /// インスタンスを初期化します。
    /// </summary>
    /// <param name="manager">Manager</param>
    /// <param name="machine">Machine</param>
    /// <param name="connectType">Manageセグメント種別</param>
    public GetProtocols(Manager manager, Machine machine, ConnectType connectType)
      : base(manager, machine, true)
    {
      this._connectType = connectType;
    }

    /// <summary>
    /// 通信に使用可能なプロトコル情報の一覧を返します。
    /// </summary>
    protected override void Worker()
    {
      try
      {
        PimProviderLog.TraceOperation(
          this.Name,
          string.Format(Properties.Resources.TraceStart, this.TargetName, this.Owner, this.InvokeType)
          );
        PimProviderLog.TraceInfo(this.Name,
          string.Format("ConnectType: {0}", this._connectType)
          );

        List<Protocol> list = new List<Protocol>();
        // For any other ConnectType the list stays empty, so SupportProtocols becomes a
        // zero-length array, not null.
        if (this._connectType == ConnectType.PIM)
        {
          Protocol p = new Protocol(AccountProtocolType.IPMI);
          // The transaction is disposed as soon as the single parameter has been read.
          using (Transaction transaction = Cmdb.Default.GetTransaction())
          {
            GeneralParameter generalParamDao = transaction.GetDao<GeneralParameter>();
            var bmcAliveMonitoringConfig = new BmcAliveMonitoringConfiguration();
            // The parameter key comes from the name of the BmcDefaultEnableMonitor property, given
            // as an expression, and true is passed as the second argument.
            bmcAliveMonitoringConfig.BmcDefaultEnableMonitor = generalParamDao.GetParameter(
              BmcAliveMonitoringConfiguration.GetName(() => bmcAliveMonitoringConfig.BmcDefaultEnableMonitor)
              , true);
            // Only the monitoring flag is carried over; the configuration object is not kept.
            p.MonitoringEnable = bmcAliveMonitoringConfig.BmcDefaultEnableMonitor;
          }
          list.Add(p);
        }

        // The result is assigned before the detail tracing, so SupportProtocols is already set if
        // that tracing fails.
        this._protocols = list.ToArray();
        foreach (var protocol in this._protocols)
        {
          PimProviderLog.TraceDetail(this.Name, PimUtility.ObjectToString(protocol));
        }
        PimProviderLog.TraceOperation(this.Name, string.Format(Properties.Resources.TraceEnd, TargetName));
      }
      catch (ThreadAbortException)
      {
        PimProviderLog.TraceInfo(this.Name, string.Format(Properties.Resources.TraceOperationCanceled, this.OperationName, TargetName));
        base.OperationCompleted(true, null);
      }
      catch (Exception ex)
      {
        // Database errors from the parameter read arrive here and are converted through
        // ParseException.
        throw ParseException(PimUtility.GetMethodName(), ex);
      }
    }

  }
}
