<%@ Page Language="C#" Inherits="Resource_Network_NetworkDeviceEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>WebConsole</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
