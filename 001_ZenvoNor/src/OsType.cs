namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="OsType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum OsType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MACOS = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ATTUNIX = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DGUX = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DECNT = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tru64UNIX = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenVMS = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPUX = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AIX = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MVS = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS400 = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS_2 = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JavaVM = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MSDOS = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIN3x = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIN95 = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIN98 = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WINNT = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WINCE = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NCR3000 = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetWare = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSF = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DC_OS = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReliantUNIX = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SCOUnixWare = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SCOOpenServer = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sequent = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IRIX = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Solaris = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SunOS = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        U6000 = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ASERIES = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPNonStopOS = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPNonStopOSS = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BS2000 = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LINUX = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lynx = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XENIX = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = 39,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InteractiveUNIX = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BSDUNIX = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FreeBSD = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetBSD = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GNUHurd = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS9 = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MACHKernel = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inferno = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QNX = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EPOC = 49,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IxWorks = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VxWorks = 51,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MiNT = 52,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeOS = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPMPE = 54,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextStep = 55,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PalmPilot = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rhapsody = 57,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows2000 = 58,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dedicated = 59,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS_390 = 60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSE = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TPF = 62,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows_R_Me = 63,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CalderaOpenUNIX = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenBSD = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotApplicable = 66,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXP = 67,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        z_OS = 68,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2003 = 69,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2003_64Bit = 70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXP64_Bit = 71,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXPEmbedded = 72,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsVista = 73,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsVista_64Bit = 74,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsEmbeddedforPointofService = 75,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2008 = 76,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2008_64Bit = 77,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FreeBSD_64Bit = 78,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedHatEnterpriseLinux = 79,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedHatEnterpriseLinux_64Bit = 80,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Solaris_64Bit = 81,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUSE = 82,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUSE_64Bit = 83,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SLES = 84,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SLES_64Bit = 85,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NovellOES = 86,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NovellLinuxDesktop = 87,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SunJavaDesktopSystem = 88,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mandriva = 89,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mandriva_64Bit = 90,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TurboLinux = 91,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TurboLinux_64Bit = 92,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ubuntu = 93,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ubuntu_64Bit = 94,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debian = 95,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debian_64Bit = 96,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_4_x = 97,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_4_x_64Bit = 98,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_6_x = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_6_x_64Bit = 100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux_64Bit = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other_64Bit = 102,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2008R2 = 103,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareESXi = 104,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindows7 = 105,
    }
}
