<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.TradeParameters" %>
<html>
<head><title>Crew Web - Trade parameters</title></head>
<body>
  <form id="Form1" runat="server">
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
