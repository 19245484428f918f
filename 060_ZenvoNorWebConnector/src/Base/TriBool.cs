/*
 * Three-state setting in which None is the zero default, distinct from both Enable and Disable.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum TriBool : int
    {
        None    = 0x00,
        Enable = 0x01,
        Disable = 0x02

    }
}
