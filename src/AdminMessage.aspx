<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.Pages.AdminMessage" %>
<html>
<head><title>Crew Web - Administrator</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="Header1" runat="server" />
    <h3><asp:Label ID="Label1" runat="server" Text="Administrator" /></h3>
    <p><asp:Label ID="lbMessage" runat="server" /></p>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
