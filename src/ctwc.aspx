<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.Pages.ctwc" %>
<html>
<head><title>Crew Web - Sign in</title></head>
<body>
  <form id="login_form" runat="server">
    <h2>Crew Web</h2>
    <table>
      <tr><td>User name</td><td><asp:TextBox ID="userName" runat="server" /></td></tr>
      <tr><td>Password</td><td><asp:TextBox ID="password" runat="server" TextMode="Password" /></td></tr>
      <tr><td></td><td><asp:Button ID="loginButton" runat="server" Text="Login" OnClick="loginButton_Click" /></td></tr>
    </table>
    <asp:Label ID="CopyRightLabel" runat="server" />
  </form>
</body>
</html>
