/*
 * Holds, per device family, the table DeviceController uses to turn command output into
 * user-facing error text. Each key is a fragment of a message the device prints, and each value is
 * a resource string used as the format prefix for the error. The private nested classes only name
 * the fragments. The two public dictionaries pair them with resources, and a controller picks one
 * in its constructor, as InterSecController does with the VMLB list. Because matching is a
 * literal, case-sensitive substring test, the exact wording, spacing and spelling of every
 * constant decide whether a device message is recognized.
 */
using System.Collections.Generic; 

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// Both public dictionaries are built by collection initializers when the class is first used.
    /// Every key must be distinct, because a repeated key makes Add throw and the type initializer
    /// fail. They are public mutable fields, and DeviceController keeps a reference to whichever
    /// one it receives, so changes to them affect controllers already built.
    /// </summary>
    public static class ErrorCode
    {

        /// <summary>
        /// Fragments printed by the LVS tools. They are found anywhere inside an output line, not
        /// compared against whole lines.
        /// </summary>
        private static class LVS_Error
        {
            //LVSのエラーコード
            public const string COMMAND_ERROR = "invalid opetion";
            public const string MISSING_ARGUMENT = "missing argument";
            /// <summary>
            /// This text is also contained in GROUP_PORT_ERR's text, so a line reporting a virtual
            /// server port problem contains both keys, and the resource chosen depends on
            /// dictionary enumeration order. LBHOST_IP_ERR and LBHOST_PORT_ERR overlap in the same
            /// way, though their resources differ.
            /// </summary>
            public const string GROUP_IP_ERR = "illegal virtual server address";
            public const string GROUP_PORT_ERR = "illegal virtual server address[:port]";
            public const string PERSISTENT_TIME_ERR = "invalid timeout value";
            public const string LBHOST_IP_ERR = "illegal real server address";
            public const string LBHOST_PORT_ERR = "illegal real server address[:port]";

            //固有の定数
            public const string DUPLICATE_VS_ERR = "Service already exists";
            /// <summary>
            /// The duplicate and not-found fragments give separate messages for virtual servers and
            /// real servers, so add and delete failures can be told apart.
            /// </summary>
            public const string DUPLICATE_RS_ERR = "Destination already exists";
            public const string NOTFOUND_VS_ERR = "No such service";
            public const string NOTFOUND_RS_ERR = "No such destination";
            public const string NOTFOUND_SERVICE = "Service not defined";

        }

        /// <summary>
        /// Fragments for the VMLB device. Several distinct fragments map to one resource in
        /// VMLB_ERROR_LIST, so different device texts can produce the same message.
        /// </summary>
        private static class VMLB_Error
        {
            //型不正エラー
            public const string COMMAND_ERROR = "illegal option";
            //仮想サーバ
            public const string GROUP_ADD_ERR = "GroupAdd Ng error";
            public const string GROUP_DEL_ERR = "GroupDelete Ng error";
            public const string CHECK_NAME_ERR = "Check Name error";
            public const string GROUP_NAME_ERR = "GroupName error";
            public const string GROUP_NAME_NULL = "GroupName NULL error";
            public const string GROUP_IP_ERR = "GroupIpAddr error";
            public const string GROUP_IP_NULL = "GroupIpAddr NULL error";
            /// <summary>
            /// Both the MultiPort and SinglePort texts contain GROUP_PORT_ERR's "Port error" as a
            /// substring. All three map to VMLB_GroupPortErr, so the overlap yields the same
            /// message whichever key is found first.
            /// </summary>
            public const string CHECK_MULTPORT_ERR = "Check MultiPort error";
            public const string CHECK_SINGLEPORT_ERR = "Check SinglePort error";
            public const string GROUP_PORT_ERR = "Port error";
            public const string GROUP_PORT_NULL = "Port NULL error";
            public const string FORWARD_TYPE_ERR = "ConvertType error";
            public const string PERSISTENCE_TYPE_ERR = "PersistenceType error";
            public const string PORT_TYPE_ERR = "PortType error";
            public const string PROTOCOL_TYPE_ERR = "Protocol error";
            public const string SCHEDULER_TYPE_ERR = "ScheduleMethod error";
            public const string PERSISTENCE_TIME_ERR = "PersistenceTimeout error";
            public const string PERSISTENCE_TIME_NULL = "PersistenceTimeout NULL error";
            /// <summary>
            /// Each licence feature has two fragments, and both map to one resource (cookie and NAT
            /// alike), so either device text produces a single message.
            /// </summary>
            public const string COOKIE_LICENSE_ERR_1 = "cookie_license_dummy disabled";
            public const string COOKIE_LICENSE_ERR_2 = "cookie_license_file disabled";
            public const string LICENSE_STATUS_ERR = "license_check error";
            public const string NAT_LICENSE_ERR_1 = "nat_license_dummy disabled";
            public const string NAT_LICENSE_ERR_2 = "nat_license_file disabled";

            //実サーバ
            public const string LBHOST_ADD_ERR = "LbhostAdd Ng error";
            /// <summary>
            /// Matching is literal, so the space in "Lbhost Delete" must stay exactly as written
            /// here for this fragment to be found.
            /// </summary>
            public const string LBHOST_DEL_ERR = "Lbhost Delete Ng error";
            public const string LBHOST_IP_ERR = "LbhostIpAddr error";
            public const string LBHOST_IP_NULL = "LbhostIpAddr NULL error";
            public const string LBHOST_NAME_ERR = "LbhostName error";
            public const string LBHOST_NAME_NULL = "LbhostName NULL error";
            public const string LBHOST_PORT_ERR = "LbhostPortNo error";
            /// <summary>
            /// Mapped to VMLB_LbHostPortErr in the list below, the same resource as
            /// LBHOST_PORT_ERR.
            /// </summary>
            public const string LBHOST_PORT_NULL = "LbhostType error";

            //CMDBエラー
            public const string CMDB_INFO_ERR = "ListCbInfo error";
        }


        //LVSのエラー
        public static Dictionary<string, string> LVS_ERROR_LIST = new Dictionary<string, string>()
        {
            {LVS_Error.COMMAND_ERROR, Resources.ErrorCommandCreate},
            {LVS_Error.MISSING_ARGUMENT, Resources.LVS_MissingArgument},
            {LVS_Error.GROUP_IP_ERR, Resources.LVS_GroupIpError },
            {LVS_Error.GROUP_PORT_ERR, Resources.LVS_GroupPortError },
            {LVS_Error.PERSISTENT_TIME_ERR, Resources.LVS_PersistentTimeError},
            {LVS_Error.LBHOST_IP_ERR, Resources.LVS_LbHostIpError },
            {LVS_Error.LBHOST_PORT_ERR, Resources.LVS_LbHostPortError},
            {LVS_Error.DUPLICATE_VS_ERR, Resources.LVS_DuplicateVsError},
            {LVS_Error.DUPLICATE_RS_ERR, Resources.LVS_DuplicateRsError},
            {LVS_Error.NOTFOUND_VS_ERR, Resources.LVS_NotFoundVsError},
            {LVS_Error.NOTFOUND_RS_ERR, Resources.LVS_NotFoundRsError},
            {LVS_Error.NOTFOUND_SERVICE , Resources.LVS_NotFoundServiceError},
        };



        //VMLBのエラー
        public static Dictionary<string, string> VMLB_ERROR_LIST = new Dictionary<string, string>()
        {
            {VMLB_Error.COMMAND_ERROR, Resources.ErrorCommandCreate},

            //仮想サーバー
            {VMLB_Error.GROUP_ADD_ERR, Resources.VMLB_GroupAddError},
            {VMLB_Error.GROUP_DEL_ERR, Resources.VMLB_GroupDelError},
            {VMLB_Error.CHECK_NAME_ERR, Resources.VMLB_GroupNameErr},
            {VMLB_Error.GROUP_NAME_ERR, Resources.VMLB_GroupNameErr},
            {VMLB_Error.GROUP_NAME_NULL, Resources.VMLB_GroupNameErr},
            {VMLB_Error.GROUP_IP_ERR, Resources.VMLB_GroupIpErr},
            {VMLB_Error.GROUP_IP_NULL, Resources.VMLB_GroupIpErr},
            {VMLB_Error.CHECK_MULTPORT_ERR, Resources.VMLB_GroupPortErr},
            {VMLB_Error.CHECK_SINGLEPORT_ERR, Resources.VMLB_GroupPortErr},
            {VMLB_Error.GROUP_PORT_ERR, Resources.VMLB_GroupPortErr},
            {VMLB_Error.GROUP_PORT_NULL, Resources.VMLB_GroupPortErr},
            {VMLB_Error.FORWARD_TYPE_ERR, Resources.VMLB_ForwardTypeErr},
            {VMLB_Error.PERSISTENCE_TYPE_ERR, Resources.VMLB_PersistenceTypeErr},
            {VMLB_Error.PORT_TYPE_ERR, Resources.VMLB_PortTypeErr},
            {VMLB_Error.PROTOCOL_TYPE_ERR, Resources.VMLB_ProtocolTypeErr},
            {VMLB_Error.SCHEDULER_TYPE_ERR, Resources.VMLB_SchedulerTypeErr},
            {VMLB_Error.PERSISTENCE_TIME_ERR, Resources.VMLB_PersistenceTimeErr},
            {VMLB_Error.PERSISTENCE_TIME_NULL, Resources.VMLB_PersistenceTimeErr},
            {VMLB_Error.COOKIE_LICENSE_ERR_1, Resources.VMLB_CookieLicenseErr},
            {VMLB_Error.COOKIE_LICENSE_ERR_2, Resources.VMLB_CookieLicenseErr},
            {VMLB_Error.LICENSE_STATUS_ERR, Resources.VMLB_LicenseStatusErr},
            {VMLB_Error.NAT_LICENSE_ERR_1, Resources.VMLB_NatLicenseErr},
            {VMLB_Error.NAT_LICENSE_ERR_2, Resources.VMLB_NatLicenseErr},

            //実サーバ
            {VMLB_Error.LBHOST_ADD_ERR, Resources.VMLB_LbHostAddErr},
            {VMLB_Error.LBHOST_DEL_ERR, Resources.VMLB_LbHostDelErr},
            {VMLB_Error.LBHOST_IP_ERR, Resources.VMLB_LbHostIpErr},
            {VMLB_Error.LBHOST_IP_NULL, Resources.VMLB_LbHostIpErr},
            {VMLB_Error.LBHOST_NAME_ERR, Resources.VMLB_LbHostNameErr},
            {VMLB_Error.LBHOST_NAME_NULL, Resources.VMLB_LbHostNameErr},
            {VMLB_Error.LBHOST_PORT_ERR, Resources.VMLB_LbHostPortErr},
            {VMLB_Error.LBHOST_PORT_NULL, Resources.VMLB_LbHostPortErr},

            //アクセス制御
            {VMLB_Error.CMDB_INFO_ERR, Resources.VMLB_CmdbInfoErr},
        };

    }
}
