// Stand-in for the rest of the wsdl-generated VimService (the vSphere SDK's vim25 client; no
// registry serves it): the handler fields behind the events that 055_VimApi declares, and the
// handler and argument types of those events.
namespace VimApi {
    public partial class VimService {
        private JoinDomainWithCAM_TaskCompletedEventHandler pc;
        private ImportCertificateForCAM_TaskCompletedEventHandler pd;
        private LeaveCurrentDomain_TaskCompletedEventHandler pe;
        private EnableSmartCardAuthenticationCompletedEventHandler pf;
        private InstallSmartCardTrustAnchorCompletedEventHandler pg;
        private ReplaceSmartCardTrustAnchorsCompletedEventHandler ph;
        private RemoveSmartCardTrustAnchorCompletedEventHandler pi;
        private RemoveSmartCardTrustAnchorByFingerprintCompletedEventHandler pj;
        private ListSmartCardTrustAnchorsCompletedEventHandler pk;
        private DisableSmartCardAuthenticationCompletedEventHandler pl;
        private ReconfigureAutostartCompletedEventHandler pm;
        private AutoStartPowerOnCompletedEventHandler pn;
        private AutoStartPowerOffCompletedEventHandler po;
        private QueryBootDevicesCompletedEventHandler pp;
        private UpdateBootDeviceCompletedEventHandler pq;
        private ConfigureHostCache_TaskCompletedEventHandler pr;
        private GenerateCertificateSigningRequestCompletedEventHandler ps;
        private GenerateCertificateSigningRequestByDnCompletedEventHandler pt;
        private InstallServerCertificateCompletedEventHandler pu;
        private ReplaceCACertificatesAndCRLsCompletedEventHandler pv;
        private ListCACertificatesCompletedEventHandler pw;
        private ListCACertificateRevocationListsCompletedEventHandler px;
        private EnableHyperThreadingCompletedEventHandler py;
        private DisableHyperThreadingCompletedEventHandler pz;
        private SearchDatastore_TaskCompletedEventHandler qa;
        private AttachScsiLunEx_TaskCompletedEventHandler wd;
        private RefreshStorageSystemCompletedEventHandler we;
        private DiscoverFcoeHbasCompletedEventHandler wf;
        private MarkForRemovalCompletedEventHandler wg;
        private FormatVffsCompletedEventHandler wh;
        private ExtendVffsCompletedEventHandler wi;
        private DestroyVffsCompletedEventHandler wj;
        private MountVffsVolumeCompletedEventHandler wk;
        private UnmountVffsVolumeCompletedEventHandler wl;
        private DeleteVffsVolumeStateCompletedEventHandler wm;
        private RescanVffsCompletedEventHandler wn;
        private QueryAvailableSsdsCompletedEventHandler wo;
        private SetNFSUserCompletedEventHandler wp;
        private ChangeNFSUserPasswordCompletedEventHandler wq;
        private QueryNFSUserCompletedEventHandler wr;
        private ClearNFSUserCompletedEventHandler ws;
        private TurnDiskLocatorLedOn_TaskCompletedEventHandler wt;
        private TurnDiskLocatorLedOff_TaskCompletedEventHandler wu;
        private MarkAsSsd_TaskCompletedEventHandler wv;
        private MarkAsNonSsd_TaskCompletedEventHandler ww;
        private MarkAsLocal_TaskCompletedEventHandler wx;
        private MarkAsNonLocal_TaskCompletedEventHandler wy;
        private ConfigureVFlashResourceEx_TaskCompletedEventHandler wz;
        private HostConfigureVFlashResourceCompletedEventHandler xa;
        private HostRemoveVFlashResourceCompletedEventHandler xb;
        private HostConfigVFlashCacheCompletedEventHandler xc;
    }

    public delegate void JoinDomainWithCAM_TaskCompletedEventHandler(object sender, JoinDomainWithCAM_TaskCompletedEventArgs e);

    public class JoinDomainWithCAM_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal JoinDomainWithCAM_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void ImportCertificateForCAM_TaskCompletedEventHandler(object sender, ImportCertificateForCAM_TaskCompletedEventArgs e);

    public class ImportCertificateForCAM_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ImportCertificateForCAM_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void LeaveCurrentDomain_TaskCompletedEventHandler(object sender, LeaveCurrentDomain_TaskCompletedEventArgs e);

    public class LeaveCurrentDomain_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal LeaveCurrentDomain_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void EnableSmartCardAuthenticationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void InstallSmartCardTrustAnchorCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ReplaceSmartCardTrustAnchorsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void RemoveSmartCardTrustAnchorCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void RemoveSmartCardTrustAnchorByFingerprintCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ListSmartCardTrustAnchorsCompletedEventHandler(object sender, ListSmartCardTrustAnchorsCompletedEventArgs e);

    public class ListSmartCardTrustAnchorsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ListSmartCardTrustAnchorsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public delegate void DisableSmartCardAuthenticationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ReconfigureAutostartCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void AutoStartPowerOnCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void AutoStartPowerOffCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void QueryBootDevicesCompletedEventHandler(object sender, QueryBootDevicesCompletedEventArgs e);

    public class QueryBootDevicesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal QueryBootDevicesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public HostBootDeviceInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((HostBootDeviceInfo)(this.results[0]));
            }
        }
    }

    public delegate void UpdateBootDeviceCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ConfigureHostCache_TaskCompletedEventHandler(object sender, ConfigureHostCache_TaskCompletedEventArgs e);

    public class ConfigureHostCache_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ConfigureHostCache_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void GenerateCertificateSigningRequestCompletedEventHandler(object sender, GenerateCertificateSigningRequestCompletedEventArgs e);

    public class GenerateCertificateSigningRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal GenerateCertificateSigningRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public delegate void GenerateCertificateSigningRequestByDnCompletedEventHandler(object sender, GenerateCertificateSigningRequestByDnCompletedEventArgs e);

    public class GenerateCertificateSigningRequestByDnCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal GenerateCertificateSigningRequestByDnCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public delegate void InstallServerCertificateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ReplaceCACertificatesAndCRLsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ListCACertificatesCompletedEventHandler(object sender, ListCACertificatesCompletedEventArgs e);

    public class ListCACertificatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ListCACertificatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public delegate void ListCACertificateRevocationListsCompletedEventHandler(object sender, ListCACertificateRevocationListsCompletedEventArgs e);

    public class ListCACertificateRevocationListsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ListCACertificateRevocationListsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public delegate void EnableHyperThreadingCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DisableHyperThreadingCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SearchDatastore_TaskCompletedEventHandler(object sender, SearchDatastore_TaskCompletedEventArgs e);

    public class SearchDatastore_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal SearchDatastore_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void AttachScsiLunEx_TaskCompletedEventHandler(object sender, AttachScsiLunEx_TaskCompletedEventArgs e);

    public class AttachScsiLunEx_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal AttachScsiLunEx_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void RefreshStorageSystemCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DiscoverFcoeHbasCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void MarkForRemovalCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void FormatVffsCompletedEventHandler(object sender, FormatVffsCompletedEventArgs e);

    public class FormatVffsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal FormatVffsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public HostVffsVolume Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((HostVffsVolume)(this.results[0]));
            }
        }
    }

    public delegate void ExtendVffsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DestroyVffsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void MountVffsVolumeCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void UnmountVffsVolumeCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void DeleteVffsVolumeStateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void RescanVffsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void QueryAvailableSsdsCompletedEventHandler(object sender, QueryAvailableSsdsCompletedEventArgs e);

    public class QueryAvailableSsdsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal QueryAvailableSsdsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public HostScsiDisk[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((HostScsiDisk[])(this.results[0]));
            }
        }
    }

    public delegate void SetNFSUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void ChangeNFSUserPasswordCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void QueryNFSUserCompletedEventHandler(object sender, QueryNFSUserCompletedEventArgs e);

    public class QueryNFSUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal QueryNFSUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public HostNasVolumeUserInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((HostNasVolumeUserInfo)(this.results[0]));
            }
        }
    }

    public delegate void ClearNFSUserCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void TurnDiskLocatorLedOn_TaskCompletedEventHandler(object sender, TurnDiskLocatorLedOn_TaskCompletedEventArgs e);

    public class TurnDiskLocatorLedOn_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal TurnDiskLocatorLedOn_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void TurnDiskLocatorLedOff_TaskCompletedEventHandler(object sender, TurnDiskLocatorLedOff_TaskCompletedEventArgs e);

    public class TurnDiskLocatorLedOff_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal TurnDiskLocatorLedOff_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void MarkAsSsd_TaskCompletedEventHandler(object sender, MarkAsSsd_TaskCompletedEventArgs e);

    public class MarkAsSsd_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal MarkAsSsd_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void MarkAsNonSsd_TaskCompletedEventHandler(object sender, MarkAsNonSsd_TaskCompletedEventArgs e);

    public class MarkAsNonSsd_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal MarkAsNonSsd_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void MarkAsLocal_TaskCompletedEventHandler(object sender, MarkAsLocal_TaskCompletedEventArgs e);

    public class MarkAsLocal_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal MarkAsLocal_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void MarkAsNonLocal_TaskCompletedEventHandler(object sender, MarkAsNonLocal_TaskCompletedEventArgs e);

    public class MarkAsNonLocal_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal MarkAsNonLocal_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void ConfigureVFlashResourceEx_TaskCompletedEventHandler(object sender, ConfigureVFlashResourceEx_TaskCompletedEventArgs e);

    public class ConfigureVFlashResourceEx_TaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ConfigureVFlashResourceEx_TaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ManagedObjectReference Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ManagedObjectReference)(this.results[0]));
            }
        }
    }

    public delegate void HostConfigureVFlashResourceCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void HostRemoveVFlashResourceCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void HostConfigVFlashCacheCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
