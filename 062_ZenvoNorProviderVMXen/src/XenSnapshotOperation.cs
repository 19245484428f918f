/*
 * Base for snapshot operations that keeps the target machine and converts Xen snapshot records
 * into model snapshots. The target VM record is looked up once and cached for later conversions.
 * Each conversion flags whether the snapshot is the VM's current one, meaning the VM's parent
 * reference matches the snapshot. It also builds a slash-separated name path by walking parent
 * snapshots.
 */
using System;
using XenAPI;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
	public abstract class XenSnapshotOperation : XenMachineOperation
	{
		private static readonly string KEY_LIMITED_SNAPSHOT_GENERATION = "LimitedSnapshotGeneration";
		private static readonly int DefaultLimitedSnapshotGeneration = 0;
		/// <summary>
		/// Deepest parent walk allowed while the generation setting is 0.
		/// </summary>
		private static readonly int SnapshotGenarationMax = 30;

		protected ZenvoNor.Model.Machine vm;
		private XenAPI.VM targetVM; // particular logic (use common)
		private int LimitedSnapshotGeneration; // particular logic		

		public ZenvoNor.Model.Machine VM { get { return vm; } }
		
		public XenSnapshotOperation(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm, int timeout)
			: base(manager, vm, timeout)
		{
			this.vm = vm;
			// Read through GetTimeout with the setting key, so it defaults to 0 when unset.
			LimitedSnapshotGeneration = GetTimeout(KEY_LIMITED_SNAPSHOT_GENERATION, DefaultLimitedSnapshotGeneration);
		}

		protected ZenvoNor.Model.Snapshot ConvertSnapshot(XenAPI.VM snapshot)
		{
			// common
			if (targetVM == null)
			{
				// Fetched by UUID on first use only; later conversions reuse the cached record.
				targetVM = Factory.VM.GetApi(VM.Uuid.ToString());
				if (targetVM == null)
				{
					throw new InvalidVMException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, VM.Name));
				}
			}


			return Converter.ToSnapShot(VM,
				snapshot,
				IsCurrentSnapshot(snapshot, targetVM),
				GetSnapshotPath(snapshot, targetVM));
		}

		// particular logic
		private bool IsCurrentSnapshot(XenAPI.VM snapshot, XenAPI.VM targetVM)
		{
			if (snapshot == null || targetVM == null) { return false; }
			if (targetVM.parent == null || !XenApiUtility.IsNotEmptyReference(targetVM.parent)) { return false; }

			// References are compared case-insensitively.
			return string.Compare(snapshot.opaque_ref, targetVM.parent, true) == 0;
		}

		// particular logic
		private string GetSnapshotPath(XenAPI.VM snapshot, XenAPI.VM targetVM)
		{
			if (snapshot == null || snapshot.parent == null)
			{
				return string.Empty;
			}

			// Generation starts at 1 for the snapshot itself.
			return CreateSnapshotPath(snapshot, targetVM, string.Empty, 1);
		}

		// particular logic
		private string CreateSnapshotPath(XenAPI.VM snapshot, XenAPI.VM targetVM, string path, int generation)
		{
			// Each step prepends, so snapshot c with ancestors b and a yields "/c", then "/b/c",
			// then "/a/b/c".
			path = path.Insert(0, "/" + snapshot.name_label);
			if (snapshot.parent == null || !XenApiUtility.IsNotEmptyReference(snapshot.parent))
			{
				return path;
			}

			var parent = Factory.VM.GetApi(snapshot.parent);
			if (parent == null || !parent.is_a_snapshot)
			{
				return path;
			}

			// The walk stops at a parent that is a snapshot of a different VM.
			if (string.Compare(parent.snapshot_of, targetVM.opaque_ref, true) != 0)
			{
				return path;
			}

			generation++;
			// The cap applies only while the setting is 0; when the 31st step makes generation 31,
			// the whole path collapses to empty rather than a partial one.
			if (LimitedSnapshotGeneration == 0 && generation > SnapshotGenarationMax)
			{
				return string.Empty;
			}

			return CreateSnapshotPath(parent, targetVM, path, generation);
		}
	}
}
