<%@ Page Title="Início" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Home.aspx.cs" Inherits="Torrinia.Home" %>
<asp:Content ID="cntHome" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <h1>Torrinia</h1>
</asp:Content>
