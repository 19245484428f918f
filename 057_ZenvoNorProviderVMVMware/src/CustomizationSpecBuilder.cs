/*
 * Builds a VimApi.CustomizationSpec for one virtual machine from a custom profile. The constructor
 * resolves the OS type and converts the profile into a Sysprep object, which every Make* method
 * reads. Output stores the target VM and the NIC ids to leave on DHCP, then MakeCustomizationSpec
 * assembles the global DNS settings and one adapter mapping per NIC. It then adds a Windows
 * sysprep identity with SID options, or a Linux identity, depending on the OS type.
 * ValidateParameters checks the same profile data separately and throws ArgumentException on the
 * first problem, and HasProductKey is raised as a side effect while the identity is built.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Web;
using System;
using VimApi;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.CustomizationIdentity;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 指定の仮想マシンをカスタマイズするためのビルダー。<br/>
    /// </summary>
    internal class CustomizationSpecBuilder
    {
        /// <summary>
        /// Names of SID-change flags. IsChangeSID reads whichever registry DWORD name was passed to
        /// the constructor as RegValue.
        /// </summary>
        internal const string CHANGE_SID_FLAG_KEY_FOR_CREATE = "changeSID";
        internal const string CHANGE_SID_FLAG_KEY_FOR_RECONSTRUCT = "changeSIDforReconstruct";
        internal const string CHANGE_SID_FLAG_KEY_FOR_SYSPREP = "changeSIDforAllocate";

        /// <summary>
        /// Registry DWORD names read by CustomizationGuiUnattendedAutoLogon: the logon mode, and
        /// how many automatic logons to allow when one is enabled.
        /// </summary>
        internal const string AUTOLOGON_SETTING = "AutoLogonSetting";
        internal const string AUTOLOGON_COUNT = "AutoLogonCount";

        /// <summary>
        /// Starts false and is only ever set to true: by an INF or XML answer file, by the Linux
        /// identity, or by a non-empty ProductId. Read it after Output to see whether a key was
        /// supplied.
        /// </summary>
        internal bool HasProductKey = false;

        /// <summary>
        /// Set by Output. MakeNicSettingMap, the XML answer-file path and the guest-based autologon
        /// check all dereference it, so Output must run before any of them.
        /// </summary>
        protected VirtualMachine target;
        /// <summary>
        /// 1-based NIC ids that are forced to DHCP. Output appends to this list and never clears
        /// it, so ids add up across repeated Output calls on one instance.
        /// </summary>
        private List<int> invalidNics;

        private string regValue;
        private CustomProfile customProfile;

        private OperatingSystemType operatingSystemType;

        private Sysprep sysprep;

        public CustomizationSpecBuilder( CustomProfile customProfile, string RegValue )
        {
            this.invalidNics = new List<int>();
            this.customProfile = customProfile;
            this.regValue = RegValue;

            // カスタマイズ準備
            this.operatingSystemType = DbUtil.GetOperatingSystemType( this.customProfile );
            // Every Make* method and ValidateParameters read this converted view, not the raw
            // profile.
            this.sysprep = Sysprep.Convert( this.customProfile );
        }

        /// <summary>
        /// 定義されているドメイン名を返す
        /// </summary>
        private string GetDomainSuffix()
        {
            // Returns null rather than throwing when the profile or its OS definition is absent.
            // Linux callers may therefore get no DNS suffix and no domain.
            if ( this.customProfile == null || this.customProfile.OsCustomDefinition == null ) return null;
            return this.customProfile.OsCustomDefinition.DomainSuffix;
        }

        /// <summary>
        /// Entry point for building a spec. A null invalidNic array makes List.AddRange throw
        /// ArgumentNullException before anything is built.
        /// </summary>
        internal VimApi.CustomizationSpec Output( VirtualMachine vm, int[] invalidNic )
        {
            this.target = vm;

            this.invalidNics.AddRange( invalidNic );

            return MakeCustomizationSpec();
        }

        internal VimApi.CustomizationSpec Output( VirtualMachine vm )
        {
            // An empty array, so no NIC is excluded and every configured interface can get a fixed
            // IP.
            return this.Output( vm, new int[] { } );
        }

        private VimApi.CustomizationSpec MakeCustomizationSpec()
        {
            // Global IP settings and NIC mappings are built for every OS type. An OS type outside
            // both switch groups gets no identity and no options.
            VimApi.CustomizationSpec spec = new VimApi.CustomizationSpec();

            spec.globalIPSettings = this.MakeGlobalIPSettings();
            spec.nicSettingMap = this.MakeNicSettingMap();

            // Only the Windows types also receive SID options. The Linux types get an identity
            // only.
            switch ( this.operatingSystemType )
            {
                //Windows
                case OperatingSystemType.W2003:
                case OperatingSystemType.W2008:
                case OperatingSystemType.Win7:
                    spec.identity = this.MakeCustomizationSysprep();
                    spec.options = this.MakeCustomizationWinOption();
                    break;

                // Linux
                case OperatingSystemType.RedHatEL:
                case OperatingSystemType.SUSE:
                    spec.identity = this.MakeCustomizationLinuxPrep();
                    break;
            }

            return spec;
        }

        #region MakeGlobalIPSettings
        /// <summary>
        /// Only RedHatEL and SUSE fill in global DNS. Windows types get an empty settings object,
        /// because their DNS goes on each adapter in MakeMappingToFixedIP.
        /// </summary>
        private CustomizationGlobalIPSettings MakeGlobalIPSettings()
        {
            CustomizationGlobalIPSettings globalIpSettings = new CustomizationGlobalIPSettings();
            switch ( this.operatingSystemType )
            {
                case OperatingSystemType.RedHatEL:
                case OperatingSystemType.SUSE:
                    List<NetworkCustomDefinition> ncdList = new List<NetworkCustomDefinition>( this.customProfile.EnumerateNetworkCustomDefinition( 1, NameServerType.FixedNS ) );
                    // The definitions are converted into a single interface only to reuse its DNS
                    // address list, ordered by key.
                    CustomizationIdentity.TcpIp.Interface interface1 = CustomizationIdentity.TcpIp.Interface.Convert( null, ncdList.ToArray(), null );
                    globalIpSettings.dnsServerList = GetIpAddressList( interface1.DnsIpAddressList );
                    // The search suffix is added only when this registry switch is on and the
                    // profile has a domain suffix. Otherwise dnsSuffixList stays unset.
                    if ( RegistryUtility.EnableReflectDnsSearch )
                    {
                        string domainSuffix = this.GetDomainSuffix();
                        // テンプレートからドメイン名が取得できた場合のみ
                        if ( ObjectExtension.IsNotNull( domainSuffix ) )
                        {
                            globalIpSettings.dnsSuffixList = new string[] { domainSuffix };
                        }
                    }
                    break;
            }
            return globalIpSettings;
        }
        #endregion MakeGlobalIPSettings

        #region MakeNicSettingMap
        /// <summary>
        /// Returns exactly one mapping per NIC found on the VM. Sysprep interface ids are 1-based
        /// and map to index id-1. For example, with 3 NICs, interface keys {1,2,5} and invalidNics
        /// {2}: index 0 gets a fixed IP, index 1 gets DHCP because id 2 is excluded, id 5 is out of
        /// range and ignored, and index 2 gets DHCP.
        /// </summary>
        private CustomizationAdapterMapping[] MakeNicSettingMap()
        {
            // The array size comes from the VM's current NIC count, not from the profile, so extra
            // profile interfaces are dropped.
            int refreshCount = this.target.RefreshNic();
            VMwareOperation.Verbose.Log( "createdVM.Nic = " + this.target.Nic );
            CustomizationAdapterMapping[] settingMap = new CustomizationAdapterMapping[refreshCount];
            #region reset nic settings
            if ( this.sysprep.TcpIp != null )
            {
                foreach ( KeyValuePair<int, CustomizationIdentity.TcpIp.Interface> pair in this.sysprep.TcpIp.InterfaceList )
                {
                    int nicId = pair.Key;
                    CustomizationIdentity.TcpIp.Interface setting = pair.Value;
                    // The range check keeps settingMap[nicId - 1] inside the array for ids below 1
                    // or above the NIC count.
                    if ( !this.invalidNics.Contains( nicId ) && ( nicId >= 1 && nicId <= refreshCount ) )
                    {
                        settingMap[nicId - 1] = this.MakeMappingToFixedIP( setting );
                    }
                }
            }
            #endregion
            #region make nic settings
            // Any adapter without a fixed mapping (excluded, out of range, or no TcpIp section at
            // all) falls back to DHCP, so no array slot is left null.
            for ( int index = 0; index < refreshCount; ++index )
            {
                if ( settingMap[index] == null )
                {
                    settingMap[index] = this.MakeMappingToDhcp();
                }
            }
            #endregion
            return settingMap;
        }

        /// <summary>
        /// IPv4 is filled first and IPv6 second on the same adapter, then DNS and WINS. Either
        /// address family may end up on DHCP independently.
        /// </summary>
        private VimApi.CustomizationAdapterMapping MakeMappingToFixedIP( ZenvoNor.CustomizationIdentity.TcpIp.Interface setting )
        {
            VimApi.CustomizationAdapterMapping map = new VimApi.CustomizationAdapterMapping();
            map.adapter = new VimApi.CustomizationIPSettings();

            this.MakeMappingToFixedIPv4( map, setting );
            this.MakeMappingToFixedIPv6( map, setting );

            map.adapter.dnsServerList = GetIpAddressList( setting.DnsIpAddressList );
            foreach ( string item in map.adapter.dnsServerList )
            {
                VMwareOperation.Verbose.Log( "DNS = " + item );
            }
            // WINS entries are looked up by key 1 and key 2, not by position. A missing key leaves
            // that WINS server null.
            map.adapter.primaryWINS = GetIpAddressByIndex( setting.WinsIpAddressList, 1 );
            VMwareOperation.Verbose.Log( "primaryWINS = " + map.adapter.primaryWINS);

            map.adapter.secondaryWINS = GetIpAddressByIndex( setting.WinsIpAddressList, 2 );
            VMwareOperation.Verbose.Log( "secondaryWINS = " + map.adapter.secondaryWINS);

            return map;
        }

        /// <summary>
        /// Uses the lowest-keyed IPv4 address. If there is none, only the IPv4 side switches to
        /// DHCP, and fixed IPv6 can still be applied afterwards.
        /// </summary>
        private void MakeMappingToFixedIPv4( VimApi.CustomizationAdapterMapping map, CustomizationIdentity.TcpIp.Interface setting )
        {
            VimApi.CustomizationFixedIp fixedIp = new VimApi.CustomizationFixedIp();
            fixedIp.ipAddress = this.GetFirstIpAddressByFamily( setting.IpAddressList, System.Net.Sockets.AddressFamily.InterNetwork );
            if ( fixedIp.ipAddress == null )
            {
                map.adapter.ip = new VimApi.CustomizationDhcpIpGenerator();
                return;
            }

            map.adapter.ip = fixedIp;
            // The mask is the first IPv4-format entry of SubNetMaskList, found independently of
            // which key the address came from.
            map.adapter.subnetMask = this.GetFirstIpAddressByFamily( setting.SubNetMaskList, System.Net.Sockets.AddressFamily.InterNetwork );
            VMwareOperation.Verbose.Log( "fixed ip = " + fixedIp.ipAddress);
            VMwareOperation.Verbose.Log( "netmask = " + map.adapter.subnetMask);

            string gw = this.GetFirstIpAddressByFamily( setting.GateWayList, System.Net.Sockets.AddressFamily.InterNetwork );
            // Only one IPv4 gateway is sent. An empty or missing gateway is set explicitly to
            // null.
            if ( !string.IsNullOrEmpty( gw ) )
            {
                map.adapter.gateway = new string[] { gw };
                VMwareOperation.Verbose.Log( "gateway = " + map.adapter.gateway[0]);
            }
            else
            {
                map.adapter.gateway = null;
                VMwareOperation.Verbose.Log( "gateway = not specified");
            }
        }

        /// <summary>
        /// Collects every IPv6 address in the interface, not just the first. Each one takes its
        /// prefix length from PrefixLengthList under the same key, or 64 when that key is absent.
        /// For example, key 3 "2001:db8::5" with no prefix entry gets subnetMask 64.
        /// </summary>
        private void MakeMappingToFixedIPv6( VimApi.CustomizationAdapterMapping map, CustomizationIdentity.TcpIp.Interface setting )
        {
            List<VimApi.CustomizationIpV6Generator> list = new List<CustomizationIpV6Generator>();
            foreach ( KeyValuePair<int, string> pair in setting.IpAddressList )
            {
                if ( CustomizationIdentity.TcpIp.IsIpv6IPAddress( pair.Value ) )
                {
                    CustomizationFixedIpV6 fixedIp = new CustomizationFixedIpV6();
                    fixedIp.ipAddress = pair.Value;
                    fixedIp.subnetMask = ( setting.PrefixLengthList.ContainsKey( pair.Key ) ? setting.PrefixLengthList[pair.Key] : 64 );
                    list.Add( fixedIp );
                    VMwareOperation.Verbose.Log( "fixed ip = " + fixedIp.ipAddress);
                }
            }

            // With no IPv6 addresses, ipV6Spec is left unset rather than sent empty.
            if ( list.Count == 0 ) return;

            map.adapter.ipV6Spec = new CustomizationIPSettingsIpV6AddressSpec();
            map.adapter.ipV6Spec.ip = list.ToArray();

            // Like IPv4, only the lowest-keyed IPv6 gateway is used.
            string gw = this.GetFirstIpAddressByFamily( setting.GateWayList, System.Net.Sockets.AddressFamily.InterNetworkV6 );
            if ( !string.IsNullOrEmpty( gw ) )
            {
                map.adapter.ipV6Spec.gateway = new string[] { gw };
                VMwareOperation.Verbose.Log( "gateway = " + map.adapter.ipV6Spec.gateway[0]);
            }
            else
            {
                map.adapter.ipV6Spec.gateway = null;
                VMwareOperation.Verbose.Log( "gateway = not specified");
            }
        }

        /// <summary>
        /// IPv4 DHCP only. No DNS, WINS or IPv6 settings are attached to these adapters.
        /// </summary>
        private CustomizationAdapterMapping MakeMappingToDhcp()
        {
            CustomizationAdapterMapping map = new CustomizationAdapterMapping();
            map.adapter = new CustomizationIPSettings();
            map.adapter.ip = new CustomizationDhcpIpGenerator();
            VMwareOperation.Verbose.Log( "dhcp");
            return map;
        }
        #endregion MakeNicSettingMap

        #region MakeCustomizationSysprep

        /// <summary>
        /// An answer file in OsCustomSetting takes precedence over the structured identity. Read
        /// errors are logged and swallowed, and an empty file or an extension other than .inf or
        /// .xml also falls through to the structured CustomizationSysprep.
        /// </summary>
        private CustomizationIdentitySettings MakeCustomizationSysprep()
        {
            // AnsFileのcustomizationを利用するか。利用するならそれを返す
            if ( customProfile.OsCustomSetting != null && !string.IsNullOrEmpty( customProfile.OsCustomSetting.AnsFilePath ) )
            {
                string templateText = null;
                try
                {
                    Logger.Out.Trace1( "sysprep file : {0}", customProfile.OsCustomSetting.AnsFilePath );
                    // FileMode.Open throws when the file is missing. The catch below turns that
                    // into a fallback, not a failure.
                    using ( FileStream fs = new FileStream( customProfile.OsCustomSetting.AnsFilePath, FileMode.Open, FileAccess.Read ) )
                    using ( StreamReader sr = new StreamReader( fs ) )
                    {
                        templateText = sr.ReadToEnd();
                    }
                }
                catch ( Exception exception )
                {
                    Logger.Out.Exception( exception );
                }

                // The extension test ignores case, so "SYSPREP.INF" takes the INF path.
                if ( !string.IsNullOrEmpty( templateText ) && this.IsInfFile( customProfile.OsCustomSetting.AnsFilePath ) )
                {
                    return this.MakeCustomizationSysprepInf( templateText );
                }

                if ( !string.IsNullOrEmpty( templateText ) && this.IsXmlFile( customProfile.OsCustomSetting.AnsFilePath ) )
                {
                    return this.MakeCustomizationSysprepXml( templateText );
                }
            }

            CustomizationSysprep identity = new CustomizationSysprep();
            identity.guiRunOnce = this.MakeCustomizationGuiRunOnce();
            identity.guiUnattended = this.MakeCustomizationGuiUnattended();
            identity.identification = this.MakeCustomizationIdentification();
            identity.userData = this.MakeCustomizationUserData();
            // License print data is sent only for the W2003 type and only when the profile defines
            // it; otherwise the field is set explicitly to null.
            if ( this.IsWindowsServer() && this.sysprep.LicenseFilePrintData != null )
            {
                identity.licenseFilePrintData = new CustomizationLicenseFilePrintData();
                // personalOrPreviousRelease maps to perSeat. Any AutoMode other than the two
                // handled leaves the created object with its default autoMode.
                switch ( this.sysprep.LicenseFilePrintData.AutoMode )
                {
                    case LicenseDataMode.personalOrPreviousRelease:
                        identity.licenseFilePrintData.autoMode = CustomizationLicenseDataMode.perSeat;
                        break;

                    case LicenseDataMode.perServer:
                        identity.licenseFilePrintData.autoMode = CustomizationLicenseDataMode.perServer;
                        identity.licenseFilePrintData.autoUsers = this.sysprep.LicenseFilePrintData.AutoUsers;
                        // Under the XmlSerializer convention, autoUsers is serialized only when
                        // this Specified flag is true.
                        identity.licenseFilePrintData.autoUsersSpecified = true;
                        break;
                }
            }
            else
            {
                identity.licenseFilePrintData = null;
            }

            return identity;
        }

        /// <summary>
        /// string.Compare with ignoreCase true returns 0 only on a case-insensitive match of the
        /// whole extension.
        /// </summary>
        private bool IsInfFile( string filePath )
        {
            if ( string.IsNullOrEmpty( filePath ) ) return false;
            string extension = System.IO.Path.GetExtension( filePath );
            int pos = string.Compare( extension, ".inf", true );
            return pos == 0;
        }

        private bool IsXmlFile( string filePath )
        {
            if ( string.IsNullOrEmpty( filePath ) ) return false;
            string extension = System.IO.Path.GetExtension( filePath );
            int pos = string.Compare( extension, ".xml", true );
            return pos == 0;
        }

        /// <summary>
        /// Marks a product key as present whatever the INF text contains, and sends the template
        /// after Sysprep.Replace substitutes values into it.
        /// </summary>
        private CustomizationIdentitySettings MakeCustomizationSysprepInf( string templateText )
        {
            this.HasProductKey = true;
            return new CustomizationSysprepText() { value = this.sysprep.Replace( templateText ) };
        }

        private CustomizationIdentitySettings MakeCustomizationSysprepXml( string templateText )
        {
            this.HasProductKey = true;
            // Cards are sorted before numbering, so MAC keys follow SortKey order, not device
            // order. Numbering is 1-based and cards without a MAC still use up a number. For
            // example, cards A, B (no MAC) and C give {1:A, 3:C}.
            VirtualEthernetCard[] cards = this.target.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>();
            Array.Sort( cards, VirtualEthernetCardObject.SortKey() );

            ZenvoNor.CustomizationIdentity.TcpIp.InterfaceSpec ifspec = new CustomizationIdentity.TcpIp.InterfaceSpec();
            ifspec.MacAddressList = new SortedDictionary<int, string>();
            Int32 idx = 0;
            foreach ( VirtualEthernetCard card in cards )
            {
                idx += 1;
                if ( !string.IsNullOrEmpty( card.macAddress ) )
                {
                    ifspec.MacAddressList.Add( idx, card.macAddress );
                }
            }
            return new CustomizationSysprepText() { value = this.sysprep.ReplaceToXml( templateText, ifspec ) };
        }

        /// <summary>
        /// Returns null when there are no commands. Empty commands are dropped, the rest keep key
        /// order, and if every command is empty the result is an object with an empty array.
        /// </summary>
        private CustomizationGuiRunOnce MakeCustomizationGuiRunOnce()
        {
            if ( this.sysprep.GuiRunOnce == null || this.sysprep.GuiRunOnce.CommandList.Count == 0 )
            {
                return null;
            }
            else
            {
                List<string> cmdList = new List<string>();
                foreach ( KeyValuePair<int, string> pair in this.sysprep.GuiRunOnce.CommandList )
                {
                    if ( !string.IsNullOrEmpty( pair.Value ) )
                    {
                        cmdList.Add( pair.Value );
                    }
                }
                return new CustomizationGuiRunOnce() { commandList = cmdList.ToArray() };
            }
        }

        /// <summary>
        /// Dereferences GuiUnattended and its Password without null checks. For Windows,
        /// ValidateParameters rejects a missing or empty password first.
        /// </summary>
        private CustomizationGuiUnattended MakeCustomizationGuiUnattended()
        {
            CustomizationGuiUnattended gu = new CustomizationGuiUnattended();
            this.CustomizationGuiUnattendedAutoLogon( gu );
            gu.password = new CustomizationPassword();
            gu.password.value = this.sysprep.GuiUnattended.Password.Value;
            gu.password.plainText = this.sysprep.GuiUnattended.Password.IsPlainText;
            if ( this.sysprep.GuiUnattended.TimeZone != null )
            {
                gu.timeZone = this.sysprep.GuiUnattended.TimeZone.TimeZoneCode;
            }
            return gu;
        }

        /// <summary>
        /// Three modes. A missing registry value means no autologon, and the count falls back to 1.
        /// Any value other than the two named constants makes the decision depend on the VM's guest
        /// id.
        /// </summary>
        private void CustomizationGuiUnattendedAutoLogon( CustomizationGuiUnattended cgu )
        {
            int autoLogonSetting = RegistryUtility.TryGetDword( AUTOLOGON_SETTING, ( int ) RegistryUtility.AutologonSetting.AUTOLOGON_NON );
            int autoLogonCount = RegistryUtility.TryGetDword( AUTOLOGON_COUNT, 1 );

            // 常にログオン無し
            if ( autoLogonSetting == ( int ) RegistryUtility.AutologonSetting.AUTOLOGON_NON )
            {
                cgu.autoLogon = false;
                cgu.autoLogonCount = 0;
            }
            // 常にログオン有り
            else if ( autoLogonSetting == ( int ) RegistryUtility.AutologonSetting.AUTOLOGON_REQUIRED )
            {
                cgu.autoLogon = true;
                cgu.autoLogonCount = autoLogonCount;
            }
            // 作成対象のVMのゲストOSグループによって変動
            else
            {
                // Reads the guest id from the target VM, so Output must already have set it.
                string guestId = this.target.RefreshGuestId();
                Logger.Out.Trace1( "GuestId = " + guestId );

                // Case-insensitive match against the enum names of the Vista, 7, 8 and 9 guest ids
                // (32- and 64-bit). Every other guest id turns autologon off with a count of 0.
                if ( string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.winVistaGuest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.winVista64Guest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.windows7Guest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.windows7_64Guest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.windows8Guest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.windows8_64Guest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.windows9Guest ), true ) == 0 ||
                     string.Compare( guestId, Enum.GetName( typeof( GuestOsId ), GuestOsId.windows9_64Guest ), true ) == 0 )
                {
                    cgu.autoLogon = true;
                    cgu.autoLogonCount = autoLogonCount;
                }
                else
                {
                    cgu.autoLogon = false;
                    cgu.autoLogonCount = 0;
                }
            }
        }

        /// <summary>
        /// A domain join wins when the admin, the password value and the domain are all non-empty;
        /// otherwise a workgroup is used. For example, JoinDomain set without admin credentials and
        /// no workgroup passes ValidateParameters but throws OperationException here.
        /// </summary>
        private CustomizationIdentification MakeCustomizationIdentification()
        {
            CustomizationIdentification identification = new CustomizationIdentification();
            if ( !string.IsNullOrEmpty( this.sysprep.Identification.DomainAdmin ) &&
                 this.sysprep.Identification.DomainAdminPassword != null &&
                 !string.IsNullOrEmpty( this.sysprep.Identification.DomainAdminPassword.Value ) &&
                 !string.IsNullOrEmpty( this.sysprep.Identification.JoinDomain ) )
            {
                identification.joinDomain = this.sysprep.Identification.JoinDomain;
                identification.domainAdmin = this.sysprep.Identification.DomainAdmin;
                identification.domainAdminPassword = new CustomizationPassword();
                identification.domainAdminPassword.value = this.sysprep.Identification.DomainAdminPassword.Value;
                identification.domainAdminPassword.plainText = this.sysprep.Identification.DomainAdminPassword.IsPlainText;
                return identification;
            }

            if ( !string.IsNullOrEmpty( this.sysprep.Identification.JoinWorkgroup ) )
            {
                identification.joinWorkgroup = this.sysprep.Identification.JoinWorkgroup;
                return identification;
            }

            throw new OperationException( "Domain or Workgroup is needed" );
        }

        /// <summary>
        /// Without a ProductId, an empty string is sent and HasProductKey stays as it was.
        /// </summary>
        private CustomizationUserData MakeCustomizationUserData()
        {
            CustomizationUserData userDate = new CustomizationUserData();
            CustomizationFixedName fixname = new CustomizationFixedName();
            fixname.name = this.sysprep.UserData.ComputerName;
            userDate.computerName = fixname;
            userDate.fullName = this.sysprep.UserData.FullName;
            userDate.orgName = this.sysprep.UserData.OrgName;
            if ( !string.IsNullOrEmpty( this.sysprep.UserData.ProductId ) )
            {
                userDate.productId = this.sysprep.UserData.ProductId;
                this.HasProductKey = true;
            }
            else
            {
                userDate.productId = "";
                VMwareLogger.Trace1.Log( "product key isn't specified." );
            }

            return userDate;
        }

        /// <summary>
        /// Raises HasProductKey unconditionally. The domain may be null here, but
        /// ValidateParameters rejects non-Windows profiles that lack a domain suffix.
        /// </summary>
        private CustomizationLinuxPrep MakeCustomizationLinuxPrep()
        {
            this.HasProductKey = true;

            CustomizationLinuxPrep linuxPrep = new CustomizationLinuxPrep();
            CustomizationFixedName fn = new CustomizationFixedName();
            fn.name = this.sysprep.UserData.ComputerName;
            linuxPrep.hostName = fn;
            linuxPrep.domain = this.GetDomainSuffix();
            return linuxPrep;
        }
        #endregion MakeCustomizationSysprep

        /// <summary>
        /// Only W2003 counts here, which limits license print data to that type.
        /// </summary>
        private bool IsWindowsServer()
        {
            return ( this.operatingSystemType == OperatingSystemType.W2003 );
        }

        /// <summary>
        /// Checks run in order and the first failure throws ArgumentException with a resource
        /// message. Spaces are rejected for every OS. Underscores, digits-only names and a missing
        /// domain or workgroup are rejected only for Windows types; every other type needs a domain
        /// suffix.
        /// </summary>
        internal void ValidateParameters()
        {
            if ( this.customProfile == null ) throw new System.ArgumentException( "CustomProfile" );

            if ( this.sysprep.UserData == null || string.IsNullOrEmpty( this.sysprep.UserData.ComputerName ) )
            {
                VMwareOperation.Trace.Log( Resource.HostNameNotPresent);
                throw new System.ArgumentException( Resource.HostNameNotPresent);
            }

            if ( this.sysprep.UserData.ComputerName.Contains( " " ) )
            {
                VMwareOperation.Trace.Log( Resource.HostNameContainsSpace );
                throw new System.ArgumentException( Resource.HostNameContainsSpace );
            }

            if ( this.IsWindowsFamily() )
            {
                if ( ( this.sysprep.GuiUnattended == null ) ||
                     ( this.sysprep.GuiUnattended.Password == null || ( string.IsNullOrEmpty( this.sysprep.GuiUnattended.Password.Value ) ) ) )
                {
                    VMwareOperation.Trace.Log( Resource.SrvDefPassword );
                    throw new System.ArgumentException( Resource.SrvDefPassword );
                }

                if ( this.sysprep.UserData.ComputerName.Contains( "_" ) )
                {
                    VMwareOperation.Trace.Log( Resource.WinNameContainsUnderscore );
                    throw new System.ArgumentException( Resource.WinNameContainsUnderscore );
                }

                // Digits-only names such as "12345" are rejected, while "web1" passes.
                if ( Regex.IsMatch( this.sysprep.UserData.ComputerName, "^[0-9]+$" ) )
                {
                    VMwareOperation.Trace.Log( Resource.WinNameNumberOnly );
                    throw new System.ArgumentException( Resource.WinNameNumberOnly );
                }

                if ( this.sysprep.Identification == null || ( string.IsNullOrEmpty( this.sysprep.Identification.JoinDomain ) && string.IsNullOrEmpty( this.sysprep.Identification.JoinWorkgroup ) ) )
                {
                    Logger.Out.Trace1( Resource.WorkgroupOrDomainNotSet );
                    throw new System.ArgumentException( Resource.WorkgroupOrDomainNotSet );
                }
            }
            else
            {
                if ( string.IsNullOrEmpty( this.GetDomainSuffix() ) )
                {
                    VMwareOperation.Trace.Log( Resource.DomainSuffixNotSet );
                    throw new System.ArgumentException( Resource.DomainSuffixNotSet );
                }
            }
        }

        /// <summary>
        /// Same three types that MakeCustomizationSpec treats as Windows. Every other type goes
        /// through the domain-suffix branch of ValidateParameters.
        /// </summary>
        private bool IsWindowsFamily()
        {
            return ( this.operatingSystemType == OperatingSystemType.W2008 ||
                     this.operatingSystemType == OperatingSystemType.Win7 ||
                     this.operatingSystemType == OperatingSystemType.W2003 );
        }

        #region WindowsOption, SID
        /// <summary>
        /// deleteAccounts is false either way; only changeSID follows the registry flag.
        /// </summary>
        private CustomizationWinOptions MakeCustomizationWinOption()
        {
            VMwareOperation.Verbose.Log( "Windows SID regenerate check" );
            CustomizationWinOptions option = new CustomizationWinOptions();
            if ( this.IsChangeSID() )
            {
                VMwareOperation.Verbose.Log( "Generate new SID" );
                option.changeSID = true;
                option.deleteAccounts = false;
            }
            else
            {
                option.changeSID = false;
                option.deleteAccounts = false;
            }
            return option;
        }

        /// <summary>
        /// A registry value of 1, or an absent value (which falls back to 1), means change the SID.
        /// For example, a value of 0 keeps the SID.
        /// </summary>
        private bool IsChangeSID()
        {
            return RegistryUtility.TryGetDword( this.regValue, 1 ) == 1;
        }
        #endregion

        #region Utility
        /// <summary>
        /// Looks up by key, not by position, and returns null when the key is absent.
        /// </summary>
        private string GetIpAddressByIndex( SortedDictionary<int, string> list, int index )
        {
            if ( list.ContainsKey( index ) ) return list[index];
            return null;
        }

        /// <summary>
        /// SortedDictionary enumerates keys in ascending order, so the result is the lowest-keyed
        /// entry of the requested family, or null if none matches.
        /// </summary>
        private string GetFirstIpAddressByFamily( SortedDictionary<int, string> list, AddressFamily family )
        {
            foreach ( KeyValuePair<int, string> pair in list )
            {
                if ( CustomizationIdentity.TcpIp.IsIPAddress( pair.Value, family ) )
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every value in key order, with no family filtering.
        /// </summary>
        private string[] GetIpAddressList( SortedDictionary<int, string> list )
        {
            List<string> retlist = new List<string>( list.Values );
            return retlist.ToArray();
        }
        #endregion
    }
}
