/*
 * Scenario-run operation exposing its machine, scenario, custom profile and server group
 * read-only, plus two flags.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// シナリオの実行を管理するためのインターフェイスを表します。
    /// </summary>
    public interface IRunScenario : IOperation
    {
        Machine Machine { get; }
        Scenario Scenario { get; }
        CustomProfile CustomProfile { get; }
        ServerGroup ServerGroup { get; }
        bool ResultAnalysisCompleted
        {
            get;
        }
        /// <summary>
        /// Unlike the other members, this flag has a setter, so code outside the operation can
        /// change it.
        /// </summary>
        bool ActiveStarted
        {
            get;
            set;
        }
    }
}
