<%@ Page Title="Tarefa" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Tarefa_Action.aspx.cs" Inherits="Torrinia.Tarefa_Action" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Tarefa</h1>
            <asp:HiddenField ID="hfCodDepesaKm" runat="server" />
            <asp:HiddenField ID="hfQtdKm" runat="server" />
            <asp:HiddenField ID="hfCodFunc" runat="server" />
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p><asp:Label runat="server" AssociatedControlID="txtDescricao" Text="Descrição" /> <asp:TextBox ID="txtDescricao" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="ddlCliente" Text="Cliente" /> <asp:DropDownList ID="ddlCliente" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="ddlTarefaAtiva" Text="Ativa" />
                <asp:DropDownList ID="ddlTarefaAtiva" runat="server">
                    <asp:ListItem Value="1" Text="Sim" />
                    <asp:ListItem Value="0" Text="Não" />
                </asp:DropDownList></p>
            <p><asp:Label runat="server" AssociatedControlID="txtDataCadastro" Text="Data" />
                <asp:TextBox ID="txtDataCadastro" runat="server" AutoPostBack="true" OnTextChanged="txtDataCadastro_TextChanged" />
                <asp:DropDownList ID="ddlHora" runat="server" />:<asp:DropDownList ID="ddlMinuto" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtDataHoraCheckIn" Text="Check-in" /> <asp:TextBox ID="txtDataHoraCheckIn" runat="server" ReadOnly="true" Enabled="false" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtDatataHoraChekout" Text="Check-out" /> <asp:TextBox ID="txtDatataHoraChekout" runat="server" ReadOnly="true" Enabled="false" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtObservacao" Text="Observações" /> <asp:TextBox ID="txtObservacao" runat="server" TextMode="MultiLine" /></p>
            <p><asp:Label runat="server" AssociatedControlID="fileUpload" Text="Anexo" /> <asp:FileUpload ID="fileUpload" runat="server" /></p>
            <asp:Literal ID="literal" runat="server" />
            <asp:Panel ID="panelFotos" runat="server" />
            <p><asp:Label runat="server" AssociatedControlID="txtEmail" Text="E-mail da OS" /> <asp:TextBox ID="txtEmail" runat="server" /></p>
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
            <asp:Button ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
            <asp:Button ID="btnGerarOS" runat="server" Text="Gerar OS" OnClick="btnGerarOS_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
