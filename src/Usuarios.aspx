<%@ Page Title="Usuários" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Usuarios.aspx.cs" Inherits="Torrinia.Usuarios" %>
<asp:Content ID="cntUsuarios" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h2>Usuários</h2>
            <asp:TextBox ID="txtPesquisar" runat="server" />
            <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:GridView ID="grdUsuarios" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowDeleting="grdUsuarios_RowDeleting" OnPageIndexChanging="grdUsuarios_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="NomeFunc" HeaderText="Nome" />
                    <asp:TemplateField HeaderText="Cargo"><ItemTemplate><%# Eval("Cargo.NomeCargo") %></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Perfil"><ItemTemplate><%# Eval("Usuario.Perfil.NomPerfil") %></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="E-mail"><ItemTemplate><%# Eval("Usuario.LoginUsu") %></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="Tel1Func" HeaderText="Celular" />
                    <asp:BoundField DataField="CpfFunc" HeaderText="CPF" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:Label ID="lblCodUsu" runat="server" Visible="false" Text='<%# Eval("Usuario.CodUsu") %>' />
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                OnClick="btnAlterar_Click" CommandArgument='<%# Eval("CodFunc") %>' />
                            <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                CommandName="Delete" CommandArgument='<%# Eval("CodFunc") %>' />
                            <a href='UsuarioAlterarSenha.aspx?id=<%# Eval("Usuario.CodUsu") %>'>Alterar senha</a>
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
