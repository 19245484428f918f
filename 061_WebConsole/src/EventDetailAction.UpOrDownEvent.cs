using System;
using System.Collections;
using WebConsole.Business;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;

// EventDetailAction's step to the previous (up) or next (down) event: through the events the event list
// action shows, in its order (its last search's base date, filters and machines, kept in the session, newest
// first); at either end it stays on the event.
public partial class Monitor_Action_EventDetailAction
{
    private void UpOrDownEvent(Hashtable serializerData, bool up)
    {
        DateTime baseDate = Session["eventtime"] is DateTime ? (DateTime)Session["eventtime"] : DateTime.UtcNow;
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        EventHistory[] events = manager.EnumerateEventHistory(baseDate, 0, (EventFilter[])Session["eventfilter"], (Guid[])Session["eventmachineid"]);
        string id = Request["id"];
        int index = Array.FindIndex(events, e => e.EventNumber == id);
        int step = index + (up ? -1 : 1);
        if (index >= 0 && step >= 0 && step < events.Length)
        {
            id = events[step].EventNumber;
        }
        ShowEventDetail(serializerData, id);
    }
}
