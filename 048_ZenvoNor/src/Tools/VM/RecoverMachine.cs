/*
 * Implements "recover machine": it takes exactly one machine name and no options, finds that name
 * in the virtual view, and asks the server to run failover recovery for it. The server call
 * returns the operation ID.
 */
using System;
using System.Globalization;

using ZenvoNor.Tools.Util;

using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
	[CommandConstantsAttribute(MinParamNumber = 1, MaxParamNumber = 1, PollingInterval = 3000)]
	[Command("recover machine", Help = "COMMANDRecoverMachine", Description = "TargetRecoverMachine")]
	[Command("recovermachine", Alias = "recover machine")]
	class RecoverMachine : CommandBase
	{
		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <param name="args">commandline</param>
		/// <returns>チェック結果</returns>
		protected override bool ParseParams(string[] args)
		{
			// Any option at all, or a parameter count other than one, is reported as a parameter
			// count error.
			if (this.CommandParams.Length != 1 || this.OptionParamTable.Count > 0)
			{
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
				return false;
			}

			return true;
		}

		protected override string Invoke()
		{
			int quantity = 0;
			// quantity counts how many virtual-view nodes have this name, so a duplicated name can
			// be rejected.
			TreeNodeItem vmNode = Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, this.CommandParams[0], out quantity, false);
			if (vmNode == null || vmNode.Guid == Guid.Empty)
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SourceName", this.CommandParams[0]));
			}
			else if (quantity > 1)
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.SameMachineNameExist, this.CommandParams[0]));
			}
			else if ((vmNode.MachineType & ZenvoNor.MachineType.VMServer) == 0)
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SourceName", this.CommandParams[0]));
			}

			return Context.Instance.Proxy.RecoverFailover(vmNode.Guid);
		}
	}
}
