/*
 * Either lists managers with their RefreshAllTarget flag or sets that flag for one manager.
 * ParseParams records show mode, or a manager type, host name and on/off mode, in fields that
 * Invoke then reads. Setting the flag sends the server a one-entry map from the manager's
 * identifier to the flag. The listing hides host-level and master manager types unless -showall is
 * given.
 */
namespace ZenvoNor.Tools.Control {
    using Utility = ZenvoNor.Tools.Util.Utility;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using ZenvoNor.Model;
	using ZenvoNor.Tools.Util;

	[CommandAttribute("manager collect mode", Alias = "manager-collect-mode")]
	[CommandAttribute("manager-collect-mode", Help = "COMMANDUpdateRefreshAllTarget", Description = "TargetUpdateRefreshAllTarget")]
	[CommandConstants(MinParamNumber = 0, MaxParamNumber = 3, Options = new string[] { "-showall" })]
	class UpdateRefreshAllTarget : CommandBase {
		ManagerType targetManagerType;
		string targetManagerName;
		bool refreshMode;

		bool showMode;
		bool isShowAll;

		// Example: for a type that needs a host name, "T h1 on" gives name h1 and mode index 2.
		// For a type without one, "T off" gives localhost and index 1, while "T x off" keeps index
		// 2 and ignores x.
		protected override bool ParseParams(string[] args) {
			showMode = false;
			isShowAll = false;
			if (this.OptionParamTable.ContainsKey("-showall")) {
				isShowAll = true;
			}

			if (this.CommandParams.Length == 0) {
				showMode = true;
				return true;
			}
			// A single parameter is neither a listing request nor a complete update, so it is
			// rejected.
			if (this.CommandParams.Length == 1) {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError));
			}
			this.targetManagerType = Utility.IsManagerType(this.CommandParams[0]);
			if (this.targetManagerType == ManagerType.None) {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", this.CommandParams[0]));
			}
			int indexToMode = 2;
			// Types that need a host name require exactly three parameters, so two are rejected
			// here.
			if (!Utility.IsNotUseHostName(this.targetManagerType)) {
				if (this.CommandParams.Length != 3) {
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError));
				}
				if (String.IsNullOrEmpty(this.CommandParams[1])) {
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", this.CommandParams[1]));
				}
				this.targetManagerName = this.CommandParams[1];
			} else {
				this.targetManagerName = "localhost";
				if(this.CommandParams.Length == 2) {
					indexToMode = 1;
				}
			}
			// ToLower makes the match case-insensitive, so "ON" and "Off" are both accepted; any
			// other word throws.
			if (this.CommandParams[indexToMode].ToLower() == "on") {
				this.refreshMode = true;
			} else if (this.CommandParams[indexToMode].ToLower() == "off") {
				this.refreshMode = false;
			} else {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", this.CommandParams[indexToMode]));
			}
			return true;
		}

		protected override string Invoke() {
			Logger.StartMessage();

			UniversalConnectorServerClient proxy = Context.Instance.Proxy;
			// The listing path returns before CompleteMessage, so only the start message is logged
			// there.
			if (this.showMode) {
				ShowManagerInfo(proxy);
				return null;
			}

			Manager manager = Utility.QueryManagerByType(this.targetManagerType, this.targetManagerName);
			if (manager == null) {
				// The error names the manager as the raw type argument plus the host, for example
				// "T/localhost".
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, (this.CommandParams[0] + "/" + this.targetManagerName)));
			}
			Dictionary<Guid, bool> targets = new Dictionary<Guid, bool>();
			targets.Add(manager.Identifier, this.refreshMode);
			proxy.UpdateRefreshAllTarget(targets);

			Logger.CompleteMessage();
			return null;
		}

		private void ShowManagerInfo(UniversalConnectorServerClient proxy) {
			// Columns are left-aligned and padded to 35 and 24 characters; longer values push
			// later columns to the right.
			System.Console.WriteLine(String.Format("{0, -35} {1, -24} {2}", "#ProductName", "HostName", "Mode"));
			string productName;
			foreach (Manager manager in proxy.EnumerateManager()) {
				// Without -showall, managers of these seven types are left out of the listing.
				if( !isShowAll &&
					(manager.Type == ManagerType.Esx ||
					manager.Type == ManagerType.GlobalMaster ||
					manager.Type == ManagerType.Gsx ||
					manager.Type == ManagerType.HyperVHost ||
					manager.Type == ManagerType.Pim ||
					manager.Type == ManagerType.XenHost ||
					manager.Type == ManagerType.KvmHost )
				  ) {
					continue;
				}
				// Null or empty product names print as blank; other names are trimmed.
				productName = string.IsNullOrEmpty(manager.ProductName) ? "" : manager.ProductName.Trim();
				System.Console.WriteLine(String.Format("{0, -35} {1, -24} {2}", productName, ZenvoNor.Tools.Util.Utility.GetManagerName(manager), (manager.RefreshAllTarget ? "on" : "off")));
			}
		}
	}
}
