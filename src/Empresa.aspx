<%@ Page Title="Empresas" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Empresa.aspx.cs" Inherits="Torrinia.Empresa" %>
<asp:Content ID="cntEmpresa" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Empresas</h1>
            <asp:TextBox ID="txtPesquisar" runat="server" />
            <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:GridView ID="grdEmpresa" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowDeleting="grdEmpresa_RowDeleting" OnPageIndexChanging="grdEmpresa_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="NReduzEmpr" HeaderText="Nome fantasia" />
                    <asp:BoundField DataField="RazaoEmpr" HeaderText="Razão social" />
                    <asp:BoundField DataField="CnpjEmpr" HeaderText="CNPJ" />
                    <asp:BoundField DataField="CidadeEndEmpr" HeaderText="Cidade" />
                    <asp:BoundField DataField="CodUFEmpr" HeaderText="UF" />
                    <asp:BoundField DataField="Tel1Empr" HeaderText="Telefone" />
                    <asp:BoundField DataField="QtdUsers" HeaderText="Usuários" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                CommandArgument='<%# Eval("CodEmpr") %>' OnClick="btnAlterar_Click" />
                            <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                CommandName="Delete" CommandArgument='<%# Eval("CodEmpr") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
