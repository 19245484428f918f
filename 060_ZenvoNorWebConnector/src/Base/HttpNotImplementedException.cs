/*
 * Defines not-implemented exceptions for unsupported VM import or export on a host and for
 * migration between datacenters or virtual managers. The three host exceptions share an abstract
 * base whose static CreateMessage assembles the text before the base constructor runs. That text
 * gets the type and the supported format list only when they are present. The two migration
 * exceptions format their source and destination directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// <see cref="HttpHostImportNotSupportedException"/>および<see cref="HttpHostExportNotSupportedException"/>に対する基本クラスです。
    /// </summary>
    /// <remarks>
    /// <para>当該クラスの名前で列挙および処理しないでください。</para>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotImplemented"/>です。</para>
    /// </remarks>
    abstract class HttpHostImportExportNotSupportedException : HttpNotImplementedException
    {
        /// <summary>
        /// Static because it runs inside the constructor initializer, before the instance exists.
        /// Example: message "VM export not supported", host h1, blank type and an empty list give
        /// "VM export not supported: host=h1".
        /// </summary>
        private static String CreateMessage(String message, String host, String type, IEnumerable<VirtualMachineFormat> supported)
        {
            StringBuilder buffer = new StringBuilder();

            buffer.AppendFormat("{0}: host={1}", message, host);

            // A blank type drops the whole ", type=" clause rather than printing an empty value.
            if (type.IsNotBlank())
            {
                buffer.AppendFormat(", type={0}", type);
            }

            if (supported.IsNotEmpty())
            {
                // Each format contributes its Type as rendered by ToLowerString, and the results
                // are joined with ", " inside brackets, so two formats give "supported types=[a,
                // b]".
                buffer.AppendFormat(", supported types=[{0}]", supported.Select(e => e.Type.ToLowerString()).Join(", "));
            }

            return buffer.ToString();
        }

        /// <summary>
        /// Only derived classes can call this, and each one fixes the leading message text.
        /// </summary>
        public HttpHostImportExportNotSupportedException(String message, String host, String type, IEnumerable<VirtualMachineFormat> supported)
            : base(CreateMessage(message, host, type, supported))
        {
        }
    }

    /// <summary>
    /// ホスト間での VM の移動に関する操作がサポートされていない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// <para>対応ホスト情報がないか、非対応の物理サーバ、および非対応ミドルウェアの場合に使用します。</para>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotImplemented"/>です。</para>
    /// </remarks>
    class HttpHostImportNotSupportedException : HttpHostImportExportNotSupportedException
    {
        /// <summary>
        /// Supplies the import message text; host, type and supported pass through unchanged.
        /// </summary>
        public HttpHostImportNotSupportedException(String host, String type, IEnumerable<VirtualMachineFormat> supported)
            : base("VM import not supported", host, type, supported)
        {
        }
    }

    /// <summary>
    /// ホスト上の VM のエクスポートに関する操作がサポートされていない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// <para>対象ホストが非対応の物理サーバおよび非対応のミドルウェアを使用している場合に使用します。</para>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotImplemented"/>です。</para>
    /// </remarks>
    class HttpHostExportNotSupportedException : HttpHostImportExportNotSupportedException
    {
        public HttpHostExportNotSupportedException(String host, String type, IEnumerable<VirtualMachineFormat> supported)
            : base("VM export not supported", host, type, supported)
        {
        }
    }

    /// <summary>
    /// ホスト間での VM の移動に関する操作がサポートされていない、または VM サーバが指定されていない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// <para>詳しくは<see cref="HttpHostImportNotSupportedException"/>を参照してください。</para>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotImplemented"/>です。</para>
    /// </remarks>
    class HttpHostImportNotSupportedOrVMServerNotSpecifiedException : HttpHostImportExportNotSupportedException
    {
        /// <summary>
        /// Takes no supported-format list and passes null in its place to the shared message
        /// builder.
        /// </summary>
        public HttpHostImportNotSupportedOrVMServerNotSpecifiedException(String host, String type)
            : base("VM import not supported or VM server not specified", host, type, null)
        {
        }
    }

    /// <summary>
    /// データセンター間の移動がサポートされていない場合の例外処理を定義します。
    /// 
    /// <remarks>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotImplemented"/>です。</para>
    /// </remarks>
    /// </summary>
    class HttpInterDatacenterMigrationNotSupportedException : HttpNotImplementedException
    {
        /// <summary>
        /// src and dest are printed inside square brackets, so a blank or null name still shows as
        /// "[]".
        /// </summary>
        public HttpInterDatacenterMigrationNotSupportedException(String src, String dest)
            : base(String.Format("Inter datacenter migration not supported: src=[{0}], dest=[{1}]", src, dest))
        {
        }
    }

    /// <summary>
    /// 仮想マネージャ間の移動がサポートされていない場合の例外処理を定義します。
    /// 
    /// <remarks>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotImplemented"/>です。</para>
    /// </remarks>
    /// </summary>
    class HttpInterVirtualManagerMigrationNotSupportedException : HttpNotImplementedException
    {
        /// <summary>
        /// Each side is shown through MachineType.ToName, which removes "Unknown, " from the flag
        /// names, for example "src=[VMware], dest=[Kvm]".
        /// </summary>
        public HttpInterVirtualManagerMigrationNotSupportedException(MachineType src, MachineType dest)
            : base(String.Format("Inter virtual manager migration not supported: src=[{0}], dest=[{1}]", src.ToName(), dest.ToName()))
        {
        }
    }
}
