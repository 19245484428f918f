namespace ZenvoNor.Gui.Logger
{
    /// <summary>Settings a logger takes through <see cref="ILogConfigurable.Configure"/>.</summary>
    public interface ILogConfig
    {
        /// <summary>Lowest level written.</summary>
        LogLevel LogLevel { get; }
    }
}
