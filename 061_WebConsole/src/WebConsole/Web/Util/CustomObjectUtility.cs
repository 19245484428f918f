/*
 * Turns node-type and direction enum values into display strings by looking up fixed keys in the
 * global resource file "Messages" through HttpContext.GetGlobalResourceObject. Each method maps
 * cases to keys in a switch and returns the cast string. The two type methods fall back to
 * "Text_Unknown" for unlisted values, while GetDirection returns the empty string. Lookups resolve
 * against the current UI culture, so the text follows the request's language.
 */
using System.Web;
using System.Xml.Serialization;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Static-only helper that keeps no state between calls.
    /// </summary>
    public class CustomObjectUtility
    {
        /// <summary>
        /// 外部オブジェクト種別名変換
        /// </summary>
        /// <param name="type">外部オブジェクト種別</param>
        /// <returns>外部オブジェクト種別(Display)</returns>
        public static string GetCustomObjectType(ZenvoNor.IntegratedTopologyNodeType type)
        {
            // Every branch, including default, overwrites this empty string, so this method never
            // returns it.
            string ret = "";
            switch (type)
            {
                case ZenvoNor.IntegratedTopologyNodeType.CustomObject:
                    // The string cast throws InvalidCastException if the resource is not a string.
                    // A missing key gives null, which passes through the cast and is returned.
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomObject");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.CustomOther:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomOther");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.FCSwitch:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_FCSwitch");
                    break;
                // CustomSwitch maps to "Text_CustomPhySwitch", not to a key formed from its enum
                // name. GetRelationType uses the same key for it.
                case ZenvoNor.IntegratedTopologyNodeType.CustomSwitch:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomPhySwitch");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.CustomDiskArray:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomDiskArray");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.UPS:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_UPS");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.EMCard:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_EMCard");
                    break;
                // Any type not listed above lands here. For example,
                // IntegratedTopologyNodeType.Rack yields the "Text_Unknown" text from this method,
                // although GetRelationType gives it "Text_Rack".
                default:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_Unknown");
                    break;
            }
            return ret;
        }
        /// <summary>
        /// 外部オブジェクト方向名変換
        /// </summary>
        /// <param name="objectDirection">外部オブジェクト方向</param>
        /// <returns>外部オブジェクト方向(Display)</returns>
        public static string GetDirection(ZenvoNor.ObjectDirection objectDirection)
        {
            // Unlike the other two methods, this switch has no default. An ObjectDirection value
            // outside the four cases returns this empty string.
            string ret = "";
            switch (objectDirection)
            {
                case ZenvoNor.ObjectDirection.forward:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_direction_forward");
                    break;
                case ZenvoNor.ObjectDirection.both:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_direction_both");
                    break;
                case ZenvoNor.ObjectDirection.backward:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_direction_backward");
                    break;
                // The enum member non maps to the key "Text_direction_none".
                case ZenvoNor.ObjectDirection.non:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_direction_none");
                    break;
            }
            return ret;
        }
        /// <summary>
        /// リレーション種別名変換
        /// </summary>
        /// <param name="relationType">リレーション種別</param>
        /// <returns>リレーション種別(Display)</returns>
        public static string GetRelationType(ZenvoNor.IntegratedTopologyNodeType relationType)
        {
            // Handles the custom types of GetCustomObjectType plus infrastructure types.
            // CustomObject maps to "Text_CustomObjectNode" here but to "Text_CustomObject" there,
            // so the two methods return different text for that value.
            string ret = "";
            switch (relationType)
            {
                // The four machine kinds fall through to one label. For example, VirtualMachine
                // and LogicalMachine both yield the "Text_Machine" text.
                case ZenvoNor.IntegratedTopologyNodeType.PhysicalMachine:
                case ZenvoNor.IntegratedTopologyNodeType.VirtualMachine:
                case ZenvoNor.IntegratedTopologyNodeType.VirtualMachineServer:
                case ZenvoNor.IntegratedTopologyNodeType.LogicalMachine:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_Machine");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.Rack:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_Rack");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.DiskArray:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_DiskArray");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.PhysicalSwitch:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_Switch");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.DevicePort:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_Port");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.CustomObject:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomObjectNode");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.CustomOther:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomOther");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.FCSwitch:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_FCSwitch");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.CustomSwitch:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomPhySwitch");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.CustomDiskArray:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_CustomDiskArray");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.UPS:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_UPS");
                    break;
                case ZenvoNor.IntegratedTopologyNodeType.EMCard:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_EMCard");
                    break;
                // Types absent from every case above, in either list, give "Text_Unknown".
                default:
                    ret = (string)System.Web.HttpContext.GetGlobalResourceObject("Messages", "Text_Unknown");
                    break;
            }
            return ret;
        }
    }
}
