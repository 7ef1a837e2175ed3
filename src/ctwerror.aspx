<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.ctwerror" %>
<html>
<head><title>Crew Web</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="Header1" runat="server" />
    <p>An error occurred while processing your request.</p>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
