namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Return codes of the server search (GetTargetGroupAndServerUtl). NONE is success (callers
    /// test against 0); the VM delete search also takes WARN_SERVER_ABNORMAL_END (2) as found.
    /// </summary>
    enum Error
    {
        NONE = 0,
        WARN_SERVER_POWER_OFF = 1,
        WARN_SERVER_ABNORMAL_END = 2,
        WARN = 3,
        EXISTS = 4,
        NOT_EXISTS_ALL = 5,
        FAILURE = -1,
        ERR_OPERATION = -2,
        ERR_CANT_REGIST = -3,
    }
}
