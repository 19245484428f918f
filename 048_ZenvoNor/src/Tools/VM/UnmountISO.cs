/*
 * Removes the media from a virtual machine's DVD drive, identified by the VM path, a controller
 * spec and a position. The CommandParameter attribute turns the path at location 0 into a tree
 * node, which Invoke reads from CommandConversionParams. ParseParams parses the controller spec
 * into a controller type and bus number, and parses the position. Invoke then confirms that the
 * machine's current profile contains a matching DVD drive before sending a Modify storage profile
 * for that drive with a null name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Globalization;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    #region -Method UnMountISO-
    /// <summary>
    /// ISO unmount method of this class.
    /// </summary>
    [Command("iso unmount", Help = "COMMANDISOUnMount", Description = "TargetISOUnMount")]
    [CommandParameter(Location = 0, Length = 1, ParamType = "Path", SubInformation = new String[] { "operation","virtual","resource" })]
    [CommandConstants(MinParamNumber = 3)]
    internal class UnMountISO : CommandBase
    {

        #region -Field-
        private String vmPath = String.Empty;
        private String control = String.Empty;
        // Bus number, position and controller type together identify the drive; IsExistDrive and
        // the change request both use all three.
        private int busNumber;
        private int position;
        private ControllerType type;

        #endregion -Field-

        #region -Method-
        /// <summary>
        /// Parsing the input arguments
        /// </summary>
        /// <param name="args">argument at command execution</param>
        /// <returns>True : Successful parsing / False : Parse failed</returns>
        protected override Boolean ParseParams(String[] args)
        {
            // Exactly three positional parameters are required: path, controller spec and
            // position.
            if (CommandParams.Length == 3)
            {
                vmPath = CommandParams[0];
                // The controller spec is lower-cased before it is length-checked and parsed.
                control = CommandParams[1].ToLower();
            }
            else
            {
                ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Specs shorter than three characters are rejected by throwing, unlike the count check
            // above, which returns false.
            if (control.Length < 3)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Ctrl", CommandParams[1]));
            }

            try
            {
                // Any Int32.Parse failure, whether a bad format or an overflow, is reported as a
                // not-found position.
                position = Int32.Parse(CommandParams[2]);
            }
            catch
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Position", CommandParams[2]));
            }
           
            int slot = 0;
            // The parsed slot value is discarded; only the controller type and bus number are kept
            // in fields.
            if (!Utility.TryParseDeviceSlot(control, out this.type, out this.busNumber, out slot))
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Ctrl", CommandParams[1]));
            }

            return true;
        }
        /// <summary>
        /// Execute the specified command
        /// </summary>
        /// <returns></returns>
        protected override String Invoke()
        {
            #region -Path conversion-
            TreeNodeItem tni = null;

            tni = (TreeNodeItem)CommandConversionParams[0];
            
            // A missing conversion result or an empty Guid means the path did not resolve to a
            // machine.
            if (tni == null || tni.Guid == Guid.Empty)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", CommandParams[0]));
            }
            #endregion

            // Checking first ensures an error is reported for a drive that does not exist, before
            // any configuration change is sent.
            if (!this.IsExistDrive(tni.Guid))
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Drive", CommandParams[1] + " " + CommandParams[2]));
            }

            #region - ISO(OpticalDrive) UnMount -
            MachineProfile mp = new MachineProfile();
            StorageProfile sp = new StorageProfile();

            // The drive to modify is matched by controller type, bus number and position, the same
            // fields IsExistDrive compares, and Name is set to null for it.
            sp.Request = ProfileRequest.Modify;
            sp.Type = StorageType.OpticalDrive;
            sp.ResourceType = ResourceType.DvdDrive;
            sp.ControllerType = type;
            sp.BusNumber = busNumber;
            sp.Position = position;
            sp.Name = null;

            List<Guid> idlist = new List<Guid>();
            idlist.Add(tni.Guid);

            mp.StorageProfiles.SetItems(new StorageProfile[] { sp });
            #endregion

            // One machine is changed with one storage profile, and the proxy's result string is
            // returned as the command output.
            return Context.Instance.Proxy.ChangeMachineConfiguration(idlist.ToArray(), mp);
        }

        private Boolean IsExistDrive(Guid machineId)
        {
            // Reads the machine's current profile, passing Guid.Empty as the third argument.
            MachineProfile mp = Context.Instance.Proxy.GetMachineProfile(ElementType.Machine, machineId, Guid.Empty);
            foreach (StorageProfile sp in mp.StorageProfiles)
            {
                // Returns true only when type, resource type, controller type, bus number and
                // position all match one entry.
                if (sp.Type == StorageType.OpticalDrive && sp.ResourceType == ResourceType.DvdDrive && sp.ControllerType == type && sp.BusNumber == busNumber && sp.Position == position)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion -Method-
    }
    #endregion -Method UnMountISO-
}
