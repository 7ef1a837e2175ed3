<%@ Control Language="C#" AutoEventWireup="true" Inherits="dalbenor.MainMenu" %>
<asp:Repeater ID="PrimaryMenuRepeater" runat="server">
  <ItemTemplate>
    <div class="menuprimary"><b><%# Eval("Text") %></b>
      <ul>
        <asp:Repeater ID="SecondaryMenuRepeater" runat="server">
          <ItemTemplate><li><a href="<%# Eval("Url") %>"><%# Eval("Text") %></a></li></ItemTemplate>
        </asp:Repeater>
      </ul>
    </div>
  </ItemTemplate>
</asp:Repeater>
