/*
 * Implements the "release hba" command. ParseParams checks the three positional values (disk array
 * name, disk controller name and WWPN) and the optional -wwnn and -serialno values, and stores
 * them in fields. Invoke then finds exactly one disk array matching the name and, when given, the
 * serial number. It finds the named controller on that array, describes the HBA as a Parts object
 * and passes it to the proxy's ReleaseHba, returning the proxy's string.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;


namespace ZenvoNor.Tools.Storage
{
    using Constants = ZenvoNor.Tools.Resource;
    using Utility = ZenvoNor.Tools.Util.Utility;
	#region ReleaseHbaクラス

    /// <summary>
    /// Class for ReleaseHba.
    /// </summary>
	[Command("releaseHba", Alias = "release hba")]
	[Command("release hba", Help = "COMMANDReleaseHba", Description = "TargetReleaseHba")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 7, Options = new string[] { "-wwnn", "-serialno"})]
    
	internal class ReleaseHba : CommandBase
	{
		/// <summary>
		/// wwpn
		/// </summary>
		private string wwpn;

		/// <summary>
		/// wwnn
		/// </summary>
		private string wwnn;

		/// <summary>
		/// DiskController
		/// </summary>
		private string diskcontroller;

		/// <summary>
		/// DiskArray
		/// </summary>
		private string diskarray;

		/// <summary>
		/// SerialNumber
		/// </summary>
		private string serialNumber;

		/// <summary>
		/// Check Parameter
		/// </summary>
		/// <param name="args">Input value.</param>
		/// <returns>If true, normal end. If false, Abend.</returns>
        protected override bool ParseParams(string[] args)
        {
            // StartMessage is paired with CompleteMessage only on success; every error return
            // leaves before CompleteMessage.
            Logger.StartMessage();

            // Only exactly three positional values are accepted here, so any other count gives
            // ParameterNumberError.
            if (CommandParams.Length != 3)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Constants.ParameterNumberError);
                return false;
            }

            // 必須パラメータ null or empty Check & Logging
            foreach (string argData in CommandParams)
            {
                if (string.IsNullOrEmpty(argData))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Constants.NotOmissible, "Parameter");
                    return false;
                }
            }

            diskarray = Util.Utility.Logging("DiskArray     ", CommandParams[0]);
            diskcontroller = Util.Utility.Logging("DiskController", CommandParams[1]);
            wwpn = Util.Utility.Logging("WWPN          ", CommandParams[2]);

            // 任意パラメータCheck & Logging
            foreach (string option in OptionParamTable.Keys)
            {
                // Each option must carry exactly one non-empty value.
                if (OptionParamTable[option].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Constants.ParameterNumberError);
                    return false;
                }

                if (string.IsNullOrEmpty(OptionParamTable[option][0]))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Constants.OptionError, option);
                    return false;
                }

                // Option names are lowercased before matching. Any key other than -wwnn or
                // -serialno fails with OptionNoExistError.
                switch (option.ToLower())
                {
                    case "-wwnn":
                        wwnn = Util.Utility.Logging("WWNN          ", OptionParamTable[option][0]);
                        break;
                    case "-serialno":
                        serialNumber = Util.Utility.Logging("SerialNumber  ", OptionParamTable[option][0]);
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Constants.OptionNoExistError, option);
                        return false;
                }
            }

            Logger.CompleteMessage();
            return true;
        }

		/// <summary>
        /// コマンド実行を行います。コマンドの引数やオプションで指定されたパラメータが非空かつ正値であることが保証されます。
        /// </summary>
        /// <returns>実行結果</returns>
        protected override string Invoke()
		{
			var proxy = Context.Instance.Proxy;

            DiskArray da1 = null;
			DiskController dc1 = null;

			// 存在みチェック
			foreach (DiskArray da in proxy.EnumerateDiskArray())
			{
				// Name and serial number are both compared case-insensitively. Without -serialno,
				// two arrays with the same name fail with DuplicateHit, so the serial number is
				// how such arrays are told apart.
				if (diskarray.Equals(da.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					if (string.IsNullOrEmpty(serialNumber) || serialNumber.Equals(da.SerialNumber, StringComparison.CurrentCultureIgnoreCase))
					{
						if (da1 != null)
						{
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Constants.DuplicateHit));
						}
						da1 = da;
					}
				}
			}

			if (da1 == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Constants.NotFound3, diskarray));
			}

			foreach (DiskController dc in proxy.EnumerateDiskControllerByDiskArrayId(da1.Identifier))
			{
				// If several controllers share the name, the last one enumerated is used.
				if (diskcontroller.Equals(dc.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					dc1 = dc;
				}
			}

			if (dc1 == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Constants.NotFound3, diskcontroller));
			}

			// ExpandedAddress stays null when -wwnn was not given. The part is sent with
			// Discovered status.
			Parts p = new Parts();
			p.Type = PartsType.Hba;
			p.Address = wwpn;
			p.ExpandedAddress = wwnn;
			p.ManagedStatus = ManagedStatus.Discovered;

			string result = proxy.ReleaseHba(da1.Identifier, dc1.Identifier, p);
			return result;
        }
	}

	#endregion
}
