/*
 * Loads API settings from rm_pfmAPI.xml in the application's startup folder and returns a fresh
 * ConfigData (TimeOut 3) whenever the file is missing, empty or unreadable, or yields null, so
 * every path hands back a non-null object. The static constructor fills in the root type and extra
 * type before the first Load, and a lock on the type object keeps concurrent loads from
 * overlapping.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZenvoNor;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// API configuration manager.
    /// </summary>
    public class APIConfigureManager
    {
        /// <summary>
        /// Load ConfigData object and return.
        /// </summary>
        public static ConfigData Load()
        {
            lock (typeof(APIConfigureManager))
            {
                APILogger.Info.WriteTrace("APIConfigureManager.Load", true);

                try
                {
                    string fileName = Application.StartupPath + "\\rm_pfmAPI.xml";
                    // The reader gets ConfigData as its root type and APIManagementServer as its
                    // one extra type.
                    SettingFile settingFile = new SettingFile(fileName, Type, ExtraType);

                    FileInfo info = new FileInfo(fileName);

                    if (!info.Exists || info.Length == 0)
                    {
                        return new ConfigData();
                    }

                    // A result of any other type throws here and lands in the catch, which returns
                    // defaults.
                    ConfigData setting = (ConfigData)settingFile.Load();

                    if (setting == null)
                    {
                        return new ConfigData();
                    }
                    else
                    {
                        return setting;
                    }

                }
                catch (System.Exception err)
                {
                    APILogger.Error.WriteLine(err, "APIConfigureManager.Load,Message:{0},Detail:{1}");

                    return new ConfigData();
                }
                finally
                {
                    // Runs on every return, so each entry trace has a matching exit trace.
                    APILogger.Info.WriteTrace("APIConfigureManager.Load", false);
                }
            }
        }

        #region Fields

        /// <summary>
        /// Extra Type.
        /// </summary>
        private static Type[] ExtraType;

        /// <summary>
        /// Type.
        /// </summary>
        private static Type Type;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of APIConfigureManager.
        /// </summary>
        static APIConfigureManager()
        {
            Type = typeof(ConfigData);
            ExtraType = new Type[1];
            ExtraType[0] = typeof(APIManagementServer);
        }
        #endregion
    }
}
