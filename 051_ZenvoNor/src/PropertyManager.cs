/*
 * Gives callers localized sensor values, sensor category names, and SEL and PET messages. The
 * constructor obtains one localization manager through LocalizeManagerFactory for the given
 * culture. Each public method checks its argument for null and then delegates to that manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor
{
    public class PropertyManager
    {
        /// <summary>
        /// These key strings are public for callers; nothing in this class reads them.
        /// </summary>
        public const string SensorValueKeyLowCritical = "LowCritical";
        public const string SensorValueKeyNonLowCritical = "NonLowCritical";
        public const string SensorValueKeyUpperCritical = "UpperCritical";
        public const string SensorValueKeyNonUpperCritical = "NonUpperCritical";
        public const string SensorValueKeyLowNonRecoverable = "LowNonRecoverable";
        public const string SensorValueKeyUpperNonRecoverable = "UpperNonRecoverable";
        public const string SensorValueKeyCurrent = "Current";

        public const string EventIDCategoryName = "CategoryName";
        public const string EventIDString = "EventString";
        public const string EventIDLevel = "Level";

        /// <summary>
        /// Chosen once in the constructor and reused for every call on this instance.
        /// </summary>
        private readonly ILocalizeManager manager;

        public PropertyManager(ManufacturerId manufacturerID, int productID, CultureInfo culture)
        {
            manager = LocalizeManagerFactory.GetLocalizeManager(manufacturerID, productID, culture);
        }

        public Dictionary<String, String> GetLocalizedSensorValue(Sensor sensor)
        {
            // A null argument throws ArgumentNullException named after the argument's type rather
            // than the parameter, for example "Sensor" instead of "sensor"; the other methods
            // follow the same pattern.
            if( sensor == null )
            {
                throw new ArgumentNullException( "Sensor" );
            }
            return manager.GetSensorValue(sensor);
        }

        public String GetLocalizedSensorCategoryName(SensorGroup group)
        {
            if( group == null )
            {
                throw new ArgumentNullException( "SensorGroup" );
            }
            return manager.GetSensorCategoryName(group);
        }

        public Dictionary<String, String> GetLocalizedSELMessage(SELEntry entry)
        {
            if( entry == null )
            {
                throw new ArgumentNullException( "SELEntry" );
            }
            return manager.GetSELMessage(entry);
        }

        public Dictionary<String, String> GetLocalizedPETMessage(PETEntry entry)
        {
            if( entry == null )
            {
                throw new ArgumentNullException( "PETEntry" );
            }
            return manager.GetPETMessage(entry);
        }
    }
}
