/*
 * Answers the "show" request of a VM console view with JSON holding a breadcrumb and a keyboard
 * layout combo box. A request without an id, without an action, or with any other action gets no
 * output.
 */
using System;
using System. Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Plugins;
using log4net;

public partial class Virtual_Action_VMConsoleAction : TALTANORPage {
    static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMConsoleAction).Name);
    protected void Page_Load(object sender, EventArgs e) {
        if (Request["id"] != null) {
            
            Guid parentId = TALTANORUtility.StringToGuid(Request["id"]);
            if (Request["action"] != null) {
                switch (Request["action"]) {
                    case "show": {
                            Hashtable serializerData = new Hashtable();
                            // Only the exact string "false" swaps the breadcrumb for an empty
                            // menu, so the client still receives the "nodepath" key. Any other
                            // value, including a missing one, yields the real path.
                            if ("false".Equals(Request["nodePathFlag"])) {
                                TALTANORMenu menu = new TALTANORMenu();
                                menu.id = "nodepath";
                                menu.name = "nodepath";

                                serializerData.Add("nodepath", menu);
                            } else {
                                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                            }
                            
                            // The combo box is built with the keyboardLanguage request value
                            // passed in alongside its id.
                            TALTANORMenu menu1 = TALTANORUtility.CreateKeyboardSelectComboBox("keyboardSelectCombBox", Request["keyboardLanguage"]);
                            serializerData.Add("keyboardlayoutCombBox", menu1);
                            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                            break;
                        }
                }
            }
        }
    }
}
