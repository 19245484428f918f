/*
 * Chooses the icon URL shown for a management component from its ManagerType, reading each path
 * from the Images resource class. A single switch maps each handled type to its resource entry and
 * returns at the first matching case. No state is kept between calls.
 */
using System;
using Resources;
using ZenvoNor;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Holds no fields, and its only member is static, so callers use it without creating an
    /// instance.
    /// </summary>
    public class ImageManager
    {

        /// <summary>
        /// Returns URL to a image path by ManagerType.
        /// </summary>
        /// <param name="type">WCFのManagerType</param>
        /// <returns>管理コンポーネントのアイコンファイル名のURL</returns>
        public static String GetImageByManagerType(ManagerType type)
        {
            // StandaloneEsxManager reuses the VirtualCenter icon, and NetAppStorage reuses the
            // SeldaTor icon. Types not listed here fall back to the Unknown icon.
            ManagerType managerType = type;
            // Every case returns immediately, so there is no fall-through and the order of cases
            // does not change the result.
            switch (managerType)
            {
                // Each case in this first group returns the resource named after its own type.
                case ManagerType.Clarix:
                    return Images.Img_Manager_Clarix;
                case ManagerType.SeldaTor:
                    return Images.Img_Manager_SeldaTor;
                case ManagerType.Symmetrix:
                    return Images.Img_Manager_Symmetrix;
                case ManagerType.DpmWinLinux:
                    return Images.Img_Manager_DpmWinLinux;
                case ManagerType.NetvisorPro:
                    return Images.Img_Manager_NetvisorPro;
                case ManagerType.SwitchBlade:
                    return Images.Img_Manager_SwitchBlade;
                case ManagerType.DpmHpux:
                    return Images.Img_Manager_DpmHpux;

                case ManagerType.Esx:
                    return Images.Img_Manager_Esx;
                case ManagerType.GlobalMaster:
                    return Images.Img_Manager_GlobalMaster;
                case ManagerType.Gsx:
                    return Images.Img_Manager_Gsx;

                // From here through KvmManager, each type maps to the resource with the matching
                // name.
                case ManagerType.VirtualCenter:
                    return Images.Img_Manager_VirtualCenter;
                case ManagerType.StandaloneEsxManager:
                    return Images.Img_Manager_VirtualCenter;
                case ManagerType.XenHost:
                    return Images.Img_Manager_XenHost;
                case ManagerType.XenManager:
                    return Images.Img_Manager_XenManager;
                case ManagerType.HyperVHost:
                    return Images.Img_Manager_HyperVHost;
                case ManagerType.HyperVManager:
                    return Images.Img_Manager_HyperVManager;
                case ManagerType.HyperVCluster:
                    return Images.Img_Manager_HyperVCluster;
                case ManagerType.KvmHost:
                    return Images.Img_Manager_KvmHost;
                case ManagerType.KvmManager:
                    return Images.Img_Manager_KvmManager;

                case ManagerType.NetAppStorage:
                    return Images.Img_Manager_SeldaTor;

                case ManagerType.ProgrammableFlowController:
                    // ProgrammableFlowController, SoftwareLoadBalancer and SmisService use
                    // resource names that differ from the type name (PFC, SLB, SMISService). A
                    // search of the resources by type name will not find them.
                    return Images.Img_Manager_PFC;

                case ManagerType.SoftwareLoadBalancer:
                    return Images.Img_Manager_SLB;

                case ManagerType.SmisService:
                    return Images.Img_Manager_SMISService;

                case ManagerType.VCloudNetworkAndSecurity:
                    return Images.Img_Manager_VCloudNetworkAndSecurity;

                default:
                    // A ManagerType value with no case above, including one added later, gets the
                    // Unknown icon until a case is added here.
                    return Images.Img_Manager_Unknown;
            }
        }
    }
}
