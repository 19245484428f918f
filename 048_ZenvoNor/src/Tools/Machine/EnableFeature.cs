using System;


namespace ZenvoNor.Tools.Machine
{
    /// <LIST>
    /// [@COMMAND_LINE@ control-features enable]
    /// *@DESCRIPTION@
    /// *     control-features enable    [-component <value>]
    /// *     control-features enable    [-type <value>]
    /// *     control-features enable    [-machine <value>] 
    /// *
    /// * @PARAM@
    /// * -component                    : component type|default(pc)|module|wos\n"
    /// * -type                         : machine type|default(all)|pc|vm\n"
    /// * -machine                      : machine\n"
    /// *@SEE@
    /// </LIST>
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 5, Options = new String[] { "-component", "-type", "-machine" })]
    [CommandAttribute("control-features enable")]
    class EnableFeature : ControlFeatureBase
    {
        // Turns on the features collected in notSupportValue for parentId, which is Guid.Empty
        // when no -machine was given.
        protected override string Invoke()
        {
            Context.Instance.Proxy.ControlFeature(parentId, notSupportValue, true);
            // Nothing is printed on success; errors reach the user through exceptions from the
            // proxy.
            return null;
        }
    }
}
