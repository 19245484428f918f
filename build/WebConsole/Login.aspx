<%@ Page Language="C#" Inherits="_Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>WebConsole</title>
  <% init_Meta(); %>
  <script type="text/javascript">
    var pageResources = <%= init_PageResources() %>;
    var controlResources = <%= init_ControlResources() %>;
  </script>
</head>
<body>
  <!-- The sign-in posts to Common/MainPage/Action/Login.aspx (action=login, userName, password). -->
  <form id="form1" method="post" action="Common/MainPage/Action/Login.aspx?action=login">
    <input type="text" name="userName" />
    <input type="password" name="password" />
    <input type="submit" value="Login" />
  </form>
</body>
</html>
