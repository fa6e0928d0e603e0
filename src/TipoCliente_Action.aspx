<%@ Page Title="Tipo de cliente" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="TipoCliente_Action.aspx.cs" Inherits="Torrinia.TipoCliente_Action" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Tipo de cliente</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p><asp:Label runat="server" AssociatedControlID="txtTipoCliente" Text="Tipo de cliente" /> <asp:TextBox ID="txtTipoCliente" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="ddlTpoClienteAtivo" Text="Ativo" />
                <asp:DropDownList ID="ddlTpoClienteAtivo" runat="server">
                    <asp:ListItem Value="1" Text="Sim" />
                    <asp:ListItem Value="0" Text="Não" />
                </asp:DropDownList></p>
            <p><asp:Label runat="server" AssociatedControlID="txtDataCadastro" Text="Data de cadastro" /> <asp:TextBox ID="txtDataCadastro" runat="server" ReadOnly="true" /></p>
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
