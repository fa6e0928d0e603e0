<%@ Page Title="Relatório de tarefas" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="RelatorioTarefa_Action.aspx.cs" Inherits="Torrinia.RelatorioTarefa_Action" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Relatório de tarefas</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:HiddenField ID="hfDataInicial" runat="server" />
            <asp:HiddenField ID="hfDataFinal" runat="server" />
            <asp:HiddenField ID="hfCodEmpr" runat="server" />
            <asp:HiddenField ID="hfCodFunc" runat="server" />
            <asp:HiddenField ID="hfCodCli" runat="server" />
            <asp:HiddenField ID="hfStatus" runat="server" />
            <asp:Panel ID="pnlRelatorio" runat="server"><asp:Literal ID="ltlHtml" runat="server" /></asp:Panel>
            <asp:Button ID="btnExportarExcel" runat="server" Text="Exportar Excel" OnClick="btnExportarExcel_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
