/*
 * Lists the custom properties of one target as CSV rows with a header. ParseParams takes exactly
 * two positional values, a type and a target, and checks the type against
 * CustomPropertyUtility.TypeList. For the group, machineprofile and host types, a target with a
 * view prefix must name the group view. The -host option is accepted only for host and
 * machineprofile, and -vmserver only for template. Invoke relies on the fields that ParseParams
 * fills: it passes them to CustomPropertyUtility.GetCustomProperty and prints one Name/Value row
 * per returned property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.CustomProperty
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    using ViewType = ZenvoNor.DataAccess.ViewType;
	[Command("ls customproperty", Alias = "customproperty show")]
	[Command("customproperty show", Help = "COMMANDCustomPropertyShow", Description = "TargetCustomPropertyShow")]
	[Command("show customproperty", Alias = "customproperty show")]
	[CommandConstants(MinParamNumber = 2, MaxParamNumber = 4, Options = new string[] { "-host", "-vmserver" })]
	internal class CustomPropertyShow : CommandBase
	{
		private const string keyHost = "-host";
		private const string keyVMS = "-vmserver";

		// Stays Guid.Empty unless the target text parses as a GUID.
		private Guid uuid = Guid.Empty;

		private string type;
		private string target;
		private string hostName;
		private string vmsPath;

		#region implemented abstract members of CommandBase

		protected override bool ParseParams(string[] args)
		{
			if (CommandParams.Length != 2) 
			{
				ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
				return false;
			}

			// Lowercased, so the list check and the lowercase case labels below match whatever
			// case the user typed.
			this.type = this.CommandParams[0].ToLower();
			this.target = this.CommandParams[1];

			if (!CustomPropertyUtility.TypeList.Contains(this.type))
			{
				ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Type", this.type);
				return false;
			}

			// The count of 2 splits only at the first colon. For example, "x:a:b" becomes "x" and
			// "a:b". A target with no colon skips the view check entirely.
			string[] targets = this.target.Split(new char[] { ':' }, 2);

			if (targets.Length == 2)
			{
				ViewType viewType = Utility.GetViewType(targets[0]);

				switch (this.type)
				{
					case "group":
					case "machineprofile":
					case "host":
						if (viewType != ViewType.GroupView)
						{
							ParameterCheckErrorString = String.Format(
								CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, this.type, Utility.GetViewTypeString(viewType));
							return false;
						}
						break;
				}
			}

			// The return value is ignored. On failure TryParse writes Guid.Empty, which matches
			// the field's initial value.
			Guid.TryParse(target, out uuid);

			if (this.OptionParamTable.ContainsKey(keyHost))
			{
				if (this.type != "host" && this.type != "machineprofile")
				{
					ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, this.type, keyHost);
					return false;
				}
				else if (this.OptionParamTable[keyHost].Length != 1)
				{
					ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyHost);
					return false;
				}

				this.hostName = this.OptionParamTable[keyHost][0];
			}

			if (this.OptionParamTable.ContainsKey(keyVMS))
			{
				if (this.type != "template")
				{
					ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, this.type, keyVMS);
					return false;
				}
				else if (this.OptionParamTable[keyVMS].Length != 1)
				{
					ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyVMS);
					return false;
				}

				this.vmsPath = this.OptionParamTable[keyVMS][0];
			}

			return true;
		}

		protected override string Invoke()
		{
			Logger.StartMessage();

			ZenvoNor.Model.CustomProperty prop;
			List<ZenvoNor.Model.CustomProperty> props = CustomPropertyUtility.GetCustomProperty(this.type, this.target, this.hostName, this.vmsPath, this.uuid, out prop);

			// Only the first two header entries are used as row keys, in the order Name then
			// Value.
			List<string> headers = new List<string>(ShowUtility.customPropertyHeader);
			ShowUtility.ShowFormatHeader(headers);

			Dictionary<string, string> dispDict = new Dictionary<string, string>();

			// The same dictionary is reused for every row, and both keys are overwritten each
			// time. With no properties, only the header is printed.
			foreach (ZenvoNor.Model.CustomProperty p in props)
			{
				dispDict[headers[0]] = p.Name;
				dispDict[headers[1]] = p.Value;

				ShowUtility.ShowCSVFormatData(dispDict, headers);
			}

			Logger.CompleteMessage();

			return null;
		}

		#endregion
	}
}
