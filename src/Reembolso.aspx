<%@ Page Title="Reembolsos" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Reembolso.aspx.cs" Inherits="Torrinia.Reembolso" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Reembolsos</h1>
            <asp:TextBox ID="txtPesquisar" runat="server" />
            <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:GridView ID="grdReembolsos" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowDeleting="grdReembolsos_RowDeleting" OnPageIndexChanging="grdReembolsos_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="DtHrCadReembolsoDespesa" HeaderText="Data" DataFormatString="{0:dd/MM/yyyy}" />
                    <asp:TemplateField HeaderText="Funcionário"><ItemTemplate><%# Eval("Funcionario.NomeFunc") %></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Despesa"><ItemTemplate><%# Eval("TipoDespesa.NomeDespesa") %></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="QtdKm" HeaderText="Km" DataFormatString="{0:n2}" />
                    <asp:BoundField DataField="ValorDespesa" HeaderText="Valor" DataFormatString="{0:n2}" />
                    <asp:BoundField DataField="FlagAutorizado" HeaderText="Autorizada" />
                    <asp:BoundField DataField="Pago" HeaderText="Paga" />
                    <asp:BoundField DataField="Observacao" HeaderText="Observação" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                CommandArgument='<%# Eval("CodReembolsoDespesa") %>' OnClick="btnAlterar_Click" />
                            <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                CommandName="Delete" CommandArgument='<%# Eval("CodReembolsoDespesa") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
