/*
 * Keeps perspectives by name, together with a default name and the current perspective. Switching
 * perspectives looks the new one up by name, makes it current, and stores this manager in the
 * ASP.NET session under "PerspectiveManager". That session write means switching only works during
 * an HTTP request that has session state.
 */
using System.Collections.Generic;
using System.Web;

namespace WebConsole.Plugins
{
    /// <summary>
    /// パースペクティブマネージャの標準実装
    /// </summary>
	public class DefaultPerspectiveManager : IPerspectiveManager
	{
        private Dictionary<string, IPerspective> perspectives = new Dictionary<string, IPerspective>();  // パースペクティブ一覧
		private string defaultPerspectiveName;  // デフォルトパースペクティブ名
        private IPerspective currentPerspective;  // カレントパースペクティブ

        /// <summary>
        /// パースペクティブ一覧を取得します。
        /// </summary>
        public IDictionary<string, IPerspective> Perspectives
        {
            get { return perspectives; }
        }

        /// <summary>
        /// デフォルトパースペクティブ名を取得する、設定します。
        /// </summary>
        public string DefaultPerspectiveName
        {
            get { return defaultPerspectiveName; }
            set { defaultPerspectiveName = value; }
        }

        /// <summary>
        /// カレントパースペクティブを取得する、設定します。
        /// </summary>
        public IPerspective CurrentPerspective
        {
            get { return currentPerspective; }
            set { currentPerspective = value; }
        }

        /// <summary>
        /// 指定した名前のパースペクティブを取得します。
        /// </summary>
        /// <param name="name">name パースペクティブ名</param>
        /// <returns>パースペクティブ</returns>
        public IPerspective GetPerspective(string name)
        {
            IPerspective perspective = null;
            // The Dictionary indexer throws KeyNotFoundException for an unregistered name and
            // ArgumentNullException for a null name. This method never returns null for a missing
            // perspective.
            perspective = perspectives[name];
            return perspective;
        }

        /// <summary>
        /// パースペクティブを変更します
        /// </summary>
        /// <param name="name">変更先のパースペクティブ名</param>
        public void ChangePerspective(string name)
        {
            IPerspective perspective = GetPerspective(name);
            // An unknown name throws inside GetPerspective before CurrentPerspective changes, so
            // the current perspective is left as it was.
            CurrentPerspective = perspective;
            //セッションに保持する
            HttpContext.Current.Session["PerspectiveManager"] = this;
        }
	}
}
