using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
	// http://msdn.microsoft.com/en-us/library/windows/desktop/aa368542(v=vs.85).aspx
	// "An installation can fail with an installer-specific error code or one of several hundred standard Win32 system error codes."
	/// <summary>
	/// VmConsoleプログラムの終了コード
	/// </summary>
	public enum WindowsInstallerExitCode
	{
		/// <summary>
		/// <strong>0</strong> : The action completed successfully.
		/// </summary>
		[DescriptionAttribute("The action completed successfully.")]
		ERROR_SUCCESS = 0,

		/// <summary>
		/// <strong>13</strong> : The data is invalid.
		/// </summary>
		[DescriptionAttribute("The data is invalid.")]
		ERROR_INVALID_DATA = 13,

		/// <summary>
		/// <strong>87</strong> : One of the parameters was invalid.
		/// </summary>
		[DescriptionAttribute("One of the parameters was invalid.")]
		ERROR_INVALID_PARAMETER = 87, // http://msdn.microsoft.com/en-us/library/windows/desktop/ms681383(v=vs.85).aspx
							// http://msdn.microsoft.com/ja-jp/library/windows/desktop/ms681381(v=vs.85).aspx
							// http://msdn.microsoft.com/en-us/library/windows/desktop/aa368074(v=vs.85).aspx
							// http://msdn.microsoft.com/en-us/library/windows/desktop/aa368464(v=vs.85).aspx

		/// <summary>
		/// <strong>120</strong> : This value is returned when a custom action attempts to call a function that cannot be called from custom actions. The function returns the value ERROR_CALL_NOT_IMPLEMENTED. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("This value is returned when a custom action attempts to call a function that cannot be called " +
							"from custom actions. The function returns the value ERROR_CALL_NOT_IMPLEMENTED. Available beginning with " +
							"Windows Installer version 3.0.")]
		ERROR_CALL_NOT_IMPLEMENTED = 120,

		/// <summary>
		/// <strong>1259</strong> : If Windows Installer determines a product may be incompatible with the current operating system, it displays a dialog box informing the user and asking whether to try to install anyway. This error code is returned if the user chooses not to try the installation.
		/// </summary>
		[DescriptionAttribute("If Windows Installer determines a product may be incompatible with the current operating system, it " +
							"displays a dialog box informing the user and asking whether to try to install anyway. This error code is " +
							"returned if the user chooses not to try the installation.")]
		ERROR_APPHELP_BLOCK = 1259,

		/// <summary>
		/// <strong>1601</strong> : The Windows Installer service could not be accessed. Contact your support personnel to verify that the Windows Installer service is properly registered.
		/// </summary>
		[DescriptionAttribute("The Windows Installer service could not be accessed. Contact your support personnel to verify that " +
							  "the Windows Installer service is properly registered.")]
		ERROR_INSTALL_SERVICE_FAILURE = 1601, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa376931(v=vs.85).aspx
											  // http://msdn.microsoft.com/ja-jp/library/windows/desktop/aa372835(v=vs.85).aspx

		/// <summary>
		/// <strong>1602</strong> : The user cancels installation.
		/// </summary>
		[DescriptionAttribute("The user cancels installation.")]
		ERROR_INSTALL_USEREXIT = 1602, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa376931(v=vs.85).aspx
									   // http://msdn.microsoft.com/ja-jp/library/windows/desktop/aa372835(v=vs.85).aspx

		/// <summary>
		/// <strong>1603</strong> : A fatal error occurred during installation.
		/// </summary>
		[DescriptionAttribute("A fatal error occurred during installation.")]
		ERROR_INSTALL_FAILURE = 1603,

		/// <summary>
		/// <strong>1604</strong> : Installation suspended, incomplete.
		/// </summary>
		[DescriptionAttribute("Installation suspended, incomplete.")]
		ERROR_INSTALL_SUSPEND = 1604,

		/// <summary>
		/// <strong>1605</strong> : This action is only valid for products that are currently installed.
		/// </summary>
		[DescriptionAttribute("This action is only valid for products that are currently installed.")]
		ERROR_UNKNOWN_PRODUCT = 1605,

		/// <summary>
		/// <strong>1606</strong> : The feature identifier is not registered.
		/// </summary>
		[DescriptionAttribute("The feature identifier is not registered.")]
		ERROR_UNKNOWN_FEATURE = 1606,

		/// <summary>
		/// <strong>1607</strong> : The component identifier is not registered.
		/// </summary>
		[DescriptionAttribute("The component identifier is not registered.")]
		ERROR_UNKNOWN_COMPONENT = 1607,

		/// <summary>
		/// <strong>1608</strong> : This is an unknown property.
		/// </summary>
		[DescriptionAttribute("This is an unknown property.")]
		ERROR_UNKNOWN_PROPERTY = 1608,

		/// <summary>
		/// <strong>1609</strong> : The handle is in an invalid state.
		/// </summary>
		[DescriptionAttribute("The handle is in an invalid state.")]
		ERROR_INVALID_HANDLE_STATE = 1609,

		/// <summary>
		/// <strong>1610</strong> : The configuration data for this product is corrupt. Contact your support personnel.
		/// </summary>
		[DescriptionAttribute("The configuration data for this product is corrupt. Contact your support personnel.")]
		ERROR_BAD_CONFIGURATION = 1610,

		/// <summary>
		/// <strong>1611</strong> : The component qualifier not present.
		/// </summary>
		[DescriptionAttribute("The component qualifier not present.")]
		ERROR_INDEX_ABSENT = 1611,

		/// <summary>
		/// <strong>1612</strong> : The installation source for this product is not available. Verify that the source exists and that you can access it.
		/// </summary>
		[DescriptionAttribute("The installation source for this product is not available. Verify that the source exists " +
							 "and that you can access it.")]
		ERROR_INSTALL_SOURCE_ABSENT = 1612,

		/// <summary>
		/// <strong>1613</strong> : This installation package cannot be installed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.
		/// </summary>
		[DescriptionAttribute("This installation package cannot be installed by the Windows Installer service. You must install a " +
							 "Windows service pack that contains a newer version of the Windows Installer service.")]
		ERROR_INSTALL_PACKAGE_VERSION = 1613,

		/// <summary>
		/// <strong>1614</strong> : The product is uninstalled.
		/// </summary>
		[DescriptionAttribute("The product is uninstalled.")]
		ERROR_PRODUCT_UNINSTALLED = 1614,

		/// <summary>
		/// <strong>1615</strong> : The SQL query syntax is invalid or unsupported.
		/// </summary>
		[DescriptionAttribute("The SQL query syntax is invalid or unsupported.")]
		ERROR_BAD_QUERY_SYNTAX = 1615,

		/// <summary>
		/// <strong>1616</strong> : The record field does not exist.
		/// </summary>
		[DescriptionAttribute("The record field does not exist.")]
		ERROR_INVALID_FIELD = 1616,

		/// <summary>
		/// <strong>1618</strong> : Another installation is already in progress. Complete that installation before proceeding with this install. For information about the mutex, see _MSIExecute Mutex.
		/// </summary>
		[DescriptionAttribute("Another installation is already in progress. Complete that installation before proceeding " +
							"with this install. For information about the mutex, see _MSIExecute Mutex.")]
		ERROR_INSTALL_ALREADY_RUNNING = 1618,

		/// <summary>
		/// <strong>1619</strong> : This installation package could not be opened. Verify that the package exists and is accessible, or contact the application vendor to verify that this is a valid Windows Installer package.
		/// </summary>
		[DescriptionAttribute("This installation package could not be opened. Verify that the package exists and is accessible, " +
							"or contact the application vendor to verify that this is a valid Windows Installer package.")]
		ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619,

		/// <summary>
		/// <strong>1620</strong> : This installation package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer package.
		/// </summary>
		[DescriptionAttribute("This installation package could not be opened. Contact the application vendor to verify " +
				"that this is a valid Windows Installer package.")]
		ERROR_INSTALL_PACKAGE_INVALID = 1620, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa368603(v=vs.85).aspx
											  // http://msdn.microsoft.com/ja-jp/library/windows/desktop/ms742935.aspx

		/// <summary>
		/// <strong>1621</strong> : There was an error starting the Windows Installer service user interface. Contact your support personnel.
		/// </summary>
		[DescriptionAttribute("There was an error starting the Windows Installer service user interface. Contact your support personnel.")]
		ERROR_INSTALL_UI_FAILURE = 1621,

		/// <summary>
		/// <strong>1622</strong> : There was an error opening installation log file. Verify that the specified log file location exists and is writable.
		/// </summary>
		[DescriptionAttribute("There was an error opening installation log file. Verify that the specified log file location exists and is writable.")]
		ERROR_INSTALL_LOG_FAILURE = 1622,

		/// <summary>
		/// <strong>1623</strong> : This language of this installation package is not supported by your system.
		/// </summary>
		[DescriptionAttribute("This language of this installation package is not supported by your system.")]
		ERROR_INSTALL_LANGUAGE_UNSUPPORTED = 1623,

		/// <summary>
		/// <strong>1624</strong> : There was an error applying transforms. Verify that the specified transform paths are valid.
		/// </summary>
		[DescriptionAttribute("There was an error applying transforms. Verify that the specified transform paths are valid.")]
		ERROR_INSTALL_TRANSFORM_FAILURE = 1624,

		/// <summary>
		/// <strong>1625</strong> : This installation is forbidden by system policy. Contact your system administrator.
		/// </summary>
		[DescriptionAttribute("This installation is forbidden by system policy. Contact your system administrator.")]
		ERROR_INSTALL_PACKAGE_REJECTED = 1625, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa368062(v=vs.85).aspx
											   // http://msdn.microsoft.com/ja-jp/library/windows/desktop/cc536856.aspx
											   // http://msdn.microsoft.com/ja-jp/library/windows/desktop/cc536857.aspx
											   // http://msdn.microsoft.com/ja-jp/library/windows/desktop/cc536858.aspx
											   // http://msdn.microsoft.com/ja-jp/library/cc448621.aspx

		/// <summary>
		/// <strong>1626</strong> : The function could not be executed.
		/// </summary>
		[DescriptionAttribute("The function could not be executed.")]
		ERROR_FUNCTION_NOT_CALLED = 1626,

		/// <summary>
		/// <strong>1627</strong> : The function failed during execution.
		/// </summary>
		[DescriptionAttribute("The function failed during execution.")]
		ERROR_FUNCTION_FAILED = 1627,

		/// <summary>
		/// <strong>1628</strong> : An invalid or unknown table was specified.
		/// </summary>
		[DescriptionAttribute("An invalid or unknown table was specified.")]
		ERROR_INVALID_TABLE = 1628,

		/// <summary>
		/// <strong>1629</strong> : The data supplied is the wrong type.
		/// </summary>
		[DescriptionAttribute("The data supplied is the wrong type.")]
		ERROR_DATATYPE_MISMATCH = 1629,

		/// <summary>
		/// <strong>1630</strong> : Data of this type is not supported.
		/// </summary>
		[DescriptionAttribute("Data of this type is not supported.")]
		ERROR_UNSUPPORTED_TYPE = 1630,

		/// <summary>
		/// <strong>1631</strong> : The Windows Installer service failed to start. Contact your support personnel.
		/// </summary>
		[DescriptionAttribute("The Windows Installer service failed to start. Contact your support personnel.")]
		ERROR_CREATE_FAILED = 1631,

		/// <summary>
		/// <strong>1632</strong> : The Temp folder is either full or inaccessible. Verify that the Temp folder exists and that you can write to it.
		/// </summary>
		[DescriptionAttribute("The Temp folder is either full or inaccessible. Verify that the Temp folder exists and that you can write to it.")]
		ERROR_INSTALL_TEMP_UNWRITABLE = 1632,

		/// <summary>
		/// <strong>1633</strong> : This installation package is not supported on this platform. Contact your application vendor.
		/// </summary>
		[DescriptionAttribute("This installation package is not supported on this platform. Contact your application vendor.")]
		ERROR_INSTALL_PLATFORM_UNSUPPORTED = 1633,

		/// <summary>
		/// <strong>1634</strong> : Component is not used on this machine.
		/// </summary>
		[DescriptionAttribute("Component is not used on this machine.")]
		ERROR_INSTALL_NOTUSED = 1634,

		/// <summary>
		/// <strong>1635</strong> : This patch package could not be opened. Verify that the patch package exists and is accessible, or contact the application vendor to verify that this is a valid Windows Installer patch package.
		/// </summary>
		[DescriptionAttribute("This patch package could not be opened. Verify that the patch package exists and is accessible, " +
							"or contact the application vendor to verify that this is a valid Windows Installer patch package.")]
		ERROR_PATCH_PACKAGE_OPEN_FAILED = 1635, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa368168(v=vs.85).aspx

		/// <summary>
		/// <strong>1636</strong> : This patch package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer patch package.
		/// </summary>
		[DescriptionAttribute("This patch package could not be opened. Contact the application vendor to verify that " +
				"this is a valid Windows Installer patch package.")]
		ERROR_PATCH_PACKAGE_INVALID = 1636, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa368167(v=vs.85).aspx

		/// <summary>
		/// <strong>1637</strong> : This patch package cannot be processed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.
		/// </summary>
		[DescriptionAttribute("This patch package cannot be processed by the Windows Installer service. You must install a " +
							"Windows service pack that contains a newer version of the Windows Installer service.")]
		ERROR_PATCH_PACKAGE_UNSUPPORTED = 1637,

		/// <summary>
		/// <strong>1638</strong> : Another version of this product is already installed. Installation of this version cannot continue. To configure or remove the existing version of this product, use Add/Remove Programs in Control Panel.
		/// </summary>
		[DescriptionAttribute("Another version of this product is already installed. Installation of this version cannot continue. " +
							 "To configure or remove the existing version of this product, use Add/Remove Programs in Control Panel.")]
		ERROR_PRODUCT_VERSION = 1638,

		/// <summary>
		/// <strong>1639</strong> : Invalid command line argument. Consult the Windows Installer SDK for detailed command-line help.
		/// </summary>
		[DescriptionAttribute("Invalid command line argument. Consult the Windows Installer SDK for detailed command-line help.")]
		ERROR_INVALID_COMMAND_LINE = 1639,

		/// <summary>
		/// <strong>1640</strong> : The current user is not permitted to perform installations from a client session of a server running the Terminal Server role service.
		/// </summary>
		[DescriptionAttribute("The current user is not permitted to perform installations from a client session of a server running " +
				"the Terminal Server role service.")]
		ERROR_INSTALL_REMOTE_DISALLOWED = 1640, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa368483(v=vs.85).aspx

		/// <summary>
		/// <strong>1641</strong> : The installer has initiated a restart. This message is indicative of a success.
		/// </summary>
		[DescriptionAttribute("The installer has initiated a restart. This message is indicative of a success.")]
		ERROR_SUCCESS_REBOOT_INITIATED = 1641,

		/// <summary>
		/// <strong>1642</strong> : The installer cannot install the upgrade patch because the program being upgraded may be missing or the upgrade patch updates a different version of the program. Verify that the program to be upgraded exists on your computer and that you have the correct upgrade patch.
		/// </summary>
		[DescriptionAttribute("The installer cannot install the upgrade patch because the program being upgraded may be missing or " +
							  "the upgrade patch updates a different version of the program. Verify that the program to be upgraded exists on your " +
							  "computer and that you have the correct upgrade patch.")]
		ERROR_PATCH_TARGET_NOT_FOUND = 1642,

		/// <summary>
		/// <strong>1643</strong> : The patch package is not permitted by system policy.
		/// </summary>
		[DescriptionAttribute("The patch package is not permitted by system policy.")]
		ERROR_PATCH_PACKAGE_REJECTED = 1643, // http://msdn.microsoft.com/en-us/library/windows/desktop/aa368064(v=vs.85).aspx

		/// <summary>
		/// <strong>1644</strong> : One or more customizations are not permitted by system policy.
		/// </summary>
		[DescriptionAttribute("One or more customizations are not permitted by system policy.")]
		ERROR_INSTALL_TRANSFORM_REJECTED = 1644,

		/// <summary>
		/// <strong>1645</strong> : Windows Installer does not permit installation from a Remote Desktop Connection.
		/// </summary>
		[DescriptionAttribute("Windows Installer does not permit installation from a Remote Desktop Connection.")]
		ERROR_INSTALL_REMOTE_PROHIBITED = 1645,

		/// <summary>
		/// <strong>1646</strong> : The patch package is not a removable patch package. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("The patch package is not a removable patch package. Available beginning with Windows Installer " +
							  "version 3.0.")]
		ERROR_PATCH_REMOVAL_UNSUPPORTED = 1646,

		/// <summary>
		/// <strong>1647</strong> : The patch is not applied to this product. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("The patch is not applied to this product. Available beginning with Windows Installer version 3.0.")]
		ERROR_UNKNOWN_PATCH = 1647,

		/// <summary>
		/// <strong>1648</strong> : No valid sequence could be found for the set of patches. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("No valid sequence could be found for the set of patches. Available beginning with Windows Installer " +
							 "version 3.0.")]
		ERROR_PATCH_NO_SEQUENCE = 1648,

		/// <summary>
		/// <strong>1649</strong> : Patch removal was disallowed by policy. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("Patch removal was disallowed by policy. Available beginning with Windows Installer version 3.0.")]
		ERROR_PATCH_REMOVAL_DISALLOWED = 1649,

		/// <summary>
		/// <strong>1650</strong> : The XML patch data is invalid. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("The XML patch data is invalid. Available beginning with Windows Installer version 3.0.")]
		ERROR_INVALID_PATCH_XML = 1650,

		/// <summary>
		/// <strong>1651</strong> : Administrative user failed to apply patch for a per-user managed or a per-machine application that is in advertise state. Available beginning with Windows Installer version 3.0.
		/// </summary>
		[DescriptionAttribute("Administrative user failed to apply patch for a per-user managed or a per-machine application that is " +
							 "in advertise state. Available beginning with Windows Installer version 3.0.")]
		ERROR_PATCH_MANAGED_ADVERTISED_PRODUCT = 1651,

		/// <summary>
		/// <strong>1652</strong> : Windows Installer is not accessible when the computer is in Safe Mode. Exit Safe Mode and try again or try using System Restore to return your computer to a previous state. Available beginning with Windows Installer version 4.0.
		/// </summary>
		[DescriptionAttribute("Windows Installer is not accessible when the computer is in Safe Mode. Exit Safe Mode and try again or " +
							 "try using System Restore to return your computer to a previous state. Available beginning with Windows Installer " +
							 "version 4.0.")]
		ERROR_INSTALL_SERVICE_SAFEBOOT = 1652,

		/// <summary>
		/// <strong>1653</strong> : Could not perform a multiple-package transaction because rollback has been disabled. Multiple-Package Installations cannot run if rollback is disabled. Available beginning with Windows Installer version 4.5.
		/// </summary>
		[DescriptionAttribute("Could not perform a multiple-package transaction because rollback has been disabled. " +
							 "Multiple-Package Installations cannot run if rollback is disabled. Available beginning with Windows Installer version 4.5.")]
		ERROR_ROLLBACK_DISABLED = 1653,

		/// <summary>
		/// <strong>3010</strong> : A restart is required to complete the install. This message is indicative of a success. This does not include installs where the ForceReboot action is run.
		/// </summary>
		[DescriptionAttribute("A restart is required to complete the install. This message is indicative of a success. This does not " +
							 "include installs where the ForceReboot action is run.")]
		ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
	}
}
