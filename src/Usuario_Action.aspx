<%@ Page Title="Usuário" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Usuario_Action.aspx.cs" Inherits="Torrinia.Usuario_Action" %>
<asp:Content ID="cntUsuario" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h2>Usuário</h2>
            <asp:HiddenField ID="hfCodUsu" runat="server" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p>
                Nome:
                <asp:TextBox ID="txtNomeFuncionario" runat="server" />
                CPF:
                <asp:TextBox ID="txtCpfCnpj" runat="server" />
                Celular:
                <asp:TextBox ID="txtCelular" runat="server" />
            </p>
            <p>
                Cargo:
                <asp:DropDownList ID="ddlCargo" runat="server" />
                Ativo:
                <asp:DropDownList ID="ddlAtivo" runat="server">
                    <asp:ListItem Value="1" Text="Sim" />
                    <asp:ListItem Value="0" Text="Não" />
                </asp:DropDownList>
                <asp:Panel ID="pnlDataCadastro" runat="server">
                    Data de cadastro:
                    <asp:TextBox ID="txtDataCadastro" runat="server" ReadOnly="true" />
                </asp:Panel>
                <asp:Panel ID="pnlCodEmpr" runat="server">
                    Empresa:
                    <asp:DropDownList ID="ddlEmpresa" runat="server" />
                </asp:Panel>
            </p>
            <p>
                E-mail (login):
                <asp:TextBox ID="txtEmail" runat="server" />
                Senha:
                <asp:TextBox ID="txtSenha" runat="server" TextMode="Password" />
                Perfil:
                <asp:DropDownList ID="ddlPergil" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPergil_SelectedIndexChanged" />
                <asp:Panel ID="pnlSupervisor" runat="server">
                    <asp:Label ID="lblSuperior" runat="server" AssociatedControlID="ddlSupervisor" Text="Superior" />
                    <asp:DropDownList ID="ddlSupervisor" runat="server">
                        <asp:ListItem Value="0" Text="Selecione" />
                    </asp:DropDownList>
                </asp:Panel>
            </p>
            <p>
                Endereço inicial:
                <asp:TextBox ID="txtLogradouroInicial" runat="server" />
                Latitude:
                <asp:TextBox ID="txtLatitudeIni" runat="server" />
                Longitude:
                <asp:TextBox ID="txtLongitudeIni" runat="server" />
            </p>
            <p>
                Endereço final:
                <asp:TextBox ID="txtLogradouroFim" runat="server" />
                Latitude:
                <asp:TextBox ID="txtLatitudeFim" runat="server" />
                Longitude:
                <asp:TextBox ID="txtLongitudeFim" runat="server" />
            </p>
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
