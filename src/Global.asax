<%@ Application Language="C#" Inherits="dalbenor.Global" %>
