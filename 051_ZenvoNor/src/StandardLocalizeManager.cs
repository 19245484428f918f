/*
 * Turns sensor readings, SEL entries and PET entries into display strings looked up in an embedded
 * resource table for one fixed culture. The translator's dictionary supplies a 32-bit event ID
 * whose four bytes (assert state, sensor type, event reading type and offset) select a resource
 * key. An ID of zero goes down the OEM path, which prints raw bytes in hex after a localized
 * prefix. All text lookups go through GetStringFromResource, which logs and returns a
 * caller-supplied fallback when a key or the resource file is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Collections;
using PvmLogWrapper;
using ZenvoNor.Model;
using System.Net.NetworkInformation;

namespace ZenvoNor
{
    internal class StandardLocalizeManager : ILocalizeManager
    {
        private const string StandardResourceName = "ZenvoNor.Globalization.StandardResource";

        private const string OEMSensorCategoryKey = "SensorCategoryOEM";

        //OEM
        private const string OEMEventKey = "Message:SpecificOEM";

        private const string OEMRecordKey = "SelRecordTypeOEM";

        private readonly ResourceManager standardResourceManager;
        /// <summary>
        /// Only English is listed, so the constructor replaces any culture whose two-letter
        /// language is not "en" with FailOverCulture.
        /// </summary>
        private readonly CultureInfo[] SupportedCultures = new[] { new CultureInfo("en") };
        private readonly CultureInfo culture;
        private readonly CultureInfo FailOverCulture = new CultureInfo("en");

        internal StandardLocalizeManager(CultureInfo culture)
        {
            if (culture != null)
            {
                this.culture = culture;
            }
            else
            {
                this.culture = CultureInfo.CurrentCulture;
            }

            // Matching is by two-letter language only: "en-GB" is kept as given, while "ja-JP" or
            // the invariant culture becomes "en".
            if (!Array.Exists(SupportedCultures, ci => { if (this.culture.TwoLetterISOLanguageName == ci.TwoLetterISOLanguageName) { return true; } return false; }))
            {
                this.culture = FailOverCulture;
            }

            // Resources are read from the executing assembly under the fixed base name. A missing
            // resource surfaces later as MissingManifestResourceException, which
            // GetStringFromResource catches.
            this.standardResourceManager = new ResourceManager(StandardResourceName, Assembly.GetExecutingAssembly());
        }

        /* ************************************
                ILocalizableManagerから継承
            ***************************************/

        public Dictionary<string, string> GetSensorValue(Sensor sensor)
        {
            Dictionary<string, string> response = new Dictionary<string, string>();

            // When EventReading is 1, the six thresholds and the current reading are formatted as
            // numbers with units. Any other value takes the state-bit branch, which leaves the
            // thresholds blank.
            if (sensor.EventReading == 1)
            {
                // F2 rounds to two decimals using the thread's current culture rather than
                // this.culture, so 3.14159 becomes "3.14", or "3,14" under a comma-decimal
                // culture.
                Func<double, string> DoubleToStringFormatter = (double num) => { return string.Format("{0:F2}", num); };
                // An Unknown unit yields an empty unit string, so values then end in a lone
                // trailing space, as in "3.14 ".
                string UnitString = " " + GetSensorUnitString(sensor);

                // A null value shows as "---" with no unit.
                Action<double?, string> setConvertedStringByKey = (num, key) =>
                    {
                        if (num.HasValue)
                        {
                            response[key] = DoubleToStringFormatter(num.Value) + UnitString;
                        }
                        else
                        {
                            response[key] = "---";
                        }
                    };
                setConvertedStringByKey(sensor.LowCriticalDecimal, "LowCritical");
                setConvertedStringByKey(sensor.NonLowCriticalDecimal, "NonLowCritical");
                setConvertedStringByKey(sensor.UpperCriticalDecimal, "UpperCritical");
                setConvertedStringByKey(sensor.NonUpperCriticalDecimal, "NonUpperCritical");
                setConvertedStringByKey(sensor.ReadingValueDecimal, "Current");
                setConvertedStringByKey(sensor.UpperNonRecoverableDecimal, "UpperNonRecoverable");
                setConvertedStringByKey(sensor.LowerNonRecoverableDecimal, "LowNonRecoverable");
            }
            else
            {
                response["LowCritical"] = "";
                response["NonLowCritical"] = "";
                response["UpperCritical"] = "";
                response["NonUpperCritical"] = "";
                response["UpperNonRecoverable"] = "";
                response["LowNonRecoverable"] = "";
                if (sensor.ReadingStateData == null)
                {
                    response["Current"] = "---";
                }
                else if ((sensor.ReadingStateData & 0x7fff) == 0x0000)
                {
                    response["Current"] = "Normal";
                }
                else
                {
                    List<string> strs = new List<string>();

                    List<uint> evidlist = EventIdTranslator.GetEventIDList(sensor);

                    // When the translator returns exactly one ID and it is zero, each set bit
                    // index among the low 15 bits is printed as an OEM event byte instead. For a
                    // state of 0x0005, bits 0 and 2 give the OEM prefix followed by "00" and "02",
                    // joined by a comma.
                    if (evidlist.Count == 1 && evidlist[0] == 0)
                    {
                        BitArray ba = new BitArray(new int[] { (int)(sensor.ReadingStateData & 0x7fff) });
                        for (int i = 0; i < ba.Count; i++)
                        {
                            if (ba.Get(i))
                            {
                                strs.Add(GetOEMEventMessage(new byte[] { (byte)i }));
                            }
                        }
                    }
                    else
                    {
                        foreach (uint evid in evidlist)
                        {
                            strs.Add(GetEventIDMessage(evid, SensorStatus.Unknown)["EventString"]);
                        }
                    }
                    // An empty ID list leaves strs empty, so Current becomes an empty string.
                    response["Current"] = string.Join(",", strs.ToArray());
                }
            }
            return response;
        }

        public string GetSensorCategoryName(SensorGroup group)
        {
            return GetSensorCategoryName(group.SensorTypeByte);
        }

        public Dictionary<string, string> GetSELMessage(SELEntry sel)
        {
            Dictionary<string, object> eventid = EventIdTranslator.GetEventID(sel);
            // The OEM builder is wrapped in a lambda so that it runs only when GetMessage finds an
            // event ID of zero.
            Func<Dictionary<string, string>> GetOemMessageMethod = () => { return GetOEMSELMessage(sel); };

            return GetMessage(eventid, sel.Inverse, GetOemMessageMethod);
        }

        public Dictionary<string, string> GetPETMessage(PETEntry pet)
        {
            Dictionary<string, object> eventid = EventIdTranslator.GetEventID(pet);
            Func<Dictionary<string, string>> GetOemMessageMethod = () => { return GetOEMPETMessage(pet); };

            return GetMessage(eventid, pet.Inverse, GetOemMessageMethod);
        }

        /* ************************************
                ローカルメソッド
            ***************************************/

        internal Dictionary<string, string> GetEventIDMessage(uint eventId, SensorStatus level)
        {
            Dictionary<string, string> convertedMessage = new Dictionary<string, string>();

            // Splits the ID into bytes from the top down: 0x01020304 gives assert state 0x01,
            // sensor type 0x02, event reading type 0x03 and offset 0x04.
            byte assertState = (byte)((eventId >> 24) & 0xff);
            byte sensorType = (byte)((eventId >> 16) & 0xff);
            byte eventReadingType = (byte)((eventId >> 8) & 0xff);
            byte offset = (byte)(eventId & 0xff);

            convertedMessage["CategoryName"] = GetSensorCategoryName(sensorType);
            convertedMessage["Level"] = GetEventIdLevelString(level);
            convertedMessage["EventString"] = GetEventIDMessage(sensorType, eventReadingType, offset, assertState);

            return convertedMessage;
        }

        /// <summary>
        /// センサーの単位文字列を Sensor オブジェクトから取得する
        /// </summary>
        internal string GetSensorUnitString(Sensor sensor)
        {
            string sensorUnitString = "";
            // Unit names are keyed by two-digit decimal codes, so BaseUnitByte 5 looks up
            // "SensorUnit05"; a missing key gives "Unknown".
            string baseUnitName = GetStringFromResource(string.Format("SensorUnit{0:d2}", sensor.BaseUnitByte), "Unknown");
            string modifierUnitName = "";
            switch (sensor.SensorUnit)
            {
                case SensorUnitType.Unknown:
                    break;
                case SensorUnitType.NoModifier:
                    sensorUnitString = baseUnitName;
                    break;
                case SensorUnitType.DivideModifier:
                    modifierUnitName = GetStringFromResource(string.Format("SensorUnit{0:d2}", sensor.ModifierUnitByte), "Unknown");
                    sensorUnitString = baseUnitName + " / " + modifierUnitName;
                    break;
                case SensorUnitType.TimesModifier:
                    modifierUnitName = GetStringFromResource(string.Format("SensorUnit{0:d2}", sensor.ModifierUnitByte), "Unknown");
                    sensorUnitString = baseUnitName + " * " + modifierUnitName;
                    break;
                // Percentage ignores the base unit and uses its own key, falling back to "%".
                case SensorUnitType.Percentage:
                    sensorUnitString = GetStringFromResource(string.Format("SensorUnit_{0}", sensor.SensorUnit.ToString()), "%");
                    break;
                case SensorUnitType.PerMicros:
                case SensorUnitType.PerMs:
                case SensorUnitType.PerS:
                case SensorUnitType.PerMinute:
                case SensorUnitType.PerHour:
                case SensorUnitType.PerDay:
                    // Rate units append the per-time text after a space, so PerS appends the text
                    // of "SensorUnit_PerS" to the base unit name.
                    modifierUnitName = GetStringFromResource(string.Format("SensorUnit_{0}", sensor.SensorUnit.ToString()), "Unknown");
                    sensorUnitString = baseUnitName + " " + modifierUnitName;
                    break;
            }

            return sensorUnitString;
        }

        /// <summary>
        /// イベントIDの各要素からイベントメッセージを返す処理
        /// </summary>
        /// <param name="sensorType">センサータイプ</param>
        /// <param name="eventReadingType">イベントリーディングタイプ</param>
        /// <param name="offset">オフセット</param>
        /// <param name="assertState">アサート状態</param>
        /// <returns>イベントメッセージ</returns>
        internal string GetEventIDMessage(byte sensorType, byte eventReadingType, byte offset, byte assertState)
        {
            string ret = null;
            // The hex form of the ID serves both as the fallback text and as the return value for
            // unsupported reading types, as in "0x01020304".
            string eventId = string.Format("0x{0:X8}", ((assertState << 24) + (sensorType << 16) + (eventReadingType << 8) + offset));

            string key = null;
            // Reading types 0x01-0x0C use generic keys built from reading type and offset, and
            // 0x6F uses a key built from sensor type and offset. The suffix is A when assertState
            // is 0 and D otherwise, so 0x01020304 looks up "Message:Generic0304D".
            if (1 <= eventReadingType && eventReadingType <= 0x0c)
            {
                key = string.Format("Message:Generic{0:X2}{1:X2}{2}", eventReadingType, offset, assertState == 0 ? "A" : "D");
            }
            else if (eventReadingType == 0x6f)
            {
                key = string.Format("Message:Specific{0:X2}{1:X2}{2}", sensorType, offset, assertState == 0 ? "A" : "D");
            }
            else
            {
                //OEM以外は想定外のタイプ
                if (eventReadingType < 0x70 || 0x7f < eventReadingType)
                {
                    LogWriter.Warning(Utility.GetMethodName(), string.Format("Unexpected EvnetType EventID :{0}", eventId));
                }
                return eventId;
            }
            ret = GetStringFromResource(key, eventId);
            // Getting back exactly the fallback is treated as a missing message and logged again
            // here with the event ID. This is in addition to the missing-key warning from
            // GetStringFromResource.
            if (ret.Equals(eventId))
            {
                LogWriter.Warning(Utility.GetMethodName(), string.Format("Unexpected EventID:{0}", eventId));
            }
            return ret;
        }

        internal string GetSensorCategoryName(byte sensorType)
        {
            string ret = "";
            //OEM
            if (0xc0 <= sensorType && sensorType <= 0xff)
            {
                ret = GetOEMSensorCategoryName(sensorType);
            }
            else
            {
                //インプリメントはセンサクラスごとに違うため、センサの種別共通のカテゴリ名のみを使う
                string key = string.Format("SensorCategory{0:X2}", sensorType);
                // Types 0x2D-0xBF share the "SensorCategory00" key. For example, 0x05 looks up
                // "SensorCategory05" and falls back to "Reserved".
                if (0x2d <= sensorType && sensorType <= 0xbf)
                {
                    key = "SensorCategory00"; //reserved
                }
                string reserved = "Reserved";
                ret = GetStringFromResource(key, reserved);
            }
            return ret;
        }

        /// <summary>
        /// Virtual so that a subclass can replace the OEM category text; the default appends the
        /// type as two hex digits to the resource prefix.
        /// </summary>
        protected virtual string GetOEMSensorCategoryName(byte sensorType)
        {
            string ret = GetStringFromResource(OEMSensorCategoryKey, "SensorCategoryOEM:");
            ret += string.Format("{0:X2}", sensorType);
            return ret;
        }

        internal Dictionary<string, string> GetMessage(Dictionary<string, object> eventid, bool inverse, Func<Dictionary<string, string>> GetOemMessageMethod)
        {
            Dictionary<string, string> convertedMessage = CreateFaultTolerantDictionary();
            // The casts unbox, so the translator's dictionary must hold uint values under EVENTID
            // and InverseEVENTID, and a missing key throws. An ID of zero goes to the OEM builder;
            // otherwise inverse picks which ID and level pair is translated.
            if ((uint)eventid["EVENTID"] == 0)
            {
                convertedMessage = GetOemMessageMethod();
            }
            else if (!inverse)
            {
                convertedMessage = GetEventIDMessage((uint)eventid["EVENTID"], (SensorStatus)eventid["LEVEL"]);
            }
            else
            {
                convertedMessage = GetEventIDMessage((uint)eventid["InverseEVENTID"], (SensorStatus)eventid["InverseLEVEL"]);
            }
            return convertedMessage;
        }

        //OEM
        protected Dictionary<string, string> GetOEMSELMessage(SELEntry sel)
        {
            Dictionary<string, string> converedMessage = CreateFaultTolerantDictionary();
            string message = "";
            // Record type 0x02 prints the event data bytes. Types 0xC0-0xFF print the OEM data
            // after the record prefix, as in "OEM Record:01-A0" when the key is missing. Anything
            // else becomes "Unknown" with a warning.
            if (sel.SelRecordType == 0x02)
            {
                message = GetOEMEventMessage(sel.EventData);
            }
            else if (0xC0 <= sel.SelRecordType && sel.SelRecordType <= 0xFF)
            {
                //OEM
                message = GetStringFromResource(OEMRecordKey, "OEM Record:");
                message += BitConverter.ToString(sel.OemData);
            }
            else
            {
                LogWriter.Warning(Utility.GetMethodName(), string.Format("Unexpected SEL Record Type:{0}", sel.SelRecordType));
                message = "Unknown";
            }

            converedMessage["EventString"] = message;
            // OEM entries always get the Unknown level text, whatever the entry holds.
            converedMessage["Level"] = GetEventIdLevelString(SensorStatus.Unknown);
            converedMessage["CategoryName"] = GetSensorCategoryName(sel.SensorType);

            return converedMessage;
        }

        //OEM
        protected Dictionary<string, string> GetOEMPETMessage(PETEntry pet)
        {
            Dictionary<string, string> converedMessage = CreateFaultTolerantDictionary();
            // Only the single event offset byte is shown, so offset 3 gives the prefix followed by
            // "03".
            string message = GetOEMEventMessage(new byte[] { pet.EventOffset });

            converedMessage["EventString"] = message;
            converedMessage["Level"] = GetEventIdLevelString(SensorStatus.Unknown);
            converedMessage["CategoryName"] = GetSensorCategoryName(pet.SensorType);

            return converedMessage;
        }

        //OEM
        private string GetOEMEventMessage(byte[] eventData)
        {
            if (eventData == null)
            {
                return "Unknown";
            }

            string message = "";

            message = GetStringFromResource(OEMEventKey, "OEM Event:");

            // BitConverter renders bytes as hyphen-separated uppercase hex, so {0x12, 0xAB}
            // appends "12-AB"; an empty array appends nothing.
            message += BitConverter.ToString(eventData);
            return message;
        }

        private string GetEventIdLevelString(SensorStatus level)
        {
            // Keys take the form "Level:Unknown", using the enum member name.
            return GetStringFromResource(string.Format("Level:{0}", level), "Unknown");
        }

        private string GetStringFromResource(string key, string failover)
        {
            string ret = null;
            try
            {
                ret = standardResourceManager.GetString(key, culture);
                // GetString returns null for a key absent from every culture fallback; that case
                // is logged and replaced by the caller's failover.
                if (ret == null)
                {
                    LogWriter.Warning(Utility.GetMethodName(), string.Format("Resouce Not Found: Key = {0}", key));
                    ret = failover;
                }
            }
            catch (MissingManifestResourceException ex)
            {
                // A missing resource file is also replaced by failover, so callers get text either
                // way.
                LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), ex);
                //フォールバックする。
                ret = failover;
            }
            return ret;
        }

        private Dictionary<string, string> CreateFaultTolerantDictionary()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Presets the three keys that callers read, so indexing a result for these keys can't
            // throw KeyNotFoundException.
            dic["CategoryName"] = "";
            dic["Level"] = "";
            dic["EventString"] = "";

            return dic;
        }
 

    }

}
