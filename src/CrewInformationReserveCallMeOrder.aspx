<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.CrewInformationReserveCallMeOrder" %>
<html>
<head><title>Crew Web - Reserve Call-Me Order</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="PageHeader" runat="server" />
    <dal:HorizontalMenu ID="HorizontalMenu" runat="server" Caption="Reserve Call-Me Order" />
    <asp:RadioButtonList ID="rbReserveCallMeOrder" runat="server" DataSource="<%# dsDictRerveCallMeOrder.t_dictionary %>"
      DataTextField="DICT_DESCRIPTION_S" DataValueField="DICT_SYMBOL_S" SelectedValue="<%# dsEmployeeInfo.t_tt_employees[0].emp_reserve_call_me_status_s %>" />
    <asp:Button ID="Submit" runat="server" Text="Submit" OnClick="Submit_Click" />
    <uc:Footer ID="PageFooter" runat="server" />
  </form>
</body>
</html>
