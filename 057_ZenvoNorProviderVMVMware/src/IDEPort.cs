/*
 * Internal IDE slot names; both masters come before the slaves, so SECONDARY_MASTER is 1.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    enum IDEPort
    {
        PRIMARY_MASTER,
        SECONDARY_MASTER,
        PRIMARY_SLAVE,
        SECONDARY_SLAVE,
    }
}
