/*
 * Plain startup part; all its behavior comes from OptimizedStartupBase, paired with
 * OptimizedStartupInternal and the startup dependency manager.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    [AccessibleAttribute]
    public class OptimizedStartup : OptimizedStartupBase<OptimizedStartupInternal, DependencyManager_Startup>
    {
        #region コンストラクタ

        public OptimizedStartup()
        {
        }

        #endregion //コンストラクタ
    }
}
