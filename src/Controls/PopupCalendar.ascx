<%@ Control Language="C#" AutoEventWireup="true" Inherits="dalbenor.Controls.PopupCalendar" %>
<asp:TextBox ID="DayTextBox" runat="server" Columns="10" /><input id="btnDatePicker" type="button" value="..." runat="server" causesvalidation="false" onserverclick="btnDatePicker_ServerClick" />
