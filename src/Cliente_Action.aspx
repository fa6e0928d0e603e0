<%@ Page Title="Cliente" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Cliente_Action.aspx.cs" Inherits="Torrinia.Cliente_Action" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="vwCliente" runat="server">
            <h1>Cliente</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p><asp:Label runat="server" AssociatedControlID="txtRazaoSocial" Text="Razão social" /> <asp:TextBox ID="txtRazaoSocial" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtNomeFantasia" Text="Nome fantasia" /> <asp:TextBox ID="txtNomeFantasia" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtCpfCnpj" Text="CPF/CNPJ" /> <asp:TextBox ID="txtCpfCnpj" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtInscricaoEstadual" Text="Inscrição estadual" /> <asp:TextBox ID="txtInscricaoEstadual" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtCep" Text="CEP" /> <asp:TextBox ID="txtCep" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtLogradouro" Text="Logradouro" /> <asp:TextBox ID="txtLogradouro" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtNumero" Text="Número" /> <asp:TextBox ID="txtNumero" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtComplemento" Text="Complemento" /> <asp:TextBox ID="txtComplemento" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtBairro" Text="Bairro" /> <asp:TextBox ID="txtBairro" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtCidade" Text="Cidade" /> <asp:TextBox ID="txtCidade" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtUf" Text="UF" /> <asp:TextBox ID="txtUf" runat="server" MaxLength="2" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtTelefone" Text="Telefone" /> <asp:TextBox ID="txtTelefone" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtEmail" Text="E-mail" /> <asp:TextBox ID="txtEmail" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtLatitude" Text="Latitude" /> <asp:TextBox ID="txtLatitude" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtLongitude" Text="Longitude" /> <asp:TextBox ID="txtLongitude" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="ddlFuncionario" Text="Funcionário responsável" /> <asp:DropDownList ID="ddlFuncionario" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="ddlClienteAtivo" Text="Ativo" />
                <asp:DropDownList ID="ddlClienteAtivo" runat="server">
                    <asp:ListItem Value="1" Text="Sim" />
                    <asp:ListItem Value="0" Text="Não" />
                </asp:DropDownList></p>
            <p><asp:Label runat="server" AssociatedControlID="txtDataCadastro" Text="Data de cadastro" /> <asp:TextBox ID="txtDataCadastro" runat="server" ReadOnly="true" /></p>
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
