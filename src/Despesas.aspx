<%@ Page Title="Tipos de despesas" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Despesas.aspx.cs" Inherits="Torrinia.Despesas" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="vwDespesas" runat="server">
            <h1>Tipos de despesas</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:TextBox ID="txtPesquisar" runat="server" />
            <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
            <asp:GridView ID="grdDespesas" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowDeleting="grdDespesas_RowDeleting" OnPageIndexChanging="grdDespesas_PageIndexChanging">
                <Columns>
                    <asp:TemplateField HeaderText="Despesa">
                        <ItemTemplate><asp:Label ID="lblNomeDespesa" runat="server" Text='<%# Eval("NomeDespesa") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="FlagAtivoTipoDespesa" HeaderText="Ativo" />
                    <asp:BoundField DataField="DtHrCadTipoDespesa" HeaderText="Cadastro" DataFormatString="{0:dd/MM/yyyy}" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                CommandArgument='<%# Eval("CodTipoDespesa") %>' OnClick="btnAlterar_Click" />
                            <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                CommandName="Delete" CommandArgument='<%# Eval("CodTipoDespesa") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </asp:View>
    </asp:MultiView>
</asp:Content>
