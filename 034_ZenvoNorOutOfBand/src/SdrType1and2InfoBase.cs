/*
 * Parses the fields shared by full and compact sensor records and builds the MiniSensorSdr used to
 * convert raw readings. The constructor reads the sensor capabilities, the three 16-bit masks at
 * 0x0E to 0x13 (each wrapped as an EventReadingReadableMask), and the unit bytes at 20 to 22. For
 * a threshold-based full sensor it also copies the conversion factors and raw thresholds at
 * offsets 23 to 43. EventReadingReadableMask splits two bytes into sixteen flags, least
 * significant byte first, and its nested enums give the bit index of each flag.
 */
using System;
using System.Collections;

namespace ZenvoNor.OutOfBand
{
    using System;

    public abstract class SdrType1and2InfoBase : SdrType1and2and3InfoBase
    {
        #region プロパティ

        internal EventReadingReadableMask AssertionEventLowerThrsholdMask { get; set; }

        internal EventReadingReadableMask DeassertionEventUpperThresholdMask { get; set; }

        internal EventReadingReadableMask DiscreteReadingSettableReadableThresholdMask { get; set; }

        public Byte SensorUnit1 { get { return MiniSensorSdr.SensorUnit; } }

        public Byte BaseUnit { get { return MiniSensorSdr.BaseUnit; } }

        public Byte ModifierUnit { get { return MiniSensorSdr.ModifierUnit; } }

        /// <summary>
        /// Throws PimIpmiAnalyzeException when no MiniSensorSdr has been built, rather than
        /// returning null.
        /// </summary>
        public MiniSensorSdr MiniSensorSdr
        {
            get
            {
                if (_miniSdr == null)
                {
                    throw new PimIpmiAnalyzeException("MiniSensorSdr is null. Analyze Error");
                }

                return _miniSdr;
            }
        }
        
        /// <summary>
        /// This field is assigned early in the constructor; the unit getters above and the
        /// threshold code in SdrType1Info all read through it.
        /// </summary>
        protected MiniSensorSdr _miniSdr;

        public override byte SensorType
        {
            // Offsets 12 and 13 hold the sensor type and event reading type for full and compact
            // records; SdrType3Info uses 0x0A and 0x0B instead.
            get { return ByteBuff.UnpackByte(12); }
        }

        public override byte EventReadingType
        {
            get { return ByteBuff.UnpackByte(13);}
        }

        #endregion プロパティ

        public SdrType1and2InfoBase(byte[] dump)
            : base(dump)
        {
            try
            {
                // Twenty-three bytes reach the last unit byte at offset 22.
                if (this.ByteBuff.Length < 23)
                {
                    throw new PimIpmiAnalyzeException(@"Invalid Data Length. Length = " + ByteBuff.Length);
                }

                _miniSdr = new MiniSensorSdr();
                // SensorNumber comes from RecordKey, which the SdrType1and2and3InfoBase
                // constructor has already set.
                _miniSdr.SensorNumber = SensorNumber;
                _miniSdr.SensorCapabilities = ByteBuff.UnpackByte(11);
                // The EventReadingType override here reads byte 13 from ByteBuff, which the base
                // constructor has already wrapped.
                _miniSdr.EventReadingType = EventReadingType;

                AssertionEventLowerThrsholdMask = new EventReadingReadableMask(ByteBuff.UnpackByte(0x0E), ByteBuff.UnpackByte(0x0F));

                DeassertionEventUpperThresholdMask = new EventReadingReadableMask(ByteBuff.UnpackByte(0x10), ByteBuff.UnpackByte(0x11));

                DiscreteReadingSettableReadableThresholdMask = new EventReadingReadableMask(ByteBuff.UnpackByte(0x12), ByteBuff.UnpackByte(0x13));
                // The same mask instance is shared with MiniSensorSdr.
                _miniSdr.DiscreteReadingSettableReadableThresholdMask = DiscreteReadingSettableReadableThresholdMask;

                Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format(@"AssertionEventMask={0:X4},DeassertionEventMask={1:X4},DiscreteReadingMask={2:X4}",
                    AssertionEventLowerThrsholdMask.MaskValue, DeassertionEventUpperThresholdMask.MaskValue, DiscreteReadingSettableReadableThresholdMask.MaskValue));

                _miniSdr.SensorUnit = ByteBuff.UnpackByte(20);
                _miniSdr.BaseUnit = ByteBuff.UnpackByte(21);
                _miniSdr.ModifierUnit = ByteBuff.UnpackByte(22);

                // Only full records of threshold sensors get conversion data; compact or discrete
                // sensors leave these MiniSensorSdr fields at their defaults.
                if (_miniSdr.EvtReadingType == EvtReadingType.Threshold && RecordType == SdrRecordType.FullSensor)
                {

                    _miniSdr.Linearization = ByteBuff.UnpackByte(23);
                    _miniSdr.Slope = ByteBuff.UnpackByte(24);
                    _miniSdr.Tolerance = ByteBuff.UnpackByte(25);
                    _miniSdr.Yintercept = ByteBuff.UnpackByte(26);
                    _miniSdr.Accuracy = ByteBuff.UnpackByte(27);
                    _miniSdr.AccuracyExp = ByteBuff.UnpackByte(28);
                    _miniSdr.RexpBexp = ByteBuff.UnpackByte(29);
                    // The raw thresholds are stored upper first at 36 to 38 and lower at 39 to 41,
                    // followed by the positive and negative hysteresis at 42 and 43. SdrType1Info
                    // reads the same offsets, written in hex.
                    _miniSdr.rawUpperNonRecoverable = ByteBuff.UnpackByte(36);
                    _miniSdr.rawUpperCritical = ByteBuff.UnpackByte(37);
                    _miniSdr.rawUpperNonCritical = ByteBuff.UnpackByte(38);
                    _miniSdr.rawLowerNonRecoverable = ByteBuff.UnpackByte(39);
                    _miniSdr.rawLowerCritical = ByteBuff.UnpackByte(40);
                    _miniSdr.rawLowerNonCritical = ByteBuff.UnpackByte(41);
                    _miniSdr.rawPositiveHysteresis = ByteBuff.UnpackByte(42);
                    _miniSdr.rawNegativeHysteresis = ByteBuff.UnpackByte(43);
                }
            }
            catch (Exception e)
            {
                // This also wraps the length error thrown above, so callers receive that error
                // nested as the InnerException.
                throw new PimIpmiAnalyzeException("Analyze Error. " + e.ToString(), e);
            }
        }
    }

    /// <summary>
    /// Splits a two-byte mask into sixteen flags. Bit 0 of lsByte becomes Mask[0] and bit 0 of
    /// msByte becomes Mask[8], because BitArray numbers bits starting from the least significant
    /// bit of the first byte.
    /// </summary>
    internal class EventReadingReadableMask
    {
        internal bool[] Mask { get; set; }

        internal UInt16 MaskValue { get; set; }

        public EventReadingReadableMask(Byte lsByte, Byte msByte)
        {
            Mask = new bool[16]; 

            // The combined 16-bit value is kept for logging and for IsDisabled().
            MaskValue = Utility.GetUShort(lsByte, msByte);
            
            BitArray bits = new BitArray( new Byte[] { lsByte, msByte } );
            for (int i = 0; i < bits.Count; i++)
            {
                Mask[i] = bits[i];
            }
        }

        /// <summary>
        /// Returns true when none of the bit positions named by the values of enum type t is set;
        /// with ReadableThresholdMask, for example, it checks Mask[0] to Mask[5]. Any failure, such
        /// as passing a non-enum type, is rethrown as PimIpmiSystemException.
        /// </summary>
        public bool IsDisabled(Type t)
        {
            try
            {
                Array arr = Enum.GetValues(t);

                foreach (Object s in arr)
                {
                    if (Mask[(int)s])
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                throw new PimIpmiSystemException(e.ToString(), e);
            }
        }

        /// <summary>
        /// Returns true only when all sixteen bits are clear.
        /// </summary>
        public bool IsDisabled()
        {
            if (MaskValue == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region EventMask enum
        /// <summary>
        /// Bit positions into Mask: values 0 to 7 fall in lsByte and values 8 to 11 fall in bits 0
        /// to 3 of msByte.
        /// </summary>
        internal enum EventMask
        {
            UpperNonRecoverableGoingHighSupported = 11,
            UpperNonRecoverableGoingLowSupported = 10,
            UpperCriticalGoingHighSupported = 9,
            UpperCriticalGoingLowSupported = 8,
            UpperNonCriticalGoingHighSupported = 7,
            UpperNonCriticalGoingLowSupported = 6,
            LowerNonRecoverableGoingHighSupported = 5,
            LowerNonRecoverableGoingLowSupported = 4,
            LowerCriticalGoingHighSupported = 3,
            LowerCriticalGoingLowSupported = 2,
            LowerNonCriticalGoingHighSupported = 1,
            LowerNonCriticalGoingLowSupported = 0,
        }
        #endregion EventMask enum

        #region ReadableThresholdMask enum
        /// <summary>
        /// Positions 0 to 5 fall in the low byte, which is the byte at offset 0x12 for the
        /// readable-threshold mask.
        /// </summary>
        internal enum ReadableThresholdMask
        {
            UpperNonRecoverable = 5,
            UpperCritical = 4,
            UpperNonCritical = 3,
            LowerNonRecoverable = 2,
            LowerCritical = 1,
            LowerNonCritical = 0,
        }

        #endregion ReadableThresholdMask enum

        #region ReadingMask enum
        /// <summary>
        /// Positions 12 to 14 are bits 4 to 6 of the high byte.
        /// </summary>
        internal enum ReadingMask
        {
            NonRecoverableThresholdComparison = 14,
            CriticalThresholdComparison = 13,
            NonCriticalThresholdComparison = 12,
        }
        #endregion ReadingMask enum

        #region SettableThresholdMask enum
        /// <summary>
        /// Positions 8 to 13 are bits 0 to 5 of the high byte, which is the byte at offset 0x13 for
        /// that mask.
        /// </summary>
        internal enum SettableThresholdMask
        {
            UpperNonRecoverable = 13,
            UpperCritical = 12,
            UpperNonCritical = 11,
            LowerNonRecoverable = 10,
            LowerCritical = 9,
            LowerNonCritical = 8,
        }
        #endregion SettableThresholdMask enum
    }
}
