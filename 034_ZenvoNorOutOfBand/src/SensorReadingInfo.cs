/*
 * Interprets a sensor reading response using the sensor's MiniSensorSdr. The constructor checks
 * the SDR and the response length, then reads the status byte to decide whether the reading is
 * available. Only in that case does it call AnalyzeResponseData, which converts byte 0 to a
 * rounded real value for analog threshold sensors and reads the optional state bytes. When the
 * reading is unavailable, ReadingValue, RawReadingValue and ReadingState stay null.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Sensor Reading返信値を値解釈して提供する
    /// </summary>
    public class SensorReadingInfo : CommandResultBase
    {
        /// <summary>
        /// 返信Msgの解釈値
        /// </summary>
        public Byte SensorNumber { get; internal set; }
        /// <summary>
        /// The rounded converted reading. It is null when the reading is unavailable, when the
        /// sensor is not an analog threshold sensor, or when conversion returns null.
        /// </summary>
        public Double? ReadingValue { get; internal set; }
        /// <summary>
        /// The state bits, taken from byte 2 or from bytes 2 and 3, depending on the response
        /// length.
        /// </summary>
        public Int32? ReadingState { get; internal set; }
        public SensorEvt SensorEvent { get; internal set; }
        /// <summary>
        /// The raw byte behind ReadingValue. It is set only when the conversion produced a value.
        /// </summary>
        public Byte? RawReadingValue { get; internal set; }

        internal enum SensorState
        { 
            Available,
            NotAvailable
        }

        internal SensorState CurrentSensorState { get; set; }

        /// <summary>
        /// The number of digits passed to ToHalfAdjust when rounding ReadingValue, read from
        /// application settings.
        /// </summary>
        private int halfAdjustDigits = ZenvoNor.OutOfBand.Properties.Settings.Default.HalfAdjustDigits;

        /// <summary>
        /// Sensor Reading返信値を値解釈して特性する
        /// </summary>
        /// <param name="receiveMessage">Parm Validation CheckSum Not Check</param>
        /// <param name="minisdr">Not Null</param>
        public SensorReadingInfo(byte[] receiveMessage, MiniSensorSdr minisdr)
            : base(receiveMessage)
        {
            //■パラメタチェック
            if (minisdr == null)
            {
                throw new PimIpmiArgumentException("minisdr is null");
            }
            // Only 2 to 4 bytes are accepted. The reading byte and the status byte are required;
            // the state bytes are optional.
            if (receiveMessage.Length <= 1 || receiveMessage.Length > 4)
            {
                throw new PimIpmiAnalyzeException("ResponseData is Invalid " + Utility.BytesToString(receiveMessage));
            }
            SensorNumber = minisdr.SensorNumber;
            SensorEvent = SensorEvt.Unknown;

            //■本体処理開始
            // 返信メッセージは、リトルエディアンなので変換
            ByteBuffer buff = ByteBuffer.LittleEndian.Wrap(receiveBytes);

            // 読み値処理
            switch (buff.UnpackByte(1) & 0xE0)
            {
                // Bits 7:5 of byte 1 are tested together. 0x40 and 0xC0 both have bit 6 set and
                // bit 5 clear and differ only in bit 7, so a status of 0x60 or 0x00 counts as
                // NotAvailable and nothing is parsed.
                case 0x40:
                    CurrentSensorState = SensorState.Available;
                    AnalyzeResponseData(buff, minisdr);
                    break;
                case 0xC0:
                    CurrentSensorState = SensorState.Available;
                    AnalyzeResponseData(buff, minisdr);
                    break;
                default:
                    CurrentSensorState = SensorState.NotAvailable;
                    break;
            }

            string optionalDataStr = string.Format("SensorNumber=#{0:X2}h CurrentState={1} ReadingValue={2} ReadingState={3}h",
                minisdr.SensorNumber,
                Enum.GetName(typeof(SensorState), CurrentSensorState),
                ReadingValue.HasValue ? ReadingValue.ToString() : "null",
                ReadingState.HasValue ? ReadingState.ToString() : "null");
            Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, optionalDataStr);
        }

        /// <summary>
        /// 返信メッセージを解析する
        /// </summary>
        /// <param name="buff">返信Msg-CompletionCode</param>
        /// <param name="minisdr">Not Null</param>
        internal virtual void AnalyzeResponseData(ByteBuffer buff, MiniSensorSdr minisdr)
        { 
            // 読み値処理
            if (minisdr.EvtReadingType == EvtReadingType.Threshold
                && minisdr.DataFormat != NumericDataFormat.NotAnalogReading)
            {
                // Byte 0 is converted only for threshold-type analog sensors. Other sensors still
                // get ReadingState below.
                ReadingValue = minisdr.ConvertRawData2SensorValue(buff.UnpackByte(0));
                if (ReadingValue != null){
                    RawReadingValue = buff.UnpackByte(0);
                    // The raw byte is recorded only after a successful conversion. Rounding then
                    // uses the configured number of digits.
                    ReadingValue = Utility.ToHalfAdjust((double)ReadingValue, halfAdjustDigits);
                }
            }
            // Reading Filedの存在確認
            // Completion & ReadingValue & ReadingStaus 3byte以下の場合は再処理せず完了
            long len = buff.Length;
            // Length 3 takes byte 2 as the state. Length 4 reads bytes 2 and 3 little-endian, so
            // {0x32, 0xC0, 0x80, 0x01} gives 0x0180, which is 384. Length 2 leaves ReadingState
            // null.
            if (len <= 4 && len >= 3)
            {
                switch (len - 3)
                {
                    case 0:
                        ReadingState = buff.UnpackByte(2);
                        break;
                    case 1:
                        ReadingState = buff.UnpackUInt16(2);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
