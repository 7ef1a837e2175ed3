<%@ Page Language="C#" AutoEventWireup="true" EnableViewState="false" EnableViewStateMac="false" Inherits="dalbenor.Pages.ctwcvalidate" %>
