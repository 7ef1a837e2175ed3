<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.Trade1" %>
<html>
<head><title>Crew Web - Multiple master schedule</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <dal:MMS ID="mms" runat="server" />
    <p><asp:Label ID="Label1" runat="server" Text="Comments" /><br />
      <asp:TextBox ID="edtComments" runat="server" TextMode="MultiLine" Columns="60" /></p>
    <asp:Button ID="btnRefresh" runat="server" Text="Refresh" />
    <input type="button" id="btnSaveRequestsGroup" runat="server" value="Save requests" />
    <uc:Footer ID="footer" runat="server" />
  </form>
</body>
</html>
