<%@ Control Language="C#" AutoEventWireup="true" Inherits="dalbenor.Controls.Header" %>
<div class="header">
  <asp:Label ID="Label1" runat="server" Font-Bold="true" Text="Crew Web" />
  <asp:Label ID="Label2" runat="server" Text=" - " /><asp:Label ID="Label3" runat="server" Text="Airline crew services" />
  <asp:Label ID="Label4" runat="server" Text=" " /><asp:Label ID="Label5" runat="server" Text=" " />
  <asp:Label ID="lblUserInfo" runat="server" />
  <div class="headerlinks">
    <asp:HyperLink ID="HyperLinkHome" runat="server" Text="Home" /><span id="HomeFLiCASeparator" runat="server"> | </span><asp:HyperLink ID="HyperLinkFLiCA" runat="server" Text="FLiCA" /><span id="SignOutFLiCASeparator" runat="server"> | </span><asp:HyperLink ID="HyperLinkSignOut" runat="server" Text="Sign out" />
  </div>
  <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
</div>
