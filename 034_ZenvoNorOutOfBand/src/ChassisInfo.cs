/*
 * Parses a chassis area of an FRU record into a chassis type, a part number and a serial number.
 * The constructor rejects null and then calls AnalyzeResponseData. That method verifies the
 * checksum and the version byte, maps byte 2 to ChassisType, and reads two type/length-prefixed
 * strings starting at offset 3. An ArgumentException raised during parsing surfaces as
 * PimIpmiAnalyzeException.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// 管理対象装置のシャーシ種別情報返信値を値解釈して提供する
    /// </summary>
    public class ChassisInfo : CommandResultBase
    {
        /// <summary>
        /// ハードウェアタイプ構成
        /// </summary>
        public ChassisType ChassisType { get; internal set; }
        
        /// <summary>
        /// シャーシ部品番号
        /// </summary>
        public string ChassisPartNumber { get; internal set; }
        
        /// <summary>
        /// シャーシシリアル番号情報
        /// </summary>
        public String ChassisSerialNumber { get; internal set; }

        /// <summary>
        /// 管理対象装置のシャーシ種別情報返信値を値解釈して特性する
        /// </summary>
        /// <param name="dump">Chassis Infomation Area (not checksum check  parm)</param>
        public ChassisInfo(byte[] dump) : base(dump)
        {
            // パラメタチェック
            if (dump == null)
            {
                throw new PimIpmiArgumentException(Utility.GetMethodName() + " dump is null");
            }

            // Only ArgumentException is wrapped as a data-shortage error. PimIpmiClientException
            // passes through unchanged.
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
        /// <param name="dump">FRU-Data Chassis Area</param>
        protected virtual void AnalyzeResponseData(byte[] dump)
        {
            // CheckSum Check
            if (Utility.Checksum(dump) == false)
            {
                // Failing the checksum leaves all three properties at their defaults, because
                // nothing has been assigned yet.
                throw new PimIpmiAnalyzeException("checksum failed. Dump");
            }
            // Format Version Number Check 
            const byte FORMAT_VERSION_NUMBER = 0x01;
            if (dump[0] != FORMAT_VERSION_NUMBER)
            {
                throw new PimIpmiAnalyzeException("Chassis Info Area version missmatch. Dump " + String.Format("{0:X2}", dump[0]));
            }

            // Byte 2 holds the chassis type code. A value that has no ChassisType member leaves
            // the property as Unknown rather than storing an undefined cast.
            int index = 2;
            ChassisType = ChassisType.Unknown;
            if (Enum.IsDefined(typeof(ChassisType), dump[index]))
            {
                ChassisType = (ChassisType)dump[index];
            }
            // Moves to offset 3, the type/length byte of the part number field.
            index++;

            // Part number
            ChassisPartNumber = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });
            // Skips the part number's data using the low six bits of its type/length byte. For
            // example, 0xC8 at offset 3 puts the serial number's type/length byte at 3 + 1 + 8 =
            // 12.
            index += dump[index - 1] & 0x3f;    // length

            // Serial number
            ChassisSerialNumber = Utility.GetFruEncodeString(dump, index++).TrimEnd(new char[] { '\x00' });

            // Enum.GetName writes the chassis type to the log by member name.
            Logging.Write(Utility.GetMethodName(), Loglevel.DEBUG, string.Format("Type={0} PartNumber={1} Serial={2}",
                Enum.GetName(typeof(ChassisType), ChassisType), ChassisPartNumber, ChassisSerialNumber));
        }
    }
}
