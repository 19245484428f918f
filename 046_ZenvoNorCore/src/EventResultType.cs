namespace ZenvoNor.Core
{
    /// <summary>
    /// Result of an event history entry (its Resulted column) as the trap receiver's operation
    /// log writes it; a normal entry is 1, as the other writers of that column set it.
    /// </summary>
    public enum EventResultType
    {
        SUCCESS = 1,
    }
}
