// Stands in for the designer class of the shell's Resource.resx (not in the tree): the strongly
// typed accessors of the entries that the shell's code reads. Resource.resx beside it holds the
// values, embedded by build/ssc/ssc.csproj as ZenvoNor.Tools.Resource.resources.
namespace ZenvoNor.Tools
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of the command-line shell.
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        /// <summary>
        /// Gets the resource manager of this class.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZenvoNor.Tools.Resource", typeof(Resource).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture of the lookups.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AccountError
        {
            get { return ResourceManager.GetString("AccountError", resourceCulture); }
        }

        internal static string AlreadyDefined
        {
            get { return ResourceManager.GetString("AlreadyDefined", resourceCulture); }
        }

        internal static string AlreadyRegistered
        {
            get { return ResourceManager.GetString("AlreadyRegistered", resourceCulture); }
        }

        internal static string Break
        {
            get { return ResourceManager.GetString("Break", resourceCulture); }
        }

        internal static string CommandFormat
        {
            get { return ResourceManager.GetString("CommandFormat", resourceCulture); }
        }

        internal static string CommandListTitle
        {
            get { return ResourceManager.GetString("CommandListTitle", resourceCulture); }
        }

        internal static string CommandName
        {
            get { return ResourceManager.GetString("CommandName", resourceCulture); }
        }

        internal static string Confirmation
        {
            get { return ResourceManager.GetString("Confirmation", resourceCulture); }
        }

        internal static string Continue
        {
            get { return ResourceManager.GetString("Continue", resourceCulture); }
        }

        internal static string DuplicateHit3
        {
            get { return ResourceManager.GetString("DuplicateHit3", resourceCulture); }
        }

        internal static string ExtensionError
        {
            get { return ResourceManager.GetString("ExtensionError", resourceCulture); }
        }

        internal static string FailureEnd
        {
            get { return ResourceManager.GetString("FailureEnd", resourceCulture); }
        }

        internal static string FileSizeError
        {
            get { return ResourceManager.GetString("FileSizeError", resourceCulture); }
        }

        internal static string Finish
        {
            get { return ResourceManager.GetString("Finish", resourceCulture); }
        }

        internal static string FormatError
        {
            get { return ResourceManager.GetString("FormatError", resourceCulture); }
        }

        internal static string IllegalValueError
        {
            get { return ResourceManager.GetString("IllegalValueError", resourceCulture); }
        }

        internal static string InvalidValueError
        {
            get { return ResourceManager.GetString("InvalidValueError", resourceCulture); }
        }

        internal static string IpNetMaskError
        {
            get { return ResourceManager.GetString("IpNetMaskError", resourceCulture); }
        }

        internal static string JobAcquisitionError
        {
            get { return ResourceManager.GetString("JobAcquisitionError", resourceCulture); }
        }

        internal static string MoniIpAddressError
        {
            get { return ResourceManager.GetString("MoniIpAddressError", resourceCulture); }
        }

        internal static string NeedDoubleQuotation
        {
            get { return ResourceManager.GetString("NeedDoubleQuotation", resourceCulture); }
        }

        internal static string NoDeleteAllMonitoringProfile
        {
            get { return ResourceManager.GetString("NoDeleteAllMonitoringProfile", resourceCulture); }
        }

        internal static string NoDeleteMonitoringProfileSkip
        {
            get { return ResourceManager.GetString("NoDeleteMonitoringProfileSkip", resourceCulture); }
        }

        internal static string NoJobInformation
        {
            get { return ResourceManager.GetString("NoJobInformation", resourceCulture); }
        }

        internal static string NoLicenseKeyError
        {
            get { return ResourceManager.GetString("NoLicenseKeyError", resourceCulture); }
        }

        internal static string NoSuchCommand
        {
            get { return ResourceManager.GetString("NoSuchCommand", resourceCulture); }
        }

        internal static string NotCreate
        {
            get { return ResourceManager.GetString("NotCreate", resourceCulture); }
        }

        internal static string NotFound
        {
            get { return ResourceManager.GetString("NotFound", resourceCulture); }
        }

        internal static string NotFound3
        {
            get { return ResourceManager.GetString("NotFound3", resourceCulture); }
        }

        internal static string NotFound4
        {
            get { return ResourceManager.GetString("NotFound4", resourceCulture); }
        }

        internal static string NotOmissible
        {
            get { return ResourceManager.GetString("NotOmissible", resourceCulture); }
        }

        internal static string NotOmissible2
        {
            get { return ResourceManager.GetString("NotOmissible2", resourceCulture); }
        }

        internal static string NotSpecifiedTwoOrMore
        {
            get { return ResourceManager.GetString("NotSpecifiedTwoOrMore", resourceCulture); }
        }

        internal static string NotSpecifyWith
        {
            get { return ResourceManager.GetString("NotSpecifyWith", resourceCulture); }
        }

        internal static string OptionDuplicateError
        {
            get { return ResourceManager.GetString("OptionDuplicateError", resourceCulture); }
        }

        internal static string OptionError
        {
            get { return ResourceManager.GetString("OptionError", resourceCulture); }
        }

        internal static string OptionNoExistError
        {
            get { return ResourceManager.GetString("OptionNoExistError", resourceCulture); }
        }

        internal static string OrParamFormat
        {
            get { return ResourceManager.GetString("OrParamFormat", resourceCulture); }
        }

        internal static string ParameterNumberError
        {
            get { return ResourceManager.GetString("ParameterNumberError", resourceCulture); }
        }

        internal static string ProductName
        {
            get { return ResourceManager.GetString("ProductName", resourceCulture); }
        }

        internal static string Progress
        {
            get { return ResourceManager.GetString("Progress", resourceCulture); }
        }

        internal static string SizeUnitKB
        {
            get { return ResourceManager.GetString("SizeUnitKB", resourceCulture); }
        }

        internal static string SpecifiedError
        {
            get { return ResourceManager.GetString("SpecifiedError", resourceCulture); }
        }

        internal static string SuccessEnd
        {
            get { return ResourceManager.GetString("SuccessEnd", resourceCulture); }
        }

        internal static string TALTANORAccountError
        {
            get { return ResourceManager.GetString("TALTANORAccountError", resourceCulture); }
        }

        internal static string TooManyMachinesOnBackupRestore
        {
            get { return ResourceManager.GetString("TooManyMachinesOnBackupRestore", resourceCulture); }
        }

        internal static string TooManyOptions
        {
            get { return ResourceManager.GetString("TooManyOptions", resourceCulture); }
        }

        internal static string TypeError
        {
            get { return ResourceManager.GetString("TypeError", resourceCulture); }
        }

        internal static string UCConnectionError
        {
            get { return ResourceManager.GetString("UCConnectionError", resourceCulture); }
        }

        internal static string ValueUnKnown
        {
            get { return ResourceManager.GetString("ValueUnKnown", resourceCulture); }
        }

        internal static string AccountNotFound
        {
            get { return ResourceManager.GetString("AccountNotFound", resourceCulture); }
        }

        internal static string AlradyUsedError
        {
            get { return ResourceManager.GetString("AlradyUsedError", resourceCulture); }
        }

        internal static string AlreadyDefined2
        {
            get { return ResourceManager.GetString("AlreadyDefined2", resourceCulture); }
        }

        internal static string AlreadyRegistered2
        {
            get { return ResourceManager.GetString("AlreadyRegistered2", resourceCulture); }
        }

        internal static string Category
        {
            get { return ResourceManager.GetString("Category", resourceCulture); }
        }

        internal static string CollectInterval1
        {
            get { return ResourceManager.GetString("CollectInterval1", resourceCulture); }
        }

        internal static string CollectInterval2
        {
            get { return ResourceManager.GetString("CollectInterval2", resourceCulture); }
        }

        internal static string CollectInterval3
        {
            get { return ResourceManager.GetString("CollectInterval3", resourceCulture); }
        }

        internal static string CollectInterval4
        {
            get { return ResourceManager.GetString("CollectInterval4", resourceCulture); }
        }

        internal static string CollectInterval5
        {
            get { return ResourceManager.GetString("CollectInterval5", resourceCulture); }
        }

        internal static string CollectInterval6
        {
            get { return ResourceManager.GetString("CollectInterval6", resourceCulture); }
        }

        internal static string CollectInterval7
        {
            get { return ResourceManager.GetString("CollectInterval7", resourceCulture); }
        }

        internal static string CollectInterval8
        {
            get { return ResourceManager.GetString("CollectInterval8", resourceCulture); }
        }

        internal static string CombinationError
        {
            get { return ResourceManager.GetString("CombinationError", resourceCulture); }
        }

        internal static string ComparisonError
        {
            get { return ResourceManager.GetString("ComparisonError", resourceCulture); }
        }

        internal static string CountOverError
        {
            get { return ResourceManager.GetString("CountOverError", resourceCulture); }
        }

        internal static string CountSpecifiedError
        {
            get { return ResourceManager.GetString("CountSpecifiedError", resourceCulture); }
        }

        internal static string CreateAdministratorAccountFirst
        {
            get { return ResourceManager.GetString("CreateAdministratorAccountFirst", resourceCulture); }
        }

        internal static string CreateUnderError
        {
            get { return ResourceManager.GetString("CreateUnderError", resourceCulture); }
        }

        internal static string DoNotMonitor
        {
            get { return ResourceManager.GetString("DoNotMonitor", resourceCulture); }
        }

        internal static string DstMachineRunning
        {
            get { return ResourceManager.GetString("DstMachineRunning", resourceCulture); }
        }

        internal static string DuplicateHit
        {
            get { return ResourceManager.GetString("DuplicateHit", resourceCulture); }
        }

        internal static string DuplicateHit2
        {
            get { return ResourceManager.GetString("DuplicateHit2", resourceCulture); }
        }

        internal static string DuplicateSpecify
        {
            get { return ResourceManager.GetString("DuplicateSpecify", resourceCulture); }
        }

        internal static string EitherSpecifiedError
        {
            get { return ResourceManager.GetString("EitherSpecifiedError", resourceCulture); }
        }

        internal static string ExecuteExceptionNotAction
        {
            get { return ResourceManager.GetString("ExecuteExceptionNotAction", resourceCulture); }
        }

        internal static string ExecuteExceptionRunning
        {
            get { return ResourceManager.GetString("ExecuteExceptionRunning", resourceCulture); }
        }

        internal static string ExecuteWarning
        {
            get { return ResourceManager.GetString("ExecuteWarning", resourceCulture); }
        }

        internal static string ExistRunningMachine
        {
            get { return ResourceManager.GetString("ExistRunningMachine", resourceCulture); }
        }

        internal static string ExtendDiskLunSizeRangeError
        {
            get { return ResourceManager.GetString("ExtendDiskLunSizeRangeError", resourceCulture); }
        }

        internal static string FileExist
        {
            get { return ResourceManager.GetString("FileExist", resourceCulture); }
        }

        internal static string Group
        {
            get { return ResourceManager.GetString("Group", resourceCulture); }
        }

        internal static string HBANotFound
        {
            get { return ResourceManager.GetString("HBANotFound", resourceCulture); }
        }

        internal static string HostNeedsAccessDirectly
        {
            get { return ResourceManager.GetString("HostNeedsAccessDirectly", resourceCulture); }
        }

        internal static string IllegalFormatError
        {
            get { return ResourceManager.GetString("IllegalFormatError", resourceCulture); }
        }

        internal static string InvalidImportFileSize
        {
            get { return ResourceManager.GetString("InvalidImportFileSize", resourceCulture); }
        }

        internal static string IpAddressOver
        {
            get { return ResourceManager.GetString("IpAddressOver", resourceCulture); }
        }

        internal static string MachineMaintenanceOwnerHasVm
        {
            get { return ResourceManager.GetString("MachineMaintenanceOwnerHasVm", resourceCulture); }
        }

        internal static string MachineNotFound
        {
            get { return ResourceManager.GetString("MachineNotFound", resourceCulture); }
        }

        internal static string Model
        {
            get { return ResourceManager.GetString("Model", resourceCulture); }
        }

        internal static string ModelCanNotBeSpecific
        {
            get { return ResourceManager.GetString("ModelCanNotBeSpecific", resourceCulture); }
        }

        internal static string MonitoringProfileOverwrite
        {
            get { return ResourceManager.GetString("MonitoringProfileOverwrite", resourceCulture); }
        }

        internal static string MonitoringProfileSkip
        {
            get { return ResourceManager.GetString("MonitoringProfileSkip", resourceCulture); }
        }

        internal static string NecessaryIPAddress
        {
            get { return ResourceManager.GetString("NecessaryIPAddress", resourceCulture); }
        }

        internal static string NetworkAddressTranslation
        {
            get { return ResourceManager.GetString("NetworkAddressTranslation", resourceCulture); }
        }

        internal static string NoDataSkip
        {
            get { return ResourceManager.GetString("NoDataSkip", resourceCulture); }
        }

        internal static string NoMatchPerfInfo
        {
            get { return ResourceManager.GetString("NoMatchPerfInfo", resourceCulture); }
        }

        internal static string NoMoreData
        {
            get { return ResourceManager.GetString("NoMoreData", resourceCulture); }
        }

        internal static string NotDefined
        {
            get { return ResourceManager.GetString("NotDefined", resourceCulture); }
        }

        internal static string NotDelete
        {
            get { return ResourceManager.GetString("NotDelete", resourceCulture); }
        }

        internal static string NotExecute
        {
            get { return ResourceManager.GetString("NotExecute", resourceCulture); }
        }

        internal static string NotExecuteForVM
        {
            get { return ResourceManager.GetString("NotExecuteForVM", resourceCulture); }
        }

        internal static string NotExistIn
        {
            get { return ResourceManager.GetString("NotExistIn", resourceCulture); }
        }

        internal static string NotExistMachineInHost
        {
            get { return ResourceManager.GetString("NotExistMachineInHost", resourceCulture); }
        }

        internal static string NotExistRunningMachine
        {
            get { return ResourceManager.GetString("NotExistRunningMachine", resourceCulture); }
        }

        internal static string NotExistTargetUnder
        {
            get { return ResourceManager.GetString("NotExistTargetUnder", resourceCulture); }
        }

        internal static string NotFound2
        {
            get { return ResourceManager.GetString("NotFound2", resourceCulture); }
        }

        internal static string NotFound5
        {
            get { return ResourceManager.GetString("NotFound5", resourceCulture); }
        }

        internal static string NotFound6
        {
            get { return ResourceManager.GetString("NotFound6", resourceCulture); }
        }

        internal static string NotFoundModel
        {
            get { return ResourceManager.GetString("NotFoundModel", resourceCulture); }
        }

        internal static string NotFoundModelOfMachine
        {
            get { return ResourceManager.GetString("NotFoundModelOfMachine", resourceCulture); }
        }

        internal static string NotFoundOrDuplicate
        {
            get { return ResourceManager.GetString("NotFoundOrDuplicate", resourceCulture); }
        }

        internal static string NotFoundPerformanceMonitoringProfile
        {
            get { return ResourceManager.GetString("NotFoundPerformanceMonitoringProfile", resourceCulture); }
        }

        internal static string NotLicense
        {
            get { return ResourceManager.GetString("NotLicense", resourceCulture); }
        }

        internal static string NotManaged
        {
            get { return ResourceManager.GetString("NotManaged", resourceCulture); }
        }

        internal static string NotModified
        {
            get { return ResourceManager.GetString("NotModified", resourceCulture); }
        }

        internal static string NotModifiedTemplateName
        {
            get { return ResourceManager.GetString("NotModifiedTemplateName", resourceCulture); }
        }

        internal static string NotOmissibleAccountAndPassword
        {
            get { return ResourceManager.GetString("NotOmissibleAccountAndPassword", resourceCulture); }
        }

        internal static string NotOmissibleCustomPerfInfoName
        {
            get { return ResourceManager.GetString("NotOmissibleCustomPerfInfoName", resourceCulture); }
        }

        internal static string NotOmissibleFirewall
        {
            get { return ResourceManager.GetString("NotOmissibleFirewall", resourceCulture); }
        }

        internal static string NotOmissibleIdZero
        {
            get { return ResourceManager.GetString("NotOmissibleIdZero", resourceCulture); }
        }

        internal static string NotOperation
        {
            get { return ResourceManager.GetString("NotOperation", resourceCulture); }
        }

        internal static string NotRegistered
        {
            get { return ResourceManager.GetString("NotRegistered", resourceCulture); }
        }

        internal static string NotRequiredPerformanceMonitoring
        {
            get { return ResourceManager.GetString("NotRequiredPerformanceMonitoring", resourceCulture); }
        }

        internal static string NotRunning
        {
            get { return ResourceManager.GetString("NotRunning", resourceCulture); }
        }

        internal static string NotSetMonitoringProfile
        {
            get { return ResourceManager.GetString("NotSetMonitoringProfile", resourceCulture); }
        }

        internal static string NotSpecifiedOption
        {
            get { return ResourceManager.GetString("NotSpecifiedOption", resourceCulture); }
        }

        internal static string NotSpecifiedVMName
        {
            get { return ResourceManager.GetString("NotSpecifiedVMName", resourceCulture); }
        }

        internal static string NotSpecify
        {
            get { return ResourceManager.GetString("NotSpecify", resourceCulture); }
        }

        internal static string NotSpecify2
        {
            get { return ResourceManager.GetString("NotSpecify2", resourceCulture); }
        }

        internal static string NotSpecifyPart
        {
            get { return ResourceManager.GetString("NotSpecifyPart", resourceCulture); }
        }

        internal static string NotSpecifyScaleOutGroup
        {
            get { return ResourceManager.GetString("NotSpecifyScaleOutGroup", resourceCulture); }
        }

        internal static string NotSpecifyWith2
        {
            get { return ResourceManager.GetString("NotSpecifyWith2", resourceCulture); }
        }

        internal static string NotSupport
        {
            get { return ResourceManager.GetString("NotSupport", resourceCulture); }
        }

        internal static string NotUpdate
        {
            get { return ResourceManager.GetString("NotUpdate", resourceCulture); }
        }

        internal static string NotUsed
        {
            get { return ResourceManager.GetString("NotUsed", resourceCulture); }
        }

        internal static string NotVMModel
        {
            get { return ResourceManager.GetString("NotVMModel", resourceCulture); }
        }

        internal static string NotVMSorVM
        {
            get { return ResourceManager.GetString("NotVMSorVM", resourceCulture); }
        }

        internal static string NotVirtualMachine
        {
            get { return ResourceManager.GetString("NotVirtualMachine", resourceCulture); }
        }

        internal static string OmissionPackage
        {
            get { return ResourceManager.GetString("OmissionPackage", resourceCulture); }
        }

        internal static string OmissionSoftware
        {
            get { return ResourceManager.GetString("OmissionSoftware", resourceCulture); }
        }

        internal static string OnlySpecifyError
        {
            get { return ResourceManager.GetString("OnlySpecifyError", resourceCulture); }
        }

        internal static string PackageNotFound
        {
            get { return ResourceManager.GetString("PackageNotFound", resourceCulture); }
        }

        internal static string ParameterAlreadySpecify
        {
            get { return ResourceManager.GetString("ParameterAlreadySpecify", resourceCulture); }
        }

        internal static string ParameterErrorForX
        {
            get { return ResourceManager.GetString("ParameterErrorForX", resourceCulture); }
        }

        internal static string PrivateVlanNoExistError
        {
            get { return ResourceManager.GetString("PrivateVlanNoExistError", resourceCulture); }
        }

        internal static string ResourcePool
        {
            get { return ResourceManager.GetString("ResourcePool", resourceCulture); }
        }

        internal static string ResourcePoolNotFound
        {
            get { return ResourceManager.GetString("ResourcePoolNotFound", resourceCulture); }
        }

        internal static string SameMachineNameExist
        {
            get { return ResourceManager.GetString("SameMachineNameExist", resourceCulture); }
        }

        internal static string SoftwareNotFound
        {
            get { return ResourceManager.GetString("SoftwareNotFound", resourceCulture); }
        }

        internal static string SpecifiedCountCannotUseError
        {
            get { return ResourceManager.GetString("SpecifiedCountCannotUseError", resourceCulture); }
        }

        internal static string SpecifiedCountCannotUseErrorForDelete
        {
            get { return ResourceManager.GetString("SpecifiedCountCannotUseErrorForDelete", resourceCulture); }
        }

        internal static string SpecifiedHostCannotUseError
        {
            get { return ResourceManager.GetString("SpecifiedHostCannotUseError", resourceCulture); }
        }

        internal static string Specify
        {
            get { return ResourceManager.GetString("Specify", resourceCulture); }
        }

        internal static string SpecifyXandP
        {
            get { return ResourceManager.GetString("SpecifyXandP", resourceCulture); }
        }

        internal static string SubsystemIsNotRegistered
        {
            get { return ResourceManager.GetString("SubsystemIsNotRegistered", resourceCulture); }
        }

        internal static string TargetMachine
        {
            get { return ResourceManager.GetString("TargetMachine", resourceCulture); }
        }

        internal static string TooManyCharacters
        {
            get { return ResourceManager.GetString("TooManyCharacters", resourceCulture); }
        }

        internal static string TooManyMachinesOnBackupOrRestore
        {
            get { return ResourceManager.GetString("TooManyMachinesOnBackupOrRestore", resourceCulture); }
        }

        internal static string ValueOver
        {
            get { return ResourceManager.GetString("ValueOver", resourceCulture); }
        }
    }
}
