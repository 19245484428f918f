/*
 * Turns the export command's single folder argument and optional -file name into an absolute
 * output path, then passes that path to the proxy to write the export. ParseParams must succeed
 * before Invoke runs, because Invoke reads the FileName field that ParseParams sets. Parsing
 * refuses a missing folder and a file that already exists, so an export never replaces an existing
 * file.
 */
using System;
using ZenvoNor.Tools;

namespace ZenvoNor.Tools.Profile
{
	/// <summary>
	/// Implement the export monitoringprofile command.
	///   export monitoringprofile OutputFolder [-file FileName]
	/// </summary>
	[CommandAttribute("export monitoringprofile", Alias = "monitoringprofile export")]
	[CommandConstantsAttribute(MaxParamNumber = 3 , Options = new string[] { KEY_FILE })]
	[CommandAttribute("monitoringprofile export", Help = "COMMANDMonitoringProfileExport", Description = "TargetMonitoringProfileExport")]
	internal class MonitoringProfileExport : CommandBase
	{
		private const string KEY_FILE = "-file";
		private const string FILE_NAME_FORMAT = "monitoringprofile-";

		private string FileName;

		/// <summary>
		/// Check the parameter.
		/// </summary>
		protected override bool ParseParams(string[] args)
		{
			Logger.StartMessage();

			// Exactly one positional argument, the output folder, is accepted; both fewer and more
			// are errors.
			if(CommandParams.Length < 1)
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotOmissible, "OutputFolder");
				return false;
			}
			if(CommandParams.Length > 1)
			{
				ParameterCheckErrorString = Resource.ParameterNumberError;
				return false;
			}

			String inputFolder = String.Empty;
			if (string.IsNullOrEmpty(CommandParams[0]))
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[0]);
					return false;
			}

			// Relative folders are resolved against the current directory before the existence
			// check.
			inputFolder = System.IO.Path.GetFullPath(CommandParams[0]);
			if (!System.IO.Directory.Exists(inputFolder))
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", CommandParams[0]);
				return false;
			}

			if (OptionParamTable.ContainsKey(KEY_FILE))
			{
				if (OptionParamTable[KEY_FILE].Length == 0)
				{
					ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, KEY_FILE);
					return false;
				}
				// Only the first value after -file is used. A rooted value replaces the folder,
				// because Path.Combine returns its second argument when that argument is rooted.
				FileName = System.IO.Path.Combine(inputFolder, OptionParamTable[KEY_FILE][0]);
			}
			else
			{
				// The default name carries a timestamp down to the second, so a second export in
				// the same second to the same folder hits the existence check below and is
				// refused.
				FileName = System.IO.Path.Combine(inputFolder, FILE_NAME_FORMAT + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml");
			}

			// Normalizing again resolves any ".." or relative parts in the -file value before the
			// existence check.
			FileName = System.IO.Path.GetFullPath(FileName);
			if(System.IO.File.Exists(FileName))
			{
				ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.FileExist, FileName);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Execute the export monitoringprofile command.
		/// </summary>
		protected override string Invoke()
		{
			Logger.StartMessage();
			// The command returns null and prints nothing itself, since all output goes through
			// the logger.
			Context.Instance.Proxy.ExportMonitoringProfile(FileName);

			Logger.CompleteMessage();
			return null;
		}
	}
}
