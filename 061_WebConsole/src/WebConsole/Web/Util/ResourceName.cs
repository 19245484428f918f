namespace WebConsole.Web.Util
{
    /// <summary>
    /// Holds fixed resource type names as string constants; the values are compared as text, so
    /// changing one changes what matches.
    /// </summary>
    public class ResourceName
    {
        /// <summary>
        /// 未定義
        /// </summary>
        public const string ResourceName_Unknown = "Unknown";

        /// <summary>
        /// シャーシ
        /// </summary>
        public const string ResourceName_Chassis = "Chassis";

        /// <summary>
        /// ラック
        /// </summary>
        public const string ResourceName_Rack = "Rack";

        /// <summary>
        /// データセンター
        /// </summary>
        public const string ResourceName_Datacenter = "Datacenter";

        /// <summary>
        /// ロードバランサ
        /// </summary>
        public const string ResourceName_DeviceGroup = "DeviceGroup";

        /// <summary>
        /// 個人設定
        /// </summary>
        public const string ResourceName_UserSetting = "UserSetting";
    }
}
