/*
 * Sets the capacity of one VM server. ParseParams demands a single server name plus a -capacity
 * between 1 and 100000, and Invoke finds the server in the virtual view, loads its machine record,
 * changes only Capacity and saves the whole record back.
 */
using System;
using System.Xml.Serialization;
using System.Resources;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
	[Command("update vmserver", Help = "COMMANDUpdateVMServer", Description = "TargetUpdateVMServer")]
	[Command("vmserver update", Alias="update vmserver")]
	[Command("vmserverupdate", Alias = "update vmserver")]
	[CommandConstants(MinParamNumber = 3, MaxParamNumber = 3, Options = new string[] { "-capacity" })]
	internal class UpdateVMServer : CommandBase  //update vmserver
	{
		private const int PRM_VMSERVER = 0;
		private const string OPT_CAPACITY = "-capacity";

		private string strVMServer = "";
		private int nCapacity;

		protected override bool ParseParams(string[] args)
		{
			// update vmserver <vmserver> -capacity <capacity>
			if (this.CommandParams.Length != 1)
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
			}

			// An empty -capacity gets OptionError and a missing one is caught below; both checks
			// guard the [0] index used in the parse.
			if (this.OptionParamTable.ContainsKey(OPT_CAPACITY) && this.OptionParamTable[OPT_CAPACITY].Length == 0)
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.OptionError, OPT_CAPACITY);
				return false;
			}

			this.strVMServer = this.CommandParams[PRM_VMSERVER];

			// capacityは省略不可
			if (!this.OptionParamTable.ContainsKey(OPT_CAPACITY))
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.NotOmissible, OPT_CAPACITY);
				return false;
			}

			// capacity format
			if (!Int32.TryParse(this.OptionParamTable[OPT_CAPACITY][0], out this.nCapacity))
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.FormatError, OPT_CAPACITY, this.OptionParamTable[OPT_CAPACITY][0]);
				return false;
			}

			// capacity range
			if (this.nCapacity < 1 || this.nCapacity > 100000)
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.ValueOver, OPT_CAPACITY, "1", "100000");
				return false;
			}

			return true;
		}

		protected override string Invoke()
		{
			var targetVMServer = new Machine();

			// VMServer
			int dataRows = 0;
			// dataRows receives how many tree items matched the name; more than one is reported as
			// ambiguous.
			TreeNodeItem modelVMServer = Util.Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, this.strVMServer, out dataRows, false);
			if (modelVMServer == null)
			{
				throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound, "VMServer", this.strVMServer));
			}
			else if (dataRows > 1)
			{
				throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFoundOrDuplicate, "VMServer", this.strVMServer));
			}
			// Only items flagged VMServer qualify, so a plain virtual machine is refused.
			if ((modelVMServer.MachineType & MachineType.VMServer) != MachineType.VMServer)
			{
				throw new ArgumentException(string.Format(Resource.NotVMSorVM, "VMServer", this.strVMServer));
			}
			targetVMServer = Context.Instance.Proxy.QueryMachine(modelVMServer.Guid);
			if (targetVMServer == null)
			{
				throw new ArgumentException(string.Format(Resource.NotVMSorVM, "VMServer", this.strVMServer));
			}

			// capacity
			targetVMServer.Capacity = this.nCapacity;

			Context.Instance.Proxy.UpdateMachine(targetVMServer); 
			return null;
		}
	}
}
