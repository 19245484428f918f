namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    /// Adds nothing to LogicBase beyond marking it as the IFirewallLogic implementation.
    /// </summary>
    public class FirewallLogic : LogicBase, IFirewallLogic
    {
    }
}
