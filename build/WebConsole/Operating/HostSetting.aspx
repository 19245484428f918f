<%@ Page Language="C#" Inherits="Operating_HostSetting" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>WebConsole</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
