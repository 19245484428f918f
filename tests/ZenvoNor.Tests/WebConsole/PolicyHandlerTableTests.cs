using System;
using System.Reflection;
using WebConsole.Serialize;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // A policy's event handler list (061 PolicySettingAction): each row's edit button opens the handler with the
    // page's request values, which stay values of its script (they were written into it as they came).
    public class PolicyHandlerTableTests
    {
        [Fact]
        public void TheRequestValuesStayStringsInTheEditButtonsScript()
        {
            Type type = typeof(Control_Action_PolicySettingAction).GetNestedType("HandlerListTableModel", BindingFlags.NonPublic);
            var model = (TALTANORTableModel)Activator.CreateInstance(type, 5, "node", "g'-alert(1)-'", "m", "modelproperty");

            string onclick = model.ConvertToCell(new global::ZenvoNor.Model.PolicySetting(), 4).onclick;

            Assert.Contains("'groupid' : 'g\\u0027-alert(1)-\\u0027'", onclick);
            Assert.Contains("'frompage' : 'modelproperty'", onclick);
        }
    }
}
