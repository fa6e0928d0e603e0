/*
 * Exercises the three report pages end to end through a simulated browser. Each test seeds rows
 * straight into the database, logs in, posts the filter form with btnGerar and inspects the first
 * HTML table of the response. Tabela isolates that table so that counting cells ignores markup
 * elsewhere on the page. Exportar reuses the same logged-in browser to click the Excel button and
 * check the download headers. Form dates use dd/MM/yyyy while seeded timestamps are ISO, so rows
 * placed at the last evening of March or on the first of April test where the period ends.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Torrinia.Tests
{
    public class RelatorioTests
    {
        /// <summary>
        /// The non-greedy pattern with Singleline spans line breaks but stops at the first closing
        /// tag. When no table is present, Value is the empty string, so later Contains checks fail
        /// instead of throwing.
        /// </summary>
        private static string Tabela(Navegador navegador) => Regex.Match(navegador.Html, "<table.*?</table>", RegexOptions.Singleline).Value;

        /// <summary>Clicks "Exportar Excel" and checks the download's file name; the page's Html is then the exported table.</summary>
        public static Navegador Exportar(Navegador navegador, string arquivo)
        {
            // No fields are added, yet the assertions after each call expect the export to hold
            // the rows of the preceding btnGerar.
            navegador.Enviar(new(), "btnExportarExcel");
            Assert.Equal("application/ms-excel", navegador.Resposta.Content.Headers.ContentType.MediaType);
            // NonValidated returns the raw header text; Single fails the test if the header is
            // absent or repeated.
            string cabecalho = navegador.Resposta.Content.Headers.NonValidated["Content-Disposition"].Single();
            // The header text is turned back into Latin-1 bytes and decoded as UTF-8, so an
            // accented name such as Relatório compares equal when the server sent it as raw UTF-8
            // bytes.
            Assert.Equal("attachment;filename=" + arquivo, Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(cabecalho)));
            return navegador;
        }

        /// <summary>A company with two employees, two clients and five tasks; returns the browser of a manager logged in there.</summary>
        private static Navegador CriarTarefas(out string func, out string cliente)
        {
            // Only the company code is used; the other two values returned by CriarEmpresa are
            // discarded here.
            var (empr, _, _) = ReembolsoTests.CriarEmpresa();
            // The manager is created with profile code 2 and the second employee with 4; the
            // second employee owns only the DE OUTRO task.
            string gerente = LoginTests.CriarUsuario(2, empr), outro = Banco.CodFunc(LoginTests.CriarUsuario(4, empr));
            func = Banco.CodFunc(gerente);
            cliente = Banco.Consultar($"insert into cliente (codempr, razaocli, nreduzcli) values ({empr}, 'CLIENTE A LTDA', 'CLIENTE A') returning codcli");
            string clienteB = Banco.Consultar($"insert into cliente (codempr, razaocli, nreduzcli) values ({empr}, 'CLIENTE B LTDA', 'CLIENTE B') returning codcli");
            // Each task differs from ABERTA NO PERIODO in exactly one way: FINALIZADA by status,
            // FORA DO PERIODO by falling one day after a 31/03 end date, DO CLIENTE B by client,
            // and DE OUTRO by employee. ABERTA at 31/03 18:00 checks that the end date covers the
            // whole day.
            Banco.Consultar($@"insert into tarefa (codempr, codfunc, codcli, descricaotarefa, dthrcadtarefa, flagfinalizadatarefa) values
                ({empr}, {func}, {cliente}, 'ABERTA NO PERIODO', '2025-03-31 18:00', 0), ({empr}, {func}, {cliente}, 'FINALIZADA', '2025-03-10 09:00', 1),
                ({empr}, {func}, {cliente}, 'FORA DO PERIODO', '2025-04-01 09:00', 0), ({empr}, {func}, {clienteB}, 'DO CLIENTE B', '2025-03-10 09:00', 0),
                ({empr}, {outro}, {cliente}, 'DE OUTRO', '2025-03-10 09:00', 0)");
            return LoginTests.Entrar(gerente).Abrir("RelatorioTarefa.aspx");
        }

        [Fact]
        public void RelatorioDeTarefasDoFuncionarioClienteEStatusExportaExcel()
        {
            var navegador = CriarTarefas(out string func, out string cliente);
            navegador.Enviar(new() { { "txtDataInicial", "01/03/2025" }, { "txtDataFinal", "31/03/2025" }, { "ddlFuncionario", func }, { "ddlClientes", cliente } }, "btnGerar");
            string tabela = Tabela(navegador);
            Assert.Contains("<td>ABERTA NO PERIODO</td>", tabela);
            Assert.Contains("<td>CLIENTE A</td>", tabela);
            // Cells that hold only digits stand in for rows, one per task. Although rblFinalizada
            // was not posted, FINALIZADA is absent, so only unfinished tasks are expected by
            // default; the second test shows the same.
            Assert.Single(Regex.Matches(tabela, "<td>\\d+</td>"));

            Exportar(navegador, "Relatório de Tarefas.xls");
            Assert.Contains("<td>ABERTA NO PERIODO</td>", navegador.Html);
        }

        [Fact]
        public void RelatorioDeTarefasSemFuncionarioNemClienteETodosDoStatus()
        {
            var navegador = CriarTarefas(out _, out _);
            navegador.Enviar(new() { { "txtDataInicial", "01/03/2025" }, { "txtDataFinal", "31/03/2025" } }, "btnGerar");
            string tabela = Tabela(navegador);
            foreach (string tarefa in new[] { "ABERTA NO PERIODO", "DO CLIENTE B", "DE OUTRO" })
                Assert.Contains("<td>" + tarefa + "</td>", tabela);
            // With no employee or client filter, every open March task of the company appears,
            // three in all, while FINALIZADA and FORA DO PERIODO stay out.
            Assert.Equal(3, Regex.Matches(tabela, "<td>\\d+</td>").Count);

            // The page is reopened so this post starts from a fresh form. rblFinalizada set to 1
            // selects the single finished task.
            navegador.Abrir("RelatorioTarefa.aspx").Enviar(new() { { "txtDataInicial", "01/03/2025" }, { "txtDataFinal", "31/03/2025" }, { "rblFinalizada", "1" } }, "btnGerar");
            tabela = Tabela(navegador);
            Assert.Contains("<td>FINALIZADA</td>", tabela);
            Assert.Single(Regex.Matches(tabela, "<td>\\d+</td>"));

            // 31/02/2025 is not a calendar date; a warning in lblAviso is expected instead of an
            // error page.
            navegador.Abrir("RelatorioTarefa.aspx").Enviar(new() { { "txtDataInicial", "31/02/2025" } }, "btnGerar");
            Assert.NotEmpty(navegador.Valor("lblAviso"));
        }

        [Fact]
        public void RelatorioDeReembolsoDoFuncionarioNoPeriodoExportaExcel()
        {
            // km and alimentacao are the two expense types created with the company; rows of the
            // first type are expected to appear as QUILOMETRAGEM.
            var (empr, km, alimentacao) = ReembolsoTests.CriarEmpresa();
            string func = Banco.CodFunc(LoginTests.CriarUsuario(4, empr)), outro = Banco.CodFunc(LoginTests.CriarUsuario(4, empr));
            // The arguments 15 and 10 are expected back in reverse order and with two decimals and
            // a comma, as 10,00 then 15,00. This row sits at 18:00 on the last day of the period.
            ReembolsoTests.CriarDespesa(empr, func, km, "NO PERIODO", "15", "10", "2025-03-31 18:00");
            // A date with no time on the first day of the period checks that the start date is
            // inclusive.
            ReembolsoTests.CriarDespesa(empr, func, alimentacao, "TAMBEM NO PERIODO", "20.5", "0", "2025-03-01");
            ReembolsoTests.CriarDespesa(empr, func, alimentacao, "FORA DO PERIODO", "7", "0", "2025-04-01");
            ReembolsoTests.CriarDespesa(empr, outro, alimentacao, "DE OUTRO", "9", "0", "2025-03-10");
            // The browser logs in without a named user, then picks the new company through the
            // postback of ddlEmpresa on Home.aspx, so that the report runs against that company.
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Home.aspx").Enviar(new() { { "ddlEmpresa", empr } }, eventTarget: "ddlEmpresa");

            navegador.Abrir("RelatorioReembolso.aspx").Enviar(new() { { "txtDataInicial", "01/03/2025" }, { "txtDataFinal", "31/03/2025" }, { "ddlFuncionario", func } }, "btnGerar");
            string tabela = Tabela(navegador);
            Assert.Contains("<td>QUILOMETRAGEM</td><td>10,00</td><td>15,00</td>", tabela);
            Assert.Contains("<td>TAMBEM NO PERIODO</td>", tabela);
            Assert.DoesNotContain("FORA DO PERIODO", tabela);
            Assert.DoesNotContain("DE OUTRO", tabela);

            Exportar(navegador, "Relatório de Reembolso.xls");
            Assert.Contains("<td>NO PERIODO</td>", navegador.Html);

            // A second, separate pass: once codgestorfunc on func points at this new user, that
            // user must also be able to report on func, even though both have profile code 4.
            string gestor = LoginTests.CriarUsuario(4, empr);
            Banco.Consultar($"update funcionario set codgestorfunc = {Banco.CodFunc(gestor)} where codfunc = {func}");
            navegador = LoginTests.Entrar(gestor).Abrir("RelatorioReembolso.aspx");
            navegador.Enviar(new() { { "txtDataInicial", "01/03/2025" }, { "txtDataFinal", "31/03/2025" }, { "ddlFuncionario", func } }, "btnGerar");
            Assert.Contains("<td>TAMBEM NO PERIODO</td>", Tabela(navegador));

            // An impossible start date must again produce a warning.
            navegador.Abrir("RelatorioReembolso.aspx").Enviar(new() { { "txtDataInicial", "31/02/2025" } }, "btnGerar");
            Assert.NotEmpty(navegador.Valor("lblAviso"));
        }

        [Fact]
        public void QuantidadeDeUsuariosPorEmpresaExportaExcel()
        {
            // A random uppercase tag makes this company's name unique, so the row can be matched
            // exactly among companies created by other tests.
            string marca = "QTD" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            // qtdusers 5 becomes the third cell of the row, and the two users created below become
            // the fourth.
            string empr = Banco.CriarEmpresa(marca + " LTDA", marca, ("qtdusers", "5"));
            LoginTests.CriarUsuario(4, empr);
            LoginTests.CriarUsuario(5, empr);
            var navegador = new Navegador().Entrar().Abrir("RelatorioQuantidadeUsuarioEmpresa.aspx");
            navegador.Enviar(new() { { "ctl00$cphConteudoPrincipal$ddlEmpresa", empr } }, "btnGerar");
            Assert.Contains($"<tr><td>{marca}</td><td>{marca} LTDA</td><td>5</td><td>2</td></tr>", Tabela(navegador));
            // Only two bare <tr> tags are allowed, so filtering by company leaves the company row
            // and one other.
            Assert.Equal(2, Regex.Matches(Tabela(navegador), "<tr>").Count);

            Exportar(navegador, "Relatório de Usuário x Empresa.xls");
            Assert.Contains($"<td>{marca}</td><td>{marca} LTDA</td><td>5</td><td>2</td>", navegador.Html);

            // With no company chosen, the report lists several companies, including this one and
            // TORRINIA.
            navegador.Abrir("RelatorioQuantidadeUsuarioEmpresa.aspx").Enviar(new(), "btnGerar");
            Assert.Contains($"<td>{marca}</td>", navegador.Html);
            Assert.Contains("<td>TORRINIA</td>", navegador.Html);
        }
    }
}
