/*
 * Turns a resource group's "BalanceLevel" extended parameter (0 to 3) into a policy that controls
 * how VMs are consolidated. Its three boolean properties are all derived from the one stored
 * level. Generate returns null for anything it can't use, and the shared Default instance has
 * level 1.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// VMを集約するバランス指標
    /// </summary>
    public class BalancePolicy
    {
        public static BalancePolicy Default
        {
            get { return defaultPolicy; }
        }

        // リソースグループに関する設定に使うキー
        private const string keyBalanceLevel = "BalanceLevel";
        private const int defaultBalanceLevel = 1;

        /// <summary>
        /// リソースグループ情報からBalancePolicyを生成する
        /// </summary>
        /// <param name="group">IPluginEngineに設定されたリソースグループ</param>
        /// <returns>有効なレベルが設定されていればそのレベルのBalancePolicy、それ以外はnull</returns>
        public static BalancePolicy Generate(ServerGroup group)
        {
            try
            {
                string value;
                if (!group.ExtendedParameters.TryGetValue(keyBalanceLevel, out value))
                    return null;    // レベル指定値が設定されていない場合はDefaultを使う。
                if (string.IsNullOrEmpty(value))
                    return null;    // レベル指定値が ""(空文字列) の場合もDefaultを使う
                // int.Parse throws on non-numeric or overflowing text, and the catch below turns
                // that into null, so "abc" gives the same result as an out-of-range "5".
                int level = int.Parse(value);
                if (level < 0 || level > 3)
                    return null;
                return new BalancePolicy(level);
            }
            catch
            {
            }
            return null;
        }

        public int BalanceLevel
        {
            get { return balanceLevel; }
        }

        /// <summary>
        /// The initializer matches defaultBalanceLevel, and the parameterless constructor leaves it
        /// as is, so Default is level 1.
        /// </summary>
        private int balanceLevel = 1;

        private BalancePolicy()
        {
        }

        private BalancePolicy(int balanceLevel)
        {
            this.balanceLevel = balanceLevel;
        }

        public bool EnabledResourceUsage
        {
            // Level 0 turns off the resource-usage criterion, and levels 1 to 3 turn it on.
            get { return balanceLevel >= 1; }
        }

        // 現ホスト/現ホスト+アクティブホスト
        public bool PreferredCurrentHost
        {
            // Levels 0 and 1 prefer the current host, and levels 2 and 3 don't.
            get { return balanceLevel <= 1; }   // レベル1でも指定する
        }

        // 現ホスト,現ホスト+アクティブホスト/アクティブ+ウェイトホスト
        public bool PreferredActiveHost
        {
            // Levels 0 to 2 prefer active hosts, and only level 3 drops the preference.
            get { return balanceLevel <= 2; }
        }

        private static BalancePolicy defaultPolicy = new BalancePolicy();
    }

}
