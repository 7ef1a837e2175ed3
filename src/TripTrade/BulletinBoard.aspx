<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.BulletinBoard" %>
<%@ Register TagPrefix="cbl" Namespace="dalbenor.Controls.CheckBoxList" Assembly="dalbenor" %>
<html>
<head><title>Crew Web - Bulletin board</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <dal:HorizontalMenu ID="HorizontalMenu1" runat="server" />
    <asp:Label ID="Label1" runat="server" Text="From" /> <uc:PopupCalendar ID="dtFrom" runat="server" />
    <asp:Label ID="Label2" runat="server" Text="To" /> <uc:PopupCalendar ID="dtTo" runat="server" />
    <asp:Label ID="lbTimeZoneDisplay" runat="server" /> <asp:Label ID="lbTimeZone" runat="server" />
    <cbl:CheckBoxList ID="lstBases" runat="server" />
    <cbl:CheckBoxList ID="lstEquipments" runat="server" />
    <cbl:CheckBoxList ID="lstPositions" runat="server" />
    <asp:Button ID="btnGetBBRequests" runat="server" Text="Get requests" OnClick="btnGetBBRequests_Click" />
    <dal:DataGrid ID="dgBBRequests" runat="server" AutoGenerateColumns="false" AllowSorting="true">
      <Columns>
        <asp:TemplateColumn><ItemTemplate><asp:Button ID="btnEditBBRequest" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="bbr_id" HeaderText="Request" SortExpression="bbr_id" />
        <asp:TemplateColumn HeaderText="Status"><ItemTemplate><asp:Label ID="lbStatusDesc" runat="server" /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="bbr_emp_id" HeaderText="Employee" />
        <asp:BoundColumn DataField="bbr_emp_first_name_s" HeaderText="First name" />
        <asp:BoundColumn DataField="bbr_emp_last_name_s" HeaderText="Last name" />
      </Columns>
    </dal:DataGrid>
    <input type="hidden" id="edtBBDetailsWindowResult" runat="server" />
    <asp:Button ID="btnAddBBRequest" runat="server" Text="Add" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnRollback" runat="server" Text="Rollback" OnClick="btnRollback_Click" />
    <uc:Footer ID="footer" runat="server" />
  </form>
</body>
</html>
