<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Calendario.aspx.cs" Inherits="Torrinia.Calendario" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Calendário</title>
    <link rel="stylesheet" href="node_modules/fullcalendar/dist/fullcalendar.min.css" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/moment/min/moment.min.js"></script>
    <script src="node_modules/fullcalendar/dist/fullcalendar.min.js"></script>
</head>
<body>
    <form id="form" runat="server">
        <div id="calendario"></div>
        <asp:Literal ID="literal" runat="server" />
    </form>
</body>
</html>
