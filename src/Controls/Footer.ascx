<%@ Control Language="C#" AutoEventWireup="true" Inherits="dalbenor.Controls.Footer" %>
<div class="footer">
  <asp:Label ID="CopyrightLabel" runat="server" /> <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/ctwcmainmenu.aspx" Text="Crew Web" />
</div>
