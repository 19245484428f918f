/*
 * Describes one time zone by its name, a display text and a numeric code, with all three
 * properties marked for data-contract serialization.
 */
using System.Runtime.Serialization;

namespace ZenvoNor
{
    [DataContract]
    public class TimeZoneInformation
    {
        string timeZoneName;
        string display;
        int timeZoneCode;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create entries. The
        /// public setters still let any holder change an entry afterwards.
        /// </summary>
        internal TimeZoneInformation(string timeZoneName, string display, int timeZoneCode)
	    {
            this.timeZoneName = timeZoneName;
            this.display = display;
            this.timeZoneCode = timeZoneCode;
	    }

        [DataMember]
        public string TimeZoneName
        {
            get { return timeZoneName; }
            set { timeZoneName = value; }
        }

        [DataMember]
        public string Display
        {
            get { return display; }
            set { display = value; }
        }

        [DataMember]
        public int TimeZoneCode
        {
            get { return timeZoneCode; }
            set { timeZoneCode = value; }
        }
    }
}
