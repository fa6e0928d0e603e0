<%@ Page Title="Perfis" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Perfils.aspx.cs" Inherits="Torrinia.Perfils" %>
<asp:Content ID="cntPerfils" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Perfis</h1>
            <asp:TextBox ID="txtPesquisar" runat="server" />
            <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:GridView ID="grdPerfils" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowDeleting="grdPerfils_RowDeleting" OnPageIndexChanging="grdPerfils_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="CodPerfil" HeaderText="Código" />
                    <asp:BoundField DataField="NomPerfil" HeaderText="Perfil" />
                    <asp:BoundField DataField="DtHrCadPerfil" HeaderText="Cadastro" DataFormatString="{0:dd/MM/yyyy}" />
                    <asp:TemplateField HeaderText="Ativo">
                        <ItemTemplate><%# (int)Eval("FlagAtivoPerfil") == 1 ? "Sim" : "Não" %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                CommandArgument='<%# Eval("CodPerfil") %>' OnClick="btnAlterar_Click" />
                            <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                CommandName="Delete" CommandArgument='<%# Eval("CodPerfil") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
