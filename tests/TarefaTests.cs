/*
 * Drives the task screens: the calendar and its event feed, the create, edit and delete form with
 * image attachments, date checks, company and profile limits, the service order e-mail with its
 * PDF, and the route JSON. Cliente and Tarefa seed rows by SQL with random names, so tests can
 * share one database, and Equipe builds a three-level team used here and elsewhere. Several tests
 * read files the application writes under the repository root (Raiz): uploaded attachments,
 * generated PDFs and mail messages. These tests therefore expect the server to run from that same
 * tree.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Torrinia.Tests
{
    public class TarefaTests
    {
        /// <summary>
        /// Climbs four folders from the test binaries, such as
        /// tests/bin/&lt;configuration&gt;/&lt;framework&gt;/, back to the folder that holds src
        /// and .run.
        /// </summary>
        public static readonly string Raiz = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        /// <summary>
        /// Fixed image bytes, uploaded as an attachment and later compared byte for byte with the
        /// stored file.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
        /// <summary>
        /// Tomorrow in the form's dd/MM/yyyy format, which passes the rule that a task may not be
        /// dated before today.
        /// </summary>
        static readonly string Amanha = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");

        /// <summary>
        /// Latitude and longitude are given with decimal commas. The random nome makes the name,
        /// the short name and the e-mail of each client unique.
        /// </summary>
        public static string Cliente(string codEmpr = "1", string lat = "-23,5", string lng = "-46,6")
        {
            string nome = "CLI " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            return Banco.Consultar($"insert into cliente (codempr, razaocli, nreduzcli, cgccpfcli, email, logrend, cidadeend, coduf, latitudeend, longitudeend) " +
                $"values ({codEmpr}, '{nome} LTDA', '{nome}', '123', '{nome.Replace(" ", "").ToLower()}@cliente.com', 'RUA A', 'SAO PAULO', 'SP', '{lat}', '{lng}') returning codcli");
        }

        /// <summary>
        /// quando is spliced in as raw SQL, so callers pass an expression such as now() or a quoted
        /// timestamp literal. codempr is copied from the employee's own row, so the task lands in
        /// that employee's company.
        /// </summary>
        static string Tarefa(string codFunc, string codCli, string quando, int finalizada = 0) =>
            Banco.Consultar($"insert into tarefa (codempr, codfunc, codcli, descricaotarefa, observacoes, dthrcadtarefa, flagfinalizadatarefa) " +
                $"select codempr, {codFunc}, {codCli}, 'TAREFA', 'OBS DA TAREFA', {quando}, {finalizada} from funcionario where codfunc = {codFunc} returning codtarefa");

        [Fact]
        public void TarefasMostraOCalendarioDoFuncionarioEIncluirLevaAoCadastro()
        {
            string codFunc = Banco.CodFunc(LoginTests.CriarUsuario(5)), cli = Cliente();
            // One open and one finished task on consecutive days, so the colors of the two states
            // can be compared in the feed.
            string aberta = Tarefa(codFunc, cli, "timestamp '2031-03-05 14:30'"), feita = Tarefa(codFunc, cli, "timestamp '2031-03-06 09:15'", 1);
            var navegador = new Navegador().Entrar().Abrir("Tarefas.aspx");
            // With no employee chosen, the calendar frame carries no p parameter.
            Assert.Contains("src=\"Calendario.aspx\"", navegador.Html);

            navegador.Enviar(new() { { "ddlPerfil", codFunc } }, eventTarget: "ddlPerfil");
            Assert.Contains("src=\"Calendario.aspx?p=" + codFunc + "\"", navegador.Html);
            navegador.Enviar(new(), "btnIncluir");
            // btnIncluir passes the selected employee on to the task form as CodFunc.
            Assert.Equal("/Torrinia/Tarefa_Action.aspx?CodFunc=" + codFunc, navegador.Redirecionamento);

            navegador.Abrir("Calendario.aspx?p=" + codFunc);
            Assert.Contains("<div id=\"calendario\">", navegador.Html);
            string nome = Banco.Consultar("select nreduzcli from cliente where codcli = " + cli);
            // JavaScript Date months are zero-based, so March is 2. Each event ends two hours
            // after it starts (14:30 to 16:30). Open tasks use #FA236B; the next line checks
            // #00C0EF for the finished one.
            Assert.Contains($"{{ title: '{nome}', start: new Date(2031, 2, 5, 14, 30), end: new Date(2031, 2, 5, 16, 30), url: 'Tarefa_Action.aspx?id={aberta}', allDay: false, backgroundColor: \"#FA236B\"", navegador.Html);
            Assert.Contains($"new Date(2031, 2, 6, 9, 15), end: new Date(2031, 2, 6, 11, 15), url: 'Tarefa_Action.aspx?id={feita}', allDay: false, backgroundColor: \"#00C0EF\"", navegador.Html);
            // Every script the calendar page references is fetched by a browser with no login and
            // must answer 200.
            foreach (string script in Regex.Matches(navegador.Html, "<script src=\"([^\"]+)\"").Select(m => m.Groups[1].Value))
                Assert.Equal(System.Net.HttpStatusCode.OK, new Navegador().Abrir(script).Resposta.StatusCode);
        }

        [Fact]
        public void CriaEditaEExcluiATarefaComImagemAnexada()
        {
            string cli = Cliente(), descricao = "VISITA " + Guid.NewGuid().ToString("N");
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Tarefa_Action.aspx");
            // The file is attached under the fileUpload field before the save is posted.
            navegador.Arquivos["fileUpload"] = ("foto.png", Png);
            navegador.Enviar(new() { { "txtDescricao", descricao }, { "ddlCliente", cli }, { "txtDataCadastro", Amanha }, { "ddlHora", "10" },
                { "ddlMinuto", "45" }, { "txtObservacao", "LEVAR CABO" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Tarefas.aspx", navegador.Redirecionamento);
            // The task is found by every field the form saved, owned by codfunc 1. to_timestamp
            // reads Amanha plus 10:45 with the same day-first pattern the form uses.
            string cod = Banco.Consultar($"select codtarefa from tarefa where descricaotarefa = '{descricao}' and codfunc = 1 and codcli = {cli} " +
                $"and observacoes = 'LEVAR CABO' and dthrcadtarefa = to_timestamp('{Amanha} 10:45', 'DD/MM/YYYY HH24:MI')");
            string anexo = Banco.Consultar("select urldoc from anexotarefa where codtarefa = " + cod);
            // The stored path is expected to be Anexos/IMG followed by exactly fourteen digits and
            // the .png extension.
            Assert.Matches("^Anexos/IMG\\d{14}\\.png$", anexo);
            // urldoc is relative to src, and the file on disk must equal the uploaded bytes.
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(Raiz, "src", anexo)));

            navegador.Abrir("Tarefa_Action.aspx?id=" + cod);
            Assert.Equal(descricao, navegador.Valor("txtDescricao"));
            Assert.Equal(cli, navegador.Valor("ddlCliente"));
            Assert.Contains("<img src=\"/Torrinia/" + anexo + "\"", navegador.Html);
            // The attachment URL is also served to a browser with no login.
            Assert.Equal(System.Net.HttpStatusCode.OK, new Navegador().Abrir(anexo).Resposta.StatusCode);

            // Only the description and the hour are posted; the hour stored afterwards must be 16.
            navegador.Enviar(new() { { "txtDescricao", descricao + " ALTERADA" }, { "ddlHora", "16" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Tarefas.aspx", navegador.Redirecionamento);
            Assert.Equal(descricao + " ALTERADA|16", Banco.Consultar($"select descricaotarefa || '|' || to_char(dthrcadtarefa, 'HH24') from tarefa where codtarefa = {cod}"));

            // Deleting redirects to a blank task form, not to the list.
            navegador.Abrir("Tarefa_Action.aspx?id=" + cod).Enviar(new(), "btnExcluir");
            Assert.Equal("/Torrinia/Tarefa_Action.aspx", navegador.Redirecionamento);
            Assert.Equal("0", Banco.Consultar($"select count(*) from tarefa where codtarefa = {cod}"));
        }

        [Fact]
        public void DataAnteriorAHojeERecusadaEDataInvalidaAvisada()
        {
            string cli = Cliente(), descricao = "PASSADA " + Guid.NewGuid().ToString("N");
            var navegador = new Navegador().Entrar();
            // Yesterday's date must be refused: no redirect, the warning text, and no row written.
            navegador.Abrir("Tarefa_Action.aspx").Enviar(new() { { "txtDescricao", descricao }, { "ddlCliente", cli },
                { "txtDataCadastro", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy") } }, "btnSalvar");
            Assert.Null(navegador.Redirecionamento);
            Assert.Equal("A data da tarefa não pode ser anterior ao dia de hoje!", navegador.Valor("lblAviso"));
            Assert.Equal("0", Banco.Consultar($"select count(*) from tarefa where descricaotarefa = '{descricao}'"));

            // Today at 00:00 is accepted even though that time has passed, so the rule compares
            // dates, not times.
            navegador.Enviar(new() { { "txtDataCadastro", DateTime.Today.ToString("dd/MM/yyyy") }, { "ddlHora", "00" }, { "ddlMinuto", "00" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Tarefas.aspx", navegador.Redirecionamento);

            // An impossible date sent through the field's own postback must yield a warning on a
            // normal 200 page.
            navegador.Abrir("Tarefa_Action.aspx").Enviar(new() { { "txtDataCadastro", "31/02/2031" } }, eventTarget: "txtDataCadastro");
            Assert.Equal(System.Net.HttpStatusCode.OK, navegador.Resposta.StatusCode);
            Assert.NotEmpty(navegador.Valor("lblAviso"));
        }

        [Fact]
        public void ArquivoQueNaoEImagemNaoEGravadoETarefaDeOutraEmpresaNaoEExcluida()
        {
            string cli = Cliente();
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Tarefa_Action.aspx");
            // A .txt upload must be refused, and no .txt file may be left in src/Anexos.
            navegador.Arquivos["fileUpload"] = ("nota.txt", System.Text.Encoding.ASCII.GetBytes("texto"));
            navegador.Enviar(new() { { "txtDescricao", "COM TEXTO" }, { "ddlCliente", cli }, { "txtDataCadastro", Amanha } }, "btnSalvar");
            Assert.Equal("Formato de arquivo não permitido. Envie uma imagem.", navegador.Valor("lblAviso"));
            Assert.Empty(Directory.GetFiles(Path.Combine(Raiz, "src/Anexos"), "*.txt"));

            // A task in another company, reached by id from the default login. Both save and
            // delete are tried, and the row must keep its TAREFA description and its company.
            string empr = Banco.CriarEmpresa("OUTRA TAREFA", "OUTRA"), cod = Tarefa(Banco.CodFunc(LoginTests.CriarUsuario(5, empr)), Cliente(empr), "now()");
            navegador.Abrir("Tarefa_Action.aspx?id=" + cod).Enviar(new() { { "txtDescricao", "ALTERADA" }, { "ddlCliente", cli }, { "txtDataCadastro", Amanha } }, "btnSalvar");
            navegador.Abrir("Tarefa_Action.aspx?id=" + cod).Enviar(new(), "btnExcluir");
            Assert.Equal("TAREFA|" + empr, Banco.Consultar($"select descricaotarefa || '|' || codempr from tarefa where codtarefa = {cod}"));
        }

        [Fact]
        public void TarefaFinalizadaAbreSomenteParaLeitura()
        {
            // A finished task owned by codfunc 1, the default login.
            string cod = Tarefa("1", Cliente(), "now()", 1);
            var navegador = new Navegador().Entrar().Abrir("Tarefa_Action.aspx?id=" + cod);
            Assert.Equal("TAREFA", navegador.Valor("txtDescricao"));
            // Every editable field, the upload included, must render disabled; the ids carry the
            // ctl00_cphConteudoPrincipal_ prefix.
            foreach (string id in new[] { "txtDescricao", "ddlCliente", "txtDataCadastro", "ddlHora", "txtObservacao", "fileUpload" })
                Assert.Contains("disabled=\"disabled\" id=\"ctl00_cphConteudoPrincipal_" + id + "\"", navegador.Html);
        }

        [Fact]
        public void GerarOSEnviaOPdfPorEmailComCopias()
        {
            string cli = Cliente(), cod = Tarefa("1", cli, "now() + interval '1 day'");
            string destino = "os." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@teste.com";
            var navegador = new Navegador().Entrar();
            // txtEmail gives the main recipient; the message is expected to copy Navegador.Admin
            // and then the client's e-mail.
            navegador.Abrir("Tarefa_Action.aspx?id=" + cod).Enviar(new() { { "txtEmail", destino } }, "btnGerarOS");
            Assert.Equal("Email enviado com sucesso para: '" + destino + "'.", navegador.Valor("lblAviso"));

            // Messages are written as files under .run/mail/new. Single picks the one sent to this
            // test's random address and fails if there is none or more than one.
            string mensagem = Directory.GetFiles(Path.Combine(Raiz, ".run/mail/new")).Select(File.ReadAllText).Single(m => m.Contains("To: " + destino));
            Assert.Contains("Cc: " + Navegador.Admin + ", " + Banco.Consultar("select email from cliente where codcli = " + cli), mensagem);
            // The PDF's file name is taken from the attachment's content-type header, matched
            // without regard to case.
            string nome = Regex.Match(mensagem, "(?i)content-type: application/pdf; name=(Torrinia-Ordem-Servico-\\d{14}\\.pdf)").Groups[1].Value;
            var latin1 = System.Text.Encoding.Latin1;
            // The PDF is filed under year/month/day folders built from the local clock. Month and
            // day are not zero-padded, so 5 March gives 3/5.
            string pdf = latin1.GetString(File.ReadAllBytes(Path.Combine(Raiz, $"src/OrdemServico/{DateTime.Now.Year}/{DateTime.Now.Month}/{DateTime.Now.Day}", nome)));
            // Latin-1 maps each byte to one character and back, so stream bytes survive the trip
            // through a string. Each captured stream is inflated with zlib and the results are
            // joined into one text.
            string texto = string.Concat(Regex.Matches(pdf, "stream\n(.*?)endstream", RegexOptions.Singleline).Select(m => new StreamReader(new System.IO.Compression.ZLibStream(
                new MemoryStream(latin1.GetBytes(m.Groups[1].Value)), System.IO.Compression.CompressionMode.Decompress), latin1).ReadToEnd()));
            // Content-stream operators: /img0 Do draws an image, and each (…)Tj shows a string,
            // here the client's short name after Faturar para:, ADMINISTRADOR, the task's
            // observacoes and a notice heading.
            foreach (string trecho in new[] { "/img0 Do", "(Faturar para: " + Banco.Consultar("select nreduzcli from cliente where codcli = " + cli) + ")Tj",
                "(ADMINISTRADOR)Tj", "(OBS DA TAREFA)Tj", "(IMPORTANTE: POR FAVOR, LEIA ATENTAMENTE:" })
                Assert.Contains(trecho, texto);
        }

        [Fact]
        public void RetornarRotasDaInicioAteOitoClientesDoDiaEFim()
        {
            string login = LoginTests.CriarUsuario(5), codFunc = Banco.CodFunc(login);
            // Route start and end points of the user, again with decimal commas.
            Banco.Consultar($"update usuario set latitudelogini = '-10,1', longitudelogini = '-20,1', latitudelogfim = '-10,9', longitudelogfim = '-20,9' where loginusu = '{login}'");
            // Nine tasks today, at 01:00 through 09:00, each at its own client with coordinates
            // -23,i and -46,i.
            for (int i = 1; i <= 9; i++)
                Tarefa(codFunc, Cliente("1", "-23," + i, "-46," + i), $"current_date + time '0{i}:00'");
            // A task dated tomorrow, which must not appear in today's route.
            Tarefa(codFunc, Cliente("1", "-1,0", "-1,0"), "current_date + interval '1 day'");

            string corpo = $"{{\"codFunc\":\"{codFunc}\",\"codTarefa\":\"0\",\"codCli\":\"0\",\"codEmpr\":\"1\"}}";
            // The same call without a login must return no coordinates.
            Assert.DoesNotContain("Latitude", new Navegador().Json("Tarefa_Action.aspx", "RetornarRotas", corpo));
            string json = LoginTests.Entrar(login).Json("Tarefa_Action.aspx", "RetornarRotas", corpo);
            // Coordinates come back with decimal points, so -23,1 becomes -23.1. The order is
            // checked: the start point, the eight clients from 01:00 to 08:00, then the end point,
            // with the 09:00 task left out.
            var pontos = Regex.Matches(json, "\"Latitude\":\"([^\"]*)\",\"Longitude\":\"([^\"]*)\"").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToList();
            var esperados = new List<string> { "-10.1 -20.1" };
            esperados.AddRange(Enumerable.Range(1, 8).Select(i => $"-23.{i} -46.{i}"));
            esperados.Add("-10.9 -20.9");
            Assert.Equal(esperados, pontos);
        }

        [Fact]
        public void OperadorVeSoSeusSubordinadosEIncluiParaSi()
        {
            string login = LoginTests.CriarUsuario(4), codFunc = Banco.CodFunc(login), sub = Banco.CodFunc(LoginTests.CriarUsuario(5)), outro = Banco.CodFunc(LoginTests.CriarUsuario(5));
            Banco.Consultar($"update funcionario set codgestorfunc = {codFunc} where codfunc = {sub}");
            string cli = Cliente(), daEquipe = Tarefa(sub, cli, "now()"), alheia = Tarefa(outro, cli, "now()");
            var navegador = LoginTests.Entrar(login).Abrir("Tarefas.aspx");
            // The operator's employee list offers its subordinate but not the unrelated
            // technician.
            Assert.Contains("value=\"" + sub + "\"", navegador.Html);
            Assert.DoesNotContain("value=\"" + outro + "\"", navegador.Html);
            // With sub selected, btnIncluir still redirects with no CodFunc, so the new task is
            // not tied to the subordinate.
            navegador.Enviar(new() { { "ddlPerfil", sub } }, "btnIncluir");
            Assert.Equal("/Torrinia/Tarefa_Action.aspx", navegador.Redirecionamento);

            Assert.Contains("Tarefa_Action.aspx?id=" + daEquipe + "'", navegador.Abrir("Calendario.aspx?p=" + sub).Html);
            // Asking for an outsider's calendar by p must not reveal that employee's task.
            Assert.DoesNotContain("Tarefa_Action.aspx?id=" + alheia + "'", navegador.Abrir("Calendario.aspx?p=" + outro).Html);
        }

        /// <summary>A supervisor (profile 3) over two operators, each over a technician: returns its login and the four codes.</summary>
        public static (string, string[]) Equipe(string empr)
        {
            string supervisor = LoginTests.CriarUsuario(3, empr), gestor = Banco.CodFunc(supervisor);
            var equipe = new List<string>();
            foreach (int codPerfil in new[] { 4, 5, 4, 5 })
            {
                equipe.Add(Banco.CodFunc(LoginTests.CriarUsuario(codPerfil, empr)));
                // equipe[^1] is the employee just added and equipe[^2] the one before it. A
                // profile 4 reports to the supervisor and each profile 5 to the profile 4 just
                // before it: 0 and 2 to the supervisor, 1 to 0, 3 to 2.
                Banco.Consultar($"update funcionario set codgestorfunc = {(codPerfil == 4 ? gestor : equipe[^2])} where codfunc = {equipe[^1]}");
            }
            return (supervisor, equipe.ToArray());
        }

        [Fact]
        public void SupervisorVeOsSubordinadosDeTodosOsDiretos()
        {
            var (supervisor, equipe) = Equipe("1");
            // equipe[3] is the technician under the second operator, two levels below the
            // supervisor.
            string segundo = Tarefa(equipe[3], Cliente(), "now()");
            var navegador = LoginTests.Entrar(supervisor).Abrir("Tarefas.aspx");
            foreach (string codFunc in equipe)
                Assert.Contains("value=\"" + codFunc + "\"", navegador.Html);
            // Without p, the calendar shows the supervisor's whole team, down to the second level.
            Assert.Contains("Tarefa_Action.aspx?id=" + segundo + "'", navegador.Abrir("Calendario.aspx").Html);
        }

        [Fact]
        public void TecnicoNaoEscolheFuncionarioEVeSoSuasTarefas()
        {
            string login = LoginTests.CriarUsuario(5), codFunc = Banco.CodFunc(login), outro = Banco.CodFunc(LoginTests.CriarUsuario(5)), cli = Cliente();
            string minha = Tarefa(codFunc, cli, "now()"), alheia = Tarefa(outro, cli, "now()");
            var navegador = LoginTests.Entrar(login).Abrir("Tarefas.aspx");
            // A technician gets no employee selector at all.
            Assert.DoesNotContain("ddlPerfil", navegador.Html);
            navegador.Abrir("Calendario.aspx");
            Assert.Contains("Tarefa_Action.aspx?id=" + minha + "'", navegador.Html);
            Assert.DoesNotContain("Tarefa_Action.aspx?id=" + alheia + "'", navegador.Html);
        }
    }
}
