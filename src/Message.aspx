<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.Message" %>
<html>
<head><title>Crew Web - Message</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <p><asp:Label ID="lblMessage" runat="server" /></p>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
