/*
 * Bridges the VMware provider to the data access layer. UpdateHardwarePartsStatus writes a
 * machine's hardware part state only when it differs from what is stored, and it does not create
 * records for Normal or Unknown states. GetPvmVariables builds a PvmVariables resource from the
 * given models and returns its LocalScript variable set.
 */
using System;
using System.Collections.Generic;
using DataAccess = ZenvoNor.DataAccess;
using Model = ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    class DataAccessUtility {
        /// <summary>
        /// Silently returns for a null machine, an empty machine identifier, or a part name of 0;
        /// none of these cases reads or writes anything.
        /// </summary>
        internal static void UpdateHardwarePartsStatus(Model.Machine machine, ZenvoNor.HardwarePartsStatusName name, ZenvoNor.HardwarePartsState status) {
            if ( machine == null || machine.Identifier == Guid.Empty ) {
                return;
            }
            if ( name == 0 ) { // Unknown
                return ;
            }

            // A null result means no row exists yet for this machine and part name.
            DataAccess.HardwarePartsStatus hw = DataAccess.HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, name);

            if ( hw == null ) {
                // With no stored row, Normal and Unknown are not written, so rows only appear once
                // some other state is reported. For example, no row plus Normal writes nothing,
                // while no row plus any other state creates one.
                if ( status == HardwarePartsState.Normal || status == HardwarePartsState.Unknown ) {
                    return ;
                }
                VMwareLogger.Trace1.Log(name + " create to " + status);
                DataAccess.HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine.Identifier, name, status);
                return;
            }

            // An identical state causes no write and no log line, so repeated reports of the same
            // status are cheap.
            if ( hw.PartsState == status ){
                return;
            }

            VMwareLogger.Trace1.Log(name + " update to " + status);
            DataAccess.HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine.Identifier, name, status);
        }

        /// <summary>
        /// Returns the variables under their plain PVM_ names (the LocalScript row), as a guest script reads them.
        /// </summary>
        internal static Dictionary<string, string> GetPvmVariables(Model.Machine machine, Model.CustomProfile customProfile, Model.ServerGroup serverGroup, Model.ServerDefinition definition, Model.Scenario scenario) {
            // All five models go to the resource unchanged; null handling is left to PvmVariables.
            DataAccess.PvmVariables resource = new DataAccess.PvmVariables(machine, customProfile, serverGroup, definition, scenario);

            return resource.GetPvmVariables(DataAccess.PvmVariables.VariableType.LocalScript);
        }
    }
}
