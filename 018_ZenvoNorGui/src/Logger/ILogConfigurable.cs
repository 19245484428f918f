namespace ZenvoNor.Gui.Logger
{
    /// <summary>A logger or listener that takes its settings from an <see cref="ILogConfig"/>.</summary>
    public interface ILogConfigurable
    {
        void Configure(ILogConfig config);
    }
}
