/*
 * Sends standard IPMI Chassis commands through the base class SendCommand: reading the power
 * state, power control, the identify light and the power cycle interval. GetChassisStatus wraps
 * the reply in ChassisStatusInfo, which checks its length and reads the power bit. The other
 * commands build a small request body and ignore any reply data, so apart from transport errors a
 * nonzero completion code is their only failure signal. IdentifyInterval is the one piece of
 * state, and ChassisIdentify reads it when building its request. Every method logs its start and
 * end, rethrows client exceptions and wraps any other exception in PimIpmiSystemException.
 */
using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
  /// Chassies/Platform Messaging Configuration Commands の実装
  /// Chassies/Platform Messaging compatibile Command の実装
	/// </summary>
  public class StdChassisCmds : CommandBase, IChassisCmds
  {
    /// <summary>NetFnのタイプ定義</summary>
    private const Netfn netfn = Netfn.Chassis;

    /// <summary>Get Chassis Status のコマンド番号定義</summary>
    private const Byte GET_CHASSIS_STATUS = 0x01;

    /// <summary>Chassis Control のコマンド番号定義</summary>
    private const Byte CHASSIS_CONTROL = 0x02;

    /// <summary>Chassis Identify のコマンド番号定義</summary>
    private const Byte CHASSIS_IDENTIFY = 0x04;

    /// <summary>Set Power Cycle Interval のコマンド番号定義</summary>
    private const Byte SET_POWER_CYCLE_INTERVAL = 0x0B;

    /// <summary>断続サイクルのデフォルト値(255秒)。</summary>
    private const Byte DEFAULT_IDENTIFY_INTERVAL = 0xFF;

    /// <summary>
    /// 断続サイクルの期間を取得・設定するプロパティ。
    /// 範囲：0～255秒
    /// 0秒を指定した場合：例外発生。
    /// </summary>
    public Byte IdentifyInterval
    {
      get { return _identifyInterval; }
      set
      {
        // Refusing zero keeps the interval sent for On and ForceOn within 1 to 255, distinct from
        // the 0x00 that Off sends.
        if (value == 0)
        {
          throw new PimIpmiArgumentException("IdentifyInterval is out of range");
        }

        _identifyInterval = value;
      }
    }
    /// <summary>
    /// The field initializer bypasses the setter; 255 would pass its check anyway.
    /// </summary>
    private Byte _identifyInterval = DEFAULT_IDENTIFY_INTERVAL;   //255秒

    public StdChassisCmds(IRmcpClientControl rmcp)
      :base(rmcp)
    { }

    /// <summary>
    /// No7つ目
    /// Chassis Status ﾌﾟﾗｯﾄﾌｫｰﾑ状態の取得(電源状態の取得)
    /// </summary>
    /// <returns>ChassisStatusInfo 電源状態</returns>
    public virtual ChassisStatusInfo GetChassisStatus()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        // The reply must hold 3 or 4 data bytes or ChassisStatusInfo throws; only bit 0 of its
        // first byte becomes the power state.
        ChassisStatusInfo statusInfo = new ChassisStatusInfo(this.SendCommand(StdChassisCmds.netfn, StdChassisCmds.GET_CHASSIS_STATUS));

        Logging.End(Utility.GetMethodName(), Loglevel.Method);

        return statusInfo;
      }
      catch (PimIpmiClientException ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw;
      }
      catch (Exception ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(Utility.GetMethodName(), ex);
      }
    }

    /// <summary>
    /// No８つ目
    /// Chassis Control
    /// ﾌﾟﾗｯﾄﾌｫｰﾑ状態の設定(電源状態の設定)
    /// </summary>
    /// <param name="control">PowerControl電源の指定 0:Power-down, 1:Power-up, 2:Power-cycle</param>
    public virtual void ChassisControl(PowerControl control)
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method, string.Format("PowerRequest : {0}", Enum.GetName(typeof(PowerControl), control)));

        // The enum value is sent as a single byte without a range check, so the caller's
        // PowerControl value decides the request exactly.
        this.SendCommand(StdChassisCmds.netfn, StdChassisCmds.CHASSIS_CONTROL, new Byte[] { (Byte)control });

        Logging.End(Utility.GetMethodName(), Loglevel.Method);
      }
      catch (PimIpmiClientException ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw;
      }
      catch (Exception ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(Utility.GetMethodName(), ex);
      }
    }

    /// <summary>
    /// No１５つ目
    /// Chassis Identify
    /// シャーシの識別LEDの点灯間隔制御
    /// </summary>
    /// <param name="control">LedControl指定 0:強制動作停止, 1:強制動作開始</param>
    public virtual void ChassisIdentify(LedControl control)
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method, string.Format("LedControlRequest : {0}", Enum.GetName(typeof(LedControl), control)));

        ByteBuffer reqBuf = null;

        // Each case builds a different request body: ForceOn sends two bytes, the interval and
        // then 0x01; On sends the interval alone; Off sends a single 0x00. With IdentifyInterval
        // set to 30, On sends [0x1E] and ForceOn sends [0x1E, 0x01].
        switch (control)
        {
          case LedControl.ForceOn:	//点灯
            reqBuf = ByteBuffer.LittleEndian.Allocate(2).PackByte(new Byte[] { this._identifyInterval, 0x01});
            break;
          case LedControl.On:	//断続点灯
            reqBuf = ByteBuffer.LittleEndian.Allocate(1).PackByte(new Byte[] { this._identifyInterval});
            break;
          case LedControl.Off:	//消灯
            reqBuf = ByteBuffer.LittleEndian.Allocate(1).PackByte(new Byte[] { 0x00});
            break;
        }

        // Any reply data is discarded; SendCommand still throws on a nonzero completion code.
        this.SendCommand(StdChassisCmds.netfn, StdChassisCmds.CHASSIS_IDENTIFY, reqBuf.Array);

        Logging.End(Utility.GetMethodName(), Loglevel.Method);
      }
      catch (PimIpmiClientException ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw;
      }
      catch (Exception ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(Utility.GetMethodName(), ex);
      }
    }


    /// <summary>
    /// AC投入から電力復帰までの断続を制御
    /// </summary>
    /// <param name="interval">DCOFFを保つ秒数</param>
    public virtual void SetPowerCycleInterval(Byte interval)
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method, string.Format("interval : {0:X2}", interval));

        // The interval is sent as one byte with no range check, so unlike IdentifyInterval a value
        // of 0 is passed through.
        ByteBuffer reqBuf = ByteBuffer.LittleEndian.Allocate(1).PackByte(new Byte[] { interval });

        this.SendCommand(StdChassisCmds.netfn, StdChassisCmds.SET_POWER_CYCLE_INTERVAL, reqBuf.Array);

        Logging.End(Utility.GetMethodName(), Loglevel.Method);
      }
      catch (PimIpmiClientException ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw;
      }
      catch (Exception ex)
      {
        Logging.Error(Utility.GetMethodName(), ex);
        Utility.CheckThreadAbortException(ex);
        throw new PimIpmiSystemException(Utility.GetMethodName(), ex);
      }
    }


  }

}
