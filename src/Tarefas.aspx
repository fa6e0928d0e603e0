<%@ Page Title="Tarefas" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Tarefas.aspx.cs" Inherits="Torrinia.Tarefas" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Tarefas</h1>
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
            <asp:Panel ID="pnlBuscaPerfil" runat="server">
                <asp:Label runat="server" AssociatedControlID="ddlPerfil" Text="Funcionário" />
                <asp:DropDownList ID="ddlPerfil" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPerfil_SelectedIndexChanged" />
            </asp:Panel>
            <asp:Literal ID="ltlCalendario" runat="server" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
