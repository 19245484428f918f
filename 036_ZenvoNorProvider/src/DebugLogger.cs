/*
 * Writes provider debug log entries through a DebugLog instance that the constructor creates from
 * a file name format. The public level methods all funnel into Output. Output skips everything
 * when construction failed, and otherwise finds the calling class from the stack. It also prefixes
 * the level and formats the message with Format, which turns each argument into text with
 * GetString. GetString renders known model objects through Resource.ModelStringFormat as their
 * type name, display name and identifier, and any other object through ToString. Failures while
 * creating or writing are swallowed, so logging never throws into callers of the level methods.
 */
using System;
using System.Diagnostics;


using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Debug logger class.
    /// </summary>
    class DebugLogger
    {
        /// <summary>
        /// Debug log class instance.
        /// </summary>
        private DebugLog debugLog;

        /// <summary>
        /// Class name of log output destination.
        /// </summary>
        private string loggerClassName = typeof(DebugLogger).Name;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filenameFormat">Log file name format.</param>
        public DebugLogger(string filenameFormat)
        {
            // If DebugLog construction throws, the exception is discarded and debugLog stays null,
            // so every later call becomes a no-op through the null check in Output.
            try
            {
                debugLog = new DebugLog(
                    null, // registry info
                    ProcID.Provider, // log server ID
                    filenameFormat,
                    null);
            }
            catch { }
        }

        /// <summary>
        /// ログレベル「INFO」でログを出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        public void Info(string messageFormat, params object[] args)
        {
            Output(DLevel.DF_L_INFO, messageFormat, args);
        }

        /// <summary>
        /// ログレベル「WARNING」でログを出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        public void Warning(string messageFormat, params object[] args)
        {
            Output(DLevel.DF_L_WARN, messageFormat, args);
        }

        /// <summary>
        /// ログレベル「ERROR」でログを出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        public void Error(string messageFormat, params object[] args)
        {
            Output(DLevel.DF_L_ERR, messageFormat, args);
        }

        /// <summary>
        /// ログレベル「ERROR」でログを出力します。
        /// </summary>
        /// <param name="e">エラーログ出力情報。</param>
        public void Error(Exception e)
        {
            // The exception text goes in as the format with no arguments, so Format returns it
            // verbatim and any braces in a stack trace are not parsed as placeholders.
            Output(DLevel.DF_L_ERR, e.ToString());
        }

        /// <summary>
        /// ログレベル「TRACE」でログを出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        public void Trace(string messageFormat, params object[] args)
        {
            Output(DLevel.DF_L_TRACE, messageFormat, args);
        }

        /// <summary>
        /// ログレベル「VERBOSE」でログを出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        public void Verbose(string messageFormat, params object[] args)
        {
            Output(DLevel.DF_L_VERBOSE, messageFormat, args);
        }

        /// <summary>
        /// 指定されたログレベルでログを出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        private void Output(DLevel level, string messageFormat, params object[] args)
        {
            // This covers a failed constructor: nothing is written and no error is raised.
            if (debugLog == null)
                return;

            // Any failure in stack inspection, formatting or writing is caught below and the entry
            // is dropped. For example, "a {2}" with two arguments makes String.Format throw
            // FormatException, and nothing is logged.
            try
            {
                // Frame 1 is the method that called Output. For calls through the level methods,
                // that method is declared in this class, so the lookup moves one frame further out
                // to find who called the level method.
                StackFrame frame = new StackFrame(1);
                string callingMethodClassName = frame.GetMethod().DeclaringType.Name;
                if (callingMethodClassName == loggerClassName)
                {
                    // Frame 2 reads ReflectedType rather than DeclaringType, so for an inherited
                    // method it names the type the method was obtained through.
                    frame = new StackFrame(2);
                    callingMethodClassName = frame.GetMethod().ReflectedType.Name;
                }

                // The text is prefixed with the level's string form, so "x {0}" with argument 5
                // becomes "[<level>] x 5". The trace flag is always passed as true.
                debugLog.PutDebugLog(
                    callingMethodClassName, // class name
                    level, true, // log level, trace info
                    String.Format("[{0}] {1}", level, Format(messageFormat, args)));
            }
            catch { }
        }

        /// <summary>
        /// 指定されたフォーマットに基づき、ログ出力情報を文字列に出力します。
        /// </summary>
        /// <param name="messageFormat">出力情報のフォーマット。</param>
        /// <param name="args">出力情報に渡す引数。</param>
        /// <returns>ログ出力情報。</returns>
        public string Format(string messageFormat, params object[] args)
        {
            // With no arguments the format is returned untouched, so literal braces need no
            // escaping. With arguments, braces must be doubled or String.Format throws.
            if (args.Length == 0)
                return messageFormat;

            // Every argument is converted to a string first, so model objects appear as name and
            // identifier rather than their ToString text. The string array is then passed directly
            // as the format argument array.
            string[] messages = new string[args.Length];

            // A null argument reaches data.ToString() in GetString and throws. Through Output that
            // is caught and the entry is skipped, but a direct caller of this public method
            // receives the exception.
            for (int argCount = 0; argCount < args.Length; argCount++)
                messages[argCount] = GetString(args[argCount]);

            return String.Format(messageFormat, messages);
        }

        /// <summary>
        /// Value返却
        /// </summary>
        /// <param name="data">変換Target値</param>
        /// <returns>Return値</returns>
        private string GetString(object data)
        {
            // The checks run in sequence and the first successful cast wins, because "as" also
            // matches subclasses. ModelBase comes last as the general fallback, so a new specific
            // model type must be added above it.
            var managerValue = data as Manager;

            if (managerValue != null)
            {
                // ModelStringFormat receives three values in this order: the type name, a display
                // name and the identifier.
                return String.Format(
                    Resource.ModelStringFormat, typeof(Manager).Name, managerValue.HostName, managerValue.Identifier);
            }

            var physicalGroupValue = data as PhysicalGroup;

            if (physicalGroupValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(PhysicalGroup).Name, physicalGroupValue.Name, physicalGroupValue.Identifier);
            }

            var machineValue = data as Machine;

            if (machineValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(Machine).Name, machineValue.Name, machineValue.Identifier);
            }

            var partsGroupValue = data as PartsGroup;

            if (partsGroupValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(PartsGroup).Name, partsGroupValue.Name, partsGroupValue.Identifier);
            }

            var partsValue = data as Parts;

            if (partsValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(Parts).Name, partsValue.Name, partsValue.Identifier);
            }

            var diskControllerValue = data as DiskController;

            if (diskControllerValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(DiskController).Name, diskControllerValue.Name, diskControllerValue.Identifier);
            }
            
            var diskVolumeValue = data as DiskVolume;

            if (diskVolumeValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(DiskVolume).Name, diskVolumeValue.Name, diskVolumeValue.Identifier);
            }

            var diskPartitionValue = data as DiskPartition;

            if (diskPartitionValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(DiskPartition).Name, diskPartitionValue.Name, diskPartitionValue.Identifier);
            }

            var networkDeviceValue = data as NetworkDevice;

            if (networkDeviceValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(NetworkDevice).Name, networkDeviceValue.Name, networkDeviceValue.Identifier);
            }

            var devicePortValue = data as DevicePort;

            if (devicePortValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(DevicePort).Name, devicePortValue.Name, devicePortValue.Identifier);
            }

            var deviceVlanValue = data as DeviceVlan;

            if (deviceVlanValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(DeviceVlan).Name, deviceVlanValue.Name, deviceVlanValue.Identifier);
            }
            var privateVlanValue = data as PrivateVlan;

            if (privateVlanValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(PrivateVlan).Name, privateVlanValue.Name, privateVlanValue.Identifier);
            }
            
            // Scenario uses ManagedName as its display name. MachineProfile and CustomProfile use
            // ProfileName, and Manager uses HostName.
            var templateValue = data as Scenario;

            if (templateValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(Scenario).Name, templateValue.ManagedName, templateValue.Identifier);
            }

            var installedApplianceValue = data as InstalledSoftware;

            if (installedApplianceValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(InstalledSoftware).Name, installedApplianceValue.Name, installedApplianceValue.Identifier);
            }

            var scenarioImageValue = data as ScenarioImage;

            if (scenarioImageValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(ScenarioImage).Name, scenarioImageValue.Name, scenarioImageValue.Identifier);
            }

            var machineProfileValue = data as MachineProfile;

            if (machineProfileValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(MachineProfile).Name, machineProfileValue.ProfileName, machineProfileValue.Identifier);
            }

            var datastoreFileValue = data as DatastoreFile;

            if (datastoreFileValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(DatastoreFile).Name, datastoreFileValue.Name, datastoreFileValue.Identifier);
            }

            var customProfileValue = data as CustomProfile;

            if (customProfileValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, typeof(CustomProfile).Name, customProfileValue.ProfileName, customProfileValue.Identifier);
            }

            // Any other model element is shown with its runtime type name, an empty display name
            // and ElementId in place of Identifier.
            var entityValue = data as ModelBase;

            if (entityValue != null)
            {
                return String.Format(
                    Resource.ModelStringFormat, entityValue.GetType().Name, string.Empty, entityValue.ElementId);
            }
            
            // Objects that are not model elements fall back to their own ToString.
            return data.ToString();
       }
    }
}
