/*
 * Parses a Get Chassis Status reply into a power state. SendCommand has already removed the
 * completion code from that reply. The constructor checks the length and then calls
 * AnalyzeResponseData, which reads bit 0 of the first data byte into PowerState and logs it.
 */
using System;

namespace ZenvoNor.OutOfBand
{
  /// <summary>
  /// Chassis Status の専用クラス
  /// </summary>
  public class ChassisStatusInfo : CommandResultBase
  {
    #region Property

    public Power PowerState
    {
      get { return __powerState; }
      internal set { __powerState = value; }
    }

    #endregion Property

    #region Constructor

    /// <summary>
    /// 構築子
    /// </summary>
    /// <param name="receiveMessage">レスポンスデータ</param>
    public ChassisStatusInfo(Byte[] receiveMessage)
      : base(receiveMessage)
    {
      // Only 3 or 4 data bytes are accepted; any other length is rejected before parsing, with the
      // received bytes included in the exception message.
      if ((receiveMessage.Length < 3) || (receiveMessage.Length > 4))
      {
        String errMsg = "Invalid data length. " + Utility.BytesToString(receiveMessage);
        throw new PimIpmiAnalyzeException(errMsg);	// バイト数不正
      }

      this.AnalyzeResponseData(receiveMessage);
    }

    #endregion Constructor
    #region Method

    /// <summary>
    /// 受信データ解析処理
    /// </summary>
    /// <param name="receiveMessage"></param>
    protected virtual void AnalyzeResponseData(Byte[] receiveMessage)
    {
      ByteBuffer resBuf = ByteBuffer.LittleEndian.Wrap(receiveMessage);

      // システム電源状態
      this.PowerState = (Power)resBuf.GetBit(0, 0);

      // 結果をログ出力
      Logging.Write(Utility.GetMethodName(), Loglevel.OutSideMethod, String.Format("PowerState : {0}",
                                                                                    Enum.GetName(typeof(Power), this.PowerState)));
    }
    #endregion Method

    private Power __powerState;
  }

}
