<%@ Page Title="Cargo" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="Cargo_Action.aspx.cs" Inherits="Torrinia.Cargo_Action" %>
<asp:Content ID="cntCargoAction" ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Cargo</h1>
            <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
            Cargo <asp:TextBox ID="txtNomeCargo" runat="server" />
            Ativo
            <asp:DropDownList ID="ddlCargoAtivo" runat="server">
                <asp:ListItem Value="1" Text="Sim" />
                <asp:ListItem Value="0" Text="Não" />
            </asp:DropDownList>
            Possui supervisor
            <asp:DropDownList ID="dddPossuiSupervisor" runat="server">
                <asp:ListItem Value="0" Text="Não" />
                <asp:ListItem Value="1" Text="Sim" />
            </asp:DropDownList>
            Data de cadastro <asp:TextBox ID="txtDataCadastro" runat="server" ReadOnly="true" />
            <asp:Button ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
