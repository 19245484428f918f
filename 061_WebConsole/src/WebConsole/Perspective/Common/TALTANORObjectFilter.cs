/*
 * Implements IObjectFilter with a filter that excludes nothing: IsFiltered returns false for every
 * object, including null.
 */
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;

using ZenvoNor.Model;
using System.Web.UI;
using log4net;
using WebConsole.Business;

namespace WebConsole.Perspective.Common
{
    /// <summary>
    /// object filter
    /// </summary>
    public class TALTANORObjectFilter : IObjectFilter
    {
        private static ILog logger = LogManager.GetLogger(typeof(TALTANORTreeNodeProvider).Name);

        #region IObjectFilter 成员

        /// <summary>
        /// filter
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsFiltered(object obj)
        {
            return false;
        }

        #endregion
    }
}
