/*
 * Renames a snapshot of a virtual machine or VM server and/or replaces its description.
 * ParseParams records the VM name, the current snapshot name and which of -newname and
 * -description were given. Invoke resolves the machine, finds the snapshot by its current name,
 * edits that snapshot object and hands it to the proxy together with the old name, returning the
 * proxy's result text.
 */
using System;
using System.Linq;
using ZenvoNor.Tools;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Transactions;
using System.Xml.Serialization;
using System.Resources;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
	[Command("snapshotupdate", Alias = "snapshot update")]
	[Command("update snapshot", Alias="snapshot update")]
	[Command("snapshot update", Help = "COMMANDUpdateSnapshot", Description = "TargetUpdateSnapshot")]
	[CommandConstants(MinParamNumber = 2, MaxParamNumber = 6, Options = new string[] { "-newname", "-description"})]
	internal class UpdateSnapshot : CommandBase
	{
		private const int PRM_VM = 0;
		private const int PRM_SNAPSHOTNAME = 1;

		private const string OPT_NEWNAME = "-newname";
		private const string OPT_DESCRIPTION = "-description";
		
		private string strVM = string.Empty;
		private string strSnapshotName = string.Empty;
		private string strName = string.Empty;
		private string strDescription = string.Empty;
		
		private bool bOptName = false;
		private bool bOptDescription = false;

		protected override bool ParseParams(string[] args)
		{
			Logger.StartMessage();

			// Length is checked before indexing, so a missing positional reports NotOmissible
			// instead of throwing.
			if (this.CommandParams.Length <= PRM_VM || string.IsNullOrEmpty(this.CommandParams[PRM_VM]))
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.NotOmissible, "VM");
				return false;
			}

			if (this.CommandParams.Length <= PRM_SNAPSHOTNAME || string.IsNullOrEmpty(this.CommandParams[PRM_SNAPSHOTNAME]))
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.NotOmissible, "SnapshotName");
				return false;
			}

			// An option given with no tokens at all is rejected, so an empty new name or
			// description can't be sent.
			if (this.OptionParamTable.ContainsKey(OPT_NEWNAME) && this.OptionParamTable[OPT_NEWNAME].Length <= 0)
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.OptionError, OPT_NEWNAME);
				return false;
			}

			if (this.OptionParamTable.ContainsKey(OPT_DESCRIPTION) && this.OptionParamTable[OPT_DESCRIPTION].Length <= 0)
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.OptionError, OPT_DESCRIPTION);
				return false;
			}

			// At least one of the two options is required, otherwise there is nothing to update.
			if (!this.OptionParamTable.ContainsKey(OPT_NEWNAME) && !this.OptionParamTable.ContainsKey(OPT_DESCRIPTION))
			{
				this.ParameterCheckErrorString = ZenvoNor.Tools.Util.Utility.EditErrorMessage(Resource.SpecifiedError, OPT_NEWNAME, OPT_DESCRIPTION);
				return false;
			}

			this.strVM = this.CommandParams[PRM_VM];
			this.strSnapshotName = this.CommandParams[PRM_SNAPSHOTNAME];
			
			if (this.OptionParamTable.ContainsKey(OPT_NEWNAME))
			{
				// Option values may span several tokens and are joined with single spaces, so
				// '-newname my snap' becomes 'my snap'.
				this.strName = string.Join(" ", this.OptionParamTable[OPT_NEWNAME]);
				this.bOptName = true;
			}
			if (this.OptionParamTable.ContainsKey(OPT_DESCRIPTION))
			{
				this.strDescription = string.Join(" ", this.OptionParamTable[OPT_DESCRIPTION]);
				this.bOptDescription = true;
			}

			Logger.CompleteMessage();
			return true;
		}

		protected override string Invoke() 
		{
			Logger.StartMessage();
			var proxy = Context.Instance.Proxy;

			// VM
			int dataRows = 0;
			// dataRows receives how many tree items matched; more than one is treated as
			// ambiguous.
			TreeNodeItem modelVM = Util.Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, this.strVM, out dataRows, false);
			if (modelVM == null)
			{
				throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound, "VM", this.strVM));
			}
			else if (dataRows > 1)
			{
				throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFoundOrDuplicate, "VM", this.strVM));
			}
			// The item is accepted when either the VMServer or the VirtualMachine flag is set.
			if ((modelVM.MachineType & MachineType.VMServer) != MachineType.VMServer
				&& (modelVM.MachineType & MachineType.VirtualMachine) != MachineType.VirtualMachine)
			{
				throw new ArgumentException(string.Format(Resource.NotVMSorVM,"VM",this.strVM));
			}
			Machine targetVM = new Machine();

			targetVM = proxy.QueryMachine(modelVM.Guid);
			if (targetVM == null)
			{
				throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound, "VM", this.strVM));
			}

			// スナップショット存在チェック
			Snapshot snapshot = new Snapshot();
    		Snapshot[] arrSnapshots = proxy.EnumerateSnapshotByMachineId(targetVM.Identifier);
			Boolean isDeny = false;
			foreach (Snapshot snapshotObj in arrSnapshots)
			{
				// Names match case-insensitively under the current culture, and the first match
				// wins.
				if (this.strSnapshotName.Equals(snapshotObj.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					snapshot = snapshotObj;
					// Only the given fields are overwritten, so an unchanged name or description
					// goes back as it was.
					if (this.bOptName)
					{
						snapshot.Name = this.strName;
					}
					if (this.bOptDescription)
					{
						snapshot.Description = this.strDescription;
					}
					// isDeny here just records that a snapshot was found.
					isDeny = true;
					break;
				}
			}

			if (!isDeny)
			{
				throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound, "SnapshotName", this.strSnapshotName));
			}

			// The old name identifies the snapshot, since the object's Name may already hold the
			// new one.
			string result = proxy.UpdateSnapshot(targetVM.Identifier, this.strSnapshotName, snapshot);

			Logger.CompleteMessage();
			return result;
		}
	}
}
