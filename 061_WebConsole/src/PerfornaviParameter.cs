/*
 * Gathers the settings for offering a PerforNavi call for a list of EUI strings, reading each one
 * from the "Common" section of CustomConfigManager with the fallback value shown beside its key.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WebConsole.Business;

class PerfornaviParameter
{
    public bool ShowIcon;
    public List<string> EuiList;
    public string ToolTip;
    public string ProtocolName;
    public string EUI;
    public string ANA_START;
    public string ANA_END;

    public PerfornaviParameter(List<string> euilist)
    {
        this.EuiList = euilist;
        // TryParse leaves ShowIcon false when the configured text is not a boolean, so the icon
        // stays off on bad input; the parse ignores case, so "True" also works.
        Boolean.TryParse(CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.Enable","false"), out this.ShowIcon);
        // The Japanese tooltip key is used only when the current culture's language is Japanese;
        // every other language reads the English key.
        if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja")
        {
            this.ToolTip = CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.Tooltip_ja","PerforNavi を起動します");
        }
        else
        {
            this.ToolTip = CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.Tooltip_en","Open PerformanceNavigator");
        }
        this.ProtocolName = CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.ProtocolName","CallPerforNavi");
        this.EUI = CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.EUI","eui");
        this.ANA_START = CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.ANA_START","ana_start");
        this.ANA_END = CustomConfigManager.Instance.GetStringValue("Common", "CallPerforNavi.ANA_END","ana_end");
    }
}
