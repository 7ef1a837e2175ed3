<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.BulletinBoardDetails" %>
<html>
<head><title>Crew Web - Bulletin board request</title></head>
<body>
  <form id="Form1" runat="server">
    <asp:TextBox ID="TextBox1" runat="server" Visible="false" />
    <table>
      <tr><td colspan="2"><asp:Label ID="lbRequestId" runat="server" Font-Bold="true" Text='<%# "Request " + dtvBBRequestToEdit[0]["bbr_id"] %>' /></td></tr>
      <tr><td><asp:Label ID="lbEmpId" runat="server" Text="Employee id" /></td><td><asp:Label ID="lbEmpIdData" runat="server" Text='<%# dtvBBRequestToEdit[0]["bbr_emp_id"] %>' /></td></tr>
      <tr><td><asp:Label ID="lbEmpFName" runat="server" Text="First name" /></td><td><asp:Label ID="lbEmpFNameData" runat="server" Text='<%# dtvBBRequestToEdit[0]["bbr_emp_first_name_s"] %>' /></td></tr>
      <tr><td><asp:Label ID="lbEmpLName" runat="server" Text="Last name" /></td><td><asp:Label ID="lbEmpLNameData" runat="server" Text='<%# dtvBBRequestToEdit[0]["bbr_emp_last_name_s"] %>' /></td></tr>
      <tr><td><asp:Label ID="lbInactivatedDate" runat="server" Text="Inactive after" /></td><td><asp:Label ID="lbExpireDate" runat="server" Text='<%# String.Format("{0:MM/dd/yyyy}", dtvBBRequestToEdit[0]["bbr_expire_d"]) %>' /></td></tr>
      <tr><td>Status</td><td><asp:RadioButtonList ID="rbStatus" runat="server" RepeatDirection="Horizontal" DataSource='<%# dsDictBBStatuses.t_dictionary %>'
        DataTextField="DICT_DESCRIPTION_S" DataValueField="DICT_SYMBOL_S" SelectedValue='<%# dtvBBRequestToEdit[0]["bbr_status_symbol_s"] %>' /></td></tr>
      <tr><td>Consent</td><td><asp:CheckBox ID="chkConsented" runat="server" Checked='<%# (bool)dtvBBRequestToEdit[0]["bbr_consent_b"] %>' />
        <asp:Label ID="lbEmpIdConsented" runat="server" Text='<%# dtvBBRequestToEdit[0]["bbr_emp_id_consent"] %>' /></td></tr>
      <tr><td>Comments</td><td><asp:TextBox ID="edtComments" runat="server" TextMode="MultiLine" Text='<%# dtvBBRequestToEdit[0]["bbr_comments_s"] %>' /></td></tr>
    </table>
    <asp:Label ID="lbModifiedBy" runat="server" Text='<%# "Last modified by " + dtvBBRequestToEdit[0]["bbr_audit_mod_user_i"] %>' />
    <dal:DataGrid ID="dgActivities" runat="server" AutoGenerateColumns="false" DataSource='<%# dtvBBRequestActivities %>'>
      <Columns>
        <asp:ButtonColumn CommandName="Delete" Text="Delete" />
        <asp:BoundColumn DataField="act_pairing_number_s" HeaderText="Pairing" />
        <asp:BoundColumn DataField="act_start_time_d" HeaderText="Start" DataFormatString="{0:MM/dd/yyyy HH:mm}" />
        <asp:BoundColumn DataField="act_pairing_position_s" HeaderText="Position" />
      </Columns>
    </dal:DataGrid>
    <asp:Button ID="btnAddActivity" runat="server" Text="Add activity" OnClick="btnAddActivity_Click" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
  </form>
</body>
</html>
