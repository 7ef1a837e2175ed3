<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.ctw404" %>
<html>
<head><title>Crew Web</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="Header1" runat="server" />
    <p>The page you asked for does not exist.</p>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
