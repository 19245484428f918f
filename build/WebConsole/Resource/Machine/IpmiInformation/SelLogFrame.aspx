<%@ Page Language="C#" Inherits="Resource_Machine_IpmiInformation_SelLogFrame" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>WebConsole</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
