using System;
using System.Collections.Generic;
using System.Web;
using Spring.Context;
using Spring.Objects.Factory;
using log4net;

namespace WebConsole.Plugins
{
    /// <summary>
    /// Lifecycle states shared by perspectives and views. Hide is 3 and Destroy is 4.
    /// </summary>
    public enum PerspectiveStatus
    {
        New = 0x0,
        Init = 0x1,
        Show = 0x2,
        Hide = 0x3,
        Destroy = 0x4,
        // The fresh state (New) under the names DefaultView, DefaultTreePerspective and
        // TALTANORUtility give it.
        Create = New,
        Default = New,
        NotInitialized = New,
    }
    /// <summary>
    /// A switchable UI screen that owns named views and moves through the PerspectiveStatus
    /// lifecycle.
    /// </summary>
    public interface IPerspective
    {
        /// <summary>
        /// Perspectiveの名称を取得、および設定する
        /// 
        /// Nullの場合、例外を発生する
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Perspective のタイトル
        /// 
        /// Nullの場合、例外を発生する
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// Perspectiveのアイコンを取得する
        /// </summary>
        IDictionary<string /* item-name */, string /*icon-path*/> Icon { get; }
        /// <summary>
        /// このPerspective中で利用するViewを取得する
        /// </summary>
        IDictionary<String, IView> Views { get; }
        /// <summary>
        /// Perspectiveの状態を示す
        /// </summary>
        PerspectiveStatus Status { get; }
        /// <summary>
        /// Perspectiveの初期化を行う
        /// </summary>
        void Init();
        /// <summary>
        /// Perspectiveを表示する
        ///  - 事前処理
        ///  - XXX.SHOW.PRE
        ///  - Perspectiveで実装した処理
        ///  - XXX.SHOW.POST
        ///  - 事後処理
        ///  - Perspectiveの状態をShowにする
        /// </summary>
        void Show();
        /// <summary>
        /// Perspectiveを非表示にする
        ///  - 事前処理を行う
        ///  - Perspective::Hide.PREを発生させる
        ///  - Perspectiveで実装した処理を行う
        ///  - Perspective::Hide.POSTを発生させる
        ///  - 事後処理を行う
        ///  - メインメニューを変更する
        ///  - Perspectiveの状態をHideに変更する
        /// </summary>
        void Hide();
        /// <summary>
        /// Perspectiveを削除する
        ///  - 事前処理を行う
        ///  -Perspective::Destroy.PREを発生する
        ///  - Perspectiveの実装を行う
        ///  - Perspective::Destroy.POSTを発生する
        ///  - Perspectiveのリストから削除する
        ///  - 事後処理を行う
        ///  - Perspectiveの状態をDestroyにする
        /// 削除して良いかは、この中で判断しない。
        /// 条件のある場合はPerspectiveの実装で行うこと。
        /// </summary>
        void Destroy();
    }
    /// <summary>
    /// Holds the perspectives by name and tracks which one is current and which is the default.
    /// </summary>
    public interface IPerspectiveManager
    {
        /// <summary>
        /// Perspecitveを格納する辞書
        /// </summary>
        IDictionary<string, IPerspective> Perspectives { get; }
        /// <summary>
        /// デフォルトのPerspectiveの名称を取得、設定する
        /// </summary>
        String DefaultPerspectiveName { get; set; }
        /// <summary>
        /// 現在表示しているPerspectiveを取得、設定する
        /// </summary>
        IPerspective CurrentPerspective { get; set; }
        /// <summary>
        /// Perspective名でIPerspectiveを取得する
        /// </summary>
        /// <param name="name"></param>
        /// <returns>IPerspective</returns>
        IPerspective GetPerspective(string name);
        /// <summary>
        /// 現在のPerspectiveをディアクティブにし、新しいPerspectiveをアクティブにして
        /// DisplayPerspectiveActionにフォワードする
        /// </summary>
        /// <param name="name">アクティブにするPerspectiveの名称</param>
        void ChangePerspective(string name);
    }
}
