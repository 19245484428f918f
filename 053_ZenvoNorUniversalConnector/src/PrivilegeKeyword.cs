/*
 * Defines the privilege keywords; None is 0, so it is the value of an unset field.
 */
namespace ZenvoNor.UniversalConnector
{
    public enum PrivilegeKeyword
    {
        None = 0,
        DependencyOperation = 1,
        LDAPSynchronyOperation = 2
    }
}
