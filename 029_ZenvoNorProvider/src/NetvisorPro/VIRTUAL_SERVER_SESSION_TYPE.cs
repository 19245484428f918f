namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// Session type of a virtual server port as the switch manager reads it. This tree's own
    /// numbering, with the one member NetvisorProClientProtocol uses: COOKIE is the device code
    /// that NetvisorProOperationBase.ConvertSessionType gives a cookie session (0 none, 1 cookie,
    /// 2 source IP, 3 NAT). The manager (not in this tree) defines the real numbers; they must
    /// match its numbers where one is used.
    /// </summary>
    public enum VIRTUAL_SERVER_SESSION_TYPE
    {
        COOKIE = 1,
    }
}
