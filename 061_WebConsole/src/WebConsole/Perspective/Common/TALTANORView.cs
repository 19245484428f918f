/*
 * An empty DefaultView subclass, so it behaves exactly like DefaultView.
 */
using System.Web;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;

namespace WebConsole.Perspective.Common
{
    public class TALTANORView : DefaultView
    {
    }
}
