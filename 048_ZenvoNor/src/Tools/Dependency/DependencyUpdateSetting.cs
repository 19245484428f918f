/*
 * Updates an existing dependency setting. It can rename the setting and change its Enabled, Auto
 * and Weak flag sets. ParseParams takes the setting name and checks each option's values through
 * CheckOptionFlagFormat. Invoke reads the current setting, changes only the parts whose options
 * were given, and sends the whole object back to UpdateDependencySetting. Flag values come in two
 * forms. The flag form has four 1 or 0 digits in startup, shutdown, reboot, evacuate order and
 * replaces the set outright. The operator form, such as "+u-reboot", adds or removes single
 * operations starting from the current value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Dependency
{
	[Command("dependency update-setting", Help = "COMMANDDependencyUpdateSetting", Description = "TargetDependencyUpdateSetting")]
	[Command("update dependency-setting", Alias = "dependency update-setting")]
	[CommandConstants(MinParamNumber = 3, MaxParamNumber = 18, Options = new string[4] { "-name", "-enabled", "-auto", "-weak" })]
	internal class DependencyUpdateSetting : DependencyCommandBase
	{
		// In the flag form, the first character ('1') means on. In the operator form, the first
		// character ('+') adds an operation.
		private const string flgOnOff = "10";
		private const string opOnOff = "+-";
		private const string opStartup = "startup|u";
		private const string opShutdown = "shutdown|d";
		private const string opReboot = "reboot|r";
		private const string opEvacuate = "evacuate|e";
		// Matches exactly four characters, each 1 or 0, for example "1010".
		private const string regexFormatFlag = @"^[" + flgOnOff + @"]{4}$";
		// Matches one or more sign-and-name pairs, where each name is either the full word or its
		// single letter, for example "+startup-e".
		private const string regexFormatOperator = @"^([" + opOnOff + @"](" + opStartup + @"|" + opShutdown + @"|" + opReboot + @"|" + opEvacuate + @"))+$";
		// The anchors make the name match as a whole, so "st" is not read as startup.
		private const string regexStartup = "^(" + opStartup + ")$";
		private const string regexShutdown = "^(" + opShutdown + ")$";
		private const string regexReboot = "^(" + opReboot + ")$";
		private const string regexEvacuate = "^(" + opEvacuate + ")$";

		private string dependencyName;

		private string newName;
		private string[] enabled;
		private string[] auto;
		private string[] weak;

		protected override bool ParseParams(string[] args)
		{
			// Exactly one positional value, the setting name, is allowed. Everything else must
			// arrive through the options.
			if (this.CommandParams.Length != 1)
			{
				base.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
				return false;
			}
			this.dependencyName = this.CommandParams[0];

			foreach (string key in this.OptionParamTable.Keys)
			{
				// An option given with no value is rejected before its key is looked at.
				if (this.OptionParamTable[key].Length < 1)
				{
					base.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", key);
					return false;
				}

				switch (key)
				{
					case "-name":
						this.newName = this.OptionParamTable[key][0];
						break;

					case "-enabled":
						this.enabled = this.OptionParamTable[key];
						if (this.CheckOptionFlagFormat(key, this.enabled) == false)
						{
							return false;
						}
						break;

					case "-auto":
						this.auto = this.OptionParamTable[key];
						if (this.CheckOptionFlagFormat(key, this.auto) == false)
						{
							return false;
						}
						break;

					case "-weak":
						this.weak = this.OptionParamTable[key];
						if (this.CheckOptionFlagFormat(key, this.weak) == false)
						{
							return false;
						}
						break;
						
					// Any key other than the four handled options is rejected here.
					default:
						base.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", key);
						return false;
				}
			}

			return true;
		}

		// A single value may use either form. When there are several values, every one of them
		// must use the operator form.
		private bool CheckOptionFlagFormat(string optionName, params string[] optionValues)
		{
			// 値が1個の場合：フォーマットはフラグ形式またはオペレータ形式である場合が正当
			if (optionValues.Length == 1)
			{
				if (this.IsMatch(optionValues[0], regexFormatFlag) || this.IsMatch(optionValues[0], regexFormatOperator))
				{
					return true;
				}

				base.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", string.Format("{0}:{1}", optionName, optionValues[0]));
				return false;
			}

			// 値が2個以上の場合：フォーマットはオペレータ形式のみが正当
			foreach (string value in optionValues)
			{
				if (this.IsMatch(value, regexFormatOperator) == false)
				{
					base.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", string.Format("{0}:{1}", optionName, value));
					return false;
				}
			}

			return true;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			DependencySetting dependencySetting = base.GetDependencySetting(this.dependencyName);
			
			// A missing or empty -name leaves the current name unchanged.
			if (!string.IsNullOrEmpty(this.newName))
			{
				dependencySetting.Name = this.newName;
			}
			if (this.enabled != null)
			{
				dependencySetting.Enabled = this.GetNewFlagValue(this.enabled, dependencySetting.Enabled);
			}
			if (this.auto!= null)
			{
				dependencySetting.AutoDependency = this.GetNewFlagValue(this.auto, dependencySetting.AutoDependency);
			}
			if (this.weak != null)
			{
				dependencySetting.WeakDependency = this.GetNewFlagValue(this.weak, dependencySetting.WeakDependency);
			}

			// Fields without an option are sent back exactly as they were read.
			Context.Instance.Proxy.UpdateDependencySetting(dependencySetting);

			Logger.CompleteMessage();
			return null;
		}

		// For example, with current = Startup, the values "+r" then "-u" first give Startup|Reboot
		// and then Reboot. A single value "0110" gives Shutdown|Reboot whatever the current value
		// was.
		private DependencyOperationType GetNewFlagValue(string[] optionValues, DependencyOperationType current)
		{
			// 値が1個の場合：フラグ形式またはオペレータ形式が正当
			if (optionValues.Length == 1)
			{
				if (this.IsMatch(optionValues[0], regexFormatFlag))
				{
					return this.ParseFormatFlag(optionValues[0]);
				}
				else
				{
					return this.ParseFormatOperator(optionValues[0], current);
				}
			}

			// 値が2個以上の場合：オペレータ形式のみが正当
			DependencyOperationType ret = current;
			foreach (string value in optionValues)
			{
				ret = this.ParseFormatOperator(value, ret);
			}
			return ret;
		}

		private DependencyOperationType ParseFormatFlag(string s)
		{
			DependencyOperationType ret = DependencyOperationType.None;
			// Positions 0 to 3 map to startup, shutdown, reboot and evacuate, and a '0' leaves
			// that bit clear. For example, "1001" gives Startup|Evacuate.
			if (s[0] == flgOnOff[0])
			{
				ret |= DependencyOperationType.Startup;
			}
			if (s[1] == flgOnOff[0])
			{
				ret |= DependencyOperationType.Shutdown;
			}
			if (s[2] == flgOnOff[0])
			{
				ret |= DependencyOperationType.Reboot;
			}
			if (s[3] == flgOnOff[0])
			{
				ret |= DependencyOperationType.Evacuate;
			}

			return ret;
		}

		private DependencyOperationType ParseFormatOperator(string s, DependencyOperationType current)
		{
			DependencyOperationType ret = current;
			string value;
			DependencyOperationType op;

			// The pattern "[+-][^+-]+" cuts "+startup-e" into "+startup" and "-e". The pieces are
			// applied left to right, so later pieces win.
			foreach (Match match in this.Matches(s, string.Format("[{0}][^{0}]+", opOnOff)))
			{
				// Removes the sign character, leaving only the operation name.
				value = match.Value.Substring(1);
				op = this.IsMatch(value, regexStartup) ? DependencyOperationType.Startup :
					( this.IsMatch(value, regexShutdown) ? DependencyOperationType.Shutdown :
					(this.IsMatch(value, regexReboot) ? DependencyOperationType.Reboot :
					(this.IsMatch(value, regexEvacuate) ? DependencyOperationType.Evacuate :
					DependencyOperationType.None)));

				if (match.Value[0] == opOnOff[0])
				{
					ret |= op;
				}
				else
				{
					// A '-' sign clears the operation's bit and leaves all other bits as they
					// were.
					ret &= ~op;
				}
			}

			return ret;
		}

		private bool IsMatch(string input, string pattern)
		{
			// Ignoring case lets "+U" or "+Startup" match the lowercase names.
			return Regex.IsMatch(input, pattern, RegexOptions.IgnoreCase);
		}

		private MatchCollection Matches(string input, string pattern)
		{
			return Regex.Matches(input, pattern, RegexOptions.IgnoreCase);
		}
	}
}
