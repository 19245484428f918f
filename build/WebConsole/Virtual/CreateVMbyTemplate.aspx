<%@ Page Language="C#" Inherits="Virtual_CreateVMbyTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>WebConsole</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
