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
    }
}
