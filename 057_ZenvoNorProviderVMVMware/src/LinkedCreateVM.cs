/*
 * Differential clone followed by guest customization, built on LinkedOperation's hooks. The
 * constructor makes a CustomizationSpecBuilder from the custom profile, and ValidateArguments
 * checks its parameters. After the VM is created, the customization spec is applied and the task
 * is awaited. Before the CMDB write, and only with autoOn set, the VM is powered on and the code
 * waits for green status, host name, IP addresses, sysprep completion and a fixed delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware {

	public class LinkedCreateVM : LinkedOperation, ILinkedCreateVM {
		protected bool autoOn;
		private CustomizationSpecBuilder csMaker;
		private bool isDHCP;
		/// <summary>
		/// Starts empty; only InvalidNicIndex fills it, and only PreWriteCMDB calls that, so a spec
		/// built before then gets the empty array.
		/// </summary>
		private int[] invalidNics = new int[0];

		protected override string OperationName {
			get {
				return "Differential Clone";
			}
		}

		public bool AutoOn {
			get {
				return this.autoOn;
			}
		}

		public LinkedCreateVM(Manager manager,
			Machine VM, Scenario Template, Machine SourceVM, MachineProfile machineProfile, CustomProfile customProfile,
			Manager VMServerManager, Machine VMServerMachine, DiskPartition datastore, bool autoOn)
			: base(manager, VM, Template, SourceVM, machineProfile, customProfile, VMServerManager, VMServerMachine, datastore,
				VMwareOperation.GetTimeout("LinkedCreateVM", 3600)) {
			this.autoOn = autoOn;
			this.csMaker = new CustomizationSpecBuilder(this.CustomProfile, "changeSID");
		}

		private VimApi.CustomizationSpec MakeCustomizationSpec() {
			return this.csMaker.Output(this.createdVM, invalidNics);
		}

		protected override void ValidateArguments() {
			base.ValidateArguments();
			this.csMaker.ValidateParameters();
			VMwareOperation.Trace.Log("ok : ");
		}
		/// <summary>
		/// Counts device changes that are Ethernet cards with a device backing and a non-empty
		/// device name. NIC numbers from that count plus one through 8 are marked invalid; for
		/// example, 2 such cards give 3 to 8.
		/// </summary>
		private void InvalidNicIndex(VimApi.VirtualMachineConfigSpec confSpec) {
			List<VimApi.VirtualDeviceConfigSpec> vmNicSpec = new List<VimApi.VirtualDeviceConfigSpec>();
			Array.ForEach(confSpec.deviceChange, delegate(VimApi.VirtualDeviceConfigSpec spec) {

				VimApi.VirtualEthernetCard nic = spec.device as VimApi.VirtualEthernetCard;
				if (nic == null || nic.backing == null) {
					return;
				}
				VimApi.VirtualDeviceDeviceBackingInfo virtualNic = nic.backing as VimApi.VirtualDeviceDeviceBackingInfo;
				if (virtualNic == null || string.IsNullOrEmpty(virtualNic.deviceName)) {
					return;
				}
				vmNicSpec.Add(spec);
			}
			);
			List<int> invalidNicNumbers = new List<int>();
			for (int i = 1; i <= 8; i++) {
				if (vmNicSpec.Count < i) {
					invalidNicNumbers.Add(i);
				}
			}
			invalidNics = invalidNicNumbers.ToArray();
		}

		protected override void PostVirtualMachineCreated() {
			base.PostVirtualMachineCreated();

			string msg = string.Format(ZenvoNor.Provider.VM.VMware.Resource.SysprepStartMessage, this.vm.Name);
			base.NotifyMessage(msg);
			VMwareOperation.Trace.Log(msg);

			VimApi.CustomizationSpec spec = this.MakeCustomizationSpec();

			// A missing product key only raises a notice; customization still runs.
			if (!this.csMaker.HasProductKey) {
				base.NotifyMessage(string.Format(ZenvoNor.Provider.VM.VMware.Resource.NotSpecifiedProductKey, this.vm.Name));
			}

			// The customization task is stored in the inherited task field and awaited before the
			// hook returns.
			this.task = this.createdVM.Customize(spec);

			WaitFor(this.task);
		}

		protected override void PreWriteCMDB() {
			if (this.autoOn) {
				WaitFor(this.createdVM.PowerOn(), this.ExpectedPowerOn);
				WaitFor(this.createdVM, VimApi.ManagedEntityStatus.green, true);

				// Without a custom profile, the host name and IP waits are skipped and isDHCP
				// keeps its earlier value for the sysprep wait.
				if (this.CustomProfile != null) {
					WaitForHostNameConfigured(this.createdVM, this.CustomProfile);
					InvalidNicIndex(this.confSpec);
					WaitForIpAddressConfigured(this.createdVM, this.CustomProfile, this.invalidNics, out this.isDHCP);

				}
				WaitForSysprepCompletion(this.createdVM, this.masterVM, this.isDHCP);
				WaitForFixedTime(this.CustomProfile);
			}
		}
	}
}
