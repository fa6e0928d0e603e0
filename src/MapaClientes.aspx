<%@ Page Title="Mapa de clientes" Language="C#" MasterPageFile="~/TorriniaMaster.Master" AutoEventWireup="true" CodeBehind="MapaClientes.aspx.cs" Inherits="Torrinia.MapaClientes" %>
<%-- Stand-in for the map (Google Maps cannot be reached): the points that the page's web methods return are listed as text. --%>
<asp:Content ContentPlaceHolderID="cphConteudoPrincipal" runat="server">
    <asp:MultiView ID="multiview" runat="server">
        <asp:View ID="view" runat="server">
            <h1>Mapa de clientes</h1>
            <p><asp:Label runat="server" AssociatedControlID="ddlFuncionario" Text="Funcionário" /> <asp:DropDownList ID="ddlFuncionario" runat="server" />
               <asp:Label runat="server" AssociatedControlID="txtDataTrajeto" Text="Data do trajeto" /> <asp:TextBox ID="txtDataTrajeto" runat="server" MaxLength="10" /></p>
            <h2>Clientes</h2><ul id="clientes"></ul>
            <h2>Funcionários</h2><ul id="funcionarios"></ul>
            <h2>Clientes e funcionários</h2><ul id="clientesFuncionarios"></ul>
            <h2>Trajeto</h2><ul id="trajeto"></ul>
        </asp:View>
    </asp:MultiView>
    <script>
        var codEmpr = '<%= Session["CodEmpr"] %>';
        var ddlFuncionario = document.getElementById('<%= ddlFuncionario.ClientID %>');
        var txtDataTrajeto = document.getElementById('<%= txtDataTrajeto.ClientID %>');

        function MascaraData(campo, e) {
            var v = campo.value.replace(/\D/g, '').substring(0, 8);
            if (v.length > 4) v = v.substring(0, 2) + '/' + v.substring(2, 4) + '/' + v.substring(4);
            else if (v.length > 2) v = v.substring(0, 2) + '/' + v.substring(2);
            campo.value = v;
            RetornarTrajeto();
        }

        function Data(d) { return new Date(parseInt(d.substr(6))).toLocaleString('pt-BR'); }

        function NomeFuncionario(codFunc) {
            var opcao = ddlFuncionario.querySelector('option[value="' + codFunc + '"]');
            return opcao ? opcao.text : codFunc;
        }

        function Listar(metodo, parametros, lista, texto) {
            fetch('MapaClientes.aspx/' + metodo, { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(parametros) })
                .then(function (r) { return r.json(); })
                .then(function (r) {
                    var ul = document.getElementById(lista);
                    ul.innerHTML = '';
                    r.d.forEach(function (p) { var li = document.createElement('li'); li.textContent = texto(p); ul.appendChild(li); });
                });
        }

        function RetornarTrajeto() {
            if (txtDataTrajeto.value.length == 10 && ddlFuncionario.value)
                Listar('RetornarTrajeto', { codEmpr: codEmpr, codFunc: ddlFuncionario.value, data: txtDataTrajeto.value }, 'trajeto',
                    function (h) { return Data(h.DtHrHistorico) + ': ' + h.Latitude + ', ' + h.Longitude; });
        }

        ddlFuncionario.onchange = RetornarTrajeto;
        Listar('RetornarClientes', { codEmpr: codEmpr }, 'clientes',
            function (c) { return c.NReduzCli + ': ' + c.LatitudeEnd + ', ' + c.LongitudeEnd; });
        Listar('RetornarFuncionarios', { codEmpr: codEmpr }, 'funcionarios',
            function (h) { return NomeFuncionario(h.CodFunc) + ' (' + Data(h.DtHrHistorico) + '): ' + h.Latitude + ', ' + h.Longitude; });
        Listar('RetornarClientesFuncionarios', { codEmpr: codEmpr }, 'clientesFuncionarios',
            function (x) { var c = x.Cliente || x.ClienteFuncionario.Cliente, f = x.Funcionario || x.ClienteFuncionario.Funcionario;
                           return c.NReduzCli + ' - ' + NomeFuncionario(f.CodFunc) + ': ' + f.Latitude + ', ' + f.Longitude; });
    </script>
</asp:Content>
