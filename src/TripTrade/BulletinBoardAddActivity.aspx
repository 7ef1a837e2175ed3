<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.BulletinBoardAddActivity" %>
<html>
<head><title>Crew Web - Add activity</title></head>
<body>
  <form id="Form1" runat="server">
    <asp:DropDownList ID="DropDownList1" runat="server" Visible="false" />
    <table>
      <tr><td><asp:Label ID="Label1" runat="server" Text="Bid period" /></td>
        <td><dal:DropDownList ID="lstBidPeriods" runat="server" AutoPostBack="true" OnSelectedIndexChanged="lstBidPeriods_SelectedIndexChanged" /></td></tr>
      <tr><td><asp:Label ID="Label2" runat="server" Text="Pairing" /></td>
        <td><asp:DropDownList ID="lstPairings" runat="server" />
          <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="lstPairings" ErrorMessage="Choose a pairing." /></td></tr>
    </table>
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
    <p><asp:Label ID="lbErrorMessage" runat="server" ForeColor="Red" /></p>
  </form>
</body>
</html>
