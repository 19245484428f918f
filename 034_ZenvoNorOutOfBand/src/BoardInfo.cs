/*
 * Parses a board area of an FRU record into manufacturer, product name, serial number and part
 * number strings. The constructor rejects a null dump and then runs AnalyzeResponseData. That
 * method checks the area checksum and the version byte, then walks a chain of type/length-prefixed
 * fields that starts at offset 6. An ArgumentException raised while parsing is rethrown as
 * PimIpmiAnalyzeException carrying a "data is not enough" message.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// 装置情報（管理対象装置の管理情報）返信値を値解釈して提供する
    /// </summary>
    public class BoardInfo : CommandResultBase
    {
        /// <summary>
        /// ベンダー名
        /// </summary>
        public String Manufacturer { get; internal set; }
        /// <summary>
        /// 装置製品名
        /// </summary>
        public String ProductName { get; internal set; }

        /// <summary>
        /// 装置シリアル番号 
        /// </summary>
        public string SerialNum { get; internal set; }
     
        /// <summary>
        /// 製造番号 
        /// </summary>
        public string PartNum { get; internal set; }
        
        /// <summary>
        /// 装置情報（管理対象装置の管理情報）返信値を値解釈して特性する
        /// </summary>
        /// <param name="dump">Board Infomation Area (not checksum check  parm)</param>
        public BoardInfo(byte[] dump) : base(dump)
        {
            // パラメタチェック
            if (dump == null)
            {
                throw new PimIpmiArgumentException(Utility.GetMethodName() + " dump is null");
            }

            // Only ArgumentException is translated. PimIpmiClientException is rethrown unchanged,
            // and any other exception type leaves the constructor exactly as it was thrown.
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
        /// <param name="dump">FRU-Data Board Area</param>
        protected virtual void AnalyzeResponseData(byte[] dump)
        {
            // CheckSum Check
            if (Utility.Checksum(dump) == false)
            {
                // A checksum failure stops parsing before any property is assigned, so all four
                // strings stay null.
                throw new PimIpmiAnalyzeException(string.Format("checksum failed"));
            }

            // Format Version Number Check 
            const byte FORMAT_VERSION_NUMBER = 0x01;
            if (dump[0] != FORMAT_VERSION_NUMBER)
            {
                throw new PimIpmiAnalyzeException("BoardInfo Area version missmatch. Dump " + String.Format("{0:X2}", dump[0]));
            }

            // Offset 6 holds the type/length byte of the first field. Each string is read starting
            // at its own type/length byte.
            int index = 6;
            // Manufacturer
            Manufacturer = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            // GetFruEncodeString reads at the type/length byte, and the post-increment has already
            // moved index past that byte. Adding the low six bits of the byte, which are the data
            // length, lands on the next field's type/length byte. For example, 0xC5 at offset 6
            // means 5 data bytes, so the next field starts at 6 + 1 + 5 = 12.
            index += dump[index - 1] & 0x3f;    // length

            // Product Name
            ProductName = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            index += dump[index - 1] & 0x3f;    // length

            // Serial Number
            SerialNum = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            index += dump[index - 1] & 0x3f;    // length

            // Part Number
            PartNum = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });

            // The part number is the last field read, so index is not advanced after it. The
            // ModelNum label in this log line carries PartNum.
            Logging.Write(Utility.GetMethodName(), Loglevel.DEBUG, string.Format("Manufacturer={0} ProductName={1} ModelNum={2} Serial={3}",
                Manufacturer, ProductName, PartNum, SerialNum));

        }
    }
}
