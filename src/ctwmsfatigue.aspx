<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.ctwmsfatigue" %>
<html>
<head><title>Crew Web - Fatigue units</title></head>
<body>
  <form id="Form1" runat="server">
    <asp:Label ID="Label" runat="server" Text="Fatigue units:" /> <asp:Label ID="Label1" runat="server" />
  </form>
</body>
</html>
