/*
 * Checks that the single file argument exists and reads the optional -overwrite flag, then asks
 * the proxy to import that file. Invoke depends on the FileName and Overwrite fields that
 * ParseParams fills. When the proxy returns names, they are printed as one comma-joined list,
 * using the overwrite message or the skip message according to the flag.
 */
using System;
using ZenvoNor.Tools;

namespace ZenvoNor.Tools.Profile
{
	/// <summary>
	/// Implement the import monitoringprofile command.
	/// import monitoringprofile FileName [-overwrite]
	/// </summary>
	[CommandAttribute("import monitoringprofile", Alias = "monitoringprofile import")]
	[CommandAttribute("monitoringprofile import", Help = "COMMANDMonitoringProfileImport", Description = "TargetMonitoringProfileImport")]
	[CommandConstantsAttribute(MaxParamNumber = 2, Options = new string[] { "-overwrite" })]
	internal class MonitoringProfileImport : CommandBase
	{
		private const string KEY_OVERWRITE = "-overwrite";
		private string FileName;
		private bool Overwrite;

		/// <summary>
		/// Check the parameter.
		/// </summary>
		protected override bool ParseParams(string[] args)
		{
			Logger.StartMessage();

			if (CommandParams.Length < 1)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "FileName");
				return false;
			}
			if (CommandParams.Length > 1)
			{
				ParameterCheckErrorString = Resource.ParameterNumberError;
				return false;
			}

			if (string.IsNullOrEmpty(CommandParams[0]))
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[0]);
				return false;
			}
			// The path is made absolute before the existence test, so relative names resolve
			// against the current directory.
			FileName = System.IO.Path.GetFullPath(CommandParams[0]);
			if (!System.IO.File.Exists(FileName))
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", CommandParams[0]);
				return false;
			}


			if (OptionParamTable.ContainsKey(KEY_OVERWRITE))
			{
				// -overwrite is a bare flag, and any value written after it makes parsing fail.
				if (OptionParamTable[KEY_OVERWRITE].Length >= 1)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, KEY_OVERWRITE);
					return false;
				}
				Overwrite = true;
			}

			return true;
		}

		/// <summary>
		/// Execute the import monitoringprofile command.
		/// </summary>
		protected override string Invoke()
		{
			Logger.StartMessage();
            string[] message = Context.Instance.Proxy.ImportMonitoringProfile(FileName, Overwrite);
            // An empty result prints nothing.
            if (message.Length != 0)
            {
                // For example, {"A", "B"} becomes "A, B" and fills the resource message's
                // placeholder.
                string resultMessage = string.Join(", ", message);
                // The flag picks the wording: with -overwrite the listed names are reported as
                // overwritten, otherwise as skipped.
                if (Overwrite)
                {
                    System.Console.WriteLine(Resource.MonitoringProfileOverwrite, resultMessage);
                }
                else
                {
                    System.Console.WriteLine(Resource.MonitoringProfileSkip, resultMessage);
                }
            }
			Logger.CompleteMessage();
			return null;
		}
	}
}
