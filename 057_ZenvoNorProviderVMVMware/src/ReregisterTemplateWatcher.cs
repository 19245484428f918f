/*
 * Polls whether a set of templates has finished changing hosts. Check is called repeatedly, and
 * templates that pass are dropped from remainList.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>テンプレートの再登録監視オブジェクトのように振る舞うクラスです</summary>
    internal class ReregisterTemplateWatcher : IWatcherHelper
    {
        /// <summary>テンプレートを所属させるホスト</summary>
        private HostSystem host;

        /// <summary>テンプレート</summary>
        private VirtualMachine[] templates;

        /// <summary>存在チェックをしているテンプレートを保持</summary>
        private List<VirtualMachine> remainList = new List<VirtualMachine>();

        /// <summary>内部構造の初期化を行います</summary>
        /// <param name="host">テンプレートを所属をさせるホスト</param>
        /// <param name="templates">テンプレートの配列</param>
        internal ReregisterTemplateWatcher(HostSystem host, VirtualMachine[] templates)
        {
            this.host = host;
            this.templates = templates;
            // remainList starts as a copy of every template. Entries are removed from it, while
            // the templates array stays unchanged.
            this.remainList = new List<VirtualMachine>(this.templates);
        }

        /// <summary>テンプレートのホストへの登録状態を確認します。</summary>
        /// <param name="op">オペレーションの参照</param>
        /// <returns>True: 登録を完了 False ホスト移動中</returns>
        public bool Check(VMwareOperation op)
        {
            // A pass stops with false at the first remaining template whose host is null or still
            // equals host. A template on another host is logged and dropped. The result is true
            // only when none remain.
            foreach (VirtualMachine template in this.templates)
            {
                if (this.remainList.Contains(template))
                {
                    template.RefreshHost();
                    if (template.Host == null)
                        return false;

                    if (this.host.MorEquals(template.Host))
                        return false;

                    VMwareLogger.Trace1.Log("ok : " + template.Name);
                    this.remainList.Remove(template);
                }
            }
            return this.remainList.Count == 0;
        }
    }
}
