<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.__test" %>
<html>
<head><title>Crew Web - Test</title></head>
<body>
  <form id="Form1" runat="server">
    WEBCTWVALID created in <asp:Label ID="Label1" runat="server" /> ms
  </form>
</body>
</html>
