<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.ctw4130" %>
<html>
<head><title>Crew Web - Flight Locator</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <table>
      <tr><td>Flight number</td><td><asp:TextBox ID="txtFltNo" runat="server" /></td></tr>
      <tr><td>Departure date</td><td><uc:PopupCalendar ID="dtDeptDate" runat="server" /></td></tr>
      <tr><td>Departure city</td><td><asp:TextBox ID="txtDeptCity" runat="server" /></td></tr>
      <tr><td>Arrival city</td><td><asp:TextBox ID="txtArrvCity" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></td></tr>
    </table>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
