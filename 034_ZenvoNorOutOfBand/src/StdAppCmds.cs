/*
 * Sends standard IPMI App commands through the base class SendCommand, which returns the data with
 * the completion code already removed, and checks or parses each reply. GetDeviceId hands the
 * reply to DeviceIdInfo for length checking and parsing, while GetSystemGuid and GetChannelNumber
 * check the reply length themselves. Every method logs its start and end, rethrows client
 * exceptions unchanged and wraps all other exceptions in PimIpmiSystemException.
 */
using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
  /// Local Application コマンド
	/// Get Device ID コマンド
	/// </summary>
  public class StdAppCmds : CommandBase, IAppCmds
  {
    /// <summary>NetFnのタイプ定義</summary>
    private const Netfn netfn = Netfn.App;

    /// <summary>システムGUIDのレングス</summary>
    private const Int32 GUID_LENGTH = 16;

    /// <summary>チャネル情報データのデータ長</summary>
    private const Int32 GET_CHANNEL_AUTH_LENGTH = 8;

    /// <summary>Get Device IDのコマンド番号定義</summary>
    private const Byte GET_DEVICE_ID = 0x01;

    /// <summary>Get System GUIDのコマンド番号定義</summary>
    private const Byte GET_SYSTEM_GUID = 0x37;

    /// <summary>Get Channel Authentication Capabilitiesのコマンド番号定義</summary>
    private const Byte GET_CHANNEL_AUTHENTICATION_CAPABILITIES = 0x38;

    /// <summary>
    /// The connection object goes to CommandBase; this class keeps no state of its own.
    /// </summary>
    public StdAppCmds(IRmcpClientControl rmcp)
      :base(rmcp)
    { }

    /// <summary>
    /// No1つ目
    /// Get Device ID
    /// </summary>
    /// <returns>DeviceIdInfo IPMIバージョン, Manufacturer ID, Product ID</returns>
    public virtual DeviceIdInfo GetDeviceId()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        // A reply outside 11 to 15 data bytes fails inside the DeviceIdInfo constructor and
        // reaches the catches below.
        DeviceIdInfo devInfo = new DeviceIdInfo(this.SendCommand(StdAppCmds.netfn, StdAppCmds.GET_DEVICE_ID));

        Logging.End(Utility.GetMethodName(), Loglevel.Method);
        return devInfo;
      }
      catch (PimIpmiClientException ex)
      {
        // Client exceptions are logged and rethrown as they are; the next catch logs anything else
        // and wraps it.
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
    /// No2つ目
    /// Get System GUID
    /// </summary>
    /// <returns>SystemGUID(128bit)</returns>
    public virtual Byte[] GetSystemGuid()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        Byte[] dumpData = this.SendCommand(StdAppCmds.netfn, StdAppCmds.GET_SYSTEM_GUID);

        // A reply with no data comes back as null and is rejected here, along with any length
        // other than 16. The 16 bytes are returned in the order received, not converted to a Guid.
        if (dumpData == null || dumpData.Length != StdAppCmds.GUID_LENGTH)
        {    // レスポンスデータとして 16byte以外は不正
          throw new PimIpmiAnalyzeException("Response Data invalid length " + Utility.BytesToString(dumpData));
        }

        Logging.End(Utility.GetMethodName(), Loglevel.Method);

        return dumpData;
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
    /// No3つ目（アクティブセッションが対象）
    /// アクティブセッションのチャネル番号(1byte) 
    /// かつ、アクティブセッションの認証方法/プライベジレベルの取得
    /// </summary>
    /// <returns>uint8 チャネル番号</returns>
    public virtual Byte GetChannelNumber()
    {
      try
      {
        Logging.Start(Utility.GetMethodName(), Loglevel.Method);

        // The two request bytes are sent unchanged; only the first reply byte is used, as the
        // channel number.
        Byte[] dumpData = this.SendCommand(StdAppCmds.netfn, StdAppCmds.GET_CHANNEL_AUTHENTICATION_CAPABILITIES, new Byte[] { 0x0E, 0x04 });

        // Exactly 8 data bytes are accepted, so a reply of 7 or 9 bytes fails even though only
        // byte 0 is read.
        if (dumpData == null  || dumpData.Length != StdAppCmds.GET_CHANNEL_AUTH_LENGTH)
        {    // レスポンスデータとして 8byte以外は不正
          throw new PimIpmiAnalyzeException("Response Data invalid length " + Utility.BytesToString(dumpData));
        }

        // The log includes the whole reply next to the extracted channel number.
        Logging.End(Utility.GetMethodName(), Loglevel.Method, string.Format("Channel Number = {0:X2} , Dump = {1}", dumpData[0], Utility.BytesToString(dumpData)));

        return dumpData[0];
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
