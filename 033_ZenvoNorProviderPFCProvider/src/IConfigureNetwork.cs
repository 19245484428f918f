using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// Use in the configure network operation to configure PF designation (before renamed PFC as the same period of SPPFC develeopment).
    /// </summary>
    public interface IConfigureNetwork : IOperation
    {
    }
}
