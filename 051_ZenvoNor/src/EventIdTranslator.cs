/*
 * Translates sensor event fields into event IDs and their attributes, using a table loaded from
 * SensorEventID.xml in the configuration directory. The table is read on first use into a static
 * dictionary keyed by a 32-bit code built from the assert state, sensor type, event type and
 * offset bytes. OEM sensor types (0xC0 and above) are folded to 0xFF in that code. The GetEventID
 * overloads unpack SEL and PET entries into those bytes and return a dictionary that starts with
 * defaults and is then filled from the matching entry and its reverse entry. GetEventIDList
 * expands a sensor's reading state bits into IDs without an assert byte.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor.Core;
using ZenvoNor.Model;

#endregion

namespace ZenvoNor
{
    public static class EventIdTranslator
    {
        #region FieldConstants

        // Dictionary Key
        // Event ID
        public const string EVENTID = "EVENTID";

        // Event Level
        public const string LEVEL = "LEVEL";

        // Event ID which is opposite each other.
        // Ex) FAN Normal and Abnormal
        public const string INVERSEEVENTID = "InverseEVENTID";

        // Event Level which is opposite each other.
        public const string INVERSELEVEL = "InverseLEVEL";

        /// <summary>
        /// Like the keys above, these name entries of the dictionary that eventIDTranslate returns;
        /// the Inverse keys hold the attributes of the reverse event.
        /// </summary>
        public const string ESMPROMANAGEDFLAG = "ESMPROManagedFlag";
        public const string ESMEVENTTYPE = "ESMEventType";
        public const string POWERCONTROLFLAG = "PowerControlFlag";
        public const string CATEGORY = "Category";
        public const string SURVEILLANCETYPE = "SurveillanceType";
        public const string SUBTYPE = "SubType";
        public const string INVERSEESMPROMANAGEDFLAG = "InverseESMPROManagedFlag";
        public const string INVERSEESMEVENTTYPE = "InverseESMEventType";
        public const string INVERSEPOWERCONTROLFLAG = "InversePowerControlFlag";
        public const string INVERSECATEGORY = "InverseCategory";
        public const string INVERSESURVEILLANCETYPE = "InverseSurveillanceType";
        public const string INVERSESUBTYPE = "InverseSubType";


        /// <summary>
        /// Zero is both the EVENTID default when no entry matches and the ReverseId value that
        /// means there is no reverse event.
        /// </summary>
        public const uint UNTRANSLATED = 0x00000000;

        #endregion FieldConstants

        private const string XMLFILENAME = "SensorEventID.xml";
        /// <summary>
        /// Replaces any OEM sensor type byte when building lookup keys.
        /// </summary>
        private const byte OEMSENSORTYPEBYTE = 0xFF;

        /// <summary>
        /// Stays null until initEventIdTable succeeds; the entry points load the table when it is
        /// null, so a failed load is retried on the next call.
        /// </summary>
        private static Dictionary<uint, EventEntry> eventIdTable = null;

        private static void initEventIdTable()
        {
            FileStream reader = null;
            try
            {
                string ConfDFilePath = Utility.GetConfDirectoryPath();

                // Opened read-only with read sharing, so other readers of the file are not
                // blocked.
                reader = new FileStream(Path.Combine(ConfDFilePath, XMLFILENAME), FileMode.Open, FileAccess.Read, FileShare.Read);

                XmlSerializer sr = new XmlSerializer(typeof (EventIdTable));
                EventIdTable xe = (EventIdTable) sr.Deserialize(reader);
                eventIdTable = xe.GetEventIdTable();
            }
            catch( Exception ex )
            {
                // Errors are logged and rethrown, which leaves eventIdTable null; the finally
                // block closes the stream either way.
                LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), ex);
                throw;
            }
            finally
            {
                if(reader != null)
                {
                    reader.Close();
                }
            }
        }

        public static Dictionary<uint, EventEntry> GetEventIdTable()
        {
            if(eventIdTable == null)
            {
                initEventIdTable();
            }

            return eventIdTable;
        }

        /// <summary>
        /// Provide easy to use WBEM EventID to the caller
        /// </summary>
        /// <param name="assertState">AssertState by object with reduced memory footprint (1 Byte)</param>
        /// <param name="sensorType">SensorType by object with reduced memory footprint (1 Byte)</param>
        /// <param name="eventType">EventType by object with reduced memory footprint (1 Byte)</param>
        /// <param name="offset">Offset by object with reduced memory footprint (1 Byte)</param>
        /// <returns>Routed result of eventIDTranslate</returns>
        public static Dictionary<string, object> GetEventID(byte assertState, byte sensorType, byte eventType,
                                                                 byte offset)
        {
            return eventIDTranslate(assertState, sensorType, eventType, offset);
        }


        public static Dictionary<string, object> GetEventID(SELEntry sel)
        {
            // Only SEL records of type 0x02 with event data carry an offset, taken from the low
            // four bits of the first data byte. Any other record gets a null offset and therefore
            // only the default values.
            if((sel.EventData != null) && (sel.SelRecordType == 0x02))
            {
                return eventIDTranslate(
                    (byte) sel.AssertState,
                    sel.SensorType, sel.EventReadingType,
                    (byte) (sel.EventData[0] & 0x0F));
            }
            else
            {
                return eventIDTranslate(
                    (byte) sel.AssertState,
                    sel.SensorType,
                    sel.EventReadingType,
                    null
                    );
            }
        }


        public static Dictionary<string, object> GetEventID(PETEntry pet)
        {
            // The PET offset byte packs two values: bit 7 becomes the assert state (0x80 or 0) and
            // bits 0 to 6 become the offset, so 0x83 gives assert 0x80 and offset 3.
            return eventIDTranslate(
                (byte) ( pet.EventOffset & 0x80 ),
                pet.SensorType, pet.EventType,
                (byte) ( pet.EventOffset & 0x7F ));
        }


        public static List<uint> GetEventIDList(Sensor sens)
        {
            // Stays null when the sensor has no reading state, none of its low 15 bits are set, or
            // its reading type is Discrete, so callers must allow for null.
            List<uint> returnList = null;

            if(eventIdTable == null)
            {
                initEventIdTable();
            }

            if( sens.ReadingStateData != null )
            {
                if( ( ( sens.ReadingStateData & 0x7FFF ) != 0 ) &&
                    ( sens.EventReadingByte != (byte)EventReadingValue.Discrete ) )
                {
                    returnList = new List<uint>();

                    // Each set bit among the low 15 bits is treated as an offset; 0x0005, for
                    // example, gives offsets 0 and 2. The BitArray has 32 bits, but bits 15 and up
                    // are already cleared.
                    int[] intArr = { (int)( sens.ReadingStateData & 0x7FFF ) };
                    BitArray bArray = new BitArray( intArr );

                    for( int i = 0; i < bArray.Count; i++ )
                    {
                        if( bArray.Get( i ) )
                        {
                            uint eventId = eventIDTranslateForSensor( sens.SensorTypeByte, sens.EventReadingByte, (byte)i );
                            // Untranslated offsets and repeats are skipped, and an empty result
                            // becomes a single UNTRANSLATED, so the list is never returned empty.
                            if( ! returnList.Contains( eventId ) && ( eventId != UNTRANSLATED ) )
                            {
                                returnList.Add( eventId );
                            }
                        }
                    }
                    if( returnList.Count == 0 )
                    {
                        returnList.Add( UNTRANSLATED );
                    }
                }
            }
            
            return returnList;
        }


        /// <summary>
        /// Provide Equal EventID value under specific environment
        /// </summary>
        /// <param name="assertState">AssertState by object with reduced memory footprint (1 Byte)</param>
        /// <param name="sensorType">SensorType by object with reduced memory footprint (1 Byte)</param>
        /// <param name="eventType">EventType by object with reduced memory footprint (1 Byte)</param>
        /// <param name="offset">Offset by object with reduced memory footprint (1 Byte)</param>
        /// <returns>EventID by Dictionary</returns>
        private static Dictionary<string, object> eventIDTranslate(byte assertState,
                                                                        byte sensorType,
                                                                        byte eventType,
                                                                        byte? offset)
        {
            if(eventIdTable == null)
            {
                initEventIdTable();
            }

            // Every key is present even when nothing matches, so callers can index the result
            // without checking.
            Dictionary<string, object> returnDic = new Dictionary<string, object>();

            // Initialize Return Object
            returnDic.Add(EVENTID, UNTRANSLATED);
            returnDic.Add(LEVEL, SensorStatus.Unknown);
            returnDic.Add(INVERSEEVENTID, UNTRANSLATED);
            returnDic.Add(INVERSELEVEL, SensorStatus.Unknown);
            returnDic.Add(ESMPROMANAGEDFLAG, 0);
            returnDic.Add(ESMEVENTTYPE, null);
            returnDic.Add(POWERCONTROLFLAG, PowerStatePetOfVendor.Unknown);
            returnDic.Add(CATEGORY, null);
            returnDic.Add(SURVEILLANCETYPE, AdvancedEventCategory.SurveillanceType.others);
            returnDic.Add(SUBTYPE, AdvancedEventCategory.SubType.others);
            returnDic.Add(INVERSEESMPROMANAGEDFLAG, 0);
            returnDic.Add(INVERSEESMEVENTTYPE, null);
            returnDic.Add(INVERSEPOWERCONTROLFLAG, PowerStatePetOfVendor.Unknown);
            returnDic.Add(INVERSECATEGORY, null);
            returnDic.Add(INVERSESURVEILLANCETYPE, AdvancedEventCategory.SurveillanceType.others);
            returnDic.Add(INVERSESUBTYPE, AdvancedEventCategory.SubType.others);

            // Intend EventData NULL for SELManagement
            // Intend change OEM ID to 0xFF From RuleII
            if(offset == null)
            {
                return returnDic;
            }

            // Event types 0x70 and above keep the real sensor type in the key; below that, OEM
            // sensor types are looked up under 0xFF.
            bool IsOem = ( sensorType >= 0xC0 );
            bool utilizedOffset = ( eventType >= 0x70 );

            uint code = 0;
            if(utilizedOffset)
            {
                // The key layout is assert<<24 | sensor<<16 | event<<8 | offset; for example,
                // assert 0x80, sensor 0x04, event 0x01 and offset 2 give 0x80040102.
                code = (uint)( ( assertState << 24 ) | ( sensorType << 16 ) | ( eventType << 8 ) | offset.Value );
            }
            else
            {
                // For OEM type 0xC5 with event type 0x6F and the same assert and offset, the key
                // becomes 0x80FF6F02.
                code = (uint)( ( assertState << 24 ) | ( ( ( IsOem ) ? OEMSENSORTYPEBYTE : sensorType ) << 16 ) |
                       ( eventType << 8 ) | offset.Value );
            }

            try
            {
                if(eventIdTable.ContainsKey(code))
                {
                    if(utilizedOffset)
                    {
                        returnDic[EVENTID] = eventIdTable[code].AlternateEventId;
                    }
                    else
                    {
                        // The key matches on EventID, but the reported value is AlternateEventId.
                        // For a folded OEM key, bits 16 to 23 get the real sensor type back, so
                        // the 0xC5 example reports 0xC5 there instead of 0xFF.
                        returnDic[EVENTID] = (uint)( ( !IsOem ) ? eventIdTable[code].AlternateEventId : ( eventIdTable[code].AlternateEventId & 0xFF00FFFF ) | ( sensorType << 16 ) );
                    }

                    // Each getter parses its element at this point, so a malformed table value
                    // throws here and is logged and rethrown by the catch below.
                    returnDic[LEVEL] = eventIdTable[code].Level;
                    returnDic[ESMPROMANAGEDFLAG] = eventIdTable[code].ESMproManagedFlag;
                    returnDic[ESMEVENTTYPE] = eventIdTable[code].ESMEventType;
                    returnDic[POWERCONTROLFLAG] = eventIdTable[code].PowerControlFlag;
                    returnDic[CATEGORY] = eventIdTable[code].Category;
                    returnDic[SURVEILLANCETYPE] = eventIdTable[code].SurveillanceType;
                    returnDic[SUBTYPE] = eventIdTable[code].SubType;

                    // ReverseId is used directly as a table key, so the reverse entry must exist
                    // under that exact EventID or the indexer throws. For folded OEM keys the
                    // reported inverse ID gets the same sensor type substitution, but the lookup
                    // uses the unsubstituted ID.
                    uint inverseCode = eventIdTable[code].ReverseId;
                    if(inverseCode != UNTRANSLATED)
                    {
                        if(utilizedOffset)
                        {
                            returnDic[INVERSEEVENTID] = inverseCode;
                        }
                        else
                        {
                            returnDic[INVERSEEVENTID] = (uint)( ( !IsOem ) ? inverseCode : ( inverseCode & 0xFF00FFFF ) | ( sensorType << 16 ) );
                        }
                        returnDic[INVERSELEVEL] = eventIdTable[inverseCode].Level;
                        returnDic[INVERSEESMPROMANAGEDFLAG] = eventIdTable[inverseCode].ESMproManagedFlag;
                        returnDic[INVERSEESMEVENTTYPE] = eventIdTable[inverseCode].ESMEventType;
                        returnDic[INVERSEPOWERCONTROLFLAG] = eventIdTable[inverseCode].PowerControlFlag;
                        returnDic[INVERSECATEGORY] = eventIdTable[inverseCode].Category;
                        returnDic[INVERSESURVEILLANCETYPE] = eventIdTable[inverseCode].SurveillanceType;
                        returnDic[INVERSESUBTYPE] = eventIdTable[inverseCode].SubType;
                    }
                }
            }
            catch( Exception ex )
            {
                LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), ex);
                throw;
            }
            return returnDic;
        }

        /// <summary>
        /// センサの種類とリーディング値を限定したイベントIDを求める
        /// </summary>
        /// <param name="sensorType">センサの種類</param>
        /// <param name="eventType">リーディング値</param>
        /// <param name="offset">個別オフセット番号</param>
        /// <returns>
        /// 合致率の高いイベントID
        /// </returns>
        private static uint eventIDTranslateForSensor( byte sensorType, byte eventType, byte offset )
        {
            uint returnEventId = UNTRANSLATED;
            
            bool isOem = false;

            byte sensorTypeByte = 0;
            if( 0xC0 <= sensorType )
            {
                isOem = true;
                sensorTypeByte = OEMSENSORTYPEBYTE; // 0xFF;
            }
            else
            {
                sensorTypeByte = sensorType;
            }


            // Unlike eventIDTranslate, this key has no assert byte and OEM types are always
            // folded, whatever the event type; sensor 0xC5, event 0x01 and offset 3 give
            // 0x00FF0103.
            uint code = (uint)( sensorTypeByte << 16 | eventType << 8 | offset );

            try
            {
                // The table is indexed without a load check, so it must already be loaded;
                // GetEventIDList loads it before calling this method.
                if( eventIdTable.ContainsKey( code ) )
                {
                    // As in eventIDTranslate, the real OEM sensor type is written back into bits
                    // 16 to 23 of the reported ID.
                    returnEventId = (uint)( ( ! isOem )
                        ? eventIdTable[code].AlternateEventId
                        : ( eventIdTable[code].AlternateEventId & 0xFF00FFFF ) | ( sensorType << 16 ) );
                }
            }
            catch( Exception ex )
            {
                LogWriter.Exception( Utility.GetCallerMethodName(), Utility.GetMethodName(), ex );
                throw;
            }
            
            return returnEventId;
        }
    }
}
