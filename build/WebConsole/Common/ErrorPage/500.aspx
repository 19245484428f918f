<%@ Page Language="C#" Inherits="Common_ErrorPage_500" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>WebConsole</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
