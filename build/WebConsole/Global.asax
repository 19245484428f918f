<%-- The code-behind class is itself named ASP.global_asax (the name ASP.NET gives the class it generates from this file), so the generated class takes another name. --%>
<%@ Application Language="C#" ClassName="WebConsoleApplication" Inherits="ASP.global_asax" %>
