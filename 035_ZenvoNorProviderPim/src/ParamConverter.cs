/*
 * Wraps a single value and converts it to a string, a number or one of several enums through
 * implicit conversion operators, so callers can assign the wrapper directly to a typed variable.
 * Every operator maps null to a fallback value instead of throwing, and most also treat DBNull
 * that way. The enum conversions share one order: a dedicated source enum is mapped case by case,
 * a string is parsed by member name, and anything else is turned into an int or byte and accepted
 * only if it matches a defined member. The numeric step reuses the int and byte operators, so
 * their Convert exceptions can surface from the enum conversions too.
 */
using System;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Provider.Pim
{
    /// <summary>
    /// Pim向け型変換用クラス
    /// </summary>
    class ParamConverter
    {
        /// <summary>値</summary>
        private object value;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value">値</param>
        /// <remarks>値をプロパティにセットする</remarks>
        public ParamConverter(object value)
        {
            // Stored as given, including null; nothing is converted until an operator runs.
            this.value = value;
        }

        /// <summary>
        /// NULLチェック関数
        /// </summary>
        /// <param name="obj">チェック対象</param>
        /// <returns></returns>
        public static bool IsNull(object obj)
        {
            // 文字列の判定に一部使用されているため、EmptyValueのチェックは行わない
            return ((obj == null || obj is DBNull));
        }

        /// <summary>
        /// 暗黙的に文字列型に変換(ToString相当)
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        public static implicit operator string( ParamConverter param )
        {
            // Null and DBNull become an empty string rather than throwing.
            if (ParamConverter.IsNull(param.value))
            {
                return "";
            }

            // Enums are written as their numeric value, e.g. a member whose underlying value is 2
            // becomes "2", whereas ToString below gives the member name.
            if (param.value is Enum)
            {
                return Convert.ToInt32(param.value).ToString();
            }

            return param.value.ToString();
        }

        /// <summary>
        /// 暗黙的にByte型に変換(IntをByte型に強制キャスト相当)
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        public static implicit operator byte(ParamConverter param)
        {
            if (ParamConverter.IsNull(param.value))
            {
                // Null or DBNull reads as 0.
                return 0;
            }

            // Convert.ToByte throws OverflowException outside 0 to 255 (e.g. an int 300) and
            // FormatException for a non-numeric string; neither is caught here.
            return Convert.ToByte(param.value);
        }

        /// <summary>
        /// 暗黙的にInt型に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        public static implicit operator int(ParamConverter param)
        {
            if (ParamConverter.IsNull(param.value))
            {
                // Null or DBNull reads as 0, which the enum operators below then test like any
                // other number.
                return 0;
            }

            // Convert.ToInt32 accepts enums, numeric strings and other numeric types; a
            // non-numeric string such as "abc" throws FormatException.
            return Convert.ToInt32(param.value);
        }

        /// <summary>
        /// 暗黙的にPowerStatus(SPCommon)型に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        /// <remarks>文字列はEnumにパースする、数値はEnumに丸めて返す。</remarks>
        public static implicit operator PowerStatus(ParamConverter param)
        {
            if (ParamConverter.IsNull(param.value))
            {
                return PowerStatus.Unknown;
            }

            // Only On and Off of Power are mapped directly; any other Power member falls through
            // to the numeric check below with its underlying value.
            if (param.value is Power)
            {
                switch ((Power)param.value)
                {
                    case Power.Power_On:   return PowerStatus.On;
                    case Power.Power_Off:  return PowerStatus.Off;
                }
            }

            if (param.value is string)
            {
                // Enum.IsDefined with a string matches member names exactly and case-sensitively,
                // so a numeric string like "1" is not matched here and goes to the int path
                // instead.
                if (Enum.IsDefined(typeof(PowerStatus), param.value))
                {
                    // param.ToString returns the wrapped string itself, which IsDefined has just
                    // confirmed names a member.
                    return (PowerStatus)Enum.Parse(typeof(PowerStatus), param.ToString());
                }
            }

            // Uses the int operator above: e.g. 1 is returned only if PowerStatus defines that
            // value, otherwise Unknown; an unmatched non-numeric string makes Convert.ToInt32
            // throw here.
            int value = (int)param;
            
            if (Enum.IsDefined(typeof(PowerStatus), value))
            {
                return (PowerStatus)value;
            }

            return PowerStatus.Unknown;
        }

        /// <summary>
        /// 暗黙的にDLevel(SPCommon)型に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        /// <remarks>文字列ベースでEnumをパースした結果を返す、数値の場合はEnumに丸めて返す。</remarks>
        public static implicit operator DLevel(ParamConverter param)
        {
            if (ParamConverter.IsNull(param.value))
            {
                return DLevel.Trace;
            }

            if (param.value is EventHistoryLevel)
            {
                // Error and Critical both map to DLevel.Error; an EventHistoryLevel member not
                // listed falls through to the numeric check below.
                switch ((int)(EventHistoryLevel)param.value)
                {
                    case (int)EventHistoryLevel.Error:
                    case (int)EventHistoryLevel.Critical:               return DLevel.Error;
                    case (int)EventHistoryLevel.Warming:                return DLevel.Warning;
                    case (int)EventHistoryLevel.Info:                   return DLevel.Infomation;
                    case (int)EventHistoryLevel.Normal:                 return DLevel.Trace;
                    case (int)EventHistoryLevel.Detail:                 return DLevel.Detail;
                }
            }

            if (param.value is string)
            {
                if (Enum.IsDefined(typeof(DLevel), param.value))
                {
                    return (DLevel)Enum.Parse(typeof(DLevel), param.ToString());
                }
            }

            // Numbers outside DLevel's defined values fall back to Trace, the same result as null.
            int value = (int)param;
            
            if (Enum.IsDefined(typeof(DLevel), value))
            {
                return (DLevel)value;
            }

            return DLevel.Trace;
        }

        /// <summary>
        /// 暗黙的にAssertStateType(SPCommon)方に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        /// <remarks>文字列ベースでEnumをパースした結果を返す、数値の場合はEnumに丸めて返す。</remarks>
        public static implicit operator AssertStateType(ParamConverter param)
        {
            if (ParamConverter.IsNull(param.value))
            {
                return AssertStateType.Unknown;
            }

            if (param.value is string)
            {
                if (Enum.IsDefined(typeof(AssertStateType), param.value))
                {
                    return (AssertStateType)Enum.Parse(typeof(AssertStateType), param.ToString());
                }
            }

            // Same numeric fallback as the other enum operators: defined values are cast, anything
            // else becomes Unknown.
            int value = (int)param;

            if (Enum.IsDefined(typeof(AssertStateType), value))
            {
                return (AssertStateType)value;
            }

            return AssertStateType.Unknown;
        }

        /// <summary>
        /// 暗黙的にSensorUnitType(SPCommon)型に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        /// <remarks>文字列ベースでEnumをパースした結果を返す、数値の場合はEnumに丸めて返す。</remarks>
        public static implicit operator SensorUnitType(ParamConverter param)
        {
            // Null相当
            if (ParamConverter.IsNull(param.value))
            {
                return SensorUnitType.None;
            }

            if (param.value is string)
            {
                if (Enum.IsDefined(typeof(SensorUnitType), param.value))
                {
                    return (SensorUnitType)Enum.Parse(typeof(SensorUnitType), param.ToString());
                }
            }

            // Goes through the byte operator, so a value above 255 throws OverflowException here
            // rather than ending as None.
            byte value = (byte)param;

            // Checks run in order and the first match wins, so bits 1 and 2 take priority over bit
            // 0, which takes priority over bits 3 to 5: 0x05 gives Volts, 0x03 gives Degrees_C,
            // 0x01 gives RPM, 0x10 gives Watts; bits 6 and 7 are never examined.
            if ((value & 0x06) ==  4)  return SensorUnitType.Volts;
            if ((value & 0x06) ==  2)  return SensorUnitType.Degrees_C;
            if ((value & 0x01) ==  1)  return SensorUnitType.RPM;
            if ((value & 0x38) == 48)  return SensorUnitType.Unspecified17h;
            if ((value & 0x38) == 40)  return SensorUnitType.Unspecified16h;
            if ((value & 0x38) == 32)  return SensorUnitType.Unspecified15h;
            if ((value & 0x38) == 24)  return SensorUnitType.Joule;
            if ((value & 0x38) == 16)  return SensorUnitType.Watts;
            if ((value & 0x38) ==  8)  return SensorUnitType.Amps;
            // Reached only when bits 1 and 2 are both clear or both set, bit 0 is clear, and bits
            // 3 to 5 are all clear or all set; e.g. 0x00 and 0x06 both return here.
            if ((value & 0x06) ==  0
            || (value & 0x38) ==  0)   return SensorUnitType.DefaultForSDRPSalertMailBox;

            // Reached only when bits 1 to 5 are all set and bit 0 is clear, e.g. 0x3E.
            return SensorUnitType.None;
        }

        /// <summary>
        /// 暗黙的に文字列型変換（ToString相当）
        /// </summary>
        /// <returns></returns>
        /// <remarks>ToStringで文字列として返す</remarks>
        public override string ToString()
        {
            // Requires a non-null value, and an enum yields its member name here rather than the
            // number the string operator produces.
            return value.ToString();
        }

        /// <summary>
        /// 暗黙的にHardwarePartsState(SPCommon)型に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        public static implicit operator HardwarePartsState(ParamConverter param)
        {
            // Null相当
            if (param.value == null)
            {
                return HardwarePartsState.UnKnown;
            }

            // Only a SensorStatus value is mapped; DBNull or any other type, including a plain
            // int, ends at UnKnown.
            if (param.value is SensorStatus)
            {
                switch ((SensorStatus)param.value)
                {
                    case SensorStatus.FAILED:     return HardwarePartsState.Failed;
                    case SensorStatus.DEGRADED:   return HardwarePartsState.Degraded;
                    case SensorStatus.OK:         return HardwarePartsState.Normal;
                    default:                      return HardwarePartsState.UnKnown;
                }
            }

            return HardwarePartsState.UnKnown;
        }

        /// <summary>
        /// 暗黙的にHardwarePartsStatusName(SPCommon)型に変換
        /// </summary>
        /// <param name="param">変換対象</param>
        /// <returns></returns>
        public static implicit operator HardwarePartsStatusName(ParamConverter param)
        {
            // Null相当
            if (param.value == null)
            {
                return HardwarePartsStatusName.Unknown;
            }

            // Requires a boxed byte: an int or other numeric type holding the same number fails
            // this type test and returns Unknown.
            if (param.value is byte)
            {
                // Codes 0x01 to 0x2C map one-to-one to names; 0x00 and 0x2D to 0xBF end as
                // Unknown, and 0xC0 to 0xFF become Peculiar.
                switch ((byte)param.value)
                {
                    case 0x01:  return HardwarePartsStatusName.Temperature;
                    case 0x02:  return HardwarePartsStatusName.Voltage;
                    case 0x03:  return HardwarePartsStatusName.Current;
                    case 0x04:  return HardwarePartsStatusName.Fan;
                    case 0x05:  return HardwarePartsStatusName.PhysicalSecurity;
                    case 0x06:  return HardwarePartsStatusName.PlatformSecurityViolationAttempt;
                    case 0x07:  return HardwarePartsStatusName.Processor;
                    case 0x08:  return HardwarePartsStatusName.PowerSupply;
                    case 0x09:  return HardwarePartsStatusName.PowerUnit;
                    case 0x0A:  return HardwarePartsStatusName.CoolingDevice;
                    case 0x0B:  return HardwarePartsStatusName.OtherUnits_based;
                    case 0x0C:  return HardwarePartsStatusName.Memory;
                    case 0x0D:  return HardwarePartsStatusName.DriveSlotBay;
                    case 0x0E:  return HardwarePartsStatusName.PostMemoryResize;
                    case 0x0F:  return HardwarePartsStatusName.SystemFirmwareProgress;
                    case 0x10:  return HardwarePartsStatusName.EventLoggingDisabled;
                    case 0x11:  return HardwarePartsStatusName.Watchdog1;
                    case 0x12:  return HardwarePartsStatusName.SystemEvent;
                    case 0x13:  return HardwarePartsStatusName.CriticalInterrupt;
                    case 0x14:  return HardwarePartsStatusName.ButtonSwith;
                    case 0x15:  return HardwarePartsStatusName.Module_Board;
                    case 0x16:  return HardwarePartsStatusName.MicrocontrollerCoprocessor;
                    case 0x17:  return HardwarePartsStatusName.AddinCard;
                    case 0x18:  return HardwarePartsStatusName.Chassis;
                    case 0x19:  return HardwarePartsStatusName.ChipSet;
                    case 0x1A:  return HardwarePartsStatusName.OtherFRU;
                    case 0x1B:  return HardwarePartsStatusName.CableInterconnect;
                    case 0x1C:  return HardwarePartsStatusName.Terminator;
                    case 0x1D:  return HardwarePartsStatusName.SystemBootInitiated;
                    case 0x1E:  return HardwarePartsStatusName.BootError;
                    case 0x1F:  return HardwarePartsStatusName.OperatingSystemBoot;
                    case 0x20:  return HardwarePartsStatusName.OperatingSystemStop;
                    case 0x21:  return HardwarePartsStatusName.SlotConnector;
                    case 0x22:  return HardwarePartsStatusName.SystemACPIPowerState;
                    case 0x23:  return HardwarePartsStatusName.Watchdog2;
                    case 0x24:  return HardwarePartsStatusName.PlatformAlert;
                    case 0x25:  return HardwarePartsStatusName.EntityPresence;
                    case 0x26:  return HardwarePartsStatusName.MonitorASIC_IC;
                    case 0x27:  return HardwarePartsStatusName.LAN;
                    case 0x28:  return HardwarePartsStatusName.ManagementSubsystemHealth;
                    case 0x29:  return HardwarePartsStatusName.Battery;
                    case 0x2A:  return HardwarePartsStatusName.SessionAudit;
                    case 0x2B:  return HardwarePartsStatusName.VersionChange;
                    case 0x2C:  return HardwarePartsStatusName.FRUState;
                    default:
                        // OEM固有(0xC0～0xFF)
                        if ((byte)param.value >= 0xC0)
                        {
                            return HardwarePartsStatusName.Peculiar;
                        }
                        // Codes below 0xC0 leave the switch and return Unknown below.
                        break;
                }

                return HardwarePartsStatusName.Unknown;
            }

            return HardwarePartsStatusName.Unknown;
        }
    }
}
