<%@ Page Language="C#" AutoEventWireup="true" Inherits="dalbenor.Redirections" %>
