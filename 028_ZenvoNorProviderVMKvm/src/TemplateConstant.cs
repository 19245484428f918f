namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// The template kinds that CreateTemplate tells apart by the template's scenario type bits:
    /// a template made from the actual VM (a full clone), a differential (delta) clone over a
    /// backing image, and a KVM linked clone (not supported).
    /// </summary>
    internal static class TemplateConstant
    {
        internal const ScenarioType KVM_ACTUAL_VM = ScenarioType.FullClone;
        internal const ScenarioType KVM_DIFFERENTIAL_CLONE = ScenarioType.System_DeltaClone;
        internal const ScenarioType KVM_LINKED_CLONE = ScenarioType.System_KvmLinkedClone;
    }
}
