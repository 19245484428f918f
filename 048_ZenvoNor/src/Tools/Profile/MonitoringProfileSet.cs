/*
 * Parses the set command into three fields: the target group, an optional host and the profile to
 * apply. Invoke then sends the profile to the host when -host was given, otherwise to the group.
 * -delete fetches the group's current profile, sets its TakeOverFlag and stops there. -disable
 * builds a blank disabled profile. Otherwise the named profile is chosen from those available to
 * the group. The -disable and named paths then fill manager address, port, account and password
 * into ExtendedParameters, using defaults where options are omitted. Account and password become
 * mandatory when the profile holds a metric listed in MonitoringProfileCommon.directAccessList.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools;
using ZenvoNor.Tools.Util;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.Profile
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// Implement the monitoringprofile set command.
	/// Usage : monitoringprofile set
	///		   Path [ProfileName] 
	///			[-host HostName | -ip ManagerIPAddress] 
	///			[-port PortNo] [-account Account] [-p Password] | -disable | -delete
	/// </summary>
	[CommandConstantsAttribute(MinParamNumber = 2, Options = new string[]{"-host", "-ip", "-port", "-account", "-p", "-delete", "-disable"})]
	[ConcealLogAttribute(Options = new string[]{"-p"})]
	[CommandAttribute("monpf set", Alias = "monitoringprofile set")]	
	[CommandAttribute("monitoringprofile set", Help = "COMMANDMonitoringProfileSet", Description = "TargetMonitoringProfileSet")]
	internal class MonitoringProfileSet : CommandBase
	{

		/// <summary> Monitoring configuration information </summary>
		private MonitoringProfile profile;
		/// <summary> Monitoring Group information </summary>
		private ServerGroup group;
		/// <summary> Monitoring Host Information</summary>
		private ServerDefinition host;

		/// <summary>
		/// Command analysis
		/// </summary>
		/// <param name="args">Argument.</param>
		protected override bool ParseParams(string[] args)
		{
			Logger.StartMessage();    
			if (CommandParams.Length < 1)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
				return false;
			}

			// Path check
			try
			{
				ViewType type;
				// Forward slashes become backslashes, so both separators are accepted; the path
				// must resolve to a group-view entry.
				string path = Utility.GetFullPath(CommandParams[0].Replace('/', '\\'), ViewType.GroupView, out type);
				if (ViewType.GroupView != type || string.IsNullOrEmpty(path))
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", CommandParams[0]);
					return false;
				}
				group = Utility.GetGroupFromPath(path);
			}
			catch { }

			if (group == null)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Path", CommandParams[0]);
				return false;
			}
			// Category groups cannot take a profile.
			if (group.Type == ServerGroupType.Category)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", "Category");
				return false;
			}
			if (OptionParamTable.ContainsKey("-host"))
			{
				// With -host, GetHost is given the group, and a non-null result becomes Invoke's
				// target in place of the group.
				host = GetHost(group);
				if (host == null)
				{
					return false;
				}
			}

			if (OptionParamTable.ContainsKey("-delete") && OptionParamTable.ContainsKey("-disable"))
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-delete", "-disable");
				return false;
			}
			if (OptionParamTable.ContainsKey("-delete") && CommandParams.Length > 1)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-delete", "ProfileName");
				return false;
			}
			// Without -host, -delete must be the only option, and the error lists the other keys
			// that were given.
			if (OptionParamTable.ContainsKey("-delete") && !OptionParamTable.ContainsKey("-host") && OptionParamTable.Keys.Count > 1)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-delete", GetKeyList(OptionParamTable, "-delete"));
				return false;
			}
			if (OptionParamTable.ContainsKey("-delete") && OptionParamTable["-delete"].Length >= 1)
			{
				ParameterCheckErrorString = Resource.ParameterNumberError;
				return false;
			}
			// The group's current profile is fetched and marked TakeOverFlag true. Parsing returns
			// before the connection settings, so nothing below applies to -delete.
			if (OptionParamTable.ContainsKey("-delete"))
			{
				profile = Context.Instance.Proxy.GetMonitoringProfile(ElementType.ServerGroup, group.Identifier);
				profile.TakeOverFlag = true;
				return true;
			}

			if (OptionParamTable.ContainsKey("-disable") && CommandParams.Length > 1)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-disable", "ProfileName");
				return false;
			}
			if (OptionParamTable.ContainsKey("-disable") && OptionParamTable["-disable"].Length >= 1)
			{
				ParameterCheckErrorString = Resource.ParameterNumberError;
				return false;
			}

			if (OptionParamTable.ContainsKey("-disable"))
			{
				// Starts from a fresh profile with the four connection keys reset to empty values.
				// The steps below still run and overwrite those values with the options or their
				// defaults.
				profile = new MonitoringProfile();
				profile.Enabled = false;
				profile.TakeOverFlag = false;
				profile.Name = "";
				profile.Description = "";
				profile.ExtendedParameters.Clear();
				profile.ExtendedParameters.Add("SysmonPerfManagerName", String.Empty);
				profile.ExtendedParameters.Add("SysmonPerfPortNo", String.Empty);
				profile.ExtendedParameters.Add("SysmonPerfAccountName", String.Empty);
				profile.ExtendedParameters.Add("SysmonPerfUpdatePassword", false.ToString());
			}

			if (!OptionParamTable.ContainsKey("-disable"))
			{
				if (CommandParams.Length < 2)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "ProfileName");
					return false;
				}
				// A third positional argument is reported as a format error of ProfileName.
				if (CommandParams.Length >= 3)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.FormatError, "ProfileName", CommandParams[2]);
					return false;
				}
				foreach (MonitoringProfile p in Context.Instance.Proxy.EnumerateAvailableMonitoringProfile(group.Identifier, ElementType.ServerGroup))
				{
					// The match ignores case and the first hit wins. If none matches, profile
					// stays null and is reported below; the -disable path always has a profile, so
					// CommandParams[1] is read only here.
					if (p.Name.ToLower() == CommandParams[1].ToLower())
					{
						profile = p;
						break;
					}
				}
			}

			if (profile == null)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "ProfileName", CommandParams[1]);
				return false;
			}

			// Computed before the option checks, because the account and password branches both
			// depend on it.
			bool isNotOmissibleAccount = CheckNotOmissibleAccountAndPassword(profile);

			profile.TakeOverFlag = false;
			if (OptionParamTable.ContainsKey("-ip"))
			{
				// -ip and -host exclude each other.
				if (host != null)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "Host", IP_Address);
					return false;
				}
				if (OptionParamTable["-ip"].Length <= 0)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible2, "-ip", IP_Address);
					return false;
				}
				if (OptionParamTable["-ip"].Length != 1)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-ip");
					return false;
				}
				System.Net.IPAddress ip;
				if (!Utility.IsIPAddress(OptionParamTable["-ip"][0], out ip))
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-ip", OptionParamTable["-ip"][0]);
					return false;
				}
				profile.ExtendedParameters["SysmonPerfManagerName"] = OptionParamTable["-ip"][0];
			}
			else
			{
				// An omitted -ip stores the loopback address, even when -host names the target.
				profile.ExtendedParameters["SysmonPerfManagerName"] = "127.0.0.1";
			}

			if (OptionParamTable.ContainsKey("-port"))
			{
				if (host != null)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "Host", "PortNumber");
					return false;
				}
				if (OptionParamTable["-port"].Length <= 0)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible2, "-port", "PortNumber");
					return false;
				}
				if (OptionParamTable["-port"].Length != 1)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-port");
					return false;
				}
				int port = 0;
				if (!int.TryParse(OptionParamTable["-port"][0], out port))
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-port", OptionParamTable["-port"][0]);
					return false;
				}
				// Values such as "0" or "70000" are rejected. The raw argument text is stored, not
				// the parsed number.
				if (port <= 0 || port > 65535)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-port", OptionParamTable["-port"][0]);
					return false;
				}
				profile.ExtendedParameters["SysmonPerfPortNo"] = OptionParamTable["-port"][0];
			}
			else
			{
				// The default port when -port is omitted.
				profile.ExtendedParameters["SysmonPerfPortNo"] = "26200";
			}

			// Becomes true only when -account is omitted; -p then fails below, so a password
			// always needs an account.
			bool overwrite = false;
			if (OptionParamTable.ContainsKey("-account"))
			{
				if (OptionParamTable["-account"].Length <= 0)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible2, "-account", "Account");
					return false;
				}
				if (OptionParamTable["-account"].Length != 1)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-account");
					return false;
				}
				if (string.IsNullOrEmpty(OptionParamTable["-account"][0].Trim()))
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-account", OptionParamTable["-account"][0]);
					return false;
				}
				// The account must not be blank after trimming and may be at most 255 characters;
				// the untrimmed text is stored.
				if (OptionParamTable["-account"][0].Length <= 0 || OptionParamTable["-account"][0].Length > 255)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-account", OptionParamTable["-account"][0]);
					return false;
				}
				profile.ExtendedParameters["SysmonPerfAccountName"] = OptionParamTable["-account"][0];
			}
			else
			{
				// A profile holding direct-access metrics cannot omit the account.
				if (isNotOmissibleAccount)
				{
					ParameterCheckErrorString = Resource.HostNeedsAccessDirectly + Environment.NewLine + Resource.NotOmissibleAccountAndPassword;
					return false;
				}

				overwrite = true;
				profile.ExtendedParameters["SysmonPerfAccountName"] = "";
			}

			if (OptionParamTable.ContainsKey("-p"))
			{
				if (OptionParamTable["-p"].Length <= 0)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible2, "-p", "Password");
					return false;
				}
				if (OptionParamTable["-p"].Length != 1)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-p");
					return false;
				}

				if(string.IsNullOrEmpty(OptionParamTable["-p"][0]))
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-p", OptionParamTable["-p"][0]);
					return false;
				}
				if (string.IsNullOrEmpty(OptionParamTable["-p"][0].Trim()))
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-p", OptionParamTable["-p"][0]);
					return false;
				}
				// The upper limit comes from MAXPASSWDLENGTH; blank or whitespace-only passwords
				// were already refused above.
				if (OptionParamTable["-p"][0].Length <= 0 || OptionParamTable["-p"][0].Length > MAXPASSWDLENGTH)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "-p", OptionParamTable["-p"][0]);
					return false;
				}
				if (overwrite)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible2, "-p", "-account");
					return false;
				}

				profile.ExtendedParameters["SysmonPerfAccountPassword"] = OptionParamTable["-p"][0];
				// bool.ToString gives "True".
				profile.ExtendedParameters["SysmonPerfUpdatePassword"] = true.ToString();
			}
			else
			{
				if (isNotOmissibleAccount)
				{
					ParameterCheckErrorString = Resource.HostNeedsAccessDirectly + Environment.NewLine + Resource.NotOmissibleAccountAndPassword;
					return false;
				}

				profile.ExtendedParameters["SysmonPerfAccountPassword"] = "";
				// The update flag is "True" on this path too, so both branches write an update
				// flag together with the password value.
				profile.ExtendedParameters["SysmonPerfUpdatePassword"] = true.ToString();
			}

			Logger.CompleteMessage();
			return true;
		}

		/// <summary>
		/// Call the API to set the monitoring profile to monitoring group or host.
		/// </summary>
		protected override string Invoke()
		{
			Logger.StartMessage();
			// The host set by -host takes priority; otherwise the parsed group receives the
			// profile.
			if (host != null)
			{
				Context.Instance.Proxy.SetMonitoringProfile(ElementType.ServerDefinition, host.Identifier, profile);
			}
			else
			{
				Context.Instance.Proxy.SetMonitoringProfile(ElementType.ServerGroup, group.Identifier, profile);
			}
			Logger.CompleteMessage();
			return null;
		}

		// Returns true as soon as any setting's MetricId is in directAccessList, and false for
		// null settings. For example, a setting with id 22 gives true, while a profile whose ids
		// are all outside the list gives false.
		private bool CheckNotOmissibleAccountAndPassword(MonitoringProfile profile)
		{
			if (profile.MonitoringSettings == null)
			{
				return false;
			}
			foreach (var setting in profile.MonitoringSettings)
			{
				if (MonitoringProfileCommon.directAccessList.Contains(setting.MetricId))
				{
					return true;
				}
			}
			return false;
		}

		// Joins every key except the excluded one, compared without case, in dictionary order. For
		// example, keys -delete, -port and -account with "-delete" excluded give "-port,
		// -account".
		private string GetKeyList(Dictionary<string, string[]> param, string exclusionParam)
		{
			List<string> keyList = new List<string>();
			foreach (string key in param.Keys)
			{
				if (exclusionParam.ToLower() != key.ToLower())
				{
					keyList.Add(key);
				}
			}
			return string.Join(", ", keyList.ToArray());
		}
	}
}
