/*
 * Numeric API version codes in increasing order, with Oldest and Newest as aliases for the two
 * ends.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum ApiVersion
    {
        v20110902 = 20110902,
        v20120304 = 20120304,
        v20121020 = 20121020,
        v20130406 = 20130406,
        v20131013 = 20131013,
        v20140410 = 20140410,
        v20141225 = 20141225,
        v20151201 = 20151201,
        v20160708 = 20160708,
        Oldest = ApiVersion.v20110902,
        /// <summary>
        /// Move Newest when a later member is added.
        /// </summary>
        Newest = ApiVersion.v20160708
    }
}
