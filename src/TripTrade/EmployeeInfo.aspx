<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.EmployeeInfo" %>
<html>
<head><title>Crew Web - Employee information</title></head>
<body>
  <form id="Form1" runat="server">
    <asp:Label ID="lbErrorMessage" runat="server" ForeColor="Red" />
    <asp:DataList ID="lstEmployeeData" runat="server" DataSource='<%# dsEmpInfo.t_tt_employees %>'>
      <ItemTemplate>
        <b><%# Eval("emp_first_name_s") %> <%# Eval("emp_last_name_s") %></b> (<%# Eval("emp_id") %>)<br />
        Base: <%# Eval("emp_base_s") %>, equipment: <%# Eval("emp_equipment_s") %>, position: <%# Eval("emp_position_s") %>, company: <%# Eval("emp_company_s") %>
      </ItemTemplate>
    </asp:DataList>
    <p><asp:Label ID="Label15" runat="server" Text="Qualifications" Font-Bold="true" /></p>
    <dal:DataGrid ID="dgQualifications" runat="server" AutoGenerateColumns="false" DataSource='<%# dsEmpInfo.t_tt_qualifications %>'>
      <Columns>
        <asp:BoundColumn DataField="qual_code_s" HeaderText="Code" />
        <asp:BoundColumn DataField="qual_description_s" HeaderText="Description" />
        <asp:BoundColumn DataField="qual_expiry_d" HeaderText="Expires" DataFormatString="{0:MM/dd/yyyy}" />
      </Columns>
    </dal:DataGrid>
    <p><asp:Label ID="Label16" runat="server" Text="Contact information" Font-Bold="true" /></p>
    <dal:DataGrid ID="dgContactInfo" runat="server" AutoGenerateColumns="false" DataSource='<%# dsEmpInfo.t_tt_contact_info %>'>
      <Columns>
        <asp:BoundColumn DataField="ci_type_s" HeaderText="Type" />
        <asp:BoundColumn DataField="ci_value_s" HeaderText="Contact" />
      </Columns>
    </dal:DataGrid>
    <p><asp:Button ID="btnClose" runat="server" Text="Close" /></p>
  </form>
</body>
</html>
