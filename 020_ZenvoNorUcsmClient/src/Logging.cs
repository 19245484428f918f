/*
 * Sets up a log4net logger once, in the static constructor, and gives the rest of the client Write
 * and ResourceMessage. The constructor reads a log directory and an overwrite flag from the
 * registry. It then copies UcsmLogging.config into a cached Ucsmlog.config next to the assembly,
 * replacing each "DEFAULT" file value with a real path. Finally it configures log4net from that
 * cache and fetches the "UcsmLogger" logger. If any setup step throws, the static fields are
 * cleared and every later Write returns false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;

using log4net;
using log4net.Appender;
using log4net.Config;
using Microsoft.Win32;

namespace ZenvoNor.UcsmClient
{
    internal class Logging
    {
        internal enum Loglevel : byte
        {
            Debug,
            Info,
            Warning,
            Error,
        }

        private static Assembly myAssembly = null;
        private static string path = null;
        private static string settingFileName = "UcsmLogging.config";
        private static ILog log = null;

        private static readonly string regRootPath = "SOFTWARE\\CALTETIX\\PVM";
        private static readonly string regLogRootPath = "SOFTWARE\\CALTETIX\\PVM\\LOG";
        private static readonly string cacheConfigFile = "Ucsmlog.config";
        private static string cfgName = null;
        /// <summary>
        /// Ends with a backslash once the static constructor sets it, so a file name can be
        /// appended directly: "D:\Logs" from the registry becomes "D:\Logs\".
        /// </summary>
        private static string logPath = null;
        private static readonly string defaultFileName = "UcsmCommand.log";
        /// <summary>
        /// Comes from NoOverwriteConfig. A value of 0 means the cache is rebuilt on every load, and
        /// it stays 0 if the registry read fails. Any other value keeps an existing cache file.
        /// </summary>
        public static int updateCacheCfg = 0;

        static Logging()
        {
            try
            {
                string dllPath = null;

                myAssembly = Assembly.GetExecutingAssembly();
                dllPath = Path.GetDirectoryName(myAssembly.Location);

                path = dllPath;

                XmlElement  root = null;

                // Registry failures are swallowed here, including a missing key where OpenSubKey
                // returns null and GetValue then throws. A machine without these keys therefore
                // still logs next to the assembly.
                try
                {
                    using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(regRootPath))
                    {
                        string installDir = (string)regkey.GetValue("InstallDir");
                    }
                    using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(regLogRootPath))
                    {
                        // ULogPath is read only when DLogPath is missing or empty.
                        logPath = (string)regkey.GetValue("DLogPath");
                        if (string.IsNullOrEmpty(logPath))
                        {
                            logPath = (string)regkey.GetValue("ULogPath");
                        }
                        updateCacheCfg = (int)regkey.GetValue("NoOverwriteConfig",0);
                    }
                }
                catch
                {
                }

                if (string.IsNullOrEmpty(logPath))
                {
                    logPath = dllPath + "\\";
                }
                else
                {
                    logPath += "\\";
                }

                string cacheCfgFullName = dllPath + "\\" + cacheConfigFile;

                // Only a non-zero flag together with an existing cache skips the rebuild. Hand
                // edits to Ucsmlog.config survive only in that case.
                if ( !File.Exists(cacheCfgFullName) || updateCacheCfg == 0 )
                {
                    cfgName = dllPath + "\\" + settingFileName;

                    XmlDocument document = new XmlDocument();

                    // A missing or malformed template throws here and reaches the outer catch,
                    // which disables logging.
                    document.Load(cfgName);
                    root = document.DocumentElement;
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        XmlNode target = node;
                        nodeCheckAndUpdate(ref target);
                    }

                    document.Save(cacheCfgFullName);
                }

                log4net.Util.LogLog.QuietMode = true;
                FileInfo configFile = new FileInfo(cacheCfgFullName);
                XmlConfigurator.Configure(configFile);

                log = LogManager.GetLogger("UcsmLogger");

                // Only the appender named "UcsmAppender" is activated, and only if it is a
                // FileAppender, so the file settings from the cache take effect.
                foreach (log4net.Appender.IAppender appender in log.Logger.Repository.GetAppenders())
                {
                    if ( appender.Name.Equals("UcsmAppender") )
                    {
                        FileAppender fa = appender as FileAppender;
                        if (fa != null)
                        {
                            fa.ActivateOptions();
                        }
                    }
                }
            }
            catch
            {
                // The static constructor does not run again, so clearing these makes Write return
                // false for the rest of the process.
                myAssembly = null;
                path = null;
                log = null;
            }
        }

        /// <summary>
        /// Walks the whole tree depth-first and changes attribute values in place. A param element
        /// whose first attribute value is "File" and whose second is "DEFAULT" gets a real path:
        /// with logPath "D:\Logs\" it becomes "D:\Logs\UcsmCommand.log". Attribute positions are
        /// checked, not attribute names. The name test runs first, so attributes are read only on
        /// param elements.
        /// </summary>
        private static void nodeCheckAndUpdate(ref XmlNode node)
        {
            if (node.Name.Equals("param") &&
                node.Attributes[0].Value.Equals("File") &&
                !string.IsNullOrEmpty(node.Attributes[1].Value) &&
                node.Attributes[1].Value.Equals("DEFAULT") )
            {
                if (logPath != null)
                {
                    node.Attributes[1].Value = logPath + defaultFileName;
                }
                else
                {
                    node.Attributes[1].Value = defaultFileName;
                }
            }
            if (node.HasChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    XmlNode target = childNode;
                    nodeCheckAndUpdate(ref target);
                }
            }
        }

        /// <summary>
        /// Returns false when setup failed or no logger exists. Otherwise it returns true, even
        /// when the level is disabled and nothing is written. A null message is logged as an empty
        /// string.
        /// </summary>
        internal static bool Write(Loglevel level, string message)
        {
            if (myAssembly == null || path == null)
            {
                return false;
            }
            
            if (log != null)
            {
                switch (level)
                {
                    case Loglevel.Debug:
                        if(log.IsDebugEnabled)
                        {
                            log.Debug((message ?? ""));
                        }
                        break;

                    case Loglevel.Info:
                        if(log.IsInfoEnabled)
                        {
                            log.Info(message ?? "");
                        }
                        break;

                    case Loglevel.Warning:
                        if(log.IsWarnEnabled)
                        {
                            log.Warn(message ?? "");
                        }
                        break;

                    case Loglevel.Error:
                        if(log.IsErrorEnabled)
                        {
                            log.Error(message ?? "");
                        }
                        break;

                    default:
                        if(log.IsDebugEnabled)
                        {
                            log.Debug("loglevel: " + level + message);
                        }
                        break;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        internal static string ResourceMessage(string resourceName)
        {
            string rtn = null;
            string defaultMessage = "Localizing exception message failed.";

            // Copies the formatting culture into the UI culture, which decides which satellite
            // resources ResourceManager uses. This change stays on the calling thread after the
            // method returns.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            try
            {
                ResourceManager rm = new ResourceManager("IpmiClients.Resource1", Assembly.GetAssembly(typeof(Logging)));

                rtn = rm.GetString(resourceName);
            }
            catch (Exception)
            {
                Logging.Write(
                     Loglevel.Warning,
                     "Exception thrown by ResourceManager.GetString(string) is caught. [Logging.ResourceMessage(string)]");
            }

            if (rtn != null)
            {
                return rtn;
            }
            else
            {
                return defaultMessage;
            }

        }
    }

}
