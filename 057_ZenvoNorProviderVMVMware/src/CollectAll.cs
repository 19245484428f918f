/*
 * Collects VMware inventory from each manager returned by GetManagers, one manager at a time, and
 * writes it to the CMDB. For each manager it scans a VirtualCenter over its connection, converts
 * the result to a VCManager, updates the CMDB and then the FT relations. All of this runs while
 * three VMwareMutex locks are held. In refresh-all mode, managers not flagged RefreshAllTarget are
 * skipped. An exception for one manager is logged and reported as an info event, and the loop goes
 * on with the next manager.
 */
using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
	public class CollectAll : ManagerOperation, ICollectAll, IRefreshAll, ICollectSwitch
	{
		private bool IsRefreshAll;
		private bool IsOnlyDCSwitch;

		public CollectAll(bool IsRefreshAll, bool IsOnlyDCSwitch) : base(null, 3600)
		{
			Logger = Logger.Information;
			this.IsRefreshAll = IsRefreshAll;
			this.IsOnlyDCSwitch = IsOnlyDCSwitch;
		}

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");
			Manager[] arrayOfManager = GetManagers();
			for (int i = 0; i < arrayOfManager.Length; i++)
			{
				// Each manager gets an equal slice of progress through integer division; with 3
				// managers the limits are 33, 66 and 100.
				ProgressLimit = (100 * (i + 1) / arrayOfManager.Length);

				if (IsRefreshAll && !arrayOfManager[i].RefreshAllTarget)
				{
					InterpolateProgress(100);
					continue;
				}

				try
				{
					Manager manager = arrayOfManager[i];
					Connection conn = GetConnection(manager);
					InterpolateProgress(10);

					// In switch-only mode, managers whose about info passes
					// ValidateManagerVersion40Under are skipped; this continue also bypasses the
					// InterpolateProgress(100) at the end of the loop.
					if (IsOnlyDCSwitch && conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
					{
						continue;
					}

					// The locks are nested in the order Datacenter, Machine, Template, and the
					// scan, conversion and CMDB update all run while all three are held.
					lock (VMwareMutex.Datacenter)
					{
						lock (VMwareMutex.Machine)
						{
							lock (VMwareMutex.Template)
							{
								VirtualCenter vc = new VirtualCenter(conn);
								vc.Scan(IsOnlyDCSwitch);
								
								VCManager it = VCManager.Convert(vc, manager, IsOnlyDCSwitch);
								InterpolateProgress(50);
								
								CmdbUtility.UpdateVMManager(manager, it, IsOnlyDCSwitch, new NotifyMessageDelegate(this.NotifyMessage));
								UpdateVMwareFTRelation(vc, it);
								
							}
						}
					}
				}
				catch (Exception ex)
				{
					OutputLog(ex);
					// The message variant depends on whether the manager has a host name to show.
					if (arrayOfManager[i].HostName != null)
					{
						NotifyMessage(EventHistoryLevel.Info, Resource.SkipVcCollect, arrayOfManager[i].HostName, ex.Message);
					}
					else
					{
						NotifyMessage(EventHistoryLevel.Info, Resource.SkipVcCollectNoVc, ex.Message);
					}
				}
				InterpolateProgress(100);
			}
			ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok");
		}
		
		/// <summary>
		/// Reduces the converted VM entries to their Model machines and passes them, with the
		/// scanned VirtualMachines, to the inherited overload.
		/// </summary>
		private void UpdateVMwareFTRelation(VirtualCenter vc, VCManager structure)
		{
			Machine[] machines = structure.VMCollection.Select(v => v.Model).ToArray();
			UpdateVMwareFTRelation(machines, vc.VirtualMachines);
		}
	}
}
