/*
 * Pairs a VM and a host with a score. CompareByScore sorts the highest score first, so 0.7 comes
 * before 0.2, and equal scores compare as 0. ToString reads both names, so neither may be null.
 */
namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    /// <summary>
    /// シミュレーション評価中で最大値とか評価値のリストなどを
    /// 容易に扱うための集合体クラス。
    /// 具体的には
    /// 
    /// ・必要な任意個のシミュレーション結果を1つのリストとして集合
    /// ・VMの処理順位(抑制メリット、移動コスト含む)
    /// ・ホストの処理順位(電力影響度)
    /// 
    /// などがある。
    /// </summary>
    internal class MoveInfo
    {
        public VirtualMachinePerformance vm;
        public HostMachinePerformance host;
        public double score;
        public static int CompareByScore( MoveInfo a, MoveInfo b )
        {
            if( b.score - a.score == 0 )
            {
                return 0;
            }
            return b.score > a.score ? 1 : -1;
        }
        public override string ToString()
        {
            return string.Format( "({0},{1} score={2})", vm.Name, host.Name, score );
        }
    }
}
