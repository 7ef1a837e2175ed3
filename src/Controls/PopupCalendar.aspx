<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.Controls.DatePicker" %>
<html>
<head><title>Select Date</title></head>
<body>
  <form id="Form1" runat="server">
    <asp:Calendar ID="calendar" runat="server" />
  </form>
</body>
</html>
