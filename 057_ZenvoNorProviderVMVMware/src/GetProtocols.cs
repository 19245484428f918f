/*
 * Reports the account protocols a machine supports: GuestOperation only for an Agent connection to
 * a VMware virtual machine whose product name yields version 7 or higher; otherwise
 * SupportProtocols is an empty array.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class GetProtocols : EntityOperation, IGetProtocols
    {
        public Machine Machine {
            get;
            private set;
        }

        public ConnectType ConnectType {
            get;
            private set;
        }
 
        public Protocol[] SupportProtocols  {
            get;
            private set;
        }

		public GetProtocols(Manager manager, Machine machine, ConnectType connectType) : base(manager, VMwareOperation.GetTimeout("GetProtocols",60)) {
            this.Machine = machine;
            this.ConnectType = connectType;
        }

        protected override void WorkerImpl() {
			List<Protocol> builder = new List<Protocol>();
			if (ConnectType == ConnectType.Agent && DbUtil.IsVMwareVirtualMachine (Machine) == true ) {
				// Only VM7 or higher virtual machine support guest operation.
				int version = 0;
				// The prefix is removed and the rest parsed; for example, "VMware Virtual Machine
				// 8" gives 8 and qualifies, while text that doesn't parse as an integer adds
				// nothing.
				if (int.TryParse(Machine.ProductName.Replace("VMware Virtual Machine ", ""), out version) && version >= 7) {
					builder.Add(new Protocol(AccountProtocolType.GuestOperation));
				}
			}
			SupportProtocols = builder.ToArray();
        }
    }
}
