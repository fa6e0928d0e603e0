/*
 * Checks the client map page: its server-rendered employee dropdown and the JSON page methods its
 * script calls, against rows placed straight in the database. Ponto records a position for an
 * employee, and Json posts to a page method and unwraps its result. Each test builds its own
 * company, users and hierarchy, so the expected lists hold only those rows.
 */
using System.Text.Json;
using Xunit;

namespace Torrinia.Tests
{
    public class MapaTests
    {
        /// <summary>
        /// quando is raw SQL, such as now() or current_date + time '08:00'. Company and user are
        /// copied from the funcionario row, lat is stored as text with a decimal comma, and
        /// longitude is fixed at -46,0.
        /// </summary>
        static void Ponto(string codFunc, string quando, string lat) =>
            Banco.Consultar($"insert into historicotrajeto (codempr, codusu, codfunc, dthrhistorico, latitude, longitude) " +
                $"select codempr, codusu, codfunc, {quando}, '{lat}', '-46,0' from funcionario where codfunc = {codFunc}");

        /// <summary>
        /// The result sits under the "d" property. GetProperty throws when a response lacks it.
        /// </summary>
        static JsonElement Json(Navegador navegador, string metodo, string corpo) =>
            JsonDocument.Parse(navegador.Json("MapaClientes.aspx", metodo, corpo)).RootElement.GetProperty("d");

        [Fact]
        public void MapaListaClientesFuncionariosETrajetoDoBanco()
        {
            // A profile-1 user of the new company, plus a profile-5 technician whose codfunc is
            // the one the map should report.
            string empr = Banco.CriarEmpresa("EMPRESA MAPA", "MAPA"), login = LoginTests.CriarUsuario(1, empr), tecnico = Banco.CodFunc(LoginTests.CriarUsuario(5, empr));
            string cli = TarefaTests.Cliente(empr), nome = Banco.Consultar("select nreduzcli from cliente where codcli = " + cli);
            // Two positions today and one yesterday. RetornarFuncionarios must report the latest
            // one (-23,2 from 09:00), and today's route must list 08:00 then 09:00 while leaving
            // out yesterday's -23,9.
            Ponto(tecnico, "current_date + time '08:00'", "-23,1");
            Ponto(tecnico, "current_date + time '09:00'", "-23,2");
            Ponto(tecnico, "current_date - interval '1 day'", "-23,9");

            var navegador = LoginTests.Entrar(login);
            Assert.Equal("/Torrinia/MapaClientes.aspx", navegador.Redirecionamento);
            navegador.Abrir("MapaClientes.aspx");
            Assert.Contains("value=\"" + tecnico + "\"", navegador.Html);
            // The date field must carry the keyup mask, and its script must be on the page.
            Assert.Contains("onkeyup=\"MascaraData(this, event);\"", navegador.Html);
            Assert.Contains("function MascaraData(campo, e)", navegador.Html);
            foreach (string metodo in new[] { "RetornarClientes", "RetornarFuncionarios", "RetornarClientesFuncionarios", "RetornarTrajeto" })
                Assert.Contains("Listar('" + metodo + "'", navegador.Html);

            // Each array is joined into one string, so one assertion checks both content and
            // count. The new company's only client is expected with latitude -23,5.
            var clientes = Json(navegador, "RetornarClientes", $"{{\"codEmpr\":\"{empr}\"}}");
            Assert.Equal(nome + " -23,5", string.Join("|", clientes.EnumerateArray().Select(c => c.GetProperty("NReduzCli").GetString() + " " + c.GetProperty("LatitudeEnd").GetString())));

            var funcionarios = Json(navegador, "RetornarFuncionarios", $"{{\"codEmpr\":\"{empr}\"}}");
            Assert.Equal(tecnico + " -23,2", string.Join("|", funcionarios.EnumerateArray().Select(h => h.GetProperty("CodFunc").GetInt32() + " " + h.GetProperty("Latitude").GetString())));

            var pares = Json(navegador, "RetornarClientesFuncionarios", $"{{\"codEmpr\":\"{empr}\"}}");
            // Each pair carries the client and the employee with that employee's latest position.
            Assert.Equal(nome + " " + tecnico + " -23,2", string.Join("|", pares.EnumerateArray().Select(p => p.GetProperty("Cliente").GetProperty("NReduzCli").GetString()
                + " " + p.GetProperty("Funcionario").GetProperty("CodFunc").GetInt32() + " " + p.GetProperty("Funcionario").GetProperty("Latitude").GetString())));

            // data is today's date as dd/MM/yyyy, so only today's two points qualify.
            var trajeto = Json(navegador, "RetornarTrajeto", $"{{\"codEmpr\":\"{empr}\",\"codFunc\":\"{tecnico}\",\"data\":\"{DateTime.Today:dd/MM/yyyy}\"}}");
            Assert.Equal("-23,1|-23,2", string.Join("|", trajeto.EnumerateArray().Select(h => h.GetProperty("Latitude").GetString())));
        }

        [Fact]
        public void ListaDeFuncionariosSegueOPerfil()
        {
            string empr = Banco.CriarEmpresa("EMPRESA MAPA", "MAPA"), operador = LoginTests.CriarUsuario(4, empr), codOperador = Banco.CodFunc(operador), tecnico = LoginTests.CriarUsuario(5, empr);
            string codTecnico = Banco.CodFunc(tecnico), outro = Banco.CodFunc(LoginTests.CriarUsuario(5, empr));
            // The first technician reports to the operator; the second gets no codgestorfunc, so
            // only the first belongs in the operator's list.
            Banco.Consultar($"update funcionario set codgestorfunc = {codOperador} where codfunc = {codTecnico}");
            Ponto(codTecnico, "now()", "-1,0");
            Ponto(outro, "now()", "-2,0");

            var navegador = LoginTests.Entrar(operador).Abrir("MapaClientes.aspx");
            Assert.Contains("value=\"" + codTecnico + "\"", navegador.Html);
            Assert.DoesNotContain("value=\"" + outro + "\"", navegador.Html);

            var doTecnico = LoginTests.Entrar(tecnico).Abrir("MapaClientes.aspx");
            // The technician sees the employee select disabled with only itself selected.
            Assert.Matches("<select [^>]*disabled=\"disabled\"[^>]*_ddlFuncionario\"", doTecnico.Html);
            Assert.Contains("<option selected=\"selected\" value=\"" + codTecnico + "\">", doTecnico.Html);
            navegador.Abrir("MapaClientes.aspx");
            var funcionarios = Json(doTecnico, "RetornarFuncionarios", $"{{\"codEmpr\":\"{empr}\"}}");
            // For the technician, RetornarFuncionarios returns only its own code.
            Assert.Equal(codTecnico, string.Join("|", funcionarios.EnumerateArray().Select(h => h.GetProperty("CodFunc").GetInt32())));
            // Asking for company 1's clients as this technician must give a response without a "d"
            // result.
            Assert.DoesNotContain("\"d\"", doTecnico.Json("MapaClientes.aspx", "RetornarClientes", "{\"codEmpr\":\"1\"}"));
        }

        [Fact]
        public void SupervisorVeNoMapaOsSubordinadosDeTodosOsDiretos()
        {
            string empr = Banco.CriarEmpresa("EMPRESA MAPA", "MAPA");
            // TarefaTests.Equipe supplies the supervisor's login and the codfunc of each team
            // member; each member gets a position so it can appear on the map.
            var (supervisor, equipe) = TarefaTests.Equipe(empr);
            TarefaTests.Cliente(empr);
            foreach (string codFunc in equipe)
                Ponto(codFunc, "now()", "-1,0");
            var navegador = LoginTests.Entrar(supervisor).Abrir("MapaClientes.aspx");
            foreach (string codFunc in equipe)
                Assert.Contains("value=\"" + codFunc + "\"", navegador.Html);
            var pares = Json(navegador, "RetornarClientesFuncionarios", $"{{\"codEmpr\":\"{empr}\"}}");
            // Both sides are sorted, so the order of the pairs doesn't matter, but each member
            // must appear exactly once. In this response the code is read under
            // ClienteFuncionario.Funcionario.
            Assert.Equal(equipe.OrderBy(c => c), pares.EnumerateArray().Select(p => p.GetProperty("ClienteFuncionario").GetProperty("Funcionario").GetProperty("CodFunc").GetInt32().ToString()).OrderBy(c => c));
        }
    }
}
