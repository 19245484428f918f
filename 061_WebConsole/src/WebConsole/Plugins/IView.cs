using System;
using System.Collections.Generic;
using System.Web;
using Spring.Context;
using Spring.Objects.Factory;
using log4net;

namespace WebConsole.Plugins
{
    /// <summary>
    /// A UI view under a perspective or another view. It may contain nested views and follows the
    /// same lifecycle states.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// UiのViewの指定に使用する URLを取得、設定する
        /// </summary>
        string Url { get; set; }
        /// <summary>
        /// UiのActionの指定に使用する URLを取得、設定する
        /// </summary>
        string ActionUrl { get; set; }
        /// <summary>
        /// このView下にあるUiのViewを取得する
        /// </summary>
        IDictionary<String, IView> Views { get; }
        /// <summary>
        /// lval
        /// </summary>
        object this[object key]
        {
            // Indexer for storing arbitrary values keyed by any object.
            get;
            set;
        }
        /// <summary>
        /// Viewの状態を取得する
        /// </summary>
        PerspectiveStatus Status { get; }
        /// <summary>
        /// Viewの初期化を行う
        ///  - 事前処理を行う
        ///  - PerspectiveView::Init.PREを発生する
        ///  - Viewの実装を行う
        ///  - PerspectiveView::Init.POSTを発生する
        ///  - 事後処理を行う
        ///  - Viewの状態をInitにする
        /// </summary>
        void Init();
        /// <summary>
        /// Viewを表示する
        ///  - 事前処理を行う
        ///  - PerspectiveView::Show.PREを発生する
        ///  - Viewの実装を行う
        ///  - PerspectiveView::Show.POSTを発生する
        ///  - 事後処理を行う
        ///  - Viewの状態をShowにする
        /// </summary>
        void Show();
        /// <summary>
        /// Viewを非表示にする
        ///  - 事前処理を行う
        ///  - PerspectiveView::Hide.PREを発生する
        ///  - Viewの実装を行う
        ///  - PerspectiveView::Hide.POSTを発生する
        ///  - 事後処理を行う
        ///  - Viewの状態をHideにする
        /// </summary>
        void Hide();
        /// <summary>
        /// Viewを削除する
        ///  - 事前処理を行う
        ///  - PerspectiveView::Destroy.PREを発生する
        ///  - Viewの実装を行う
        ///  - PerspectiveView::Destroy.POSTを発生する
        ///  - 事後処理を行う
        ///  - Viewの状態をDestroyにする
        /// 
        /// 削除して良いかはこの中で判断しない。条件のある場合はViewの実装で行うこと。
        /// </summary>
        void Destroy();
    }
}
