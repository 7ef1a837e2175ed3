<%@ Control Language="C#" AutoEventWireup="true" Inherits="dalbenor.Controls.PopupCalendar" %>
<asp:TextBox ID="DayTextBox" runat="server" Columns="10" /><input type="button" id="btnDatePicker" runat="server" value="..." onserverclick="btnDatePicker_ServerClick" />
