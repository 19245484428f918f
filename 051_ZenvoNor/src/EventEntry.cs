/*
 * Holds one row of the event ID table as raw strings bound to XML elements and converts them to
 * typed values when each property is read. Nothing is parsed during deserialization, so a bad
 * value throws only when its property is accessed, and again on every later access. EventIdTable
 * wraps the deserialized rows and indexes them by their parsed EventID for the translator. Two
 * flag masks are built once and shared by all entries through static fields.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZenvoNor.Core;

#endregion

namespace ZenvoNor
{
    public class EventEntry
    {
        #region XMLAttributes

        /// <summary>
        /// These fields are public so that XmlSerializer can fill them; each holds the unparsed
        /// element text.
        /// </summary>
        [XmlElement("EventID")]
        public string eventIdElement;

        [XmlElement("AlternateEventID")]
        public string alternateEventIdElement;

        [XmlElement("Level")]
        public string levelElement;

        [XmlElement("ESMPROManagedFlag")]
        public string esmproManagedFlagElement;

        [XmlElement("ReverseID")]
        public string reverseIdElement;

        [XmlElement("ESMEventType")]
        public string esmEventTypeElement;

        [XmlElement("PowerControlFlag")]
        public string powerControlFlagElement;

        [XmlElement("Category")]
        public string categoryElement;

        [XmlElement("SurveillanceType")]
        public string surveillanceTypeElement;

        [XmlElement("SubType")]
        public string subTypeElement;

        #endregion XMLAttributes

        #region Properties

        /// <summary>
        /// 関連するイベントの番号
        /// </summary>
        public uint EventId
        {
            // Parsed as hexadecimal, so "80040102" yields 0x80040102; a missing element (null)
            // yields 0.
            get { return Convert.ToUInt32(this.eventIdElement, 16); }
        }


        /// <summary>
        /// 代替イベント番号
        /// </summary>
        public uint AlternateEventId
        {
            get { return Convert.ToUInt32(this.alternateEventIdElement, 16); }
        }


        /// <summary>
        /// センサの状態
        /// </summary>
        public SensorStatus Level
        {
            get
            {
                // Parsed as decimal and checked against the defined SensorStatus values, so an
                // undefined number throws FormatException instead of producing an unnamed enum
                // value.
                if (!Enum.IsDefined(typeof(SensorStatus), Convert.ToInt32(this.levelElement)))
                {
                    throw new FormatException();
                }
                return (SensorStatus)Convert.ToInt32(this.levelElement);
            }
        }

        /// <summary>
        /// ESMPRO/ServerManager のイベントの種類
        /// 0:ESMPRO/SM に通知するイベントではない
        /// 1:ESMPRO/SM に通知するイベントを示す
        /// </summary>
        public int ESMproManagedFlag
        {
            get { return Convert.ToInt32(this.esmproManagedFlagElement); }
        }

        /// <summary>
        /// 逆のアサート・デアサートのイベント番号
        /// </summary>
        public uint ReverseId
        {
            // A missing ReverseID parses to 0, which the translator treats as having no reverse
            // event.
            get { return Convert.ToUInt32(this.reverseIdElement, 16); }
        }

        /// <summary>
        /// ESMEvent 種別
        /// </summary>
        public ESMEventType? ESMEventType
        {
            get
            {
                if (!String.IsNullOrEmpty(this.esmEventTypeElement))
                {
                    // The mask is the sum of all defined ESMEventType values, built on first use
                    // and cached in a static field. A value with any bit outside the mask throws
                    // FormatException; with a mask of 7, for example, the value 8 fails because 8
                    // & 7 is 0.
                    if (esmEventTypeAll == null)
                    {
                        esmEventTypeAll = 0;
                        foreach (int val in Enum.GetValues(typeof(ESMEventType)))
                        {
                            esmEventTypeAll += val;
                        }
                    }

                    if (Convert.ToInt32(esmEventTypeElement) != (Convert.ToInt32(esmEventTypeElement) & esmEventTypeAll))
                    {
                        throw new FormatException();
                    }
                    return (ESMEventType)Convert.ToInt32(this.esmEventTypeElement);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Vendor 拡張付き PET Trap の電源状態 フラグ
        /// </summary>
        public PowerStatePetOfVendor PowerControlFlag
        {
            get
            {
                if (powerControlFlagAll == null)
                {
                    powerControlFlagAll = 0;
                    foreach (int val in Enum.GetValues(typeof(PowerStatePetOfVendor)))
                    {
                        powerControlFlagAll += val;
                    }
                }

                
                // This uses the same mask test as ESMEventType, with its own cached mask; here an
                // empty element is not mapped to null.
                if (Convert.ToInt32(this.powerControlFlagElement) !=
                    (Convert.ToInt32(this.powerControlFlagElement) & powerControlFlagAll) &&
                    Convert.ToInt32(this.powerControlFlagElement) != 0)
                {
                    throw new FormatException();
                }
                return (PowerStatePetOfVendor)Convert.ToInt32(this.powerControlFlagElement);
            }
        }

        /// <summary>
        /// カテゴリ番号
        /// </summary>
        public int? Category
        {
            get
            {
                // An empty or missing Category yields null instead of throwing.
                if (!String.IsNullOrEmpty(this.categoryElement))
                {
                    return Convert.ToInt32(this.categoryElement);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 任意イベントカテゴリ監視復旧種別
        /// </summary>
        public AdvancedEventCategory.SurveillanceType SurveillanceType
        {
            get
            {
                // Like Level, this must be a defined enum value or FormatException is thrown;
                // SubType below follows the same rule.
                if (!Enum.IsDefined(typeof(AdvancedEventCategory.SurveillanceType), Convert.ToInt32(this.surveillanceTypeElement)))
                {
                    throw new FormatException();
                }
                return (AdvancedEventCategory.SurveillanceType)Convert.ToInt32(this.surveillanceTypeElement);
            }
        }

        /// <summary>
        /// 任意イベントカテゴリ監視復旧種別
        /// </summary>
        public AdvancedEventCategory.SubType SubType
        {
            get
            {
                if (!Enum.IsDefined(typeof(AdvancedEventCategory.SubType), Convert.ToInt32(this.subTypeElement)))
                {
                    throw new FormatException();
                }
                return (AdvancedEventCategory.SubType)Convert.ToInt32(this.subTypeElement);
            }
        }

        #endregion Properties

        /// <summary>
        /// These static caches are shared by every EventEntry; null means the mask has not been
        /// built yet.
        /// </summary>
        private static int? esmEventTypeAll = null;
        private static int? powerControlFlagAll = null;
    }


    [XmlRoot("EventIDTable")]
    public class EventIdTable
    {
        [XmlElement("Event")] public EventEntry[] EventIds;

        /// <summary>
        /// Keys the rows by their parsed hexadecimal EventID. A duplicate ID makes Dictionary.Add
        /// throw ArgumentException, and an unparsable ID throws from the EventId getter.
        /// </summary>
        internal Dictionary<uint, EventEntry> GetEventIdTable()
        {
            Dictionary<uint, EventEntry> returnDic = new Dictionary<uint, EventEntry>();

            foreach (EventEntry eventId in EventIds)
            {
                returnDic.Add(eventId.EventId, eventId);
            }

            return returnDic;
        }
    }
}
