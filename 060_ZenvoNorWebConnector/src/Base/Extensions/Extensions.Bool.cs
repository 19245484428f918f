namespace ZenvoNor.WebConnector.Base.Extensions
{
    public static partial class Extensions
    {
        /// <summary>
        /// "true" or "false", as the lower-case strings the settings store.
        /// </summary>
        public static string ToLowerString(this bool value)
        {
            return value ? "true" : "false";
        }
    }
}
