namespace WebConsole.Web.Util
{
    /// <summary>
    /// Names of the console's perspectives. Each value is a fixed string key, so changing one
    /// breaks any code or configuration that looks a perspective up by its old text.
    /// </summary>
    public class PerspectiveName
    {
        // $debut:数据库基本信息及参数:AutoGen 2012-4-19 11:28:54 
        // ${PerspectiveName}{属性}

        /// <summary>
        /// 资源
        /// </summary>
        public const string PerspectiveName_Resource = "Resource";

        /// <summary>
        /// 作业
        /// </summary>
        public const string PerspectiveName_Operating = "Operating";

        /// <summary>
        /// 虚拟化
        /// </summary>
        public const string PerspectiveName_Virtual = "Virtual";

        /// <summary>
        /// 控制
        /// </summary>
        public const string PerspectiveName_Control = "Control";

        /// <summary>
        /// 监控
        /// </summary>
        public const string PerspectiveName_Monitor = "Monitor";

        // $fin
    }
}
