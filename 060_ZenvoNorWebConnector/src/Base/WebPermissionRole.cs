/*
 * Permission roles; Owner is zero and is therefore the default value.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebPermissionRole
    {
        Owner = 0,
        Group = 1,
        Other = 2,
    }
}
