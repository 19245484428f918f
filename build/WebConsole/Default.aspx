<%@ Page Language="C#" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>WebConsole</title>
  <% init_Meta(); %>
  <script type="text/javascript">
    var pageResources = <%= init_PageResources() %>;
    var controlResources = <%= init_ControlResources() %>;
    var jobMessageUpdateTime = "<%= init_JobMessage() %>";
    var autoRefreshSetting = <%= init_AutoRefreshSetting() %>;
  </script>
</head>
<body>
  <form id="form1" runat="server"></form>
</body>
</html>
