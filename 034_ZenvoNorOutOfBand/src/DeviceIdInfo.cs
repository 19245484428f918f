/*
 * Parses a Get Device ID reply into an IPMI version string, a manufacturer ID and a product ID.
 * The completion code has already been stripped from that reply. The data constructor rejects
 * lengths outside 11 to 15 and then calls AnalyzeResponseData, which fills the backing fields
 * directly. The parameterless constructor leaves every field at its default.
 */
using System;

namespace ZenvoNor.OutOfBand
{
  public class DeviceIdInfo : CommandResultBase
  {
    #region Property

    public String IpmiVersion
    {
      get
      {
        return _ipmiVersion;
      }
    }

    public Int32 ManufacturerId
    {
      get { return _manufacturerId; }
      set { _manufacturerId = value; }
    }

    public Int32 ProductId
    {
      get { return _productId; }
      set { _productId = value; }
    }

    #endregion Property

    #region Constructor

    public DeviceIdInfo() { }

    /// <summary>
    /// 構築子
    /// </summary>
    /// <param name="dumpData">レスポンスデータ</param>
    public DeviceIdInfo(Byte[] dumpData)
      : base(dumpData)
    {
      // The minimum of 11 matches the last byte read: the product ID occupies indices 9 and 10.
      if ((dumpData.Length < RESPONSE_DEVICEIDINFO_LENGTH_MIN) || (dumpData.Length > RESPONSE_DEVICEIDINFO_LENGTH_MAX))
      {
        throw new PimIpmiAnalyzeException("Dumpdata length is invalid. Dump " + Utility.BytesToString(dumpData));
      }

      this.AnalyzeResponseData(dumpData);
    }

    #endregion Constructor
    #region Method

    /// <summary>
    /// 受信データ解析処理
    /// </summary>
    /// <param name="receiveMessage"></param>
    protected virtual void AnalyzeResponseData(Byte[] receiveMessage)
    {
      ByteBuffer buf = ByteBuffer.LittleEndian.Wrap(receiveMessage);
      // The low nibble of byte 4 is the major digit and the high nibble the minor digit. So 0x51
      // gives major 1 and minor 5, which the format below joins as major.minor.
      Byte majorVersion = buf.GetBits(IPMIVERSION_INDEX, 3, 0);
      Byte minorVersion = buf.GetBits(IPMIVERSION_INDEX, 7, 4);
      this._ipmiVersion = String.Format("{0}.{1}", Utility.EncodeString(EncodeType.Bcd, new Byte[] { majorVersion }),
                                                                Utility.EncodeString(EncodeType.Bcd, new Byte[] { minorVersion }));

      // The manufacturer ID is three bytes, at indices 6 to 8. Four are read so that BitConverter
      // can build an Int32, and the fourth, which is the first product ID byte, is zeroed. Bytes
      // 12 34 56 xx thus give 0x00563412 on a little-endian host.
      Byte[] tmpBytes = buf.UnpackBytes(MANUFACTURER_INDEX, 4);
      tmpBytes[3] = 0;
      this._manufacturerId = BitConverter.ToInt32(tmpBytes, 0);

      this._productId = buf.UnpackUInt16(PRODUCTID_INDEX);


      Logging.Write(Utility.GetMethodName(), Loglevel.OutSideMethod, String.Format("IPMIVersion={0} ManufacturerId={1} ProductID={2}", IpmiVersion, _manufacturerId, _productId));

    }

    #endregion

    /// <summary>Device ID の各IPMIバージョン情報の格納位置の先頭</summary>
    private static readonly Int32 IPMIVERSION_INDEX = 4;

    /// <summary>Device ID の Manufacturer ID の格納位置の先頭</summary>
    private static readonly Int32 MANUFACTURER_INDEX = 6;

    /// <summary>Device ID の Product ID の格納位置の先頭</summary>
    private static readonly Int32 PRODUCTID_INDEX = 9;

    private static readonly Int32 RESPONSE_DEVICEIDINFO_LENGTH_MAX = 15;

    private static readonly Int32 RESPONSE_DEVICEIDINFO_LENGTH_MIN = 11;

    private String _ipmiVersion;

    private Int32 _manufacturerId;

    private Int32 _productId;
  }
}
