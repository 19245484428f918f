/*
 * Lists the kinds of value an action parameter can hold.
 */
namespace ZenvoNor.Core
{
    public enum ActionParameterType
    {
        String,
        Int,
        Bool,
        Object
    };
}
