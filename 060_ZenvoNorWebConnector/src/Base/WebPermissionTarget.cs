/*
 * Permission target kind: zero is Directory and one is File.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebPermissionTarget
    {
        Directory = 0,
        File      = 1,
    }
}
