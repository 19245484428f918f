/*
 * Wraps one received event, stamps its acceptance time in UTC and derives a SensorStatus from the
 * top two bits of EventID.
 */
using System;

namespace ZenvoNor.Model
{
    public class ESMPROEventInfo
    {
        public ESMPROEventInfo(String src, UInt32 evtId, DateTime time)
        {
            Source = src;
            EventID = evtId;
            OccurredDate = time;
            AcceptDate = DateTime.UtcNow;

            // Critical is tested first because any id with both top bits set also has bit 31 set.
            // For example, 0xC0000005 gives Critical, 0x80001234 gives Warning, and 0x40000001
            // matches neither mask, so it gives Normal. EventStatus is derived only here, so
            // changing EventID later does not update it.
            if (0xC0000000u == (EventID & 0xC0000000u))
            {
                EventStatus = SensorStatus.Critical;
            }
            else if (0x80000000u == (EventID & 0x80000000u))
            {
                EventStatus = SensorStatus.Warning;
            }
            else
            {
                EventStatus = SensorStatus.Normal;
            }
        }

        public String Source { get; set; }
        public UInt32 EventID { get; set; }
        public DateTime AcceptDate { get; set; }
        public DateTime OccurredDate { get; set; }
        public SensorStatus EventStatus { get; set; }
    }
}
