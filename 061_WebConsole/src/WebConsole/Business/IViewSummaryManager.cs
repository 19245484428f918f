/*
 * Maps a ViewType to a string-keyed dictionary of summary text.
 */
using System.Collections.Generic;
using ZenvoNor.DataAccess;

namespace WebConsole.Business
{
    public interface IViewSummaryManager
    {
        Dictionary<string, string >GetViewSummary(ViewType viewType);
    }
}
