<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.ReqGroupEmpConsentsInfo" %>
<html>
<head><title>Crew Web - Request group decisions</title></head>
<body>
  <form id="Form1" runat="server">
    <table>
      <tr><td><asp:Label ID="Label1" runat="server" Text="Request group" /></td><td><asp:Label ID="Label2" runat="server" Text='<%# dtvRequestGroup[0]["reqg_id"] %>' /></td></tr>
      <tr><td><asp:Label ID="Label8" runat="server" Text="Status" /></td><td><asp:Label ID="Label7" runat="server" Text='<%# dtvRequestGroup[0]["reqg_status_desc_s"] %>' /></td></tr>
      <tr><td><asp:Label ID="Label3" runat="server" Text="Created" /></td><td><asp:Label ID="Label4" runat="server" Text='<%# String.Format("{0:MM/dd/yyyy HH:mm}", dtvRequestGroup[0]["reqg_created_d"]) %>' /></td></tr>
      <tr><td><asp:Label ID="Label9" runat="server" Text="Expires" /></td><td><asp:Label ID="Label10" runat="server" Text='<%# String.Format("{0:MM/dd/yyyy HH:mm}", dtvRequestGroup[0]["reqg_expired_d"]) %>' /></td></tr>
      <tr><td><asp:Label ID="Label5" runat="server" Text="Crew member comments" /></td><td><asp:Label ID="Label6" runat="server" Text='<%# dtvRequestGroup[0]["reqg_crew_comments_s"] %>' /></td></tr>
      <tr><td><asp:Label ID="Label11" runat="server" Text="Scheduler comments" /></td><td><asp:Label ID="Label12" runat="server" Text='<%# dtvRequestGroup[0]["reqg_scheduler_comments_s"] %>' /></td></tr>
    </table>
    <dal:DataGrid ID="dgDecisions" runat="server" AutoGenerateColumns="false" DataSource='<%# dtvDecisions %>' OnSelectedIndexChanged="dgDecisions_SelectedIndexChanged">
      <Columns>
        <asp:BoundColumn DataField="reqd_emp_name_s" HeaderText="Crew member" />
        <asp:BoundColumn DataField="reqd_consent_b" HeaderText="Consent" />
        <asp:BoundColumn DataField="reqd_acknowledge_b" HeaderText="Acknowledged" />
      </Columns>
    </dal:DataGrid>
  </form>
</body>
</html>
