namespace Caltetix.SystemMonitor.Performance {
    /// <summary>
    ///   The strings of the performance settings and notifications (resources rm_svif).
    /// </summary>
    public class RmSvif {

        private static global::System.Resources.ResourceManager resourceMan
            = new global::System.Resources.ResourceManager("Caltetix.SystemMonitor.Performance.rm_svif", typeof(RmSvif).Assembly);

        private static string Str(string name) {
            return resourceMan.GetString(name, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        public static string Alarm {
            get {
                return Str("Alarm");
            }
        }

        public static string AuthPassword {
            get {
                return Str("AuthPassword");
            }
        }

        public static string AuthPublicKey {
            get {
                return Str("AuthPublicKey");
            }
        }

        public static string CategoryName {
            get {
                return Str("CategoryName");
            }
        }

        public static string CpuLoadFail {
            get {
                return Str("CpuLoadFail");
            }
        }

        public static string CustomizedHighLoadNotification {
            get {
                return Str("CustomizedHighLoadNotification");
            }
        }

        public static string CustomizedLowLoadNotification {
            get {
                return Str("CustomizedLowLoadNotification");
            }
        }

        public static string CustomizedServerGroupNotification {
            get {
                return Str("CustomizedServerGroupNotification");
            }
        }

        public static string CustomizedServerNotification {
            get {
                return Str("CustomizedServerNotification");
            }
        }

        public static string CustomizedVMServerNotification {
            get {
                return Str("CustomizedVMServerNotification");
            }
        }

        public static string Description {
            get {
                return Str("Description");
            }
        }

        public static string DoNothing {
            get {
                return Str("DoNothing");
            }
        }

        public static string ErrEmpty {
            get {
                return Str("ErrEmpty");
            }
        }

        public static string ErrExceedLimitLength {
            get {
                return Str("ErrExceedLimitLength");
            }
        }

        public static string ErrIllegalTimerInterval {
            get {
                return Str("ErrIllegalTimerInterval");
            }
        }

        public static string ErrNotExistPfmInfData {
            get {
                return Str("ErrNotExistPfmInfData");
            }
        }

        public static string ErrNull {
            get {
                return Str("ErrNull");
            }
        }

        public static string ErrOSID {
            get {
                return Str("ErrOSID");
            }
        }

        public static string ErrOSName {
            get {
                return Str("ErrOSName");
            }
        }

        public static string Error {
            get {
                return Str("Error");
            }
        }

        public static string EventCategoryConsole {
            get {
                return Str("EventCategoryConsole");
            }
        }

        public static string EventCategoryDataGathering {
            get {
                return Str("EventCategoryDataGathering");
            }
        }

        public static string EventCategoryOther {
            get {
                return Str("EventCategoryOther");
            }
        }

        public static string EventCategoryPerformanceInfo {
            get {
                return Str("EventCategoryPerformanceInfo");
            }
        }

        public static string EventCategoryResource {
            get {
                return Str("EventCategoryResource");
            }
        }

        public static string EventCategoryService {
            get {
                return Str("EventCategoryService");
            }
        }

        public static string EventCategorySetting {
            get {
                return Str("EventCategorySetting");
            }
        }

        public static string EventCategorySystemProvisioning {
            get {
                return Str("EventCategorySystemProvisioning");
            }
        }

        public static string EventCategoryThresholdMonitoring {
            get {
                return Str("EventCategoryThresholdMonitoring");
            }
        }

        public static string Information {
            get {
                return Str("Information");
            }
        }

        public static string LowerErrorExceededNotification {
            get {
                return Str("LowerErrorExceededNotification");
            }
        }

        public static string LowerErrorRecoveryNotification {
            get {
                return Str("LowerErrorRecoveryNotification");
            }
        }

        public static string LowerWarningExceededNotification {
            get {
                return Str("LowerWarningExceededNotification");
            }
        }

        public static string LowerWarningRecoveryNotification {
            get {
                return Str("LowerWarningRecoveryNotification");
            }
        }

        public static string MeasurObj {
            get {
                return Str("MeasurObj");
            }
        }

        public static string ProtocolSSH1 {
            get {
                return Str("ProtocolSSH1");
            }
        }

        public static string ProtocolSSH2 {
            get {
                return Str("ProtocolSSH2");
            }
        }

        public static string PvmThreMethNameGuardString {
            get {
                return Str("PvmThreMethNameGuardString");
            }
        }

        public static string RecoveryFromCpuLoadFail {
            get {
                return Str("RecoveryFromCpuLoadFail");
            }
        }

        public static string RecoveryShortageMemory {
            get {
                return Str("RecoveryShortageMemory");
            }
        }

        public static string SeriousError {
            get {
                return Str("SeriousError");
            }
        }

        public static string ShortageMemory {
            get {
                return Str("ShortageMemory");
            }
        }

        public static string SystemProvisioningThreMethNameGuardString {
            get {
                return Str("SystemProvisioningThreMethNameGuardString");
            }
        }

        public static string Title {
            get {
                return Str("Title");
            }
        }

        public static string Unknown {
            get {
                return Str("Unknown");
            }
        }

        public static string UpperErrorExceededNotification {
            get {
                return Str("UpperErrorExceededNotification");
            }
        }

        public static string UpperErrorRecoveryNotification {
            get {
                return Str("UpperErrorRecoveryNotification");
            }
        }

        public static string UpperWarningExceededNotification {
            get {
                return Str("UpperWarningExceededNotification");
            }
        }

        public static string UpperWarningRecoveryNotification {
            get {
                return Str("UpperWarningRecoveryNotification");
            }
        }

        public static string Warning {
            get {
                return Str("Warning");
            }
        }
    }
}
