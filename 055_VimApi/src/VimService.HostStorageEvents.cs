/*
 * Exposes completion events for host storage operations on a SOAP client proxy. Each event uses
 * explicit add and remove accessors that fold subscribers into its own member of the partial class
 * instead of a compiler-generated field. Subscribing combines the handler into that member's
 * invocation list, and unsubscribing takes it back out. Each of the events has a distinct backing
 * member, from wd through wz and then xa through xc, so no two events share a list.
 */
namespace VimApi {
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Adding the same handler twice puts it in wd's list twice; a single removal then drops
        /// only its last occurrence.
        /// </summary>
        public event AttachScsiLunEx_TaskCompletedEventHandler AttachScsiLunEx_TaskCompleted {
            add { this.wd += value; }
            // Removing a handler that was never added leaves wd unchanged, because delegate
            // subtraction with no match returns the original list.
            remove { this.wd -= value; }
        }
        
        public event RefreshStorageSystemCompletedEventHandler RefreshStorageSystemCompleted {
            add { this.we += value; }
            // Subtracting the only remaining handler leaves we null rather than an empty list.
            remove { this.we -= value; }
        }
        
        public event DiscoverFcoeHbasCompletedEventHandler DiscoverFcoeHbasCompleted {
            add { this.wf += value; }
            remove { this.wf -= value; }
        }
        
        public event MarkForRemovalCompletedEventHandler MarkForRemovalCompleted {
            add { this.wg += value; }
            remove { this.wg -= value; }
        }
        
        public event FormatVffsCompletedEventHandler FormatVffsCompleted {
            add { this.wh += value; }
            remove { this.wh -= value; }
        }
        
        public event ExtendVffsCompletedEventHandler ExtendVffsCompleted {
            add { this.wi += value; }
            remove { this.wi -= value; }
        }
        
        public event DestroyVffsCompletedEventHandler DestroyVffsCompleted {
            add { this.wj += value; }
            remove { this.wj -= value; }
        }
        
        public event MountVffsVolumeCompletedEventHandler MountVffsVolumeCompleted {
            add { this.wk += value; }
            remove { this.wk -= value; }
        }
        
        public event UnmountVffsVolumeCompletedEventHandler UnmountVffsVolumeCompleted {
            // Each VFFS event keeps its own member, so detaching from UnmountVffsVolumeCompleted
            // leaves the handlers on MountVffsVolumeCompleted in place.
            add { this.wl += value; }
            remove { this.wl -= value; }
        }
        
        public event DeleteVffsVolumeStateCompletedEventHandler DeleteVffsVolumeStateCompleted {
            add { this.wm += value; }
            remove { this.wm -= value; }
        }
        
        public event RescanVffsCompletedEventHandler RescanVffsCompleted {
            add { this.wn += value; }
            remove { this.wn -= value; }
        }
        
        public event QueryAvailableSsdsCompletedEventHandler QueryAvailableSsdsCompleted {
            add { this.wo += value; }
            remove { this.wo -= value; }
        }
        
        /// <summary>
        /// The four NFS user events use separate members wp through ws, so a handler added to one
        /// of them is not attached to the others.
        /// </summary>
        public event SetNFSUserCompletedEventHandler SetNFSUserCompleted {
            add { this.wp += value; }
            remove { this.wp -= value; }
        }
        
        public event ChangeNFSUserPasswordCompletedEventHandler ChangeNFSUserPasswordCompleted {
            add { this.wq += value; }
            remove { this.wq -= value; }
        }
        
        public event QueryNFSUserCompletedEventHandler QueryNFSUserCompleted {
            add { this.wr += value; }
            remove { this.wr -= value; }
        }
        
        public event ClearNFSUserCompletedEventHandler ClearNFSUserCompleted {
            add { this.ws += value; }
            remove { this.ws -= value; }
        }
        
        public event TurnDiskLocatorLedOn_TaskCompletedEventHandler TurnDiskLocatorLedOn_TaskCompleted {
            // The LED on and LED off events keep separate members wt and wu, so subscribing to one
            // does not subscribe to the other.
            add { this.wt += value; }
            remove { this.wt -= value; }
        }
        
        public event TurnDiskLocatorLedOff_TaskCompletedEventHandler TurnDiskLocatorLedOff_TaskCompleted {
            add { this.wu += value; }
            remove { this.wu -= value; }
        }
        
        public event MarkAsSsd_TaskCompletedEventHandler MarkAsSsd_TaskCompleted {
            // The SSD and local marking events each follow the same pattern, with wv through wy
            // holding one list apiece.
            add { this.wv += value; }
            remove { this.wv -= value; }
        }
        
        public event MarkAsNonSsd_TaskCompletedEventHandler MarkAsNonSsd_TaskCompleted {
            add { this.ww += value; }
            remove { this.ww -= value; }
        }
        
        public event MarkAsLocal_TaskCompletedEventHandler MarkAsLocal_TaskCompleted {
            add { this.wx += value; }
            remove { this.wx -= value; }
        }
        
        public event MarkAsNonLocal_TaskCompletedEventHandler MarkAsNonLocal_TaskCompleted {
            add { this.wy += value; }
            remove { this.wy -= value; }
        }
        
        public event ConfigureVFlashResourceEx_TaskCompletedEventHandler ConfigureVFlashResourceEx_TaskCompleted {
            // Adding a null value leaves wz as it was, since combining a delegate with null
            // returns the other operand.
            add { this.wz += value; }
            remove { this.wz -= value; }
        }
        
        public event HostConfigureVFlashResourceCompletedEventHandler HostConfigureVFlashResourceCompleted {
            // The backing names move from the w series to the x series here, continuing the
            // one-member-per-event pattern after wz.
            add { this.xa += value; }
            remove { this.xa -= value; }
        }
        
        public event HostRemoveVFlashResourceCompletedEventHandler HostRemoveVFlashResourceCompleted {
            add { this.xb += value; }
            remove { this.xb -= value; }
        }
        
        public event HostConfigVFlashCacheCompletedEventHandler HostConfigVFlashCacheCompleted {
            // Subscribers to HostConfigVFlashCacheCompleted are combined into xc, the last member
            // in the sequence.
            add { this.xc += value; }
            remove { this.xc -= value; }
        }
    }
}
