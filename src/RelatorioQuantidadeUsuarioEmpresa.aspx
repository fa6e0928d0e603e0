<%@ Page Title="Usuários por empresa" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="RelatorioQuantidadeUsuarioEmpresa.aspx.cs" Inherits="Torrinia.RelatorioQuantidadeUsuarioEmpresa" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Usuários por empresa</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p>Empresa <asp:DropDownList ID="ddlEmpresa" runat="server" /></p>
            <p>Data inicial <asp:TextBox ID="txtDataInicial" runat="server" /></p>
            <p>Data final <asp:TextBox ID="txtDataFinal" runat="server" /></p>
            <asp:Button ID="btnGerar" runat="server" Text="Gerar" OnClick="btnGerar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
