<%@ Page Title="Perfil" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Perfil_Action.aspx.cs" Inherits="Torrinia.Perfil_Action" %>
<asp:Content ID="cntPerfilAction" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Perfil</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            Nome <asp:TextBox ID="txtNomePerfil" runat="server" />
            Ativo
            <asp:DropDownList ID="ddlPerfilAtivo" runat="server">
                <asp:ListItem Value="1" Text="Sim" />
                <asp:ListItem Value="0" Text="Não" />
            </asp:DropDownList>
            Data de cadastro <asp:TextBox ID="txtDataCadastro" runat="server" ReadOnly="true" />
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
