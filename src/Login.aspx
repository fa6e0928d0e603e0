<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Torrinia.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Torrinia - Login</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="pnlAviso" runat="server" Visible="false"><asp:Label ID="lblAviso" runat="server" /></asp:Panel>
        <asp:Label ID="lblEmail" runat="server" AssociatedControlID="txtEmail" Text="E-mail" />
        <asp:TextBox ID="txtEmail" runat="server" />
        <asp:Label ID="lblSenha" runat="server" AssociatedControlID="txtSenha" Text="Senha" />
        <asp:TextBox ID="txtSenha" runat="server" TextMode="Password" />
        <asp:Button ID="btnEntrar" runat="server" Text="Entrar" OnClick="btnEntrar_Click" />
    </form>
</body>
</html>
