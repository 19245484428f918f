/*
 * Exports a template rather than a VM by reusing ExportVirtualMachine and overriding two hooks.
 * The archive takes the template's Name, and the object to export is located with FindTemplate.
 * The base receives null as its fifth argument and a default timeout of 3600.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// テンプレートのエクスポートオペレーション
    /// </summary>
    public class ExportTemplate : ExportVirtualMachine, IExportTemplate
    {
        /// <summary>
        /// リポジトリ格納先のテンプレート
        /// </summary>
        public Scenario Template { get; private set; }

        /// <summary>
        /// リポジトリ格納先のテンプレート名
        /// </summary>
        protected override string ArchiveName
        {
            // Used by the base as the name of the archive stored in the repository.
            get { return this.Template.Name; }
        }

        /// <summary>
        /// テンプレートのエクスポートオペレーションのConstructor
        /// </summary>
        /// <param name="manager">Visual i-AccessのVMマネージャを指定する。</param>
        /// <param name="template">テンプレート情報を指定する。</param>
        /// <param name="format">データフォーマットを指定する。</param>
        /// <param name="contents">パッケージ内で選択されたコンポーネントを指定する。</param>
        /// <param name="vmServerManager">テンプレートが搭載されているVMサーバを指定する。nullの場合は、VMの所在VMサーバが使用される。</param>
        public ExportTemplate(
            Manager manager, Scenario template, VirtualMachineFormat format, DirectoryContents contents, Manager vmServerManager)
            :
            base(manager, format, contents, vmServerManager, null,
                    timeout: VMwareOperation.GetTimeout("Export", 3600))
        {
            this.Template = template;
        }

        /// <summary>
        /// 仮想マシンのインスタンスを返す
        /// </summary>
        protected override VirtualMachine FindTargetVirtualMachine(Connection conn)
        {
            // Locates the template through the connection that the base class supplies.
            return FindTemplate(conn, this.Template);
        }
    }
}
