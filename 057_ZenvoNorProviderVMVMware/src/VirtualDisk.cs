using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// The disk specification class which is able to apply to an 
    /// additional disk.
    /// </summary>
    internal abstract class VirtualDiskSpecEx
    {
        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDevice.
        /// </summary>
        private int key;
        /// <summary>
        /// Device key the spec applies to; it is only meaningful when KeySpecified is true.
        /// </summary>
        internal int Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDevice.
        /// </summary>
        private bool keySpecified;
        internal bool KeySpecified
        {
            get { return keySpecified; }
            set { keySpecified = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private VirtualDiskModeType diskMode = VirtualDiskModeType.persistent;
        /// <summary>
        /// Defaults to persistent mode when the caller never sets a mode.
        /// </summary>
        internal VirtualDiskModeType DiskMode
        {
            get { return diskMode; }
            set { diskMode = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private string fileName;
        internal string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private bool resourceSpecified;
        internal bool ResourceSpecified
        {
            get { return resourceSpecified; }
            set { resourceSpecified = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private int share = 1000;
        /// <summary>
        /// Share defaults to 1000 until a caller assigns another value.
        /// </summary>
        internal int Share
        {
            get { return share; }
            set { share = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private int limit = -1;
        /// <summary>
        /// Limit defaults to -1, and a value of 0 is stored as -1 instead.
        /// </summary>
        internal int Limit
        {
            get { return limit; }
            set
            {
                // Any setting of 0 is turned into -1 here, so Limit never holds 0 after a set,
                // e.g. Limit = 0 then reading Limit gives -1.
                limit = value;
                // Correct the value when it has been 0.
                if (0 == limit)
                    limit = -1;
            }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private bool limitSpecified;
        internal bool LimitSpecified
        {
            get { return limitSpecified; }
            set { limitSpecified = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private int reservation;
        /// <summary>
        /// Reservation is paired with ReservationSpecified, which callers set separately.
        /// </summary>
        internal int Reservation
        {
            get { return reservation; }
            set { reservation = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private bool reservationSpecified;
        internal bool ReservationSpecified
        {
            get { return reservationSpecified; }
            set { reservationSpecified = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private VirtualDiskAdapterType adapterType;
        internal VirtualDiskAdapterType AdapterType
        {
            get { return adapterType; }
            set { adapterType = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        private VirtualDeviceSlot slot;
        /// <summary>
        /// Controller and unit number where the disk is placed; null means no slot was chosen.
        /// </summary>
        internal VirtualDeviceSlot Slot
        {
            get { return slot; }
            set { slot = value; }
        }

        /// <summary>
        /// Abstract base with a protected constructor, so only the create and edit subclasses can
        /// be built.
        /// </summary>
        protected VirtualDiskSpecEx()
        {
        }
    }

    /// <summary>
    /// Virtual disk specifications for creation.
    /// </summary>
    internal abstract class CreateVirtualDiskSpec : VirtualDiskSpecEx
    {
        protected CreateVirtualDiskSpec()
        {
        }
    }

    /// <summary>
    /// Virtual disk specifications for editing.
    /// </summary>
    internal abstract class EditVirtualDiskSpec : VirtualDiskSpecEx
    {
        protected EditVirtualDiskSpec()
        {
        }
    }


    /// <summary>
    /// The virtual disk specification class for creating VMDK.
    /// </summary>
    internal class CreateVmdkVirtualDiskSpec : CreateVirtualDiskSpec
    {
        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.VirtualDiskForBla.
        /// </summary>
        private VirtualDiskType diskType = VirtualDiskType.thick;
        /// <summary>
        /// Defaults to thick when the caller does not pick a disk type.
        /// </summary>
        internal VirtualDiskType DiskType
        {
            get { return diskType; }
            set { diskType = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.VirtualDiskForBla.
        /// </summary>
        internal long size;
        /// <summary>
        /// The backing field is internal as well, so code in the assembly can bypass this property.
        /// </summary>
        internal long Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.VirtualDiskForBla.
        /// </summary>
        private bool eagerZeroed;
        internal bool EagerZeroed
        {
            get { return eagerZeroed; }
            set { eagerZeroed = value; }
        }

        /// <summary>
        /// Fresh specs start with the thick type, zero size and EagerZeroed false.
        /// </summary>
        public CreateVmdkVirtualDiskSpec()
        {
        }
    }


    /// <summary>
    /// The virtual disk specification class for editing VMDK.
    /// </summary>
    internal class EditVmdkVirtualDiskSpec : EditVirtualDiskSpec
    {
        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        ///           
        /// </summary>
        internal bool DiskModeSpecified { get; set; }
        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        ///           
        /// </summary>
        internal long Size { get; set; }
        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.
        /// </summary>
        internal bool SizeSpecified { get; set; }

        public EditVmdkVirtualDiskSpec()
        {
        }
    }


    /// <summary>
    /// The virtual disk specification class for creating RDM.
    /// </summary>
    internal class CreateRdmVirtualDiskSpec : CreateVirtualDiskSpec
    {
        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.VirtualDiskRawDiskMappingVer1.
        ///           
        /// </summary>
        private VirtualDiskCompatibilityModeType compatibilityMode = VirtualDiskCompatibilityModeType.physicalMode;
        /// <summary>
        /// Defaults to physical mode unless a caller chooses virtual mode.
        /// </summary>
        internal VirtualDiskCompatibilityModeType CompatibilityMode
        {
            get { return compatibilityMode; }
            set { compatibilityMode = value; }
        }

        /// <summary>
        /// The implementation of VirtualDeviceSpec.VirtualDevice.VirtualDisk.VirtualDiskRawDiskMappingVer1.
        ///           
        /// </summary>
        private ScsiLun lun;
        /// <summary>
        /// The LUN that backs the raw mapping disk.
        /// </summary>
        internal ScsiLun Lun
        {
            get { return lun; }
            set { lun = value; }
        }

        public CreateRdmVirtualDiskSpec()
        {
        }
    }


    /// <summary>
    /// The class represents a virtual device slot.
    /// </summary>
    internal class VirtualDeviceSlot
    {
        #region fields
        /// <summary>
        /// The target controller. If it is null, the controller key is -1.
        /// </summary>
        private VirtualController ctrl;

        /// <summary>
        /// The unit number of the added device.
        /// </summary>
        private int unitNumber = -1;
        #endregion

        #region properties
        /// <summary>
        /// Reports -1 when no controller is set, and otherwise the controller's own key.
        /// </summary>
        internal int ControllerKey
        {
            get { return ctrl == null ? -1 : ctrl.key; }
        }

        /// <summary>
        /// Starts at -1, meaning no unit has been assigned yet.
        /// </summary>
        internal int UnitNumber
        {
            get { return unitNumber; }
            set { unitNumber = value; }
        }

        internal VirtualController Ctrl
        {
            get { return ctrl; }
            set { ctrl = value; }
        }
        #endregion
    }
}
