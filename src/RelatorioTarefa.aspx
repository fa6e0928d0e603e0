<%@ Page Title="Relatório de tarefas" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="RelatorioTarefa.aspx.cs" Inherits="Torrinia.RelatorioTarefa" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Relatório de tarefas</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <asp:Panel ID="pnlFUncionario" runat="server"><p>Funcionário <asp:DropDownList ID="ddlFuncionario" runat="server" /></p></asp:Panel>
            <p>Cliente <asp:DropDownList ID="ddlClientes" runat="server" /></p>
            <p>Data inicial <asp:TextBox ID="txtDataInicial" runat="server" /></p>
            <p>Data final <asp:TextBox ID="txtDataFinal" runat="server" /></p>
            <asp:RadioButtonList ID="rblFinalizada" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0" Text="Em aberto" Selected="True" />
                <asp:ListItem Value="1" Text="Finalizadas" />
            </asp:RadioButtonList>
            <asp:Button ID="btnGerar" runat="server" Text="Gerar" OnClick="btnGerar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
