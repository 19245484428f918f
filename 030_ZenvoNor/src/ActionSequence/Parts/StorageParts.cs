/*
 * Shared abstract base for storage parts that run a workflow.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class StorageParts : ExecuteWorkflowParts
    {
        protected StorageParts()
        {
        }
    }
}
