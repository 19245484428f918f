/*
 * Restriction item kinds: None is zero, followed by Host and RestrictionGroup.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebRestrictionItemType
    {
        None             = 0,
        Host             = 1,
        RestrictionGroup = 2,
    }
}
