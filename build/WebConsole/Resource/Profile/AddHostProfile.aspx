<%@ Page Language="C#" Inherits="Resource_Profile_AddHostProfile" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>WebConsole</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
