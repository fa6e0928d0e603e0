<%@ Page Title="Cargos" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Cargo.aspx.cs" Inherits="Torrinia.Cargo" %>
<asp:Content ID="cntCargo" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:UpdatePanel ID="upCargo" runat="server">
        <ContentTemplate>
            <asp:MultiView ID="multiview" runat="server">
                <asp:View ID="view" runat="server">
                    <h1>Cargos</h1>
                    <asp:TextBox ID="txtPesquisar" runat="server" />
                    <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
                    <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
                    <asp:GridView ID="grdCargos" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                        OnRowDeleting="grdCargos_RowDeleting" OnPageIndexChanging="grdCargos_PageIndexChanging">
                        <Columns>
                            <asp:BoundField DataField="NomeCargo" HeaderText="Cargo" />
                            <asp:TemplateField HeaderText="Ativo">
                                <ItemTemplate><%# (int)Eval("CargoAtivo") == 1 ? "Sim" : "Não" %></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Possui supervisor">
                                <ItemTemplate><%# (int)Eval("PossuiSupervisor") == 1 ? "Sim" : "Não" %></ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="DtHrCadCargo" HeaderText="Cadastro" DataFormatString="{0:dd/MM/yyyy}" />
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                        CommandArgument='<%# Eval("CodCargo") %>' OnClick="btnAlterar_Click" />
                                    <asp:ImageButton ID="imgDeletar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Excluir" ToolTip="Excluir"
                                        CommandName="Delete" CommandArgument='<%# Eval("CodCargo") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                    <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
                </asp:View>
            </asp:MultiView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
