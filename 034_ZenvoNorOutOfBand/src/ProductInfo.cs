/*
 * Parses a product area of an FRU record into manufacturer, product name, part/model number and
 * serial number. The constructor rejects null and calls AnalyzeResponseData. That method checks
 * the checksum and the version byte, then follows the chain of type/length-prefixed fields from
 * offset 3. It skips the product version field that sits between the part/model number and the
 * serial number. An ArgumentException raised while parsing is rethrown as PimIpmiAnalyzeException.
 */
using System;

namespace ZenvoNor.OutOfBand
{
  /// <summary>
    /// 装置情報（管理対象装置の製品構成情報）返信値を値解釈して提供する
    /// </summary>
    public class ProductInfo : CommandResultBase
    {
        /// <summary>
        /// 製品情報エリアから取得した各情報を提供する
        /// </summary>
        /// <remarks>ベンダー名 </remarks>
        public String Manufacturer { get; internal set; }

        /// <summary>
        /// 装置製品名
        /// </summary>
        public String ProductName { get; internal set; }

        /// <summary>
        /// 製品部品番号（形名相当）
        /// </summary>
        public String PartModelNum { get; internal set; }
 
        /// <summary>
        /// 装置シリアル番号
        /// </summary>
        public String SerialNum { get; set; }

        /// <summary>
        /// 装置情報（管理対象装置の管理情報）返信値を値解釈して特性する
        /// </summary>
        /// <param name="dump">Product Infomation Area (not checksum check  parm)</param>
        public ProductInfo(byte[] dump) : base(dump)
        {
            // パラメタチェック
            if (dump == null)
            {
                throw new PimIpmiArgumentException(Utility.GetMethodName() + " dump is null");
            }

            // Only ArgumentException is translated here. PimIpmiClientException is rethrown
            // unchanged.
            try
            {
                AnalyzeResponseData(dump);
            }
            catch (System.ArgumentException e)
            {
                throw new PimIpmiAnalyzeException("data is not enough.", e);
            }
            catch (PimIpmiClientException)
            {
                throw;
            }
        }

        /// <summary>
        /// RawData値を値解釈する
        /// </summary>
        /// <param name="dump">FRU-Data Product Area</param>
        protected virtual void AnalyzeResponseData(byte[] dump)
        {
            // CheckSum Check
            if (Utility.Checksum(dump) == false)
            {
                // A checksum failure stops parsing before any field is set, so all strings stay
                // null.
                throw new PimIpmiAnalyzeException("checksum failed. Dump");
            }

            // Format Version Number Check 
            const byte FORMAT_VERSION_NUMBER = 0x01;
            if (dump[0] != FORMAT_VERSION_NUMBER)
            {
                throw new PimIpmiAnalyzeException("Product Info Area version missmatch. Dump " + String.Format("{0:X2}", dump[0]));
            }
            // Offset 3 is the manufacturer's type/length byte. Each string is read at its
            // type/length byte, and index then steps past that byte plus the data length held in
            // its low six bits.
            int index = 3;

            // Manufacturer
            Manufacturer = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            // For example, 0xC4 at offset 3 means 4 data bytes, so the product name's type/length
            // byte is at 3 + 1 + 4 = 8.
            index += dump[index - 1] & 0x3f;    // length

            // Product Name
            ProductName = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            index += dump[index - 1] & 0x3f;    // length

            // Part Model Number
            PartModelNum = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            index += dump[index - 1] & 0x3f;    // length

            // The version field is not stored. This line steps over its type/length byte, and the
            // next line skips its data, landing on the serial number's type/length byte.
            index++;    // Productバージョン情報
            index += dump[index - 1] & 0x3f;    // length

            // Serial Number
            SerialNum = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });

            // The ModelNum label in this log line carries PartModelNum.
            Logging.Write(Utility.GetMethodName(), Loglevel.DEBUG, string.Format("Manufacturer={0} ProductName={1} ModelNum={2} Serial={3}",
                Manufacturer, ProductName, PartModelNum, SerialNum));
        }
    }
}
