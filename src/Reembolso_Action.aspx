<%@ Page Title="Reembolso" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Reembolso_Action.aspx.cs" Inherits="Torrinia.Reembolso_Action" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Reembolso</h1>
            <asp:HiddenField ID="hfCodFunc" runat="server" />
            <asp:HiddenField ID="hfCodReembolso" runat="server" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:DropDownList ID="ddlTarefa" runat="server" Visible="false" />
            <asp:DropDownList ID="ddlCliente" runat="server" Visible="false" />
            <p>Despesa <asp:DropDownList ID="ddlDespesa" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDespesa_SelectedIndexChanged" /></p>
            <asp:Panel ID="pnlKilometragem" runat="server" Visible="false">
                <p>Preço por km <asp:TextBox ID="txtPrecoKilometragem" runat="server" ReadOnly="true" /></p>
                <p>Km <asp:TextBox ID="txtKilometragem" runat="server" AutoPostBack="true" OnTextChanged="txtKilometragem_TextChanged" />
                    <asp:Label ID="lblQtdKm" runat="server" /></p>
            </asp:Panel>
            <p>Valor <asp:TextBox ID="txtValorDespesa" runat="server" /></p>
            <p>Data <asp:TextBox ID="txtDataCadastro" runat="server" /></p>
            <p>Observação <asp:TextBox ID="txtObservacaoDespesa" runat="server" TextMode="MultiLine" /></p>
            <p>Autorizada
                <asp:DropDownList ID="ddlDespesaAtivo" runat="server">
                    <asp:ListItem Value="0" Text="Não" />
                    <asp:ListItem Value="1" Text="Sim" />
                </asp:DropDownList></p>
            <p>Paga
                <asp:DropDownList ID="cmbPago" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbPago_SelectedIndexChanged">
                    <asp:ListItem Value="0" Text="Não" />
                    <asp:ListItem Value="1" Text="Sim" />
                </asp:DropDownList>
                <asp:Label ID="lblDataPago" runat="server" /></p>
            <p>Histórico <asp:TextBox ID="txtLogs" runat="server" TextMode="MultiLine" ReadOnly="true" /></p>
            <asp:Panel ID="pnlUpload" runat="server">
                <asp:FileUpload ID="fuArquivo" runat="server" />
                <asp:Button ID="btnInserirAnexo" runat="server" Text="Inserir anexo" OnClick="btnInserirAnexo_Click" />
            </asp:Panel>
            <asp:Panel ID="pnlImagem" runat="server">
                <asp:Literal ID="literal" runat="server" />
                <asp:Panel ID="panelFotos" runat="server" />
            </asp:Panel>
            <asp:Button ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
