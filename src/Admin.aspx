<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.Pages.Admin" %>
<html>
<head><title>Crew Web - Session administration</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="Header1" runat="server" />
    <h3><asp:Label ID="Label1" runat="server" Text="Sessions" /></h3>
    <asp:DataGrid ID="grdSessionsInfo" runat="server" AutoGenerateColumns="false">
      <Columns>
        <asp:TemplateColumn HeaderText="Select">
          <ItemTemplate><asp:CheckBox ID="cbSelected" runat="server" Checked='<%# Eval("Selected") %>' /><asp:Label ID="lbSessionID" runat="server" Text='<%# Eval("SessionID") %>' /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:BoundColumn DataField="UserName" HeaderText="User" />
        <asp:BoundColumn DataField="StatusString" HeaderText="Status" />
        <asp:BoundColumn DataField="SessionStartTimeString" HeaderText="Started" />
        <asp:BoundColumn DataField="LastUserActivityTimeString" HeaderText="Last activity" />
      </Columns>
    </asp:DataGrid>
    <p><asp:Label ID="lbInformation" runat="server" ForeColor="Red" /></p>
    <p><asp:Button ID="butSelectAll" runat="server" Text="Select all" OnClick="butSelectAll_Click" />
      <asp:Button ID="butRefresh" runat="server" Text="Refresh" OnClick="butRefresh_Click" />
      <asp:Button ID="btnRefreshCache" runat="server" Text="Refresh cache" OnClick="btnRefreshCache_Click" /></p>
    <p><asp:Label ID="Label4" runat="server" Text="Message" /> <asp:TextBox ID="txtMessage" runat="server" Columns="60" />
      <asp:Button ID="butBroadcast" runat="server" Text="Broadcast" OnClick="butBroadcast_Click" /></p>
    <p><asp:Label ID="Label3" runat="server" Text="Shutdown timeout (minutes)" /> <asp:TextBox ID="txtShutdownTimeout" runat="server" Columns="4" />
      <asp:Button ID="butShutdown" runat="server" Text="Shutdown" OnClick="butShutdown_Click" />
      <asp:Button ID="butAbortShutdown" runat="server" Text="Abort shutdown" OnClick="butAbortShutdown_Click" /></p>
    <p><asp:Label ID="Label5" runat="server" Text="Application" />
      <asp:Button ID="butBlockCW" runat="server" Text="Block" OnClick="butBlockCW_Click" />
      <asp:Button ID="butUnblockCW" runat="server" Text="Unblock" OnClick="butUnblockCW_Click" /></p>
    <p><asp:Label ID="Label6" runat="server" Text="Session timeout" /> <asp:Button ID="butSetSessionTimout" runat="server" Text="Set" />
      <asp:Label ID="Label7" runat="server" /></p>
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
