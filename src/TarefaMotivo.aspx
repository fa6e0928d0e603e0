<%@ Page Title="Motivos de tarefas" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="TarefaMotivo.aspx.cs" Inherits="Torrinia.TarefaMotivo" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Motivos de tarefas</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:Panel ID="Panel1" runat="server">
                <asp:Label ID="Label1" runat="server" AssociatedControlID="txtPesquisar" Text="Descrição" />
                <asp:TextBox ID="txtPesquisar" runat="server" />
                <asp:Button ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
                <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
            </asp:Panel>
            <asp:GridView ID="grdTarefaMotivo" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField DataField="Descricao" HeaderText="Descrição" />
                    <asp:BoundField DataField="Ativo" HeaderText="Ativo" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:ImageButton ID="btnAlterar" runat="server" ImageUrl="~/Imagens/blank.png" AlternateText="Alterar" ToolTip="Alterar"
                                CommandArgument='<%# Eval("CodTarefaMotivo") %>' OnClick="btnAlterar_Click" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </asp:View>
    </asp:MultiView>
</asp:Content>
