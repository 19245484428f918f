/*
 * Loads notification and metadata entries from PvmCustom.xml in the configuration directory, keeps
 * them in static fields shared by every caller, and picks the notification entry for an action,
 * group or policy name. Each lookup first calls readFile, which reloads the file only after the
 * cached expiry time passes. The file's CacheTime sets that expiry in minutes, with 60 as the
 * default, and a missing file is retried ten minutes later. After a successful read, the parsed
 * data is written out again as a copy named with a registry version and the file's own Version.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor;
using Microsoft.Win32;
using ZenvoNor.Core;

namespace ZenvoNor.Core
{
    public class PvmCustomData
    {
        /// <summary>
        /// File name appended to the configuration directory path.
        /// </summary>
        private const string customFileName = "PvmCustom.xml";
        private static PvmCustomXmlNotification[] notificationData = null;
        private static PvmCustomXmlMetaData[] customData = null;
        /// <summary>
        /// UTC time until which cached data is reused; MinValue forces a read on the first call.
        /// </summary>
        private static DateTime readTime = DateTime.MinValue;
        /// <summary>
        /// Guards the cached arrays and readTime, which all callers share.
        /// </summary>
        private static object lockData = new object();
        private static readonly string regRootPath = "SOFTWARE\\CALTETIX\\PVM";
        /// <summary>
        /// Read from the registry once and reused in every backup file name.
        /// </summary>
        private static string pvmVersion;
        /// <summary>
        /// Caches the directory with a trailing backslash on first success; returns null when the
        /// directory is unknown, leaving the cache empty so the next call tries again.
        /// </summary>
        private static string getCustomFilePathAndName()
        {
            if (string.IsNullOrEmpty(customFilePath))
            {
                string confDir = null;
                confDir = Utility.GetConfDirectoryPath();
                if (!string.IsNullOrEmpty(confDir))
                {
                    confDir += "\\";
                }
                else
                {
                    Job.Logger(DLevel.ERROR, "GetConfDirectoryPath() get error...:");
                    return null;
                }
                customFilePath =  confDir;
            }
            return customFilePath + customFileName;
        }
        private static string customFilePath;

        private static void readFile()
        {
            lock (lockData)
            {
                try
                {
                    // The cache window is still open, so the file is not read again.
                    if (readTime > DateTime.UtcNow)
                        return;
                    XmlSerializer serializer = new XmlSerializer(typeof(PvmCustomXml));
                    string filePath = getCustomFilePathAndName();
                    // File.Exists returns false for a null path too, so an unknown directory also
                    // lands here.
                    if (!File.Exists(filePath))
                    {
                        Job.Logger(DLevel.WARN, "PvmCustomData file not found. : " + filePath);
                        notificationData = null;
                        customData = null;
                        // Waits ten minutes before checking for a missing file again, instead of
                        // checking on every lookup.
                        readTime = DateTime.UtcNow.AddMinutes(10);
                        return;
                    }
                    PvmCustomXml data = null;
                    // Minutes used when CacheTime is absent or not an integer.
                    int cacheTime = 60;
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        data = (PvmCustomXml)serializer.Deserialize(fs);
                        customData = data.MetaData;
                        notificationData = data.Notification;
                        int ct;
                        // For example, CacheTime "30" allows a reload 30 minutes after this read.
                        if (!string.IsNullOrEmpty(data.CacheTime) && int.TryParse(data.CacheTime, out ct))
                        {
                            cacheTime = ct;
                        }
                    }
                    readTime = DateTime.UtcNow.AddMinutes(cacheTime);
                    Job.Logger(DLevel.WARN, "PvmCustomData xml Version : " + data.Version + " CacheTime : " + cacheTime + "[min] from PvmCustom.xml");
                    Job.Logger(DLevel.WARN, "notificationData read... : Array[" + notificationData.Length.ToString() + "]");
                    Job.Logger(DLevel.WARN, "customData read... : Array[" + customData.Length.ToString() + "]");
                    if(string.IsNullOrEmpty(pvmVersion))
                    {
                        try
                        {
                            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(regRootPath))
                            {
                                pvmVersion = (string)rk.GetValue("Version");
                            }
                        }
                        catch (Exception ex)
                        {
                            Job.Logger(DLevel.WARN, "notificationData read - PvmVersion read Exception:" + ex.Message);
                        }
                    }
                    // For example, with registry version V and file Version 3, PvmCustom.xml
                    // becomes PvmCustom_V_3.xml.
                    string filePathB = filePath.Replace(".xml","_"+pvmVersion+"_" + data.Version + ".xml");
                    // FileMode.Create overwrites an earlier copy that has the same name.
                    using (FileStream fs = new FileStream(filePathB, FileMode.Create))
                    {
                        serializer.Serialize(fs, data);
                        Job.Logger(DLevel.WARN, "PvmCustomData file bakup... : " + filePathB);
                    }
                }
                catch (Exception e)
                {
                    // Failures are only logged; if one occurs before readTime is updated, the next
                    // lookup reads the file again.
                    Job.Logger(DLevel.WARN, "notificationData read Exception:" + e.Message);
                }

            }
        }
        /// <summary>
        /// Returns the first entry, in file order, whose Type equals type; a NotificationDefault
        /// entry matches without its TypeData, and any other entry needs one TypeData value equal
        /// to typeData.
        /// </summary>
        private static PvmCustomXmlNotification ReadNotificationData(string type, string typeData)
        {
            readFile();
            if (notificationData == null)
                return null;
            lock (lockData)
            {
                foreach (PvmCustomXmlNotification notify in notificationData)
                {
                    if (notify.Type != type)
                        continue;
                    if (notify.Type == "NotificationDefault")
                        return notify;
                    foreach (string _typeData in notify.TypeData)
                    {
                        if (_typeData == typeData)
                            return notify;
                    }
                }
            }
            Job.Logger(DLevel.MNG, "NotificationData type[" + type + "][" + typeData + "] not found");
            return null;
        }
        /// <summary>
        /// Tries action, then group, then policy, skipping null or empty names, and falls back to
        /// the default entry; for example, an unmatched action name with a matching group name
        /// returns the group's entry.
        /// </summary>
        public static PvmCustomXmlNotification ReadNotificationData(string actionName, string groupName, string policyName)
        {
            PvmCustomXmlNotification ret;
            if (!string.IsNullOrEmpty(actionName))
            {
                ret = ReadNotificationData("NotificationAction", actionName);
                if (ret != null)
                    return ret;
            }
            if (!string.IsNullOrEmpty(groupName))
            {
                ret = ReadNotificationData("NotificationGroup", groupName);
                if (ret != null)
                    return ret;
            }
            if (!string.IsNullOrEmpty(policyName))
            {
                ret = ReadNotificationData("NotificationPolicy", policyName);
                if (ret != null)
                    return ret;
            }
            return ReadNotificationData("NotificationDefault", null);
        }


    }
}
