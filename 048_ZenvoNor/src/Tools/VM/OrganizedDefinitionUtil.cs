/*
 * Applies command-line options to a CustomProfile's OS settings and organization data, and returns
 * false with a formatted errorMessage at the first invalid option. SetOrganizedDefinition applies
 * options in a fixed order: first -ostype, then -osname (which uses the OS type just chosen), then
 * the early exit for -del. After that it branches on the resulting OS type, which decides which
 * further options are allowed and whether OrganizedDefinition is kept, rebuilt or cleared. The
 * profile is changed in place as each step succeeds, so a later failure leaves the earlier changes
 * applied. IsVPCCLicense asks the server for the license edition and lets -ostype reject OS types
 * that a VPCC edition does not allow.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Text.RegularExpressions;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// ユーティリティクラス
	/// </summary>
	internal class OrganizedDefinitionUtil
	{
		/// <summary>
		/// OrganizedDefinitionを設定する
		/// </summary>
		internal static bool SetOrganizedDefinition(Dictionary<string, string[]> OptionParamTable, CustomProfile customProfile, out string errorMessage)
		{
			errorMessage = null;
			// Set only when -ostype moves the profile between the Linux and Windows families;
			// later it forces the default account to be reset for the new family.
			bool rebootRequired = false;

			// Created here so the code below can read and write OsCustomSetting without null
			// checks; the None branch discards it again at the end.
			if (customProfile.OsCustomSetting == null) customProfile.OsCustomSetting = new OsCustomSetting();

			// ostypeが存在したら
			string osType;
			bool vpccLicense;
			if (OptionParamTable.ContainsKey("-ostype"))
			{
				// Each single-valued option follows the same pattern: no value gives OptionError,
				// more than one value gives NotSpecifiedTwoOrMore.
				if (OptionParamTable["-ostype"].Length <= 0)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-ostype");
					return false;
				}
				if (OptionParamTable["-ostype"].Length > 1)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-ostype");
					return false;
				}
				// Matching ignores case, so "Windows-Client" and "windows-client" both select
				// WindowsClient.
				osType = OptionParamTable["-ostype"][0].ToLower();
				if (osType.Equals("windows"))
				{
					if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Linux)
					{
						rebootRequired = true;
					}
					customProfile.OsCustomSetting.OperatingSystemType = OperatingSystemType.WindowsServer;
				}
				else if (osType.Equals("windows-client"))
				{
					if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Linux)
					{
						rebootRequired = true;
					}
					customProfile.OsCustomSetting.OperatingSystemType = OperatingSystemType.WindowsClient;
				}
				else if (osType.Equals("linux"))
				{
					if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.WindowsServer || customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.WindowsClient)
					{
						rebootRequired = true;
					}
					customProfile.OsCustomSetting.OperatingSystemType = OperatingSystemType.Linux;
				}
				else if (osType.Equals("none"))
				{
					customProfile.OsCustomSetting.OperatingSystemType = OperatingSystemType.None;
				}
				else
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-ostype", OptionParamTable["-ostype"][0]);
					return false;
				}

				// VPCC license check.
				vpccLicense = IsVPCCLicense();
				// Under a VPCC edition only windows-client and none are accepted; for example,
				// "-ostype linux" is rejected even though it already changed the OS type above.
				if (vpccLicense && customProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.WindowsClient && customProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.None)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-ostype (" + OptionParamTable["-ostype"][0] + ")");
					return false;
				}
			}

			// osnameが存在したら
			if (OptionParamTable.ContainsKey("-osname"))
			{
				if (OptionParamTable["-osname"].Length <= 0)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-osname");
					return false;
				}
				if (OptionParamTable["-osname"].Length > 1)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-osname");
					return false;
				}

				// The check uses the OS type after -ostype has been applied, so "-ostype none
				// -osname X" is rejected here.
				if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.None)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, "-ostype (None) ", "-osname, -ownername, -orgname, -timezone, -productkey, -license");
					return false;
				}

				// The name is resolved within the current OS type, and -1 means no match.
				int osNameCode = Utility.GetOsNameCode(OptionParamTable["-osname"][0], customProfile.OsCustomSetting.OperatingSystemType);
				if (osNameCode == -1)
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "-osname", OptionParamTable["-osname"][0]);
					return false;
				}
				customProfile.OsCustomSetting.OperatingSystemNameCode = osNameCode;
			}

			// delが存在したら
			if (OptionParamTable.ContainsKey("-del"))
			{
				// -del cannot be combined with any option that would fill the definition it
				// removes.
				if (OptionParamTable.ContainsKey("-ownername") || OptionParamTable.ContainsKey("-orgname") || OptionParamTable.ContainsKey("-timezone") || OptionParamTable.ContainsKey("-productkey") || OptionParamTable.ContainsKey("-license"))
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-del", "-ownername, -orgname, -timezone, -productkey, -license");
					return false;
				}
				customProfile.OrganizedDefinition = null;
				// Returns before the OS-type branch, so the default account is not reset, but any
				// -ostype or -osname change made above stays in the profile.
				return true;
			}

			if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.WindowsServer || customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.WindowsClient)
			{
				// The account is reset to the Windows default when it is empty or when the profile
				// has just switched over from Linux.
				if (string.IsNullOrEmpty(customProfile.OsCustomSetting.DefaultAccount) || rebootRequired)
				{
					customProfile.OsCustomSetting.DefaultAccount = "Administrator";
				}

				// A new definition starts as PerSeat with MaxConnection 0; an existing definition
				// keeps its values unless an option overrides them.
				if (customProfile.OrganizedDefinition == null)
				{
					customProfile.OrganizedDefinition = new OrganizedDefinition();
					customProfile.OrganizedDefinition.LicenseMode = LicenseMode.PerSeat;
					customProfile.OrganizedDefinition.MaxConnection = 0;
				}

				// -fullname and -ownername both set Owner, and only one of them may be given.
				if (OptionParamTable.ContainsKey("-fullname") || OptionParamTable.ContainsKey("-ownername"))
				{
					if (OptionParamTable.ContainsKey("-fullname") && OptionParamTable.ContainsKey("-ownername"))
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "-fullname", "-ownername");
						return false;
					}
					if (((OptionParamTable.ContainsKey("-fullname") && OptionParamTable["-fullname"].Length <= 0) || (OptionParamTable.ContainsKey("-ownername") && OptionParamTable["-ownername"].Length <= 0)))
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, OptionParamTable.ContainsKey("-fullname") ? "-fullname" : "-ownername");
						return false;
					}
					if (((OptionParamTable.ContainsKey("-fullname") && OptionParamTable["-fullname"].Length > 1) || (OptionParamTable.ContainsKey("-ownername") && OptionParamTable["-ownername"].Length > 1)))
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, OptionParamTable.ContainsKey("-fullname") ? "-fullname" : "-ownername");
						return false;
					}
					customProfile.OrganizedDefinition.Owner = (OptionParamTable.ContainsKey("-fullname") ? OptionParamTable["-fullname"][0] : OptionParamTable["-ownername"][0]);
				}
				if (OptionParamTable.ContainsKey("-orgname"))
				{
					if (OptionParamTable["-orgname"].Length <= 0)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-orgname");
						return false;
					}
					if (OptionParamTable["-orgname"].Length > 1)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-orgname");
						return false;
					}
					customProfile.OrganizedDefinition.Organization = OptionParamTable["-orgname"][0];
				}

				// When neither Owner nor Organization has a value, the definition is dropped and
				// the call succeeds without checking -timezone, -productkey or -license.
				if (string.IsNullOrEmpty(customProfile.OrganizedDefinition.Owner) && string.IsNullOrEmpty(customProfile.OrganizedDefinition.Organization))
				{
					customProfile.OrganizedDefinition = null;
					return true;
				}

				if (OptionParamTable.ContainsKey("-timezone"))
				{
					if (OptionParamTable["-timezone"].Length <= 0)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-timezone");
						return false;
					}
					if (OptionParamTable["-timezone"].Length > 1)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-timezone");
						return false;
					}

					int timezoneCode;
					// A numeric value is first tried as an exact timezone code; a non-numeric
					// value, or a number that matches no code, falls through to the name search
					// below.
					bool isTimezoneCode = int.TryParse(OptionParamTable["-timezone"][0], out timezoneCode);

					bool isMatch = false;
					List<TimeZoneInformation> timezoneList = new List<TimeZoneInformation>();
					timezoneList.AddRange(Context.Instance.Proxy.EnumerateTimeZones());
					foreach (TimeZoneInformation timezone in timezoneList)
					{
						if (isTimezoneCode && timezone.TimeZoneCode == timezoneCode)
						{
							customProfile.OrganizedDefinition.TimezoneCustomCode = timezone.TimeZoneCode.ToString();
							isMatch = true;
							break;
						}
					}
					if (isMatch == false)
					{
						// Windows timezone info check
						foreach (TimeZoneInformation timezone in timezoneList)
						{
							// The first timezone whose name or display text contains the argument,
							// ignoring case, wins; for example, "tokyo" picks the first entry with
							// "Tokyo" in either field.
							if (timezone.TimeZoneName.IndexOf(OptionParamTable["-timezone"][0], StringComparison.CurrentCultureIgnoreCase) > -1 ||
								timezone.Display.IndexOf(OptionParamTable["-timezone"][0], StringComparison.CurrentCultureIgnoreCase) > -1)
							{
								customProfile.OrganizedDefinition.TimezoneCustomCode = timezone.TimeZoneCode.ToString();
								isMatch = true;
								break;
							}
						}
					}
					if (!isMatch || string.IsNullOrEmpty(customProfile.OrganizedDefinition.TimezoneCustomCode))
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-timezone", OptionParamTable["-timezone"][0]);
						return false;
					}
				}
				else if (string.IsNullOrEmpty(customProfile.OrganizedDefinition.TimezoneCustomCode))
				{
					Dictionary<string, string> envSettings = Context.Instance.Proxy.EnumerateEnvironmentSettings();
					if (envSettings == null || !envSettings.ContainsKey("DefaultTimeZoneCode"))
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-timezone");
						return false;
					}
					customProfile.OrganizedDefinition.TimezoneCustomCode = envSettings["DefaultTimeZoneCode"];
				}

				if (OptionParamTable.ContainsKey("-productkey"))
				{
					if (OptionParamTable["-productkey"].Length <= 0)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-productkey");
						return false;
					}
					if (OptionParamTable["-productkey"].Length > 1)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-productkey");
						return false;
					}
					// The key must be five groups of five letters or digits joined by hyphens, for
					// example "ABCDE-12345-FGHIJ-67890-KLMNO".
					Regex regex = new Regex("^([a-zA-Z0-9]{5}-){4}[a-zA-Z0-9]{5}$");
					if (!regex.IsMatch(OptionParamTable["-productkey"][0]))
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-productkey", OptionParamTable["-productkey"][0]);
						return false;
					}
					customProfile.OrganizedDefinition.ProductId = OptionParamTable["-productkey"][0];
				}

				if (OptionParamTable.ContainsKey("-license"))
				{
					// For a Windows client, -license ends the method with success at this point,
					// and its values are not read.
					if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.WindowsClient)
					{
						return true;
					}
					if (OptionParamTable["-license"].Length <= 0)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-license");
						return false;
					}

					int users = -1;
					foreach (string license in OptionParamTable["-license"])
					{
						// Each value is a key=value pair. Entries that do not split into exactly
						// two parts are skipped without error.
						string[] values = license.Split('=');
						if (values.Length == 2)
						{
							if (values[0].ToLower() == "mode")
							{
								if (values[1].ToLower() == "perserver")
								{
									customProfile.OrganizedDefinition.LicenseMode = LicenseMode.PerServer;
								}
								else if (values[1].ToLower() == "perseat")
								{
									customProfile.OrganizedDefinition.LicenseMode = LicenseMode.PerSeat;
									// Switching to perseat after a users value has been seen
									// resets MaxConnection; for "mode=perserver users=10
									// mode=perseat" the result is PerSeat with 0.
									if (users != -1)
									{
										customProfile.OrganizedDefinition.MaxConnection = 0;
									}
								}
								else
								{
									errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-license(mode)", values[1]);
									return false;
								}
							}
							else if (values[0].ToLower() == "users")
							{
								if (!int.TryParse(values[1], out users))
								{
									errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-license users", values[1]);
									return false;
								}
								// users only sets MaxConnection when PerServer is already the mode
								// at that point, so mode=perserver must come before users=N in the
								// list.
								if (customProfile.OrganizedDefinition.LicenseMode == LicenseMode.PerServer)
								{
									customProfile.OrganizedDefinition.MaxConnection = users;
								}
							}
							else
							{
								errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-license", license);
								return false;
							}
						}
					}
					// PerServer needs a positive connection count, so "mode=perserver" alone, or
					// "users=0", fails here.
					if (customProfile.OrganizedDefinition.LicenseMode == LicenseMode.PerServer && customProfile.OrganizedDefinition.MaxConnection <= 0)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-license users");
						return false;
					}
				}
			}
			else if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Linux)
			{
				// The account is reset to root when it is empty or when the profile has just
				// switched over from Windows.
				if (string.IsNullOrEmpty(customProfile.OsCustomSetting.DefaultAccount) || rebootRequired)
				{
					customProfile.OsCustomSetting.DefaultAccount = "root";
				}

				// Linux profiles carry no organization data, so any earlier definition is removed.
				customProfile.OrganizedDefinition = null;
			}
			else if (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.None)
			{
				// Same rule as the -osname check above: a None OS type rejects every organization
				// option.
				if (OptionParamTable.ContainsKey("-ownername") || OptionParamTable.ContainsKey("-orgname") || OptionParamTable.ContainsKey("-timezone") || OptionParamTable.ContainsKey("-productkey") || OptionParamTable.ContainsKey("-license"))
				{
					errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify2, "-ostype (None) ", "-osname, -ownername, -orgname, -timezone, -productkey, -license");
					return false;
				}
				// With no OS type, the whole OS setting is removed, including the object created
				// at the start.
				customProfile.OsCustomSetting = null;
				customProfile.OrganizedDefinition = null;
			}
			else
			{
				errorMessage = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "ostype", customProfile.OsCustomSetting.OperatingSystemType.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Check VPCC options.
		/// </summary>
		internal static bool IsVPCCLicense() 
		{
			// The license summary is fetched from the server on every call.
			UniversalConnectorServerClient proxy = Context.Instance.Proxy;
			ZenvoNor.Model.License currentLicense = proxy.GetLicenseSummary();
			if (currentLicense.Edition == EditionLicense.VpccStandard || currentLicense.Edition == EditionLicense.VpccStarter)
			{
				return true;
			}
			return false;
		}
	}
}
