/*
 * Holds the subset of a sensor data record needed to judge readings and thresholds, and converts
 * between raw sensor bytes and real values. Load fills it from a compact byte array laid out by
 * DumpIndex: 7 bytes for non-threshold sensors, 22 for threshold sensors. Dump writes the same
 * layout back. Derived properties decode bit fields of SensorCapabilities, SensorUnit and
 * EventReadingType, and gate threshold and hysteresis values by those capabilities and by the
 * threshold mask. ConvertRawData2SensorValue applies the slope/offset formula with its exponents
 * and then a linearization function; ReverseRawData2SensorValue undoes both steps to produce a raw
 * byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// SensorSDRの情報ミニチュア版
    /// </summary>
    /// <remarks>OutOfBand-MBのSDR取得コマンドで取得できるSDRから処理に使用しているパラメータを抽出したもの</remarks>
    public class MiniSensorSdr
    {

        /// <summary>
        /// These are positions in the compact array that Load reads and Dump writes, not offsets in
        /// a full sensor record. Entries 0x00 to 0x06 form the 7-byte discrete layout, and 0x00 to
        /// 0x15 form the 22-byte threshold layout.
        /// </summary>
        internal enum DumpIndex
        {
            /// <summary>
            /// Sensor Capabilities
            /// </summary>
            SensorCapabilities = 0x00,
            /// <summary>
            /// Bit0-15を示すマスク情報 下位バイト
            /// </summary>
            DiscreteReadingSettableReadableThresholdMaskByte19 = 0x01,
            /// <summary>
            /// Bit0-15を示すマスク情報 上位バイト
            /// </summary>
            DiscreteReadingSettableReadableThresholdMaskByte20 = 0x02,
            /// <summary>
            /// 状態判定方法の情報
            /// </summary>
            EventReadingType = 0x03,
            /// <summary>
            /// Rawデータ値変換方法の情報 ビット[7:6]でデータタイプ判別
            /// </summary>
            SensorUnit = 0x04,
            /// <summary>
            /// Rawデータ値変換方法の情報
            /// </summary>
            BaseUnit = 0x05,
            /// <summary>
            /// Rawデータ値変換方法の情報
            /// </summary>
            ModifierUnit = 0x06,
            /// <summary>
            /// Rawデータ値変換(f(x))指定情報
            /// </summary>
            Linearization = 0x07,
            /// <summary>
            /// Rawデータ値変換式(mx+b)
            /// </summary>
            Slope = 0x08,
            /// <summary>
            /// Rawデータ値変換式(mx+b)
            /// </summary>
            Tolerance = 0x09,
            /// <summary>
            /// Rawデータ値変換式(mx+b)
            /// </summary>
            Yintercept = 0x0A,
            /// <summary>
            /// Rawデータ値変換式(mx+b)
            /// </summary>
            Accuracy = 0x0B,
            /// <summary>
            /// Rawデータ値変換式(mx+b)
            /// </summary>
            AccuracyExp = 0x0C,
            /// <summary>
            /// Rawデータ値変換式(mx+b)
            /// </summary>
            RexpBexp = 0x0D,
            /// <summary>
            /// センサ正常状態のアナログしきい値 Non-Recoverable Threshold
            /// </summary>
            UpperNonRecoverableThresh = 0x0E,
            /// <summary>
            /// センサ正常状態のアナログしきい値 Critical Threshold
            /// </summary>
            UpperCriticalThresh = 0x0F,
            /// <summary>
            /// センサ正常状態のアナログしきい値 Non-Critical Threshold
            /// </summary>
            UpperNonCriticalThresh = 0x10,
            /// <summary>
            /// センサ異常状態のアナログしきい値 Non-Recoverable Threshold
            /// </summary>
            LowerNonRecoverableThresh = 0x11,
            /// <summary>
            /// センサ異常状態のアナログしきい値 Critical Threshold
            /// </summary>
            LowerCriticalThresh = 0x12,
            /// <summary>
            /// センサ異常状態のアナログしきい値 Non-Critical Threshold
            /// </summary>
            LowerNonCriticalThresh = 0x13,
            /// <summary>
            /// センサ閾値情報
            /// </summary>
            PositiveHysteresis = 0x14,
            /// <summary>
            /// センサ閾値情報
            /// </summary>
            NegativeHysteresis = 0x15,
        } // DumpIndex

        /// <summary>
        /// Load accepts only these two lengths: 7 covers DumpIndex 0x00 to 0x06, and 22 covers 0x00
        /// to 0x15.
        /// </summary>
        internal const int DiscreteDumpLength = 7;
        internal const int ThresholdDumpLength = 22;  // 閾値情報のData1-21のデータ長

        /// <summary>
        /// 状態判定方法の情報
        /// </summary>
        public Byte EventReadingType { get; internal set; }
        /// <summary>
        /// Rawデータ値変換方法の情報 ビット[7:6]でデータタイプ判別
        /// </summary>
        public Byte SensorUnit { get; internal set; }
        /// <summary>
        /// Rawデータ値変換方法の情報（表-36）
        /// </summary>
        public Byte BaseUnit { get; internal set; }
        /// <summary>
        /// バイトなし
        /// </summary>
        public Byte SensorNumber { get; internal set; }
        /// <summary>
        /// センサの読み値のリニア化（表-34）
        /// </summary>
        public Byte Linearization { get; set; }
        /// <summary>
        /// m
        /// </summary>
        internal Byte Slope { get; set; }
        /// <summary>
        /// m
        /// </summary>
        internal Byte Tolerance { get; set; }
        /// <summary>
        /// b
        /// </summary>
        internal Byte Yintercept { get; set; }
        /// <summary>
        /// b
        /// </summary>
        internal Byte Accuracy { get; set; }
        /// <summary>
        /// b
        /// </summary>
        internal Byte AccuracyExp { get; set; }
        /// <summary>
        /// Rawデータ値実数値変換式指数
        /// </summary>
        internal Byte RexpBexp { get; set; }

        /// <summary>
        /// Rawデータ値変換方法の情報（表-35）
        /// </summary>
        public Byte ModifierUnit { get; internal set; }

        /// <summary>
        /// Sensor Capabilities
        /// </summary>
        internal Byte SensorCapabilities { get; set; }
        
        /// <summary>
        /// Bit0-15を示すマスク情報 下位バイト
        /// </summary>
        internal Byte DiscreteReadingSettableReadableThresholdMaskByte19
        {
            // Takes the low byte of the mask value, so a MaskValue of 0x1234 gives 0x34. Dump uses
            // this together with the high-byte property to write the two mask bytes back.
            get
            {
                return (byte)(DiscreteReadingSettableReadableThresholdMask.MaskValue & 0xFF);
            }
        }
        /// <summary>
        /// Bit0-15を示すマスク情報 上位バイト
        /// </summary>
        internal Byte DiscreteReadingSettableReadableThresholdMaskByte20
        {
            // Shifts down by eight and keeps the next byte, giving 0x12 for a MaskValue of 0x1234.
            get
            {
                return (byte)((DiscreteReadingSettableReadableThresholdMask.MaskValue >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// センサ状態正常時Non-Recoverable
        /// </summary>
        internal Byte rawUpperNonRecoverable { get; set; }
        /// <summary>
        /// センサ状態正常時Critical
        /// </summary>
        internal Byte rawUpperCritical { get; set; }
        /// <summary>
        /// センサ状態正常時upper Non-Critical
        /// </summary>
        internal Byte rawUpperNonCritical { get; set; }
        /// <summary>
        /// センサ状態正常時lower Non-Recoverable
        /// </summary>
        internal Byte rawLowerNonRecoverable { get; set; }
        /// <summary>
        /// センサ状態正常時lower Critical
        /// </summary>
        internal Byte rawLowerCritical { get; set; }
        /// <summary>
        /// センサ状態正常時lower Non-Critical
        /// </summary>
        internal Byte rawLowerNonCritical { get; set; }
        /// <summary>
        /// センサ状態正常時positive
        /// </summary>
        internal Byte rawPositiveHysteresis { get; set; }
        /// <summary>
        /// センサ状態正常時negative
        /// </summary>
        internal Byte rawNegativeHysteresis { get; set; }

        /// <summary>
        /// センサ状態正常時Non-Recoverable
        /// </summary>
        public Byte? UpperNonRecoverableThreshold
        {
            // Each threshold getter returns its raw byte only when thresholds are readable and its
            // own mask bit is set; otherwise it returns null. The bits are 5 for upper
            // non-recoverable, 4 upper critical, 3 upper non-critical, 2 lower non-recoverable, 1
            // lower critical and 0 lower non-critical.
            get
            {
                return SensorThresholdReadable && DiscreteReadingSettableReadableThresholdMask.Mask[5] ? rawUpperNonRecoverable : null;
            }
        }
        /// <summary>
        /// センサ状態正常時Critical
        /// </summary>
        public Byte? UpperCriticalThreshold
        {
            get
            {
                // Mask bit 4 gates the upper critical value. A MaskValue of 0x0010 alone exposes
                // this threshold and hides the other five.
                return SensorThresholdReadable && DiscreteReadingSettableReadableThresholdMask.Mask[4] ? rawUpperCritical : null;
            }
        }
        /// <summary>
        /// センサ状態正常時upper Non-Critical
        /// </summary>
        public Byte? UpperNonCriticalThreshold
        {
            get
            {
                return SensorThresholdReadable && DiscreteReadingSettableReadableThresholdMask.Mask[3] ? rawUpperNonCritical : null;
            }
        }
        /// <summary>
        /// センサ状態正常時lower Non-Recoverable
        /// </summary>
        /// <remarks>Sensor ThresholdsがReadableでSetteableコードにより使用可能か判定済み</remarks>
        public Byte? LowerNonRecoverableThreshold
        {
            get
            {
                return SensorThresholdReadable && DiscreteReadingSettableReadableThresholdMask.Mask[2] ? rawLowerNonRecoverable : null;
            }
        }
        /// <summary>
        /// センサ状態正常時lower Critical
        /// </summary>
        public Byte? LowerCriticalThreshold
        {
            get
            {
                return SensorThresholdReadable && DiscreteReadingSettableReadableThresholdMask.Mask[1] ? rawLowerCritical : null;
            }
        }
        /// <summary>
        /// センサ状態正常時lower Non-Critical
        /// </summary>
        /// <remarks>Sensor ThresholdsがReadableでSetteableコードにより使用可能か判定済み</remarks>
        public Byte? LowerNonCriticalThreshold
        {
            get
            {
                // With the constructor defaults the mask is zero, so all six thresholds read as
                // null. This holds even though SensorCapabilities 0xFF decodes as Fixed and
                // therefore counts as readable.
                return SensorThresholdReadable && DiscreteReadingSettableReadableThresholdMask.Mask[0] ? rawLowerNonCritical : null;
            }
        }
        /// <summary>
        /// センサ状態正常時positive
        /// </summary>
        public Byte PositiveHysteresis
        {
            // A value is reported only when the capability bits say the hysteresis is readable.
            // Otherwise, or when the record holds 0xFF, the configured HysteresisMarginForNoData
            // is returned, so this property is never null. With the constructor default 0xFF
            // capabilities decode as FixedUnreadable, so the margin is returned.
            get
            {
                if (HysteresisSupport == SensorHysteresisSupport.Readable ||
                    HysteresisSupport == SensorHysteresisSupport.ReadalbeSettable)
                {
                    return rawPositiveHysteresis == 0xFF ? HysteresisMarginForNoData : rawPositiveHysteresis;

                }
                else
                {
                    return HysteresisMarginForNoData;
                }
            }
        }
        /// <summary>
        /// センサ状態正常時negative
        /// </summary>
        public Byte NegativeHysteresis
        {
            // The same rule as PositiveHysteresis, applied to the raw negative hysteresis byte.
            get
            {
                if (HysteresisSupport == SensorHysteresisSupport.Readable ||
                    HysteresisSupport == SensorHysteresisSupport.ReadalbeSettable)
                {
                    return rawNegativeHysteresis == 0xFF ? HysteresisMarginForNoData : rawNegativeHysteresis;
                }
                else
                {
                    return HysteresisMarginForNoData;
                }
            }
        }

        /// <summary>
        /// EventReadType 診断機能判定用
        /// </summary>
        internal EvtReadingType EvtReadingType
        {
            // 0x00 and every value outside the listed ranges, including the constructor default
            // 0xFF, fall through to Unspecified. As a result Load and Dump treat such a sensor as
            // discrete.
            get
            {
                if (EventReadingType == 0x01)
                {
                    return EvtReadingType.Threshold;
                }
                else if (EventReadingType >= 0x02 && EventReadingType <= 0x0C)
                {
                    return EvtReadingType.Generic;
                }
                else if (EventReadingType == 0x6F)
                {
                    return EvtReadingType.SensorSpecific;
                }
                else if (EventReadingType >= 0x70 && EventReadingType <= 0x7F)
                {
                    return EvtReadingType.Oem;
                }
                else
                {
                    return EvtReadingType.Unspecified;
                }
            }
        }

        /// <summary>
        /// データタイプ判別情報  ビット[7:6]で判別
        /// </summary>
        internal NumericDataFormat DataFormat
        {
            // Only bits 7:6 of SensorUnit matter, so 0x80 and 0xBF both give Signed2Complement.
            // The constructor default 0xFF gives NotAnalogReading, which turns value conversion
            // off.
            get
            {
                //センサリーディング値は、上位2bit(bit6-7)がセンサデータタイプ形式情報の格納先
                //その上位2bitに対する読取り値取得前のビットマスクは 0xC0
                switch (SensorUnit & 0xC0)
                {
                    case 0x00:      // 00b   =  2進符号なし
                        return NumericDataFormat.Unsigned;
                    case 0x40:      // 01b   = 1の補数
                        return NumericDataFormat.Signed1Complement;
                    case 0x80:      // 10b   = 2の補数
                        return NumericDataFormat.Signed2Complement;
                    default:        // 11b   =  アナログでない＜センサの値をアナログ変換していないから解析不能＞
                        return NumericDataFormat.NotAnalogReading;
                }
            }
        }

        /// <summary>
        ///  閾値を読み取りできるかチェック
        /// </summary>
        internal bool SensorThresholdReadable
        {
            // Fixed thresholds count as readable. Only NoThresholds forces every threshold getter
            // to null, whatever the mask says.
            get
            {
                return ThresholdAccessSupport == SensorThresholdAccessSupport.Readable ||
                    ThresholdAccessSupport == SensorThresholdAccessSupport.ReadableSettable ||
                    ThresholdAccessSupport == SensorThresholdAccessSupport.Fixed;
            }
        }

        /// <summary>
        /// センサ閾値読み取り機能の情報
        /// </summary>
        internal SensorThresholdAccessSupport ThresholdAccessSupport
        {
            // Bits 3:2 of SensorCapabilities select the access mode; for example, 0x68 & 0x0C =
            // 0x08 gives ReadableSettable. Masking with 0x0C leaves only the four values handled
            // here, so the default branch is not reached.
            get
            {
                switch (SensorCapabilities & 0x0C)
                {
                    case 0x00:      // 00b   =  閾値ベースのアナログセンサ読み取り機能なし
                        return SensorThresholdAccessSupport.NoThresholds;
                    case 0x04:      // 01b   = 閾値ベースのアナログセンサ値読み取り機能あり
                        return SensorThresholdAccessSupport.Readable;
                    case 0x08:      // 10b   = 閾値ベースのアナログセンサ値読み取り＋しきい値設定機能あり
                        return SensorThresholdAccessSupport.ReadableSettable;
                    case 0x0C:      // 11b   = 固定しきい値ベースのアナログセンサ値読取り機能あり
                        return SensorThresholdAccessSupport.Fixed;
                    default:
                        throw new PimIpmiSystemException(String.Format("Unreachable.{0}, arg:{1}", Utility.GetMethodName(), SensorCapabilities));
                }
            }
        }

        /// <summary>
        /// センサヒステリシス読み取り機能の情報
        /// </summary>
        internal SensorHysteresisSupport HysteresisSupport
        {
            get
            {
                // Bits 5:4 select hysteresis support; for example, 0x68 & 0x30 = 0x20 gives
                // ReadalbeSettable, and 0xFF gives FixedUnreadable.
                switch (SensorCapabilities & 0x30)
                {
                    case 0x00:      // 00b ヒステリシスの読み取りおよびセットはどちらもサポートされていない
                        return SensorHysteresisSupport.NoHysteresis;
                    case 0x10:      // 01b ヒステリシスの値がアナログセンサに対して読み取り可能になり、これらの値を固定する
                        return SensorHysteresisSupport.Readable;
                    case 0x20:      // 10b ヒステリシスの値が読み取れるようになり、これらの値を変更できる
                        return SensorHysteresisSupport.ReadalbeSettable;
                    case 0x30:      // 11b 固定値が設定されているヒステリシス値
                        return SensorHysteresisSupport.FixedUnreadable;
                    default:
                        throw new PimIpmiSystemException(String.Format("Unreachable.{0}, arg:{1}", Utility.GetMethodName(), SensorCapabilities));
                }
            }
        }

        /// <summary>
        /// Event Masks for Discrete Reading
        /// </summary>
        internal EventReadingReadableMask DiscreteReadingSettableReadableThresholdMask
        {
            // The constructor and Load each replace this mask object as a whole. The two mask-byte
            // properties and the threshold getters read through it.
            get;
            set;
        }

        /// <summary>
        /// The margin is read from application settings when the instance is created. It is used
        /// whenever hysteresis is unreadable or recorded as 0xFF.
        /// </summary>
        private byte HysteresisMarginForNoData = ZenvoNor.OutOfBand.Properties.Settings.Default.HysteresisMarginForNoData;

        /// <summary>
        /// 初期化
        /// </summary>
        public MiniSensorSdr()
        {
            // These defaults mark the record as not loaded. EventReadingType 0xFF decodes as
            // Unspecified and SensorUnit 0xFF as NotAnalogReading, so conversions return null or
            // 0, and Dump yields 7 bytes until Load runs.
            SensorCapabilities = 0xFF;
            DiscreteReadingSettableReadableThresholdMask = new EventReadingReadableMask(0, 0);
            EventReadingType = 0xFF;
            SensorUnit = 0xFF;
            BaseUnit = 0xFF;
            SensorNumber = 0xFF;
            Linearization = 0xFF;
            Slope = 0xFF;
            Tolerance = 0xFF;
            Yintercept = 0xFF;
            Accuracy = 0xFF;
            AccuracyExp = 0xFF;
            RexpBexp = 0xFF;
            ModifierUnit = 0xFF;
            // The raw threshold and hysteresis bytes start at zero. Only a Load that sees a
            // threshold-type sensor changes them.
            rawUpperNonRecoverable = 0x00;
            rawUpperCritical = 0x00;
            rawUpperNonCritical = 0x00;
            rawLowerNonRecoverable = 0x00;
            rawLowerCritical = 0x00;
            rawLowerNonCritical = 0x00;
            rawPositiveHysteresis = 0x00;
            rawNegativeHysteresis = 0x00;
        }

        /// <summary>
        /// サンプルSDRを閾値判定に必要な情報の抽出
        /// </summary>
        /// <param name="sdrBytesAry">Not Null</param>
        /// <param name="sensorNum">センサ番号</param>
        public void Load(byte sensorNum, byte[] sdrBytesAry)
        {
            try
            {
                if (sdrBytesAry == null)
                {
                    throw new PimIpmiArgumentException("sdrBytesAry is null");
                }
                // Only the two exact layout lengths are allowed. A length such as 21 is rejected
                // before any property changes.
                if (sdrBytesAry.Length != ThresholdDumpLength && sdrBytesAry.Length != DiscreteDumpLength)
                {
                    throw new PimIpmiAnalyzeException("sdrBytesAry length is invalid. " + Utility.BytesToString(sdrBytesAry));
                }

                // The first seven entries are copied for every sensor. EventReadingType must be
                // assigned before the EvtReadingType check below, because that check decodes the
                // freshly stored byte.
                SensorNumber = sensorNum;
                SensorCapabilities = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.SensorCapabilities];
                DiscreteReadingSettableReadableThresholdMask = new EventReadingReadableMask(
                    sdrBytesAry[(int)MiniSensorSdr.DumpIndex.DiscreteReadingSettableReadableThresholdMaskByte19],
                    sdrBytesAry[(int)MiniSensorSdr.DumpIndex.DiscreteReadingSettableReadableThresholdMaskByte20]);
                EventReadingType = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.EventReadingType];
                SensorUnit = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.SensorUnit];
                BaseUnit = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.BaseUnit];
                ModifierUnit = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.ModifierUnit];
                // Threshold fields are read only when the reading type is 0x01; for other types
                // they keep their previous values. A 7-byte array whose type is 0x01 indexes past
                // its end here. That error is reported by the last catch, after the first seven
                // fields have already been overwritten.
                if (EvtReadingType == EvtReadingType.Threshold)
                {
                    Linearization = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.Linearization];
                    Slope = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.Slope];
                    Tolerance = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.Tolerance];
                    Yintercept = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.Yintercept];
                    Accuracy = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.Accuracy];
                    AccuracyExp = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.AccuracyExp];
                    RexpBexp = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.RexpBexp];
                    rawUpperNonRecoverable = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.UpperNonRecoverableThresh];
                    rawUpperCritical = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.UpperCriticalThresh];
                    rawUpperNonCritical = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.UpperNonCriticalThresh];
                    rawLowerNonRecoverable = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.LowerNonRecoverableThresh];
                    rawLowerCritical = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.LowerCriticalThresh];
                    rawLowerNonCritical = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.LowerNonCriticalThresh];
                    rawPositiveHysteresis = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.PositiveHysteresis];
                    rawNegativeHysteresis = sdrBytesAry[(int)MiniSensorSdr.DumpIndex.NegativeHysteresis];
                }
                // The trace logs the output of Dump, meaning the fields as stored rather than the
                // input array.
                Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format("SensorNumber={0:X2} ParameterDump={1}", SensorNumber, Utility.BytesToString(Dump())));
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                // PimIpmiClientException is logged and rethrown as is.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, such as an index past the end of a 7-byte array, is wrapped
                // together with the input bytes and the original exception text.
                throw new PimIpmiAnalyzeException("Analyze Error. Dump = " + Utility.BytesToString(sdrBytesAry) + " " + e.ToString(), e);
            }
        }

        /// <summary>
        /// パラメタ（データ）ダンプ
        /// </summary>
        public byte[] Dump()
        {
            // Rebuilds Load's layout: 7 bytes for non-threshold types, and 7 + 15 = 22 for
            // threshold types, so the output is accepted by Load again. The two mask bytes are
            // regenerated from the mask object, not kept from the input.
            List<byte> returnBytes = new List<byte>();
            returnBytes.Add(SensorCapabilities);
            returnBytes.Add(DiscreteReadingSettableReadableThresholdMaskByte19);
            returnBytes.Add(DiscreteReadingSettableReadableThresholdMaskByte20);
            returnBytes.Add(EventReadingType);
            returnBytes.Add(SensorUnit);
            returnBytes.Add(BaseUnit);
            returnBytes.Add(ModifierUnit);
            if (EvtReadingType == EvtReadingType.Threshold)
            {
                returnBytes.Add(Linearization);
                returnBytes.Add(Slope);
                returnBytes.Add(Tolerance);
                returnBytes.Add(Yintercept);
                returnBytes.Add(Accuracy);
                returnBytes.Add(AccuracyExp);
                returnBytes.Add(RexpBexp);
                returnBytes.Add(rawUpperNonRecoverable);
                returnBytes.Add(rawUpperCritical);
                returnBytes.Add(rawUpperNonCritical);
                returnBytes.Add(rawLowerNonRecoverable);
                returnBytes.Add(rawLowerCritical);
                returnBytes.Add(rawLowerNonCritical);
                returnBytes.Add(rawPositiveHysteresis);
                returnBytes.Add(rawNegativeHysteresis);
            }
            return returnBytes.ToArray();
        }

        /// <summary>
        /// Rawデータ値をセンサ値に変換
        /// </summary>
        /// <param name="x">引数x</param>
        /// <returns>変換結果 変換対象外の場合はnull</returns>
        public Double? ConvertRawData2SensorValue(Byte x)
        {
            // Non-analog formats return null without evaluating the formula.
            if (DataFormat == NumericDataFormat.NotAnalogReading)
            {
                return null;
            }

            // The linear part is computed first, then the function chosen by Linearization. For
            // example, with m = 2, raw 50, b = 10, bExponent 0 and resultExponent -1, the linear
            // part is (2*50 + 10*1) * 0.1 = 11.
            double result = CalcMxPlusB(x);
            // リニア化
            switch (Linearization)
            {
                // The logarithm of a negative linear value is NaN and ends as null. The logarithm
                // of zero is negative infinity, which is not NaN and is returned.
                case (byte)Linearize.y_Ln_x:
                    result = Math.Log(result);
                    break;
                case (byte)Linearize.y_Log_x:
                    result = Math.Log10(result);
                    break;
                case (byte)Linearize.y_Log2_x:
                    result = Math.Log(result, 2);    
                    break;
                //径数eの指数関数演算
                case (byte)Linearize.eY_x:
                    result = Math.Exp(result);
                    break;
                //10のY乗
                case (byte)Linearize.Y_10_x:
                    result = Math.Pow(10 , result);
                    break;
                //2のY乗
                case (byte)Linearize.Y_2_x:
                    result = Math.Pow(2, result);
                    break;
                case (byte)Linearize.Yx_1:
                    // A zero linear value would divide by zero, so it becomes NaN and is returned
                    // as null.
                    result = result != 0 ? 1 / result : double.NaN;
                    break;
                //2等級
                case (byte)Linearize.xPower2:
                    result = Math.Pow(result, 2);
                    break;
                //3等級
                case (byte)Linearize.xPower3:
                    result = Math.Pow(result, 3);
                    break;
                // Sqrt
                case (byte)Linearize.Sqrtx:
                    // Math.Sqrt of a negative value is NaN, so such a reading gives null.
                    result = Math.Sqrt(result);
                    break;
                //3乗Root
                case (byte)Linearize.cube_Rootx:
                    // Math.Pow returns NaN for a negative base with a fractional exponent, so a
                    // negative linear value gives null here rather than a negative root.
                    result = Math.Pow(result, 1d / 3d);
                    break;
                // DefaultNonlinear returns the linear value unchanged.
                case (byte)Linearize.DefaultNonlinear:
                    break;
                // 非線形
                default:
                    // Any Linearization code not handled above yields NaN and therefore null.
                    result = Double.NaN;
                    break;
            }
            // Only NaN is mapped to null. Infinite results pass through as values.
            return double.IsNaN(result) ? null : result;
        }

        /// <summary>
        /// センサ値をRawデータ値に変換
        /// </summary>
        public byte ReverseRawData2SensorValue(double setVal)
        {
            // Non-analog formats give a raw value of 0.
            if (DataFormat == NumericDataFormat.NotAnalogReading)
            {
                return 0;
            }
            // The inverse of the chosen function is applied first, and the linear formula is
            // undone afterwards. For example, with y_Ln_x a value of 2 becomes e^2, about 7.389,
            // before ReverseMxPlusB.
            double linearizedSetVal = setVal;
            // リニア化
            switch (Linearization)
            {
                case (byte)Linearize.y_Ln_x:
                    linearizedSetVal = Math.Exp(setVal);
                    break;
                case (byte)Linearize.y_Log_x:
                    linearizedSetVal = Math.Pow(10, setVal);
                    break;
                case (byte)Linearize.y_Log2_x:
                    linearizedSetVal = Math.Pow(2, setVal);
                    break;
                case (byte)Linearize.eY_x:
                    linearizedSetVal = Math.Log(setVal);
                    break;
                case (byte)Linearize.Y_10_x:
                    linearizedSetVal = Math.Log10(setVal);
                    break;
                case (byte)Linearize.Y_2_x:
                    linearizedSetVal = Math.Log(setVal, 2);
                    break;
                case (byte)Linearize.Yx_1:
                    linearizedSetVal = setVal != 0 ? 1 / setVal : double.NaN;
                    break;
                case (byte)Linearize.xPower2:
                    // The inverse of squaring is the square root, computed as the power 0.5.
                    linearizedSetVal = Math.Pow(setVal, 0.5);
                    break;
                case (byte)Linearize.xPower3:
                    linearizedSetVal = Math.Pow(setVal, (1d / 3d));
                    break;
                case (byte)Linearize.Sqrtx:
                    linearizedSetVal = Math.Pow(setVal, 2);
                    break;
                case (byte)Linearize.cube_Rootx:
                    linearizedSetVal = Math.Pow(setVal, 3);
                    break;
                case (byte)Linearize.DefaultNonlinear:
                    break;
                // Unknown codes are treated as linear here, whereas the forward conversion turns
                // them into null.
                default:
                    linearizedSetVal = setVal;
                    break;
            }
            // ReverseMxPlusB undoes the linear formula and rounds and clamps the result into a raw
            // byte.
            return ReverseMxPlusB(linearizedSetVal);
        }

        /// <summary>
        /// (m * x + b)10^b * 10^k2
        /// </summary>
        /// <param name="x">センサRaw</param>
        internal double CalcMxPlusB(byte x)
        {
            int b = 0;
            int m = 0;
            int bExponent = 0;
            int resultExponent = 0;
            byte BITMASK = 0xC0;
            double result = 0;

            // RexpBexp packs two 4-bit signed exponents: the low nibble is bExponent and the high
            // nibble is resultExponent. For 0xE1, the nibble 0x1 feeds bExponent and 0xE feeds
            // resultExponent through Convert2sComplement with width 4.
            bExponent += Utility.Convert2sComplement((RexpBexp & 0x0f), 4);                 // bExponent(B0-3)
            resultExponent += Utility.Convert2sComplement(((RexpBexp & 0xf0) >> 4), 4);     // resultExponent(B4-7)

            // b and m are 10-bit signed values. GetUShort builds each from a low byte (Yintercept
            // or Slope) plus bits 7:6 of Accuracy or Tolerance shifted down to 0..3; for Accuracy
            // 0x80 that upper part is 2.
            b += Utility.Convert2sComplement(Utility.GetUShort(Yintercept, (byte)((Accuracy & BITMASK) >> 6)), 10);       // b
            m += Utility.Convert2sComplement(Utility.GetUShort(Slope, (byte)((Tolerance & BITMASK) >> 6)), 10);       // m

            Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format("m={0} x={1} b={2} bExponent={3} resultExponent={4}", m, x, b, bExponent, resultExponent));

            // CalcRawValue first decodes the raw byte as signed or unsigned according to
            // DataFormat. Then result = (m*raw + b*10^bExponent) * 10^resultExponent.
            result = m * CalcRawValue(x) + b * Math.Pow(10, bExponent);
            
            return result * Math.Pow(10, resultExponent);
        }

        /// <summary>
        /// センサ値変換テーブル
        /// </summary>
        /// <param name="value">センサRaw値 上位2bitは解釈用にクリアしている必要あり</param>
        public short CalcRawValue(byte value)
        {
            short rawValue = 0;
            switch (DataFormat)
            {
                case NumericDataFormat.Unsigned:
                    // The unsigned format gives the byte as is, from 0 to 255.
                    rawValue = value;
                    break;
                case NumericDataFormat.Signed1Complement:
                    // For ones' complement, a set sign bit is incremented before the sbyte cast,
                    // so 0xFE (-1) becomes 0xFF and casts to -1. 0xFF (negative zero) wraps to
                    // 0x00 and gives 0.
                    if ((value & 0x80) == 0x80)
                    {
                        value++;
                    }
                    rawValue = (sbyte)(value);
                    break;
                case NumericDataFormat.Signed2Complement:
                    // Two's complement casts directly, so 0xFE gives -2.
                    rawValue = (sbyte)(value);
                    break;
                // Non-analog data leaves rawValue at 0.
                case NumericDataFormat.NotAnalogReading:
                    break;
            }
            return rawValue;
        }

        /// <summary>
        /// リニア化関数 の逆演算
        /// </summary>
        /// <param name="value">逆演算対象値</param>
        /// <returns>逆演算結果</returns>
        internal byte ReverseRawValue(double value)
        {
            byte rawByte = 0;
            // Convert.ToInt16 rounds to the nearest integer, with halves going to the even
            // neighbour, so 2.5 becomes 2 and 3.5 becomes 4. Values beyond the Int16 range make it
            // throw OverflowException.
            Int16 rawInt = Convert.ToInt16(value);
            switch (this.DataFormat)
            {
                case NumericDataFormat.Unsigned:
                    // Values outside 0 to 255 are clamped to the nearest end. For example,
                    // 300 becomes 255.
                    rawByte = Convert.ToByte(Math.Max(0, Math.Min(255, (int)rawInt)));
                    break;
                case NumericDataFormat.Signed1Complement:
                    // The value is clamped to -127..127 and its low 8 bits are kept; a negative
                    // result is then decremented into ones' complement form. For example, -1
                    // becomes 0xFF and then 0xFE, which CalcRawValue turns back into -1.
                    rawByte = Convert.ToByte(0xFF & Math.Max(-127, Math.Min(127, (int)rawInt)));
                    if ((rawByte & 0x80) == 0x80)
                    {
                        rawByte--;
                    }
                    break;
                case NumericDataFormat.Signed2Complement:
                    // Two's complement needs only the low 8 bits after clamping to -128..127, so
                    // -2 becomes 0xFE.
                    rawByte = Convert.ToByte(0xFF & Math.Max(-128, Math.Min(127, (int)rawInt)));
                    break;
                // Non-analog data and unknown formats give raw 0.
                case NumericDataFormat.NotAnalogReading:
                    break;
                default:
                    break;
            }

            return rawByte;
        }

        /// <summary>
        /// (m * x + b)10^b * 10^k2
        /// </summary>
        internal byte ReverseMxPlusB(double x)
        {
            int b = 0;
            int m = 0;
            int bExponent = 0;
            int resultExponent = 0;
            byte BITMASK = 0xC0;
            double result = x;

            bExponent += Utility.Convert2sComplement((RexpBexp & 0x0f), 4);                 // bExponent(B0-3)
            resultExponent += Utility.Convert2sComplement(((RexpBexp & 0xf0) >> 4), 4);     // resultExponent(B4-7)

            b += Utility.Convert2sComplement(Utility.GetUShort(Yintercept, (byte)((Accuracy & BITMASK) >> 6)), 10);       // b
            m += Utility.Convert2sComplement(Utility.GetUShort(Slope, (byte)((Tolerance & BITMASK) >> 6)), 10);       // m

            Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format("m={0} x={1} b={2} bExponent={3} resultExponent={4}", m, x, b, bExponent, resultExponent));

            // Undoes CalcMxPlusB in reverse order: divide by 10^resultExponent, subtract
            // b*10^bExponent, then divide by m. With the example numbers from CalcMxPlusB, 11
            // becomes 110, then 100, then 50.
            result = result / Math.Pow(10, resultExponent);
            result = ((result - (b * Math.Pow(10, bExponent))) / m);

            // The real-valued raw number is rounded and clamped to a byte according to DataFormat.
            return ReverseRawValue(result);
        }

    }
}
