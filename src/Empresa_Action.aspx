<%@ Page Title="Empresa" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Empresa_Action.aspx.cs" Inherits="Torrinia.Empresa_Action" %>
<asp:Content ID="cntEmpresaAction" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Empresa</h1>
            <asp:HiddenField ID="hfCodEmpr" runat="server" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p>
                CNPJ <asp:TextBox ID="txtCpfCnpj" runat="server" />
                Razão social <asp:TextBox ID="txtRazaoSocial" runat="server" />
                Nome fantasia <asp:TextBox ID="txtNomeFantasia" runat="server" />
                Inscrição estadual <asp:TextBox ID="txtInscricaoEstadual" runat="server" />
            </p>
            <p>
                Telefone <asp:TextBox ID="txtTelefone" runat="server" />
                Quantidade de usuários <asp:TextBox ID="txtQtdUsuarios" runat="server" />
                E-mail <asp:TextBox ID="txtEmail" runat="server" ReadOnly="true" />
                Preço padrão por km <asp:TextBox ID="txtprecoPadraoKm" runat="server" />
                Ativa
                <asp:DropDownList ID="ddlEmpresaAtivo" runat="server">
                    <asp:ListItem Value="1" Text="Sim" />
                    <asp:ListItem Value="0" Text="Não" />
                </asp:DropDownList>
            </p>
            <p>
                <asp:CheckBox ID="ckbMatriz" runat="server" Text="Filial" />
                <asp:CheckBox ID="ckbEmpresaAtual" runat="server" Text="Da empresa atual" />
                <asp:Panel ID="pnlEmpresaMatriz" runat="server" Visible="false">
                    Matriz
                    <asp:DropDownList ID="ddlEmpresaMatriz" runat="server">
                        <asp:ListItem Value="0" Text="Selecione" />
                    </asp:DropDownList>
                </asp:Panel>
                Data de cadastro <asp:TextBox ID="txtDataCadastro" runat="server" ReadOnly="true" />
            </p>
            <h2>Endereço</h2>
            <p>
                Logradouro <asp:TextBox ID="txtLogradouro" runat="server" />
                CEP <asp:TextBox ID="txtCep" runat="server" />
                Número <asp:TextBox ID="txtNumero" runat="server" />
                Complemento <asp:TextBox ID="txtComplemento" runat="server" />
                Bairro <asp:TextBox ID="txtBairro" runat="server" />
                Cidade <asp:TextBox ID="txtCidade" runat="server" />
                UF <asp:TextBox ID="txtUf" runat="server" MaxLength="2" />
            </p>
            <asp:Panel ID="pnlEmail" runat="server">
                <h2>E-mail</h2>
                Servidor SMTP <asp:TextBox ID="txtServidorSmtp" runat="server" />
                Porta <asp:TextBox ID="txtPorta" runat="server" />
                <asp:CheckBox ID="chkHabilitaSsl" runat="server" Text="SSL" />
                Usuário <asp:TextBox ID="txtUsuarioAutenticacao" runat="server" />
                Senha <asp:TextBox ID="txtSenhaAutenticacao" runat="server" />
                <asp:Button ID="btnTesteEmail" runat="server" Text="Testar e-mail" OnClick="btnTesteEmail_Click" />
            </asp:Panel>
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
