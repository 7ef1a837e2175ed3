<%@ Page Language="C#" AutoEventWireup="false" Inherits="dalbenor.Pages.ctwcmainmenu" %>
<%@ Register TagPrefix="uc" TagName="MainMenu" Src="MainMenu.ascx" %>
<html>
<head><title>Crew Web - Main menu</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="Header1" runat="server" />
    <uc:MainMenu ID="mainMenu" runat="server" />
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
