namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Another version's names of the server search's return codes (Error), as the delete search
    /// reads them.
    /// </summary>
    static class Common
    {
        internal enum FUNCTION_RESULT
        {
            SUCCESS = Error.NONE,
            FAIL_POWER_OFF = Error.WARN_SERVER_POWER_OFF,
            FAIL_NOT_FOUND = Error.NOT_EXISTS_ALL,
        }
    }
}
