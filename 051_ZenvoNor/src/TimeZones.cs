/*
 * Builds the list of time zones once per application domain and answers lookups on it. The static
 * constructor first adds a fixed set of entries with resource display texts and codes, and sorts
 * them by code. It then reads TimeZone.xml from the configuration directory and appends one entry
 * for each zone found there. Lookups search the shared list linearly and return the first match or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;

namespace ZenvoNor
{
    [DataContract]
    public static class TimeZones
    {
        /// <summary>
        /// The static constructor is the only code that fills this list, and it never changes after
        /// that. Callers can still edit the entry objects through their setters.
        /// </summary>
        static List<TimeZoneInformation> timeZoneList;
        /// <summary>
        /// Runs before the first use of any member. Any exception here, such as a missing or
        /// malformed TimeZone.xml, surfaces as a TypeInitializationException, and every later use
        /// of the class then fails the same way.
        /// </summary>
        static TimeZones()
        {

            timeZoneList = new List<TimeZoneInformation>();
            // The built-in entries must be in the list before the sort below. They are not all
            // added in code order; for example, code 250 is added before 245.
            initilize();
            // Subtracting codes gives an exact comparison for these small positive values. Because
            // the sort runs before the XML loop, entries read from the file stay unsorted and
            // follow the built-in ones in file order.
            timeZoneList.Sort(delegate(TimeZoneInformation x, TimeZoneInformation y)
            {
                return x.TimeZoneCode - y.TimeZoneCode;
            });
            // If GetConfDirectoryPath returns an empty string, Path.Combine yields just
            // "TimeZone.xml", a relative path.
            string path = Path.Combine(Utility.GetConfDirectoryPath(), "TimeZone.xml");
            XmlReaderSettings settings = new XmlReaderSettings();
            TimeZoneList tzl = null;
            XmlSerializer serializer;
            // The reader is disposed before the loop, so everything needed afterwards comes from
            // the deserialized TimeZoneList object.
            using (XmlReader reader = XmlReader.Create(path, settings)) 
            {
                serializer = new XmlSerializer(typeof(TimeZoneList));
                tzl = (TimeZoneList)serializer.Deserialize(reader);
            }
            // When tzl.TimeZone is null, coalescing to an empty sequence gives zero iterations
            // instead of an exception.
            foreach (TimeZone tz in tzl.TimeZone ?? Enumerable.Empty<TimeZone>())
            {
                // Id is read as hexadecimal, so an Id of "1A" gives code 26. A value that is not
                // valid hex makes Convert throw, and through the static constructor that makes the
                // whole class unusable.
                int id = Convert.ToInt32(tz.Id, 16);
                // The display text prefers a Times entry whose Lang equals the current UI
                // culture's two-letter code, taking the first if several match. If none matches,
                // DefaultIfEmpty supplies the first "en" entry. If there is no "en" entry either,
                // that value is null and First returns null. For example, under a French UI with
                // only "en" and "de" entries, the "en" text is used.
                TimeZoneDescription tzd = tz.Times == null ? null : tz.Times.Where(d => d.Lang == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).DefaultIfEmpty(tz.Times.FirstOrDefault(d => d.Lang == "en")).First();
                // When no description was chosen, or Times is absent, the zone's Name is used as
                // its display text as well.
                TimeZoneInformation tzi = new TimeZoneInformation(tz.Name, tzd != null ? tzd.Value : tz.Name, id);
                // Nothing checks existing codes, so a file entry can share a code or display text
                // with a built-in entry. The lookups below then return the built-in entry, because
                // it comes first in the list.
                timeZoneList.Add(tzi);
            }
        }

        /// <summary>
        /// Returns a fresh array on each call, so callers can reorder it freely. Its elements are
        /// still the shared entry objects.
        /// </summary>
        public static TimeZoneInformation[] EnumTimeZones()
        {
            return timeZoneList.ToArray();
        }

        /// <summary>
        /// Uses ordinal string equality, so text that differs only in case finds nothing, and null
        /// is returned.
        /// </summary>
        public static TimeZoneInformation GetTimeZoneByDisplay(string Display)
        {
            return timeZoneList.Find(tzi => tzi.Display == Display);
        }

        /// <summary>
        /// Linear search that returns the first entry with this code, or null when no entry has it.
        /// </summary>
        public static TimeZoneInformation GetTimeZoneByCode(int code)
        {
            return timeZoneList.Find(tzi => tzi.TimeZoneCode == code);
        }

        /// <summary>
        /// Each entry pairs a fixed English zone name with a display text taken from the Resource
        /// class.
        /// </summary>
        private static void initilize()
        {
            timeZoneList.Add(new TimeZoneInformation("Dateline Standard Time", Resource.DatelineStandardTime, 0));
            timeZoneList.Add(new TimeZoneInformation("Samoa Standard Time", Resource.SamoaStandardTime, 1));
            timeZoneList.Add(new TimeZoneInformation("Hawaiian Standard Time", Resource.HawaiianStandardTime, 2));
            timeZoneList.Add(new TimeZoneInformation("Alaskan Standard Time", Resource.AlaskanStandardTime, 3));
            timeZoneList.Add(new TimeZoneInformation("Pacific Standard Time", Resource.PacificStandardTime, 4));
            timeZoneList.Add(new TimeZoneInformation("Mountain Standard Time", Resource.MountainStandardTime, 10));
            timeZoneList.Add(new TimeZoneInformation("Mexico Standard Time 2", Resource.MexicoStandardTime2, 13));
            timeZoneList.Add(new TimeZoneInformation("US Mountain Standard Time", Resource.USMountainStandardTime, 15));
            timeZoneList.Add(new TimeZoneInformation("Central Standard Time", Resource.CentralStandardTime, 20));
            timeZoneList.Add(new TimeZoneInformation("Canada Central Standard Time", Resource.CanadaCentralStandardTime, 25));
            timeZoneList.Add(new TimeZoneInformation("Mexico Standard Time", Resource.MexicoStandardTime, 30));
            timeZoneList.Add(new TimeZoneInformation("Central America Standard Time", Resource.CentralAmericaStandardTime, 33));
            timeZoneList.Add(new TimeZoneInformation("Eastern Standard Time", Resource.EasternStandardTime, 35));
            timeZoneList.Add(new TimeZoneInformation("US Eastern Standard Time", Resource.USEasternStandardTime, 40));
            timeZoneList.Add(new TimeZoneInformation("SA Pacific Standard Time", Resource.SAPacificStandardTime, 45));
            timeZoneList.Add(new TimeZoneInformation("Atlantic Standard Time", Resource.AtlanticStandardTime, 50));
            timeZoneList.Add(new TimeZoneInformation("SA Western Standard Time", Resource.SAWesternStandardTime, 55));
            timeZoneList.Add(new TimeZoneInformation("Pacific SA Standard Time", Resource.PacificSAStandardTime, 56));
            timeZoneList.Add(new TimeZoneInformation("Newfoundland Standard Time", Resource.NewfoundlandStandardTime, 60));
            timeZoneList.Add(new TimeZoneInformation("E. South America Standard Time", Resource.E_SouthAmericaStandardTime, 65));
            timeZoneList.Add(new TimeZoneInformation("SA Eastern Standard Time", Resource.SAEasternStandardTime, 70));
            timeZoneList.Add(new TimeZoneInformation("Greenland Standard Time", Resource.GreenlandStandardTime, 73));
            timeZoneList.Add(new TimeZoneInformation("Mid-Atlantic Standard Time", Resource.Mid_AtlanticStandardTime, 75));
            timeZoneList.Add(new TimeZoneInformation("Azores Standard Time", Resource.AzoresStandardTime, 80));
            timeZoneList.Add(new TimeZoneInformation("Cape Verde Standard Time", Resource.CapeVerdeStandardTime, 83));
            timeZoneList.Add(new TimeZoneInformation("GMT Standard Time", Resource.GMTStandardTime, 85));
            timeZoneList.Add(new TimeZoneInformation("Greenwich Standard Time", Resource.GreenwichStandardTime, 90));
            timeZoneList.Add(new TimeZoneInformation("Central Europe Standard Time", Resource.CentralEuropeStandardTime, 95));
            timeZoneList.Add(new TimeZoneInformation("Central European Standard Time", Resource.CentralEuropeanStandardTime, 100));
            timeZoneList.Add(new TimeZoneInformation("Romance Standard Time", Resource.RomanceStandardTime, 105));
            timeZoneList.Add(new TimeZoneInformation("W. Europe Standard Time", Resource.W_EuropeStandardTime, 110));
            timeZoneList.Add(new TimeZoneInformation("W. Central Africa Standard Time", Resource.W_CentralAfricaStandardTime, 113));
            timeZoneList.Add(new TimeZoneInformation("E. Europe Standard Time", Resource.E_EuropeStandardTime, 115));
            timeZoneList.Add(new TimeZoneInformation("Egypt Standard Time", Resource.EgyptStandardTime, 120));
            timeZoneList.Add(new TimeZoneInformation("FLE Standard Time", Resource.FLEStandardTime, 125));
            timeZoneList.Add(new TimeZoneInformation("GTB Standard Time", Resource.GTBStandardTime, 130));
            timeZoneList.Add(new TimeZoneInformation("Israel Standard Time", Resource.IsraelStandardTime, 135));
            timeZoneList.Add(new TimeZoneInformation("South Africa Standard Time", Resource.SouthAfricaStandardTime, 140));
            timeZoneList.Add(new TimeZoneInformation("Russian Standard Time", Resource.RussianStandardTime, 145));
            timeZoneList.Add(new TimeZoneInformation("Arab Standard Time", Resource.ArabStandardTime, 150));
            timeZoneList.Add(new TimeZoneInformation("E. Africa Standard Time", Resource.E_AfricaStandardTime, 155));
            timeZoneList.Add(new TimeZoneInformation("Arabic Standard Time", Resource.ArabicStandardTime, 158));
            timeZoneList.Add(new TimeZoneInformation("Iran Standard Time", Resource.IranStandardTime, 160));
            timeZoneList.Add(new TimeZoneInformation("Arabian Standard Time", Resource.ArabianStandardTime, 165));
            timeZoneList.Add(new TimeZoneInformation("Caucasus Standard Time", Resource.CaucasusStandardTime, 170));
            timeZoneList.Add(new TimeZoneInformation("Afghanistan Standard Time", Resource.AfghanistanStandardTime, 175));
            timeZoneList.Add(new TimeZoneInformation("Ekaterinburg Standard Time", Resource.EkaterinburgStandardTime, 180));
            timeZoneList.Add(new TimeZoneInformation("West Asia Standard Time", Resource.WestAsiaStandardTime, 185));
            timeZoneList.Add(new TimeZoneInformation("India Standard Time", Resource.IndiaStandardTime, 190));
            timeZoneList.Add(new TimeZoneInformation("Nepal Standard Time", Resource.NepalStandardTime, 193));
            timeZoneList.Add(new TimeZoneInformation("Central Asia Standard Time", Resource.CentralAsiaStandardTime, 195));
            timeZoneList.Add(new TimeZoneInformation("Sri Lanka Standard Time", Resource.SriLankaStandardTime, 200));
            timeZoneList.Add(new TimeZoneInformation("N. Central Asia Standard Time", Resource.N_CentralAsiaStandardTime, 201));
            timeZoneList.Add(new TimeZoneInformation("Myanmar Standard Time", Resource.MyanmarStandardTime, 203));
            timeZoneList.Add(new TimeZoneInformation("SE Asia Standard Time", Resource.SEAsiaStandardTime, 205));
            timeZoneList.Add(new TimeZoneInformation("North Asia Standard Time", Resource.NorthAsiaStandardTime, 207));
            timeZoneList.Add(new TimeZoneInformation("China Standard Time", Resource.ChinaStandardTime, 210));
            timeZoneList.Add(new TimeZoneInformation("Singapore Standard Time", Resource.SingaporeStandardTime, 215));
            timeZoneList.Add(new TimeZoneInformation("Taipei Standard Time", Resource.TaipeiStandardTime, 220));
            timeZoneList.Add(new TimeZoneInformation("W. Australia Standard Time", Resource.W_AustraliaStandardTime, 225));
            timeZoneList.Add(new TimeZoneInformation("North Asia East Standard Time", Resource.NorthAsiaEastStandardTime, 227));
            timeZoneList.Add(new TimeZoneInformation("Korea Standard Time", Resource.KoreaStandardTime, 230));
            timeZoneList.Add(new TimeZoneInformation("Tokyo Standard Time", Resource.TokyoStandardTime, 235));
            timeZoneList.Add(new TimeZoneInformation("Yakutsk Standard Time", Resource.YakutskStandardTime, 240));
            timeZoneList.Add(new TimeZoneInformation("Cen. Australia Standard Time", Resource.Cen_AustraliaStandardTime, 250));
            timeZoneList.Add(new TimeZoneInformation("AUS Central Standard Time", Resource.AUSCentralStandardTime, 245));
            timeZoneList.Add(new TimeZoneInformation("AUS Eastern Standard Time", Resource.AUSEasternStandardTime, 255));
            timeZoneList.Add(new TimeZoneInformation("E. Australia Standard Time", Resource.E_AustraliaStandardTime, 260));
            timeZoneList.Add(new TimeZoneInformation("Tasmania Standard Time", Resource.TasmaniaStandardTime, 265));
            timeZoneList.Add(new TimeZoneInformation("Vladivostok Standard Time", Resource.VladivostokStandardTime, 270));
            timeZoneList.Add(new TimeZoneInformation("West Pacific Standard Time", Resource.WestPacificStandardTime, 275));
            timeZoneList.Add(new TimeZoneInformation("Central Pacific Standard Time", Resource.CentralPacificStandardTime, 280));
            timeZoneList.Add(new TimeZoneInformation("Fiji Standard Time", Resource.FijiStandardTime, 285));
            timeZoneList.Add(new TimeZoneInformation("New Zealand Standard Time", Resource.NewZealandStandardTime, 290));
            timeZoneList.Add(new TimeZoneInformation("Tonga Standard Time", Resource.TongaStandardTime, 300));
        }
    }
}
