<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.TripTradeAddHiddenPeriod" %>
<html>
<head><title>Crew Web - Add hidden period</title></head>
<body>
  <form id="Form1" runat="server">
    <asp:Calendar ID="calMain" runat="server" Visible="false" />
    <asp:TextBox ID="txtFromDate" runat="server" Visible="false" /><asp:Button ID="btnShowCalendarFrom" runat="server" Visible="false" />
    <asp:TextBox ID="txtToDate" runat="server" Visible="false" /><asp:Button ID="btnShowCalendarTo" runat="server" Visible="false" />
    <table>
      <tr><td><asp:Label ID="Label1" runat="server" Text="From" /></td><td><uc:PopupCalendar ID="dtFrom" runat="server" /></td></tr>
      <tr><td><asp:Label ID="Label2" runat="server" Text="To" /></td><td><uc:PopupCalendar ID="dtTo" runat="server" /></td></tr>
    </table>
    <asp:CustomValidator ID="valDates" runat="server" Enabled="false" Display="Dynamic" ErrorMessage="Please enter both dates." OnServerValidate="valDates_ServerValidate" />
    <asp:CustomValidator ID="valDates2" runat="server" Enabled="false" Display="Dynamic" ErrorMessage="The From date must not be after the To date." OnServerValidate="valDates2_ServerValidate" />
    <p><asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
      <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></p>
  </form>
</body>
</html>
