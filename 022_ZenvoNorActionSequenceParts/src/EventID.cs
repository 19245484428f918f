namespace ZenvoNor
{
    /// <summary>
    /// Event numbers of the action sequence parts that take theirs from this list (written from
    /// the parts that read it: the list itself is not in the tree). The parts' event numbers go
    /// in blocks of four (start, end, cancel, error); these take free blocks after the highest
    /// number another part uses (3414).
    /// </summary>
    public enum EventID
    {
        CollectAllStart = 3501,
        CollectAllEnd = 3502,
        CollectAllCancel = 3503,
        CollectAllError = 3504,
        ClearSELRecordStart = 3505,
        ClearSELRecordEnd = 3506,
        ClearSELRecordCancel = 3507,
        ClearSELRecordError = 3508,
        CloneVirtualMachineStart = 3509,
        CloneVirtualMachineEnd = 3510,
        CloneVirtualMachineCancel = 3511,
        CloneVirtualMachineError = 3512,
    }
}
