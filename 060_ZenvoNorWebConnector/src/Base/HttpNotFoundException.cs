/*
 * Defines the not-found exceptions for virtual managers, datacenters, file IDs, files, restriction
 * groups, placement restrictions and subsystems. Every class derives from HttpNotFoundException
 * and formats a message from its constructor arguments before passing it to the base. The
 * subsystem exception also keeps the manager designator it was built from. Constructors taking a
 * PhysicalGroup or Machine read its Name and Identifier while building the message, so that object
 * must be non-null.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.WebConnector;
using ZenvoNor.WebConnector.Models;
using ModelExtensions = ZenvoNor.WebConnector.Base.ModelExtensions.ModelExtensions;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// 参照できない仮想マネージャに対する参照を表す例外処理を定義します。
    /// </summary>
    /// <remarks>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotFound"/>です。</remarks>
    internal class HttpVirtualManagerNotFoundException : HttpNotFoundException
    {
        /// <summary>
        /// 仮想マネージャ名から新しいインスタンスを生成します。
        /// </summary>
        /// <param name="name">仮想マネージャ名。</param>
        public HttpVirtualManagerNotFoundException(string name)
            : base(String.Format("Virtual manager not found: name={0}", name))
        { }

        /// <summary>
        /// データセンター情報から新しいインスタンスを生成します。
        /// </summary>
        /// <param name="datacenter">データセンター情報。</param>
        public HttpVirtualManagerNotFoundException(PhysicalGroup datacenter)
            : base(String.Format("Virtual manager not found: datacenter={0} ({1})", datacenter.Name, datacenter.Identifier))
        { }

        /// <summary>
        /// 仮想サーバ名とIDから新しいインスタンスを生成します。
        /// </summary>
        /// <param name="vmsName">仮想サーバ名。</param>
        /// <param name="vmsId">仮想サーバのID。</param>
        public HttpVirtualManagerNotFoundException(string vmsName, Guid vmsId)
            : base(String.Format("Virtual manager not found: vms={0} ({1})", vmsName, vmsId))
        { }
    }

    /// <summary>
    /// データセンターが見つからない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotFound"/>です。</remarks>
    internal class HttpDatacenterNotFoundException : HttpNotFoundException
    {
        /// <summary>
        /// 名前から新しいインスタンスを生成します。
        /// </summary>
        /// <param name="name">データセンター名。</param>
        public HttpDatacenterNotFoundException(string name)
            : base(String.Format("Datacenter not found: name={0}", name))
        { }

        /// <summary>
        /// 仮想化サーバ名とIDから新しいインスタンスを生成します。
        /// </summary>
        /// <param name="vms">仮想サーバ情報。</param>
        public HttpDatacenterNotFoundException(Machine vms)
            : base(String.Format("Datacenter not found: vms={0} ({1})", vms.Name, vms.Identifier))
        { }
    }

    /// <summary>
    /// Separate from HttpFileNotFoundException: this one reports the identifier itself as unknown
    /// ("File ID not found: fileId=..."), while the other reports a file that was not found.
    /// </summary>
    internal class HttpFileIdNotFoundException : HttpNotFoundException
    {
        /// <summary>
        /// fileId is written as given; a null fileId leaves the text after "fileId=" empty, since
        /// String.Format renders null arguments as empty text.
        /// </summary>
        public HttpFileIdNotFoundException(string fileId)
            : base(String.Format("File ID not found: fileId={0}", fileId))
        { }
    }

    /// <summary>
    /// ファイルが見つからない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// 利用者にエラーメッセージを提供します。また、HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotFound"/>です。
    /// <para>構築子にファイル識別子のみを与えて初期化すると、エラーメッセージには与えられた識別子のみが含まれます。</para>
    /// </remarks>
    internal class HttpFileNotFoundException : HttpNotFoundException
    {
        /// <summary>
        /// ファイル識別子に基づいて新しいインスタンスを生成します。
        /// </summary>
        /// <param name="fileId">ファイル識別子。</param>
        public HttpFileNotFoundException(string fileId)
            : base(String.Format("File not found: fileId={0}", fileId))
        { }

        /// <summary>
        /// ファイルパスおよびファイル識別子に基づいて新しいインスタンスを生成します。
        /// </summary>
        /// <param name="fileId">ファイル識別子。</param>
        /// <param name="file">ファイル名とパス。</param>
        public HttpFileNotFoundException(string fileId, string file)
            : base(String.Format("File not found: fileId={0}, file={1}", fileId, file))
        { }
    }

    /// <summary>
    /// 指定した配置制約グループが見つからない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// 利用者にエラーメッセージを提供します。また、HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotFound"/>です。
    /// </remarks>
    internal class HttpRestrictionGroupNotFoundException : HttpNotFoundException
    {
        /// <summary>
        /// Looks up by identifier: the Guid is written in its default string form, so the message
        /// is "RestrictionGroup not found: id=" followed by the 36-character hyphenated value.
        /// </summary>
        public HttpRestrictionGroupNotFoundException(Guid id)
            : base(String.Format("RestrictionGroup not found: id={0}", id))
        { }

        /// <summary>
        /// The parameters come as group path then name, but the message prints the name first:
        /// ("/t1", "rg") gives "RestrictionGroup not found: name=rg, group=/t1".
        /// </summary>
        public HttpRestrictionGroupNotFoundException(string groupPath, string restrictionGroupName)
            : base(String.Format("RestrictionGroup not found: name={0}, group={1}", restrictionGroupName, groupPath))
        { }
    }

    /// <summary>
    /// 指定した配置制約が見つからない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// 利用者にエラーメッセージを提供します。また、HTTP ステータスは常に <see cref="System.Net.HttpStatusCode.NotFound"/> です。
    /// </remarks>
    internal class HttpPlacementRestrictionNotFoundException : HttpNotFoundException
    {
        /// <summary>
        /// The designator is inserted through {0}, so its text is whatever RestrictionDesignator's
        /// string conversion yields; no single field is pulled out.
        /// </summary>
        public HttpPlacementRestrictionNotFoundException(RestrictionDesignator designator)
            : base(String.Format("PlacementRestriction not found: restriction={0}", designator))
        { }
    }

    /// <summary>
    /// サブシステムが見つからない場合の例外処理を定義します。
    /// </summary>
    /// <remarks>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.NotFound"/>です。</para>
    /// </remarks>
    internal class HttpSubsystemNotFoundException : HttpNotFoundException
    {
        #region プロパティ

        /// <summary>
        /// 参照できないサブシステムの仮想マネージャ指定情報を返します。
        /// </summary>
        /// <value>仮想マネージャ指定情報。</value>
        public ManagerDesignator ManagerDesignator
        {
            // Exposes the requested designator so code that catches this exception can see which
            // manager was not found without parsing the message.
            get;
            // The private setter means the value is fixed by the constructor and cannot be changed
            // by code that catches the exception.
            private set;
        }

        #endregion

        #region 構築

        /// <summary>
        /// 仮想マネージャ指定情報から新しいインスタンスを生成します。
        /// </summary>
        /// <param name="designator">存在しない仮想マネージャを示す情報。</param>
        public HttpSubsystemNotFoundException(ManagerDesignator designator)
            : base(String.Format("Subsystem not found: subsystem={0}", designator))
        {
            // Stored after the base constructor has already formatted the same designator into the
            // message, so the property and the message describe the same lookup.
            ManagerDesignator = designator;
        }

        #endregion
    }
}
