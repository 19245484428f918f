/*
 * Holds the page sizes 20, 50 and 100 both as ints and as one comma-separated string, with 20 as
 * the default.
 */
namespace WebConsole.Web.Util
{
    public class PageSizeNumber
    {
        public const string DefaultPageSizeString_20_50_100 = "20,50,100";
        public const int DefaultPageSize = 20;
        public const int PageSize_20 = 20;
        public const int PageSize_50 = 50;
        public const int PageSize_100 = 100;
    }
}
