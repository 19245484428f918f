using System;

namespace ZenvoNor.Tools.Machine
{
    /// <LIST>
    /// [@COMMAND_LINE@ control-features disable]
    /// *@DESCRIPTION@
    /// *     control-features disable   [-component <value>]
    /// *     control-features disable   [-type <value>]
    /// *     control-features disable   [-machine <value>] 
    /// *
    /// * @PARAM@
    /// * -component                    : Machine category.|default(pc)|module|wos\n"
    /// * -type                         : machine type|default(all)|pc|vm\n"
    /// * -machine                      : machine\n"
    /// *@SEE@
    /// </LIST>
    [CommandAttribute("control-features disable")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 5, Options = new String[] { "-component", "-type", "-machine" })]
   
    class DisableFeature : ControlFeatureBase
    {
        // This mirrors EnableFeature with the flag set to false; all the parsing is in
        // ControlFeatureBase.
        protected override string Invoke()
        {
            Context.Instance.Proxy.ControlFeature(parentId, notSupportValue, false);
            // Like enable, nothing is printed on success.
            return null;
        }
    }
}
