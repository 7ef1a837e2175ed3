<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.ChangeRequestsList" %>
<html>
<head><title>Crew Web - Change requests</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <asp:Label ID="Label1" runat="server" Text="Request groups" />
    <dal:DataGrid ID="dgReqGroups" runat="server" AutoGenerateColumns="false" OnSelectedIndexChanged="dgReqGroups_SelectedIndexChanged">
      <Columns>
        <asp:ButtonColumn CommandName="Select" Text="Select" />
        <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkConsent" runat="server" /></ItemTemplate></asp:TemplateColumn>
        <asp:TemplateColumn><HeaderTemplate><asp:Button ID="btnAcknowledge" runat="server" Text="Acknowledge all" CommandName="AcknowledgeAll" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkAcknowledge" runat="server" /></ItemTemplate></asp:TemplateColumn>
      </Columns>
    </dal:DataGrid>
    <asp:Label ID="Label2" runat="server" Text="Requests" />
    <dal:DataGrid ID="dgRequests" runat="server" OnSelectedIndexChanged="dgRequests_SelectedIndexChanged" />
    <asp:DataList ID="lstSelectedReqData" runat="server" />
    <asp:Label ID="Label10" runat="server" Text="Crew member comment" /> <asp:TextBox ID="edtCrewMemberComment" runat="server" />
    <asp:Label ID="Label11" runat="server" Text="Scheduler comment" /> <asp:TextBox ID="edtSchedulerComment" runat="server" />
    <asp:Button ID="btnInactiveSelected" runat="server" Text="Inactivate selected" OnClick="btnInactiveSelected_Click" />
    <asp:Button ID="btnInactiveAll" runat="server" Text="Inactivate all" OnClick="btnInactiveAll_Click" />
    <asp:Button ID="btnShowConsentsInfo" runat="server" Text="Consents" OnClick="btnShowConsentsInfo_Click" />
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
