/*
 * Names the control tree's node kinds: one root and five others.
 */
namespace WebConsole.Perspective.Resource
{
    public enum ControlTreeNodeType
    {
        RootNode,
        LicenseNode,
        UserNode,
        PolicyNode,
        SubSystemNode,
        EnvironmentNode
    }
}
