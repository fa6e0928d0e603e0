<%@ Page Title="Alterar senha" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="UsuarioAlterarSenha.aspx.cs" Inherits="Torrinia.UsuarioAlterarSenha" %>
<asp:Content ID="cntUsuarioAlterarSenha" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h2>Alterar senha</h2>
            <asp:HiddenField ID="hfCodUsu" runat="server" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p>Funcionário: <asp:Label ID="txtNomeFuncionario" runat="server" /></p>
            Nova senha:
            <asp:TextBox ID="txtNovaSenha" runat="server" TextMode="Password" />
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
