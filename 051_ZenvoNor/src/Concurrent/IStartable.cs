namespace ZenvoNor.Concurrent
{
    /// <summary>
    /// Describes a startable object.
    /// </summary>
    public interface IStartable
    {
        /// <summary>
        /// Request start.
        /// </summary>
        void Start();
    }
}
