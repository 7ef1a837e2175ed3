<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.ctw4130report" %>
<html>
<head><title>Crew Web - Flight Crew Report</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <p>Flight <asp:Label ID="lblFlightNo" runat="server" /> on <asp:Label ID="lblDeptDate" runat="server" />,
      <asp:Label ID="lblDeptCity" runat="server" /> - <asp:Label ID="lblArrvCity" runat="server" /></p>
    <asp:DataGrid ID="dgFlightCrew" runat="server" AllowSorting="true" AutoGenerateColumns="false"
      DataSource="<%# dsFlightCrew.t_flight_crew.DefaultView %>" OnDataBinding="dgFlightCrew_DataBinding">
      <Columns>
        <asp:BoundColumn DataField="crew_name_s" HeaderText="Name" SortExpression="crew_name_s" />
        <asp:BoundColumn DataField="crew_emp_id" HeaderText="Employee" SortExpression="crew_emp_id" />
        <asp:BoundColumn DataField="crew_position_s" HeaderText="Position" SortExpression="crew_position_s" />
        <asp:BoundColumn DataField="crew_base_s" HeaderText="Base" SortExpression="crew_base_s" />
        <asp:BoundColumn DataField="crew_lead_b" HeaderText="Lead" SortExpression="crew_lead_b" />
      </Columns>
    </asp:DataGrid>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
