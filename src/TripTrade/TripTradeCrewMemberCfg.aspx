<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.TripTrade.TripTradeCrewMemberCfg" %>
<html>
<head><title>Crew Web - Trip trade configuration</title></head>
<body>
  <form id="Form1" runat="server">
    <uc:Header ID="header" runat="server" />
    <dal:HorizontalMenu ID="mnuHorizontal" runat="server" />
    <asp:CheckBox ID="cbHidden" runat="server" Text="Hidden" />
    <asp:CheckBox ID="cbHideSeniority" runat="server" Text="Hide seniority" />
    <asp:CheckBox ID="cbHideEmail" runat="server" Text="Hide e-mail" />
    <asp:CheckBox ID="cbRestrictCalDays" runat="server" Text="Restrict calendar days" />
    <asp:CheckBox ID="cbRestrictDaysNo" runat="server" Text="Restrict number of days" />
    <asp:RadioButtonList ID="rbHidePhones" runat="server" DataTextField="DICT_SYMBOL_S" />
    <asp:Label ID="Label1" runat="server" Text="Request duration" /> <asp:TextBox ID="edtRequestDuration" runat="server" />
    <asp:RegularExpressionValidator ID="validDurationReqFormat" runat="server" ControlToValidate="edtRequestDuration" ValidationExpression="\d+(:\d\d)?" ErrorMessage="Use H:MM" />
    <asp:CustomValidator ID="validDurationReqMaxValue" runat="server" ControlToValidate="edtRequestDuration" ErrorMessage="Too long" />
    <dal:DataGrid ID="dgHiddenTimePeriods" runat="server" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <uc:Footer ID="Footer1" runat="server" />
  </form>
</body>
</html>
