namespace WebConsole.Web.Util
{
    /// <summary>
    /// 共通定数 (the values GroupUitlity reads: column counts of its tables, the "true"/"false"
    /// strings kept in ExtendedParameters, and small strings).
    /// </summary>
    internal static class Constant
    {
        public const int COMSTATIC_COLUMNCOUNT_1 = 1;
        public const int COMSTATIC_COLUMNCOUNT_4 = 4;
        public const int COMSTATIC_COLUMNCOUNT_5 = 5;
        public const int COMSTATIC_NUM_0 = 0;
        public const string COMSTATIC_TRUE = "true";
        public const string COMSTATIC_FALSE = "false";
        public const string STR_EMPTY = "";
        public const string STR_UNDERLINE = "_";
    }
}
