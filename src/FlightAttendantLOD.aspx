<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.FlightAttendantLOD" %>
<html>
<head><title>Crew Web - Flight Attendant Lead</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <p><asp:Label ID="lblPeriod" runat="server" Text="Bid period:" />
      <dal:DropDownList ID="lstBidPeriods" runat="server" AutoPostBack="true" OnSelectedIndexChanged="lstBidPeriods_SelectedIndexChanged" /></p>
    <p><asp:Label ID="lblMessage" runat="server" Text="You have no pairings in this bid period." /></p>
    <asp:Label ID="lblPairings" runat="server" Text="Pairings" />
    <dal:DataGrid ID="dgPairings" runat="server" AutoGenerateColumns="false" DataSource="<%# dsFlightAttendantLOD.t_pairings %>"
      SelectedItemStyle-Font-Bold="true" OnSelectedIndexChanged="dgPairings_SelectedIndexChanged">
      <Columns>
        <asp:ButtonColumn CommandName="Select" Text="Select" />
        <asp:BoundColumn DataField="prg_number_s" HeaderText="Pairing" />
        <asp:BoundColumn DataField="prg_date_d" HeaderText="Start" DataFormatString="{0:MM/dd/yyyy HH:mm}" />
        <asp:BoundColumn DataField="prg_end_d" HeaderText="End" DataFormatString="{0:MM/dd/yyyy HH:mm}" />
      </Columns>
    </dal:DataGrid>
    <asp:Label ID="lblFlights" runat="server" Text="Flights" />
    <dal:DataGrid ID="dgFlights" runat="server" AutoGenerateColumns="false" DataSource="<%# dtvFlights %>">
      <Columns>
        <asp:BoundColumn DataField="fli_leg_nr_i" HeaderText="Leg" />
        <asp:BoundColumn DataField="fli_number_s" HeaderText="Flight" />
        <asp:BoundColumn DataField="fli_dept_city_s" HeaderText="From" />
        <asp:BoundColumn DataField="fli_arr_city_s" HeaderText="To" />
        <asp:BoundColumn DataField="fli_dept_time_d" HeaderText="Departure" DataFormatString="{0:MM/dd/yyyy HH:mm}" />
        <asp:TemplateColumn>
          <HeaderTemplate><asp:Button ID="btnLODForAllFlights" runat="server" Text="LOD for all flights" CommandName="LODForAllFlights" /></HeaderTemplate>
          <ItemTemplate><asp:CheckBox ID="chkLODForFlight" runat="server" Checked='<%# Eval("fli_lead_b") %>' Enabled='<%# Eval("fli_can_be_lead_b") %>' /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </dal:DataGrid>
    <p><asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
      <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></p>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
