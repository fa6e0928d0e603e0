<%@ Page Title="Motivo de tarefa" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="TarefaMotivo_Action.aspx.cs" Inherits="Torrinia.TarefaMotivo_Action" %>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Motivo de tarefa</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            <p><asp:Label runat="server" AssociatedControlID="txtDescricao" Text="Descrição" /> <asp:TextBox ID="txtDescricao" runat="server" /></p>
            <p><asp:Label ID="LabelAtivo" runat="server" AssociatedControlID="ddTarefaMotivoAtivo" Text="Ativo" />
                <asp:DropDownList ID="ddTarefaMotivoAtivo" runat="server">
                    <asp:ListItem Value="1" Text="Sim" />
                    <asp:ListItem Value="0" Text="Não" />
                </asp:DropDownList></p>
            <asp:Button ID="Button1" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
