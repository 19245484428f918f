/*
 * Turns raw monitor events into targets: it writes to the Windows Application event log and pulls
 * the target text out of an event message. EventLogWritter opens the log once in its static
 * constructor, writes entries, and closes it for good. InformationExtractor loads
 * EventFormattor.xml into a static array of EventFormattor, one per source and event ID, each
 * carrying PatternContent regexes and category codes. ReadEventFormattors must run before
 * IsNeedToExtract, which throws while the array is null. IsNeedToExtract picks the patterns for an
 * event, and InformationExtract applies them to the event's Complement text. It returns the
 * captured target and its category.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace ZenvoNor.SystemMonitor
{
    /// <summary>
    /// The format of pattern.
    /// </summary>
    class PatternContent
    {
        /// <summary>
        /// Set from the pattern keyword: %u gives 1, %h 16, %i 256 and %m 4096.
        /// SysmonEventDetail.GetEventData reads these as UUID, host name, IP address and "no
        /// change".
        /// </summary>
        public Int32 category;
        /// <summary>
        /// An anchored regex built by ReadEventFormattors, with one named group "target".
        /// </summary>
        public String pattern;
    }

    /// <summary>
    /// Information of conversion from event content to description.
    /// </summary>
    class EventFormattor
    {
        /// <summary>
        /// event source.
        /// </summary>
        public String source;

        /// <summary>
        /// EventID to be converted.
        /// </summary>
        public UInt32 eventID;

        /// <summary>
        /// patterns of search.
        /// </summary>
        public PatternContent[] pattern;
    }

    /// <summary>
    /// EventLog writter.
    /// </summary>
    static class EventLogWritter
    {
        /// <summary>
        /// source name.
        /// </summary>
        const String sourceName = "SystemMonitorEvent";

        /// <summary>
        /// log name.
        /// </summary>
        const String logName = "Application";
        
        /// <summary>
        /// event log.
        /// </summary>
        static System.Diagnostics.EventLog eventLog;

        /// <summary>
        /// Static Initilizer.
        /// </summary>
        static EventLogWritter()
        {
            // A static constructor runs once per process. If it fails, eventLog stays null and
            // every later WriteEventLog returns false.
            try
            {
                // Checking or registering an event source can need elevated rights. A
                // SecurityException here is logged and not rethrown.
                if (!System.Diagnostics.EventLog.SourceExists(sourceName))
                {
                    System.Diagnostics.EventLog.CreateEventSource(sourceName, logName);
                }

                // initialize event log.
                eventLog = new System.Diagnostics.EventLog();
                // Entries go to the Application log under the fixed source name.
                eventLog.Source = sourceName;
                eventLog.Log = logName;
            }
            catch (System.Security.SecurityException e)
            {
                SysmonEventLogger.Exception(e);
            }
            catch (System.InvalidOperationException e)
            {
                SysmonEventLogger.Exception(e);
            }
        }

        /// <summary>
        /// method of writting EventLog.
        /// </summary>
        /// <param name="msg">Message of event.</param>
        /// <param name="type">Type of event.</param>
        /// <param name="ID">ID of event.</param>
        /// <returns>Executed successfully or not.TRUE:successfully; FALSE:failed</returns>
        public static Boolean WriteEventLog(String msg, System.Diagnostics.EventLogEntryType type, Int32 ID)
        {
            // If the static constructor failed or the log was closed, eventLog is null and
            // nothing is written.
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter WriteEventLog");

            if (null == eventLog)
            {
                SysmonEventLogger.Error("Event log is not available.");
                return false;
            }

            try
            {
                eventLog.WriteEntry(msg, type, ID);
            }
            catch (ArgumentException e)
            {
                // The ArgumentException is logged and swallowed, so the method still returns true.
                SysmonEventLogger.Exception(e);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                SysmonEventLogger.Error(e.Message);
                SysmonEventLogger.Error(e.ErrorCode.ToString("D", CultureInfo.CurrentUICulture));
                SysmonEventLogger.Error(e.NativeErrorCode.ToString("D", CultureInfo.CurrentUICulture));
                SysmonEventLogger.Error(e.StackTrace);
                SysmonEventLogger.Error(e.Source);
                SysmonEventLogger.Exception(e.GetBaseException());
                // A Win32 failure is logged in detail and rethrown to the caller.
                throw;
            }
            catch (System.InvalidOperationException e)
            {
                SysmonEventLogger.Exception(e);
            }

            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit WriteEventLog");
            // true means the log was available, not that the entry was written: swallowed
            // exceptions also reach this line.
            return true;
        }

        /// <summary>
        /// Method of closing Event log.
        /// </summary>
        public static void CloseEventLog()
        {
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter CloseEventLog");

            // Closing twice is harmless; the second call finds null and returns.
            if (null == eventLog)
            {
                return;
            }

            try
            {
                eventLog.Close();
                // Clearing the field makes later writes return false. The static constructor never
                // runs again, so the log cannot be reopened in this process.
                eventLog = null;
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                SysmonEventLogger.Error(e.Message);
                SysmonEventLogger.Error(e.ErrorCode.ToString("D", CultureInfo.CurrentUICulture));
                SysmonEventLogger.Error(e.NativeErrorCode.ToString("D", CultureInfo.CurrentUICulture));
                SysmonEventLogger.Error(e.StackTrace);
                SysmonEventLogger.Error(e.Source);
                SysmonEventLogger.Exception(e.GetBaseException());
                throw;
            }
            catch (System.InvalidOperationException e)
            {
                SysmonEventLogger.Exception(e);
                // An InvalidOperationException on close reaches the caller as
                // SysmonEventException.
                throw new SysmonEventException();
            }

            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit CloseEventLog");
        }
    }

    /// <summary>
    /// Operation of information extracting from a ESMPRO4.6 Event.
    /// </summary>
    class InformationExtractor
    {
        #region variant

        /// <summary>
        /// path of EventFormattor.xml.
        /// </summary>
        private const String EVENTFORMATTORPATH = "EventFormattor.xml";

        /// <summary>
        /// Event Formattor.
        /// </summary>
        static EventFormattor[] formattors = null;

        #endregion

        #region function

        /// <summary>
        /// Check if the event defferences some pattern
        /// </summary>
        /// <param name="eventDetail"></param>
        /// <returns>pattern</returns>
        public static PatternContent[] IsNeedToExtract(SysmonEventDetail eventDetail)
        {
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter IsNeedToExtract");

            List<PatternContent> list = new List<PatternContent>();

            // Judge the validity of input parameter.
            if (null == eventDetail || eventDetail.EventID == 0)
            {
                // Event ID 0 is treated as invalid input and rejected with an exception rather
                // than a null result.
                SysmonEventLogger.Error("event data is invalid when judging if the event need to extract.");
                throw new SysmonEventException("event data error.");
            }

            // Judge the validity of Event Formattor.
            if (null == formattors)
            {
                // The array is null until ReadEventFormattors succeeds, and again after
                // ClearEventformattor. GetEventData catches this exception and drops the event.
                SysmonEventLogger.Error("Event Formattor is null.");
                SysmonEventLogger.Error("read event formattors failed.");
                SysmonEventLogger.Information(DLevel.DETAIL, "Event Sorce is:" + eventDetail.Source);
                SysmonEventLogger.Information(DLevel.DETAIL, "Event ID is:" + eventDetail.EventID.ToString("D", CultureInfo.CurrentUICulture));
                throw new SysmonEventException("Read Event Formattors failed.");
            }

            // Collect the pattern which applies to the event.
            foreach (EventFormattor item in formattors)
            {
                // Source is compared with a case-sensitive string ==. Only the first matching
                // formattor is used, so later duplicates for the same source and ID are ignored.
                if (eventDetail.Source == item.source && eventDetail.EventID == item.eventID)
                {
                    for (int i = 0; i < item.pattern.Length; i++)
                    {
                        list.Add(item.pattern[i]);
                    }
                    SysmonEventLogger.Information(DLevel.DETAIL, "pattern was found. And");
                    SysmonEventLogger.Information(DLevel.DETAIL, "Event Sorce is:" + eventDetail.Source);
                    SysmonEventLogger.Information(DLevel.DETAIL, "Event ID is:" + eventDetail.EventID.ToString("D", CultureInfo.CurrentUICulture));
                    break;
                }
            }

            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit IsNeedToExtract");

            // If the list is Zero, it means no available pattern was found.
            if (0 == list.Count)
            {
                // null covers both "no formattor matched" and "the matched formattor has no
                // patterns".
                return null;
            }

            return list.ToArray();

        }

        /// <summary>
        /// Event Formattor.
        /// </summary>
        /// <returns></returns>
        public static EventFormattor[] ReadEventFormattors()
        {
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter ReadEventFormattors");

            ArrayOfEventFormattor info = null;
            try
            {
                // The file name is resolved against the configuration directory given by
                // Utility.GetConfDirectoryPath.
                string filePath = System.IO.Path.Combine(Utility.GetConfDirectoryPath(), EVENTFORMATTORPATH);
                System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(ArrayOfEventFormattor));
                using (FileStream xmlFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // A missing file or bad XML is logged and rethrown. Any throw in this method
                    // happens before the static array is assigned, so the earlier formattors stay
                    // in place.
                    info = (ArrayOfEventFormattor)serializer.Deserialize(xmlFileStream);
                }
            }
            catch (Exception e)
            {
                SysmonEventLogger.Exception(e);
                throw;
            }

            // pattern of temp.
            List<PatternContent> listTempPattern = new List<PatternContent>();

            // Event Formattor of temp.
            List<EventFormattor> formattor = new List<EventFormattor>();

            // parse Xml file.
            foreach (ArrayOfEventFormattorSource source in info.Source)
            {
                // A Source with no EventID children is skipped. A Source that has children must
                // carry a non-empty value.
                if (null != source.EventID)
                {
                    if (String.IsNullOrEmpty(source.value))
                    {
                        SysmonEventLogger.Error("The 'Source' element do not have 'value' attribute or value is ''.");
                        throw new Exception("The 'Source' element do not have 'value' attribute or value is ''.");
                    }

                    foreach (ArrayOfEventFormattorSourceEventID eventID in source.EventID)
                    {
                        // An EventID without Pattern children adds no formattor at all.
                        if (null != eventID.Pattern)
                        {
                            if (String.IsNullOrEmpty(eventID.value))
                            {
                                SysmonEventLogger.Error("The 'EventID' element do not have 'value' attribute or value is ''.");
                                throw new Exception("The 'EventID' element do not have 'value' attribute or value is ''.");
                            }

                            // convert EventID to UInt.
                            UInt32 i = 0;
                            try
                            {
                                // The ID is parsed as hexadecimal, so "1F" becomes 31. A value
                                // that will not parse is logged and rethrown.
                                i = Convert.ToUInt32(eventID.value, 16);
                            }
                            catch (Exception e)
                            {
                                SysmonEventLogger.Exception(e);
                                throw;
                            }

                            foreach (ArrayOfEventFormattorSourceEventIDPattern pattern in eventID.Pattern)
                            {
                                if (null != pattern.@string)
                                {
                                    // Category of EventMessage.
                                    int category = 0;

                                    foreach (String item in pattern.@string)
                                    {
                                        // Event pattern
                                        String bufEventPattern = item;

                                        // Every pattern string must be non-empty, or loading stops
                                        // with an exception.
                                        if (String.IsNullOrEmpty(bufEventPattern))
                                        {
                                            SysmonEventLogger.Error("Event Formattor of XML is error");
                                            throw new Exception("Event Formattor of XML is error");
                                        }

                                        // keyword of pattern
                                        String key = string.Empty;

                                        // Index of pattern's key.
                                        int keyIndex = bufEventPattern.IndexOf("%");

                                        // The keyword must come after at least one character: a
                                        // pattern that starts with % or has no % is rejected.
                                        if (keyIndex > 0)
                                        {
                                            // The key is % plus the next character, taken from the
                                            // first % only.
                                            key = bufEventPattern.Substring(keyIndex, 2);
                                        }
                                        else
                                        {
                                            SysmonEventLogger.Error("Event formmat key word was not found");
                                            throw new Exception("Event Formattor of XML is error");
                                        }

                                        // An unknown keyword letter aborts loading.
                                        switch (key)
                                        {
                                            case "%u":
                                                category = 1;
                                                break;

                                            case "%h":
                                                category = 16;
                                                break;

                                            case "%i":
                                                category = 256;
                                                break;

                                            case "%m":
                                                category = 4096;
                                                break;

                                            default:
                                                {
                                                    SysmonEventLogger.Error("Event formmat key word was not found");
                                                    throw new Exception("Event Formattor of XML is error");
                                                }
                                        }

                                        // Worked example: "Host %h is down" loses the letter to
                                        // become "Host % is down", then "^Host (?<target>.*?) is
                                        // down$".
                                        String buf = bufEventPattern.Remove(keyIndex + 1, 1);
                                        // Every remaining % becomes the lazy target group. The
                                        // rest of the text is used as a regex as it stands, so
                                        // characters such as '.' or '(' keep their regex meaning.
                                        bufEventPattern = buf.Replace("%", @"(?<target>.*?)");
                                        bufEventPattern = "^" + bufEventPattern + "$";
                                        PatternContent contentPattern = new PatternContent();
                                        contentPattern.pattern = bufEventPattern;
                                        contentPattern.category = category;
                                        // Patterns gather in listTempPattern across all Pattern
                                        // elements of this EventID.
                                        listTempPattern.Add(contentPattern);
                                    }
                                }
                            }

                            // Create Event Formattor.
                            EventFormattor TempFormattor = new EventFormattor();
                            TempFormattor.source = source.value;

                            TempFormattor.eventID = i;
                            TempFormattor.pattern = listTempPattern.ToArray();
                            // Clearing the list keeps one EventID's patterns out of the next
                            // formattor.
                            listTempPattern.Clear();
                            formattor.Add(TempFormattor);
                        }
                    }
                }

            }

            // Convert from List<EventFormattor> to EventFormattor[]
            formattors = formattor.ToArray();

            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit ReadEventFormattors");

            // The freshly built array replaces the static formattors, and the same array is also
            // returned.
            return formattors;
        }

        /// <summary>
        /// Clear Event formattors.
        /// </summary>
        public static void ClearEventformattor()
        {
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter ClearEventformattor");
            // After this call, IsNeedToExtract throws until ReadEventFormattors is run again.
            formattors = null;
            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit ClearEventformattor");
        }


        /// <summary>
        /// To extract Information from a evet.
        /// </summary>
        /// <param name="eventDetail"></param>
        /// <param name="pattern"></param>
        /// <param name="informationType"></param>
        /// <returns></returns>
        public static String InformationExtract(SysmonEventDetail eventDetail, PatternContent[] pattern, out Int32 informationType)
        {
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter ExtractInformation");

            // the information which will be extracted.
            String targetInformation = string.Empty;

            // Out put information type.
            informationType = 0;

            // massage which be caculated.
            String message = string.Empty;

            // Check the validity of input parameter.
            if (null == eventDetail || null == eventDetail.Complement || null == pattern)
            {
                SysmonEventLogger.Error("Event detail is null or pattern is null");
                // Invalid input gives an empty string with informationType left at 0, which
                // GetEventData treats as a failed extraction.
                return string.Empty;
            }

            foreach (PatternContent item in pattern)
            {
                // One empty pattern ends the whole search, even if later patterns could match.
                if (string.IsNullOrEmpty(item.pattern))
                {
                    SysmonEventLogger.Error("Event pattern is null");
                    return string.Empty;
                }

                try
                {
                    // Drops everything through the first CRLF, then the last two characters.
                    // "Head\r\nHost web01 is down\r\n" becomes "Host web01 is down". Without a
                    // CRLF, IndexOf gives -1, so only the first character is removed.
                    message = eventDetail.Complement.Remove(0, eventDetail.Complement.IndexOf("\r\n") + 2);
                    // A remainder shorter than two characters makes Substring throw; that is
                    // caught below and ends the search with an empty result.
                    message = message.Substring(0, message.Length - 2);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    SysmonEventLogger.Error("Formmat event message failed.");
                    SysmonEventLogger.Exception(e);
                    return string.Empty;
                }

                // With Multiline, ^ and $ also match at line breaks, so a pattern can match one
                // line of a message that has several.
                Regex regexMsg = new Regex(item.pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline);

                Match match = regexMsg.Match(message);

                // Judgement if the information has been extracted.
                if (match.Success)
                {
                    // The first matching pattern, in file order, sets the category and the
                    // captured text.
                    informationType = item.category;
                    targetInformation = match.Groups["target"].Value;
                    SysmonEventLogger.Information(DLevel.DETAIL, "Event information was successfully extracted.");
                    SysmonEventLogger.Information(DLevel.DETAIL, "And the the extracted information is:" + targetInformation);
                    break;
                }
            }

            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit ExtractInformation");

            // When no pattern matches, this is empty and informationType is still 0.
            return targetInformation;
        }

        #endregion

    }
}
