<%@ Application Codebehind="Global.asax.cs" Inherits="Torrinia.Global" Language="C#" %>
