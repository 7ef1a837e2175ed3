<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.HotelsInfo" %>
<html>
<head><title>Crew Web - Hotels</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <table id="TABLE1" runat="server">
      <tr><td><asp:Label ID="Label1" runat="server" Text="Time format:" /></td><td><asp:Label ID="lblTimeFormat" runat="server" /></td></tr>
      <tr><td><asp:Label ID="Label2" runat="server" Text="From:" /></td><td><uc:PopupCalendar ID="dtFrom" runat="server" /></td></tr>
      <tr><td><asp:Label ID="Label3" runat="server" Text="To:" /></td><td><uc:PopupCalendar ID="dtTo" runat="server" /></td></tr>
      <tr><td></td><td><asp:Button ID="btnGetHotelsInfo" runat="server" Text="Get hotels" OnClick="btnGetHotelsInfo_Click" />
        <asp:CustomValidator ID="valDates" runat="server" Enabled="false" ErrorMessage="The From date must not be after the To date." OnServerValidate="valDates_ServerValidate" /></td></tr>
    </table>
    <asp:Label ID="lblHotelsInfo" runat="server" />
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
