using System;
using System.Globalization;
using System.Runtime.InteropServices;
using ZenvoNor.Core;

namespace ZenvoNor.SystemMonitor
{
    /// <summary>
    /// The detailed Information of the event.
    /// </summary>
    class SysmonEventDetail : ResourceEventDetail
    {
        #region variant

        /// <summary>
        /// manager name.
        /// </summary>
        private String managerName;

        /// <summary>
        /// target IP address.
        /// </summary>
        private String ipAddress;

        /// <summary>
        /// target hostname.
        /// </summary>
        private String computerName;

        /// <summary>
        /// event generated timestamp.
        /// </summary>
        private UInt32 generated;

        /// <summary>
        /// ESMPRO eventID.
        /// </summary>
        private UInt32 eventID;

        /// <summary>
        /// event source.
        /// </summary>
        private String source;

        /// <summary>
        /// event summary.
        /// </summary>
        private String summary;

        /// <summary>
        /// event details.
        /// </summary>
        private String complement;

        /// <summary>
        /// UUID.
        /// </summary>
        private String uUID;

        #endregion

        #region function

        /// <summary>
        /// The Constructor Funcction.
        /// </summary>
        /// <param name="esmproEvent"></param>
        public SysmonEventDetail(ESMPRO_EVENT esmproEvent)
        {
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter SysmonEventDetail");

            // Copies every field from the native event; the extraction step in GetEventData may
            // later overwrite uUID, ipAddress and computerName.
            managerName = esmproEvent.managerName;
            ipAddress = esmproEvent.ipAddress;
            computerName = esmproEvent.computerName;
            generated = esmproEvent.generated;
            eventID = esmproEvent.eventID;
            source = esmproEvent.source;
            summary = esmproEvent.summary;
            complement = esmproEvent.complement;
            uUID = esmproEvent.uUID;

            // Event type.
            AlertType = AlertType.EVENT;

            // Event result.
            Resulted = Resulted.RESOLTON;

            // Event Owing System.
            OwningName = "ESMPRO";

            // Provider Name of the event.
            ProviderName = "SystemMonitorEvent";

            // Event Severity.
            Severity = Severity.INFO;

            // Monitored system.
            SystemName = "SystemMonitorEvent";

            // ID of the event.
            Id = string.Format(null, "{0}[{1}]", Source, "0x" + EventID.ToString("X8", CultureInfo.CurrentUICulture)).ToUpper();

            // target information.
            string Target = null;
            // Target for the message prefers IP, then computer name, then UUID; when all are empty
            // the message still builds with an empty target.
            if (false == string.IsNullOrEmpty(ipAddress))
            {
                Target = ipAddress;
            }
            else if ((false == string.IsNullOrEmpty(computerName)))
            {
                Target = computerName;
            }
            else if ((false == string.IsNullOrEmpty(uUID)))
            {
                Target = uUID;
            }
            else
            {
                // logger log output
                SysmonEventLogger.Error("Target is null");
            }

            // The second ID figure is the low 16 bits in decimal, e.g. 0x8000000A shows as 10.
            Messages = string.Format(null, "[Target]{0} [Source]{1} [ID]{2}({3}) [Summary]{4}", Target, Source, "0x" + EventID.ToString("X8", CultureInfo.CurrentUICulture), (EventID & 0xffff).ToString("D", CultureInfo.CurrentUICulture), Summary);

            // update time.
            Time = new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Utc) + new TimeSpan((long)Generated * 10000000);

            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit SysmonEventDetail");
        }

        #region property

        /// <summary>
        /// manager name.
        /// </summary>
        internal String ManagerName
        {
            get { return managerName; }
        }

        /// <summary>
        /// IP address of target.
        /// </summary>
        internal String IpAddress
        {
            get { return (ipAddress); }
        }

        /// <summary>
        /// hostname of target.
        /// </summary>
        internal String ComputerName
        {
            get { return computerName; }
        }

        /// <summary>
        /// generated time of event.
        /// </summary>
        internal UInt32 Generated
        {
            get { return generated; }
        }

        /// <summary>
        /// eventID of event.
        /// </summary>
        internal UInt32 EventID
        {
            get { return eventID; }
        }

        /// <summary>
        /// source of event.
        /// </summary>
        internal String Source
        {
            get { return source; }
        }

        /// <summary>
        /// summary of event.
        /// </summary>
        internal String Summary
        {
            get { return summary; }
        }

        /// <summary>
        /// complement of event.
        /// </summary>
        internal String Complement
        {
            get { return complement; }
        }

        /// <summary>
        /// UUID of target.
        /// </summary>
        internal String UUID
        {
            get { return uUID; }
        }

        #endregion

        #region Internal Function


        /// <summary>
        /// To get event from ESMPRO.
        /// </summary>
        /// <returns></returns>
        internal static SysmonEventDetail GetEventData()
        {
            PatternContent[] patte = null;
            IntPtr pData = IntPtr.Zero;
            SysmonEventDetail sysmonEventDetail = null;
            // Zero pointer means no event is waiting, and null is returned.
            pData = UnsafeNativeMethods.GetESMPROEvent();

            if (pData != IntPtr.Zero)
            {
                SysmonEventLogger.Information(DLevel.DETAIL, "Event was recevied.");

                // Convert ESMPRO event to managed data.
                ESMPRO_EVENT esmEvent = (ESMPRO_EVENT)Marshal.PtrToStructure(pData, typeof(ESMPRO_EVENT));

                // judge if  EventId = 0x00000000
                if (esmEvent == null || esmEvent.eventID == 0)
                {
                    UnsafeNativeMethods.EventDataFree(pData);
                    pData = IntPtr.Zero;
                    return null;
                }

                //  EventData convert.
                sysmonEventDetail = new SysmonEventDetail(esmEvent);

                // judge if the event need to be extracted.
                try
                {
                    patte = null;
                    patte = InformationExtractor.IsNeedToExtract(sysmonEventDetail);
                }
                catch (SysmonEventException)
                {
                    // Raised when formattors are not loaded; the native event is freed before returning.
                    UnsafeNativeMethods.EventDataFree(pData);
                    pData = IntPtr.Zero;
                    return null;
                }

                // Start to extract information from the event.
                if (null != patte)
                {
                    Int32 informationType = 0;
                    String information = InformationExtractor.InformationExtract(sysmonEventDetail, patte, out informationType);

                    // judge if the event be extracted.
                    if (string.IsNullOrEmpty(information) || informationType == 0)
                    {
                        SysmonEventLogger.Error("Extract event information failed.");
                        SysmonEventLogger.Information(DLevel.DETAIL, "Event ID is:" + sysmonEventDetail.eventID.ToString("D", CultureInfo.CurrentUICulture));
                        SysmonEventLogger.Information(DLevel.DETAIL, "Event source is:" + sysmonEventDetail.source);
                        SysmonEventLogger.Information(DLevel.DETAIL, "Event message is:" + sysmonEventDetail.complement);

                        UnsafeNativeMethods.EventDataFree(pData);
                        pData = IntPtr.Zero;

                        return null;
                    }

                    // set event by information type
                    switch (informationType)
                    {
                        // 0x1000 is 4096, the %m category, which leaves the target fields as
                        // received.
                        case 0x1000:
                            // Do nothing.
                            break;
                        case 1:
                            sysmonEventDetail.uUID = information;
                            break;
                        case 16:
                            // A host name match clears IP and UUID so the host name becomes the
                            // only target.
                            sysmonEventDetail.ipAddress = string.Empty;
                            sysmonEventDetail.uUID = string.Empty;
                            sysmonEventDetail.computerName = information;
                            break;
                        case 256:
                            sysmonEventDetail.ipAddress = information;
                            break;
                        default:
                            // Do nothing.
                            break;
                    }
                }

                // Frees the native event once all fields have been marshalled into managed
                // strings.
                UnsafeNativeMethods.EventDataFree(pData);
                pData = IntPtr.Zero;
                SysmonEventLogger.Information(DLevel.DETAIL, "Event was converted successfully.");
            }

            return sysmonEventDetail;
        }
        #endregion

        #region Internal Class

        /// <summary>
        /// ESMPRO event structor.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal class ESMPRO_EVENT
        {
            internal UInt32 next;
            internal UInt32 prev;
            internal UInt32 generated;

            [MarshalAs(UnmanagedType.LPStr)]internal String managerName;
            [MarshalAs(UnmanagedType.LPStr)]internal String computerName;
            [MarshalAs(UnmanagedType.LPStr)]internal String ipAddress;
            [MarshalAs(UnmanagedType.LPStr)]internal String uUID;
            [MarshalAs(UnmanagedType.LPStr)]internal String source;
            internal UInt32 eventID;
            [MarshalAs(UnmanagedType.LPStr)]internal String summary;
            [MarshalAs(UnmanagedType.LPStr)]internal String complement;
        }

        #endregion

        internal static class UnsafeNativeMethods
        {
            [DllImport("SMonESMService.dll")]
            internal static extern IntPtr GetESMPROEvent();

            [DllImport("SMonESMService.dll")]
            internal static extern void EventDataFree(IntPtr pdata);
        }
        #endregion
    }
}
