<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebApplication1.ee" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title><%=jsStringTitle%></title>
<%=jsStringHead%>
<%=jsStringInclude%>
<script type="text/javascript">
<%=jsStringOnPageCreate%>
</script>
</head>
<body style="margin:0">
<div style="display:none"><%=jsStringSearchText%></div>
<script type="text/javascript">
window.onload = function () {
<%=jsStringOnPageLoad%>
<%=jsStringInitControl%>
<%=jsStringOnControlLoad%>
};
</script>
</body>
</html>
