/*
 * Decodes the threshold and rearm values of a full sensor record into sensor units. The
 * constructor checks for a length of 48 to 64 bytes, logs the ID string and sensor number, and
 * then runs AnalyzeResponseData. That method reads the six raw threshold bytes at 0x24 to 0x29,
 * converts each one through MiniSensorSdr, and derives a rearm value from each using the
 * hysteresis bytes at 0x2A and 0x2B. Only thresholds whose readable bit is set get a value, and
 * the rest stay null. The public getters round the stored values with Utility.ToHalfAdjust, using
 * the digit count from the settings.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    public class SdrType1Info : SdrType1and2InfoBase
    {
        /// <summary>
        /// The ID string starts at offset 0x2F (47), which the minimum length of 48 covers.
        /// </summary>
        public override string IdString { get { return Utility.GetIpmiEncodeString(ByteBuff.Array, 0x2F); } }

        /// <summary>
        /// Returns null when the threshold was not read, and otherwise the stored value passed
        /// through ToHalfAdjust with halfAdjustDigits. The other eleven threshold and rearm getters
        /// follow the same pattern.
        /// </summary>
        public double? UpperNonRecoverableThreshold
        {
            get
            {
                if (this.upperNonRecoverableThreshold != null)
                {
                    return Utility.ToHalfAdjust((double)this.upperNonRecoverableThreshold, this.halfAdjustDigits);
                }
                else
                {
                    return null;
                }
            }
        }
        
        public double? UpperCriticalThreshold
        {
            get
            {
                if (this.upperCriticalThreshold != null)
                {
                    return Utility.ToHalfAdjust((double)this.upperCriticalThreshold, this.halfAdjustDigits);
                }
                else
                {
                    return null;
                }
            }
        }
        
        public double? UpperNonCriticalThreshold
        {
            get
            {
                if (this.upperNonCriticalThreshold != null)
                {
                    return Utility.ToHalfAdjust((double)this.upperNonCriticalThreshold, this.halfAdjustDigits);
                }
                else
                {
                    return null;
                }
            }
        }
        
        public double? LowerNonCriticalThreshold
        {
            get
            {
                if (this.lowerNonCriticalThreshold != null)
                {
                    return Utility.ToHalfAdjust((double)this.lowerNonCriticalThreshold, this.halfAdjustDigits);
                }
                else
                {
                    return null;
                }
            }
        }
        
        public double? LowerCriticalThreshold
        {
            get
            {
                if (this.lowerCriticalThreshold != null)
                {
                    return Utility.ToHalfAdjust((double)this.lowerCriticalThreshold, this.halfAdjustDigits);
                }
                else
                {
                    return null;
                }
            }
        }
        
        public double? LowerNonRecoverableThreshold
        {
            get
            {
                if (this.lowerNonRecoverableThreshold != null)
                {
                    return Utility.ToHalfAdjust((double)this.lowerNonRecoverableThreshold, this.halfAdjustDigits);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Each rearm value was derived in AnalyzeResponseData from its threshold byte and one
        /// hysteresis byte, and is null when that threshold was not read.
        /// </summary>
        public double? UpperCriticalRearm
        {
            get
            {
                if (upperCriticalRearm == null)
                {
                    return null;
                }

                return Utility.ToHalfAdjust((double)upperCriticalRearm, this.halfAdjustDigits);
            }

        }
           
        public double? UpperNonCriticalRearm
        {
            get
            {
                if (upperNonCriticalRearm == null)
                {
                    return null;
                }

                return Utility.ToHalfAdjust((double)upperNonCriticalRearm, this.halfAdjustDigits);
            }
        }
        
        public double? LowerCriticalRearm
        {
            get
            {
                if (lowerCriticalRearm == null)
                {
                    return null;
                }

                return Utility.ToHalfAdjust((double)lowerCriticalRearm, this.halfAdjustDigits);
            }
        }
        
        public double? LowerNonCriticalRearm
        {
            get
            {
                if (lowerNonCriticalRearm == null)
                {
                    return null;
                }

                return Utility.ToHalfAdjust((double)lowerNonCriticalRearm, this.halfAdjustDigits);
            }
        }
        
        public double? UpperNonRecoverableRearm
        {
            get
            {
                if (upperNonRecoverableRearm == null)
                {
                    return null;
                }

                return Utility.ToHalfAdjust((double)upperNonRecoverableRearm, this.halfAdjustDigits);
            }
        }
        
        public double? LowerNonRecoverableRearm
        {
            get
            {
                if (lowerNonRecoverableRearm == null)
                {
                    return null;
                }

                return Utility.ToHalfAdjust((double)lowerNonRecoverableRearm, this.halfAdjustDigits);
            }
        }        
        #region Private 変数

        /// <summary>
        /// These backing fields are filled once, by AnalyzeResponseData during construction, and
        /// are stored unrounded; rounding happens on each get.
        /// </summary>
        private double? upperNonRecoverableThreshold = null;
        
        private double? upperCriticalThreshold = null;
        
        private double? upperNonCriticalThreshold = null;
        
        private double? lowerNonCriticalThreshold = null;
        
        private double? lowerCriticalThreshold = null;
        
        private double? lowerNonRecoverableThreshold = null;
        
        private double? upperCriticalRearm = null;
        
        private double? upperNonCriticalRearm = null;
        
        private double? lowerCriticalRearm = null;
        
        private double? lowerNonCriticalRearm = null;
        
        private double? upperNonRecoverableRearm = null;
        
        private double? lowerNonRecoverableRearm = null;

        /// <summary>
        /// The value is read from the application settings each time an instance is created.
        /// </summary>
        private int halfAdjustDigits = Properties.Settings.Default.HalfAdjustDigits;

        #endregion

        public SdrType1Info(byte[] dumpData)
            : base(dumpData)
        {
            // This check runs only after the base constructors have parsed the header, masks and
            // conversion fields.
            if (ByteBuff.Length < 48 || ByteBuff.Length > 64)
            {
                throw new PimIpmiAnalyzeException("Invalid Data Length. Length = " + ByteBuff.Length);
            }
            
            Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format("SdrType1 IdString={0} SensorNumber={1:X2} RecordID={2:X4}", IdString, RecordKey.SensorNumber, this.RecordId));

            // This call must follow the base constructors, because it reads the MiniSensorSdr and
            // the readable-threshold mask that they build.
            AnalyzeResponseData(dumpData);

        }

        /// <summary>
        /// Fills the twelve backing fields. Any exception, including the one the MiniSensorSdr
        /// getter throws when no sensor data was built, is rethrown as PimIpmiAnalyzeException with
        /// the original as its inner exception.
        /// </summary>
        private void AnalyzeResponseData(byte[] dump)
        {
            try
            {
                // Both arrays have six slots, indexed by ArrayIndex and ArrayIndex2, which share
                // one order: lower non-recoverable is 0 and upper non-recoverable is 5. A slot
                // stays null unless its threshold is readable.
                double?[] upperThresholdRaw = new double?[(int)ArrayIndex.UpperNonRecoverable + 1];
                double?[] upperThresholdReArmRaw = new double?[(int)ArrayIndex2.UpperNonRecoverableRearm + 1];

                // When the sensor reports its thresholds as not readable, no threshold byte is
                // read and all twelve fields end up null.
                if (this.MiniSensorSdr.SensorThresholdReadable)
                {
                    // The bit positions come from ReadableThresholdMask, where lower non-critical
                    // is 0, lower critical is 1 and lower non-recoverable is 2. That order differs
                    // from ArrayIndex, so the two enums cannot be swapped.
                    if (this.DiscreteReadingSettableReadableThresholdMask.Mask[(int)EventReadingReadableMask.ReadableThresholdMask.LowerNonRecoverable])
                    {
                        upperThresholdRaw[(int)ArrayIndex.LowerNonRecoverable] = this.MiniSensorSdr.ConvertRawData2SensorValue(ByteBuff.UnpackByte(0x27));
                        // A lower rearm adds the hysteresis byte at 0x2B plus one to the raw
                        // threshold before conversion. For example, raw 100 with hysteresis 2
                        // converts raw 103; the sum is cast back to byte.
                        upperThresholdReArmRaw[(int)ArrayIndex2.LowerNonRecoverableRearm] = this.MiniSensorSdr.ConvertRawData2SensorValue((byte)(ByteBuff.UnpackByte(0x27) + ByteBuff.UnpackByte(0x2B) + 1));
                    }

                    if (this.DiscreteReadingSettableReadableThresholdMask.Mask[(int)EventReadingReadableMask.ReadableThresholdMask.LowerCritical])
                    {
                        upperThresholdRaw[(int)ArrayIndex.LowerCritical] = this.MiniSensorSdr.ConvertRawData2SensorValue(ByteBuff.UnpackByte(0x28));
                        upperThresholdReArmRaw[(int)ArrayIndex2.LowerCriticalRearm] = this.MiniSensorSdr.ConvertRawData2SensorValue((byte)(ByteBuff.UnpackByte(0x28) + ByteBuff.UnpackByte(0x2B) + 1));    
                    }

                    if (this.DiscreteReadingSettableReadableThresholdMask.Mask[(int)EventReadingReadableMask.ReadableThresholdMask.LowerNonCritical])
                    {
                        upperThresholdRaw[(int)ArrayIndex.LowerNonCritical] = this.MiniSensorSdr.ConvertRawData2SensorValue(ByteBuff.UnpackByte(0x29));
                        upperThresholdReArmRaw[(int)ArrayIndex2.LowerNonCriticalRearm] = this.MiniSensorSdr.ConvertRawData2SensorValue((byte)(ByteBuff.UnpackByte(0x29) + ByteBuff.UnpackByte(0x2B) + 1));    
                    }

                    if (this.DiscreteReadingSettableReadableThresholdMask.Mask[(int)EventReadingReadableMask.ReadableThresholdMask.UpperNonCritical])
                    {
                        upperThresholdRaw[(int)ArrayIndex.UpperNonCritical] = this.MiniSensorSdr.ConvertRawData2SensorValue(ByteBuff.UnpackByte(0x26));
                        // An upper rearm subtracts the hysteresis byte at 0x2A and one more. For
                        // example, raw 200 with hysteresis 2 converts raw 197.
                        upperThresholdReArmRaw[(int)ArrayIndex2.UpperNonCriticalRearm] = this.MiniSensorSdr.ConvertRawData2SensorValue((byte)(ByteBuff.UnpackByte(0x26) - ByteBuff.UnpackByte(0x2A) - 1));    
                    }

                    if (this.DiscreteReadingSettableReadableThresholdMask.Mask[(int)EventReadingReadableMask.ReadableThresholdMask.UpperCritical])
                    {
                        upperThresholdRaw[(int)ArrayIndex.UpperCritical] = this.MiniSensorSdr.ConvertRawData2SensorValue(ByteBuff.UnpackByte(0x25));
                        upperThresholdReArmRaw[(int)ArrayIndex2.UpperCriticalRearm] = this.MiniSensorSdr.ConvertRawData2SensorValue((byte)(ByteBuff.UnpackByte(0x25) - ByteBuff.UnpackByte(0x2A) - 1));
                    }

                    if (this.DiscreteReadingSettableReadableThresholdMask.Mask[(int)EventReadingReadableMask.ReadableThresholdMask.UpperNonRecoverable])
                    {
                        upperThresholdRaw[(int)ArrayIndex.UpperNonRecoverable] = this.MiniSensorSdr.ConvertRawData2SensorValue(ByteBuff.UnpackByte(0x24));
                        upperThresholdReArmRaw[(int)ArrayIndex2.UpperNonRecoverableRearm] = this.MiniSensorSdr.ConvertRawData2SensorValue((byte)(ByteBuff.UnpackByte(0x24) - ByteBuff.UnpackByte(0x2A) - 1));    
                    }

                    // When Linearization equals 0x07, both arrays are reversed. Slot 0 then holds
                    // the value computed from the upper non-recoverable byte, which is stored
                    // below as the lower non-recoverable threshold, so the upper and lower sets
                    // trade places.
                    if (this.MiniSensorSdr.Linearization == 0x07)
                    {
                        Array.Reverse(upperThresholdRaw);
                        Array.Reverse(upperThresholdReArmRaw);
                    }
                }

                // The literal indices here match ArrayIndex, but after a reversal they no longer
                // match the names used while the arrays were filled.
                this.lowerNonRecoverableThreshold = upperThresholdRaw[0];
                this.lowerCriticalThreshold = upperThresholdRaw[1];
                this.lowerNonCriticalThreshold = upperThresholdRaw[2];
                this.upperNonCriticalThreshold = upperThresholdRaw[3];
                this.upperCriticalThreshold = upperThresholdRaw[4];
                this.upperNonRecoverableThreshold = upperThresholdRaw[5];

                this.upperNonRecoverableRearm = upperThresholdReArmRaw[5];
                this.upperCriticalRearm = upperThresholdReArmRaw[4];
                this.upperNonCriticalRearm = upperThresholdReArmRaw[3];
                this.lowerCriticalRearm = upperThresholdReArmRaw[1];
                this.lowerNonCriticalRearm = upperThresholdReArmRaw[2];
                this.lowerNonRecoverableRearm = upperThresholdReArmRaw[0];
            }
            catch (Exception e)
            {
                // The message embeds the full text of the original exception.
                throw new PimIpmiAnalyzeException("Analyze Error. " + e.ToString(), e);
            }
        }

        /// <summary>
        /// Defines the slot order of the threshold array, and its UpperNonRecoverable + 1 sets the
        /// array size.
        /// </summary>
        internal enum ArrayIndex
        {
            LowerNonRecoverable = 0,
            LowerCritical = 1,
            LowerNonCritical = 2,
            UpperNonCritical = 3,
            UpperCritical = 4,
            UpperNonRecoverable = 5,
        }

        /// <summary>
        /// Defines the same order for the rearm array; keeping both enums aligned keeps the fixed
        /// indices in the assignments correct.
        /// </summary>
        internal enum ArrayIndex2
        {
            LowerNonRecoverableRearm = 0,
            LowerCriticalRearm = 1,
            LowerNonCriticalRearm = 2,
            UpperNonCriticalRearm = 3,
            UpperCriticalRearm = 4,
            UpperNonRecoverableRearm = 5,
        }

    }
}
