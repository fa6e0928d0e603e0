/*
 * Tests the expense reimbursement list and form. Each test starts with its own company from
 * CriarEmpresa and inserts expenses with CriarDespesa, then checks through the pages and the
 * reembolsodespesa table. The cases cover who sees which expenses, paging and search, the per-km
 * price and total, payment logging, one mileage expense per day, fields a technician cannot
 * change, and image attachments. Multi-column queries rely on Banco.Consultar's unaligned psql
 * output, which joins the columns with '|'.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Torrinia.Tests
{
    public class ReembolsoTests
    {
        /// <summary>A new company (price per km 1,50) with the expense types QUILOMETRAGEM and ALIMENTACAO.</summary>
        public static (string empr, string km, string alimentacao) CriarEmpresa()
        {
            // The price per km is given as an SQL literal with a point; the form shows it as 1,50.
            string empr = Banco.CriarEmpresa("EMPRESA REEMBOLSO", "REEMBOLSO", ("precopadraokm", "1.5"));
            string km = Banco.Consultar($"insert into tipodespesa (codempr, nomedespesa) values ({empr}, 'QUILOMETRAGEM') returning codtipodespesa");
            return (empr, km, Banco.Consultar($"insert into tipodespesa (codempr, nomedespesa) values ({empr}, 'ALIMENTACAO') returning codtipodespesa"));
        }

        /// <summary>
        /// valor and km are SQL literals with a point and data is an ISO date. Unless overridden,
        /// each expense costs 10, has 0 km and falls on 2025-03-10.
        /// </summary>
        public static string CriarDespesa(string empr, string codFunc, string tipo, string observacao, string valor = "10", string km = "0", string data = "2025-03-10") =>
            Banco.Consultar($@"insert into reembolsodespesa (codempr, codfunc, coddespesa, valordespesa, qtdkm, dthrcadreembolsodespesa, observacao)
                values ({empr}, {codFunc}, {tipo}, {valor}, {km}, '{data}', '{observacao}') returning codreembolsodespesa");

        /// <summary>
        /// Null means no lblAviso element matched in the HTML; an empty label would give ""
        /// instead.
        /// </summary>
        private static string Aviso(Navegador navegador) => navegador.Valor("lblAviso");

        [Fact]
        public void OperadorVeAsSuasDespesasEGerenteAsDaEquipe()
        {
            var (empr, _, alimentacao) = CriarEmpresa();
            // A manager (profile 2) and two operators (profile 4). Only the first operator is
            // linked to the manager, so the manager's list should hold its own and that operator's
            // expenses but not the other's.
            string gerente = LoginTests.CriarUsuario(2, empr), operador = LoginTests.CriarUsuario(4, empr), outro = LoginTests.CriarUsuario(4, empr);
            Banco.Consultar($"update funcionario set codgestorfunc = {Banco.CodFunc(gerente)} where codfunc = {Banco.CodFunc(operador)}");
            CriarDespesa(empr, Banco.CodFunc(gerente), alimentacao, "DO GERENTE");
            CriarDespesa(empr, Banco.CodFunc(operador), alimentacao, "DO OPERADOR");
            CriarDespesa(empr, Banco.CodFunc(outro), alimentacao, "DE OUTRO");

            var navegador = LoginTests.Entrar(gerente).Abrir("Reembolso.aspx");
            string html = navegador.Html;
            Assert.Contains("DO GERENTE", html);
            Assert.Contains("DO OPERADOR", html);
            Assert.DoesNotContain("DE OUTRO", html);

            // A broad search ("o" is in all three notes) must still keep the team filter.
            html = navegador.Enviar(new() { { "txtPesquisar", "o" } }, "btnPesquisar").Html;
            Assert.Contains("DO OPERADOR", html);
            Assert.DoesNotContain("DE OUTRO", html);

            html = LoginTests.Entrar(operador).Abrir("Reembolso.aspx").Html;
            Assert.Contains("DO OPERADOR", html);
            Assert.DoesNotContain("DO GERENTE", html);
        }

        [Fact]
        public void ListaPesquisaPaginaExcluiEAbreAEdicao()
        {
            var (empr, km, alimentacao) = CriarEmpresa();
            string login = LoginTests.CriarUsuario(4, empr), codFunc = Banco.CodFunc(login);
            // Eleven expenses in all. The assertions expect OBS11 on the first page and only OBS01
            // on the second, so the grid must show ten rows per page in reverse order of creation.
            for (int i = 1; i <= 10; i++)
                CriarDespesa(empr, codFunc, alimentacao, "OBS" + i.ToString("00"));
            string id = CriarDespesa(empr, codFunc, km, "OBS11", "184.5", "123.5");
            var navegador = LoginTests.Entrar(login).Abrir("Reembolso.aspx");
            Assert.Contains(">OBS11<", navegador.Html);
            Assert.DoesNotContain(">OBS01<", navegador.Html);

            // A GridView paging postback: the grid's full name goes as the event target (its '$'
            // makes Nome leave it unchanged) with "Page$2" as the argument.
            navegador.Enviar(new() { { "__EVENTARGUMENT", "Page$2" } }, eventTarget: "ctl00$cphConteudoPrincipal$grdReembolsos");
            Assert.Contains(">OBS01<", navegador.Html);
            Assert.DoesNotContain(">OBS02<", navegador.Html);

            // The search must also match the km quantity 123.5, and the row shows the type name.
            navegador.Abrir("Reembolso.aspx").Enviar(new() { { "txtPesquisar", "123.5" } }, "btnPesquisar");
            Assert.Contains(">OBS11<", navegador.Html);
            Assert.Contains(">QUILOMETRAGEM<", navegador.Html);
            Assert.DoesNotContain(">OBS02<", navegador.Html);
            navegador.Enviar(new() { { "txtPesquisar", "obs05" } }, "btnPesquisar");
            // The lower-cased note must find exactly one row.
            Assert.Single(Regex.Matches(navegador.Html, ">OBS\\d\\d<"));

            // The page is reopened to clear the search. The text includes the angle brackets so it
            // matches only the cell whose whole text is OBS05.
            navegador.Abrir("Reembolso.aspx").ClicarNaLinha(">OBS05<", "imgDeletar");
            Assert.DoesNotContain(">OBS05<", navegador.Html);
            Assert.Equal("0", Banco.Consultar($"select count(*) from reembolsodespesa where codempr = {empr} and observacao = 'OBS05'"));

            navegador.ClicarNaLinha(">OBS11<", "btnAlterar");
            Assert.Equal("/Torrinia/Reembolso_Action.aspx?id=" + id, navegador.Redirecionamento);
        }

        [Fact]
        public void CriaDespesaDeQuilometragemEMarcaComoPaga()
        {
            var (empr, km, _) = CriarEmpresa();
            string login = LoginTests.CriarUsuario(4, empr);
            var navegador = LoginTests.Entrar(login).Abrir("Reembolso_Action.aspx");
            // Choosing the mileage type posts back and fills in the company's price per km.
            navegador.Enviar(new() { { "ddlDespesa", km } }, eventTarget: "ddlDespesa");
            Assert.Equal("1,50", navegador.Valor("txtPrecoKilometragem"));
            // The km field also posts back; 10 km × 1,50 gives the expected 15,00.
            navegador.Enviar(new() { { "txtKilometragem", "10" } }, eventTarget: "txtKilometragem");
            Assert.Equal("15,00", navegador.Valor("txtValorDespesa"));
            navegador.Enviar(new() { { "txtDataCadastro", "10/03/2025" }, { "txtObservacaoDespesa", "VISITA" }, { "ddlDespesaAtivo", "1" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Reembolso.aspx", navegador.Redirecionamento);
            // The new company has only this expense, so the query returns a single code.
            string id = Banco.Consultar($"select codreembolsodespesa from reembolsodespesa where codempr = {empr}");
            // The row is expected with value 15, 10 km, the typed date, flagautorizado 1 and pago
            // 0.
            Assert.Equal($"{Banco.CodFunc(login)}|15|10|2025-03-10 00:00:00|VISITA|1|0",
                Banco.Consultar($"select codfunc, valordespesa, qtdkm, dthrcadreembolsodespesa, observacao, flagautorizado, pago from reembolsodespesa where codreembolsodespesa = {id}"));

            // An existing log entry is seeded so the test can check that the payment line is
            // appended after it with a newline.
            Banco.Consultar($"update reembolsodespesa set logacoes = 'CRIADA' where codreembolsodespesa = {id}");
            navegador.Abrir("Reembolso_Action.aspx?id=" + id);
            Assert.Equal("10,00", navegador.Valor("txtKilometragem"));
            Assert.Equal("VISITA", navegador.Valor("txtObservacaoDespesa"));
            navegador.Enviar(new() { { "cmbPago", "1" } }, eventTarget: "cmbPago");
            // Selecting "paid" posts back and shows the payment date, which the log line must
            // repeat.
            string dataPago = navegador.Valor("lblDataPago");
            navegador.Enviar(new() { { "txtObservacaoDespesa", "VISITA PAGA" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Reembolso.aspx", navegador.Redirecionamento);
            // The expected log line carries the payment date and the employee name that
            // CriarUsuario stored.
            string log = $"CRIADA\n{dataPago} - Despesa Paga. Autorizada por FUNCIONARIO {login}";
            Assert.Equal($"1|VISITA PAGA|{log}", Banco.Consultar($"select pago, observacao, logacoes from reembolsodespesa where codreembolsodespesa = {id}"));

            // Saving again with pago already 1 must leave the log unchanged.
            navegador.Abrir("Reembolso_Action.aspx?id=" + id).Enviar(new(), "btnSalvar");
            Assert.Equal("/Torrinia/Reembolso.aspx", navegador.Redirecionamento);
            Assert.Equal(log, Banco.Consultar($"select logacoes from reembolsodespesa where codreembolsodespesa = {id}"));
        }

        [Fact]
        public void SegundaQuilometragemNoMesmoDiaERecusada()
        {
            var (empr, km, alimentacao) = CriarEmpresa();
            string login = LoginTests.CriarUsuario(4, empr);
            // An existing mileage expense on the default date 2025-03-10.
            CriarDespesa(empr, Banco.CodFunc(login), km, "PRIMEIRA", "15", "10");
            var navegador = LoginTests.Entrar(login).Abrir("Reembolso_Action.aspx");
            navegador.Enviar(new() { { "ddlDespesa", km } }, eventTarget: "ddlDespesa");
            // A second mileage expense on the same day must be refused: no redirect, only the
            // warning.
            navegador.Enviar(new() { { "txtKilometragem", "5" }, { "txtDataCadastro", "10/03/2025" } }, "btnSalvar");
            Assert.Null(navegador.Redirecionamento);
            Assert.Equal("Já existe uma despesa de quilometragem para esse dia. Data: 10/03/2025", Aviso(navegador));

            navegador.Abrir("Reembolso_Action.aspx").Enviar(new() { { "ddlDespesa", alimentacao } }, eventTarget: "ddlDespesa");
            // Another expense type on the same day is accepted, giving two rows.
            navegador.Enviar(new() { { "txtValorDespesa", "30,00" }, { "txtDataCadastro", "10/03/2025" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Reembolso.aspx", navegador.Redirecionamento);
            Assert.Equal("2", Banco.Consultar($"select count(*) from reembolsodespesa where codempr = {empr}"));
        }

        [Fact]
        public void TecnicoNaoAlteraPagoNemAutorizado()
        {
            var (empr, _, alimentacao) = CriarEmpresa();
            // A profile-5 user, the technician.
            string login = LoginTests.CriarUsuario(5, empr);
            string id = CriarDespesa(empr, Banco.CodFunc(login), alimentacao, "DO TECNICO");
            var navegador = LoginTests.Entrar(login).Abrir("Reembolso_Action.aspx?id=" + id);
            Assert.Matches("<select[^>]*cmbPago\"[^>]*disabled=\"disabled\"", navegador.Html);
            Assert.Matches("<select[^>]*ddlDespesaAtivo\"[^>]*disabled=\"disabled\"", navegador.Html);
            // Campos skips disabled selects, so pago and flagautorizado aren't posted. They must
            // stay 0 while the value changes to 11.
            navegador.Enviar(new() { { "txtValorDespesa", "11,00" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Reembolso.aspx", navegador.Redirecionamento);
            Assert.Equal("11|0|0", Banco.Consultar($"select valordespesa, flagautorizado, pago from reembolsodespesa where codreembolsodespesa = {id}"));
        }

        /// <summary>
        /// Builds a fresh company and expense, opens its form and posts the file through fuArquivo
        /// with the btnInserirAnexo button. The expense code comes back through id.
        /// </summary>
        private static Navegador AbrirDespesaComAnexo(string nomeArquivo, byte[] conteudo, out string id)
        {
            var (empr, _, alimentacao) = CriarEmpresa();
            string login = LoginTests.CriarUsuario(4, empr);
            id = CriarDespesa(empr, Banco.CodFunc(login), alimentacao, "COM ANEXO");
            var navegador = LoginTests.Entrar(login).Abrir("Reembolso_Action.aspx?id=" + id);
            navegador.Arquivos["fuArquivo"] = (nomeArquivo, conteudo);
            return navegador.Enviar(new(), "btnInserirAnexo");
        }

        [Theory]
        [InlineData("foto.png")]
        [InlineData("foto.jpeg")]
        public async Task ImagemAnexadaEMostradaAoAbrirDeNovo(string nomeArquivo)
        {
            // The png case reads blank.png from the source tree, four levels above the test output
            // folder; the jpeg case uses the bytes of the base64 literal.
            byte[] imagem = nomeArquivo == "foto.png" ? File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "../../../../src/Imagens/blank.png"))
                : Convert.FromBase64String("/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z");
            var navegador = AbrirDespesaComAnexo(nomeArquivo, imagem, out string id);
            // A successful upload shows no warning.
            Assert.Null(Aviso(navegador));
            string arquivo = Banco.Consultar($"select nomedocumento from anexotarefa where codreembolso = {id}");
            // The stored name must be IMG, fourteen digits, then the uploaded extension, for
            // example IMG12345678901234.png; the dot is escaped for the pattern.
            Assert.Matches("^IMG\\d{14}\\" + Path.GetExtension(nomeArquivo) + "$", arquivo);

            navegador.Abrir("Reembolso_Action.aspx?id=" + id);
            Assert.Contains("<img src=\"/Torrinia/Anexos/" + arquivo + "\"", navegador.Html);
            // Downloading the stored file must return exactly the bytes that were sent.
            navegador.Abrir("Anexos/" + arquivo);
            Assert.Equal(imagem, await navegador.Resposta.Content.ReadAsByteArrayAsync());
        }

        [Fact]
        public void ArquivoQueNaoEImagemERecusado()
        {
            // A text file is rejected with the warning, and no attachment row is written.
            var navegador = AbrirDespesaComAnexo("nota.txt", System.Text.Encoding.UTF8.GetBytes("isto não é uma imagem"), out string id);
            Assert.Equal("Formato de arquivo não permitido. Envie uma imagem.", Aviso(navegador));
            Assert.Equal("0", Banco.Consultar($"select count(*) from anexotarefa where codreembolso = {id}"));
        }
    }
}
