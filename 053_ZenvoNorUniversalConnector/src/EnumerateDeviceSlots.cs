using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Class that acquires a list of slot information of the device.
    /// </summary>
    internal class EnumerateDeviceSlots : OperationContract<List<DeviceSlotInformation>>
    {
        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only listing, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        #region ProcessingParameter
        private Guid machineId = Guid.Empty;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machineId">MachineID(If specifying All, it is Guid.Empty)</param>
        public EnumerateDeviceSlots(Guid machineId)
        {
            // Guid.Empty means no machine is selected, and every physical slot definition is
            // returned.
            this.machineId = machineId;
        }

        /// <summary>
        /// DeviceLot acquisition judgment and processing.
        /// </summary>
        protected override List<DeviceSlotInformation> InvokeImpl()
        {
            List<DeviceSlotInformation> delist = new List<DeviceSlotInformation>();

            // When no machine is specified
            if (machineId == Guid.Empty)
            {
                // Acquire all DeviceSlot data the device can treat regardless of HW information.
                return new List<DeviceSlotInformation>(DeviceSlots.EnumDeviceSlots(MachineType.Physical));
            }
            else
            {
                using (Transaction cmdbtrans = Cmdb.Default.GetTransaction())
                {
                    //machine dao
                    ZenvoNor.ConfigurationManagement.Dao.Machine dao = cmdbtrans.GetDao<ConfigurationManagement.Dao.Machine>();

                    //machine manager
                    ZenvoNor.ConfigurationManagement.Dao.Manager managerdao = cmdbtrans.GetDao<ConfigurationManagement.Dao.Manager>();

                    //machine model read
                    Machine machine = dao.Read(machineId);

                    //computing svr, LPAR, Blade
                    bool isMachineManager = machine != null &&
                        ((((MachineSubType)machine.Type & MachineSubType.ComputingServer) == MachineSubType.ComputingServer) ||
                        (((MachineSubType)machine.Type & MachineSubType.Lpar) == MachineSubType.Lpar));

                    // A missing machine, or one that is neither a computing server nor an LPAR,
                    // gets an empty list and no error.
                    if (!isMachineManager)
                    {
                        return delist;
                    }

                    // LPAR is tested first, so a type carrying both flags takes its slots from the
                    // manager type and not the machine type.
                    if (((MachineSubType)machine.Type & MachineSubType.Lpar) == MachineSubType.Lpar)
                    {
                        // manager read
                        Manager manager = null;
                        // An LPAR with no manager record also gets an empty list.
                        if ((manager = managerdao.Find(machine)) == null)
                        {
                            return delist;
                        }

                        delist.AddRange(DeviceSlots.EnumDeviceSlots(manager.Type));
                    }
                    else
                        if (((MachineSubType)machine.Type & MachineSubType.ComputingServer) == MachineSubType.ComputingServer)
                        {
                            delist.AddRange(DeviceSlots.EnumDeviceSlots(machine.Type));
                        }

                }
            }
            return delist;

        }
    }}
