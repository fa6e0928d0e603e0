<%@ Page Title="Relatório de reembolsos" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="RelatorioReembolso.aspx.cs" Inherits="Torrinia.RelatorioReembolso" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Relatório de reembolsos</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:Panel ID="pnlFUncionario" runat="server"><p>Funcionário <asp:DropDownList ID="ddlFuncionario" runat="server" /></p></asp:Panel>
            <p>Data inicial <asp:TextBox ID="txtDataInicial" runat="server" /></p>
            <p>Data final <asp:TextBox ID="txtDataFinal" runat="server" /></p>
            <asp:Button ID="btnGerar" runat="server" Text="Gerar" OnClick="btnGerar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
