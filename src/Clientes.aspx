<%@ Page Title="Clientes" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Clientes.aspx.cs" Inherits="Torrinia.Clientes" EnableEventValidation="false" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="vwClientes" runat="server">
            <h1>Clientes</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:TextBox ID="txtPesquisar" runat="server" />
            <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
            <asp:Button ID="btnExportarExcel" runat="server" Text="Exportar Excel" OnClick="btnExportarExcel_Click" />
            <asp:GridView ID="grdClientes" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowDeleting="grdClientes_RowDeleting" OnPageIndexChanging="grdClientes_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="NReduzCli" HeaderText="Nome fantasia" />
                    <asp:BoundField DataField="RazaoCli" HeaderText="Razão social" />
                    <asp:BoundField DataField="CgcCpfCli" HeaderText="CPF/CNPJ" />
                    <asp:BoundField DataField="BairroEnd" HeaderText="Bairro" />
                    <asp:BoundField DataField="CidadeEnd" HeaderText="Cidade" />
                    <asp:BoundField DataField="CodUf" HeaderText="UF" />
                    <asp:BoundField DataField="Cep" HeaderText="CEP" />
                    <asp:BoundField DataField="Tel1Cli" HeaderText="Telefone" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                CommandArgument='<%# Eval("CodCli") %>' OnClick="btnAlterar_Click" />
                            <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                CommandName="Delete" CommandArgument='<%# Eval("CodCli") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </asp:View>
    </asp:MultiView>
</asp:Content>
