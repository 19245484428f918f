/*
 * Groups one machine's summary data into a data contract: basic data, quick stats, physical CPU,
 * virtual CPU, memory, storages and IP addresses. Every member is an auto-property with no
 * default, so any part that is not set stays null. VirtualCpu and Memory use the same
 * HardwareResource type.
 */
#region using

using System;
using System.Net;
using System.Runtime.Serialization;

#endregion

namespace ZenvoNor.Model
{
    [DataContract]
    public class MachineSummary
    {
        #region property
        [DataMember]
        public MachineBasic MachineBasic
        {
            get;
            set;
        }
        [DataMember]
        public QuickStats QuickStats
        {
            get;
            set;
        }
        [DataMember]
        public PhysicalProcessor PhysicalCpu
        {
            get;
            set;
        }
        [DataMember]
        public HardwareResource VirtualCpu
        {
            get;
            set;
        }
        [DataMember]
        public HardwareResource Memory
        {
            get;
            set;
        }
        [DataMember]
        public Storage[] Storages
        {
            get;
            set;
        }
        [DataMember]
        public IPAddress[] IPAddresses
        {
            get;
            set;
        }

        #endregion
    }
}
