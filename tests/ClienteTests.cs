/*
 * Browser tests of the client list and edit pages, plus the EntrarEmNovaEmpresa helper that
 * CadastroTests imports. Clients are bulk-inserted with generate_series, so each one's text
 * follows from its number n. Linhas counts the grid rows by the short-name pattern. The tests
 * cover paging at 10 rows, search over several fields, the edit redirect, deletion rights, the
 * Excel export, saving with normalization, and the RetornarCliente page method across companies.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Torrinia.Tests
{
    public class ClienteTests
    {
        /// <summary>A new company (its rows alone on the pages) and a browser logged in there with a user of the given profile.</summary>
        public static Navegador EntrarEmNovaEmpresa(int codPerfil, out string codEmpr)
        {
            // Each call makes a new company, so rows from other tests never show on its pages.
            codEmpr = Banco.CriarEmpresa("EMPRESA DE TESTE", "TESTE");
            return LoginTests.Entrar(LoginTests.CriarUsuario(codPerfil, codEmpr));
        }

        private static void CriarClientes(string codEmpr, int quantidade)
        {
            // For n = 3 this inserts nreduzcli 'CLI 03', cgccpfcli '123.456.789-03', cep
            // '01003-000', 'BAIRRO 3' and 'CIDADE 3'.
            Banco.Consultar($@"insert into cliente (codempr, razaocli, nreduzcli, cgccpfcli, cep, bairroend, cidadeend)
                select {codEmpr}, 'RAZAO ' || n, 'CLI ' || lpad(n::text, 2, '0'), '123.456.789-' || lpad(n::text, 2, '0'), '0100' || n || '-000',
                       'BAIRRO ' || n, 'CIDADE ' || n from generate_series(1, {quantidade}) n");
        }

        /// <summary>
        /// Counts 'CLI' followed by two digits as whole cell text, which means one match per client
        /// row shown.
        /// </summary>
        private static int Linhas(Navegador navegador) => Regex.Matches(navegador.Html, ">CLI \\d\\d<").Count;

        [Fact]
        public void ListaPesquisaPaginaAlteraEExclui()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            CriarClientes(codEmpr, 11);
            navegador.Abrir("Clientes.aspx");
            // Eleven clients exist but only ten are shown, because the grid pages at 10 rows.
            Assert.Equal(10, Linhas(navegador));
            Assert.DoesNotContain(">CLI 11<", navegador.Html);

            // Posting Page$2 with the grid as event target is the postback a GridView pager link
            // makes; the second page holds only the 11th client.
            navegador.Enviar(new() { { "__EVENTARGUMENT", "Page$2" } }, eventTarget: "ctl00$cphConteudoPrincipal$grdClientes");
            Assert.Equal(1, Linhas(navegador));
            Assert.Contains(">CLI 11<", navegador.Html);

            // Each term hits one field: the short name, the district, the CEP without its dash
            // (01005000 for CLI 05), the document's digits without punctuation (12345678906 for
            // CLI 06), and the city. So the search must also match stored values once their
            // punctuation is removed.
            foreach (var (termo, cliente) in new[] { ("cli 03", "CLI 03"), ("bairro 4", "CLI 04"), ("01005000", "CLI 05"), ("12345678906", "CLI 06"), ("cidade 7", "CLI 07") })
            {
                // The page is reopened each time, so every search starts from the full list.
                navegador.Abrir("Clientes.aspx").Enviar(new() { { "txtPesquisar", termo } }, "btnPesquisar");
                Assert.Equal(1, Linhas(navegador));
                Assert.Contains(">" + cliente + "<", navegador.Html);
            }

            string codCli = Banco.Consultar($"select codcli from cliente where codempr = {codEmpr} and nreduzcli = 'CLI 08'");
            navegador.Abrir("Clientes.aspx").ClicarNaLinha(">CLI 08<", "btnAlterar");
            // btnAlterar sends the browser to the edit page with the client's code.
            Assert.Equal("/Torrinia/Cliente_Action.aspx?id=" + codCli, navegador.Redirecionamento);

            navegador.Abrir("Clientes.aspx").ClicarNaLinha(">CLI 08<", "imgDeletar");
            Assert.DoesNotContain(">CLI 08<", navegador.Html);
            Assert.Equal("0", Banco.Consultar($"select count(*) from cliente where codcli = {codCli}"));
        }

        [Fact]
        public void TecnicoNaoExcluiCliente()
        {
            var navegador = EntrarEmNovaEmpresa(5, out string codEmpr);
            CriarClientes(codEmpr, 1);
            navegador.Abrir("Clientes.aspx").ClicarNaLinha(">CLI 01<", "imgDeletar");
            Assert.Contains("Você não possui permissão para a exclusão!", navegador.Html);
            Assert.Equal("1", Banco.Consultar($"select count(*) from cliente where codempr = {codEmpr}"));
        }

        [Fact]
        public void ExportarExcelEntregaAsLinhasDaGrade()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            CriarClientes(codEmpr, 2);
            // The export is expected as "Relação de Clientes.xls"; its content holds the grid rows
            // without the page's form.
            RelatorioTests.Exportar(navegador.Abrir("Clientes.aspx"), "Relação de Clientes.xls");
            Assert.Contains(">CLI 01<", navegador.Html);
            Assert.Contains(">CLI 02<", navegador.Html);
            Assert.DoesNotContain("<form", navegador.Html);
        }

        [Fact]
        public void CriaEAlteraCliente()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            // The code of the fresh company's employee is used as the client's responsible
            // employee.
            string codFunc = Banco.Consultar($"select codfunc from funcionario where codempr = {codEmpr}");
            navegador.Abrir("Cliente_Action.aspx").Enviar(new()
            {
                { "txtRazaoSocial", "Padaria Pão Bom Ltda" }, { "txtNomeFantasia", "Pão Bom" }, { "txtCpfCnpj", "12.345.678/0001-90" },
                { "txtInscricaoEstadual", "110042490114" }, { "txtCep", "01001-000" }, { "txtLogradouro", "Praça da Sé" },
                { "txtNumero", "10" }, { "txtComplemento", "Loja 2" }, { "txtBairro", "Sé" }, { "txtCidade", "São Paulo" }, { "txtUf", "sp" },
                { "txtTelefone", "11987654321" }, { "txtEmail", "Contato@PaoBom.com.br " }, { "txtLatitude", "-23.5503" },
                { "txtLongitude", "-46.6339" }, { "ddlFuncionario", codFunc }, { "ddlClienteAtivo", "1" }
            }, "btnSalvar");
            Assert.Equal("/Torrinia/Clientes.aspx", navegador.Redirecionamento);
            // Names and addresses are saved upper-case, the UF too. The e-mail is lower-cased and
            // trimmed. The masks on CPF/CNPJ, the registration number and the coordinates are kept
            // as typed.
            Assert.Equal($"{codEmpr}|{codFunc}|PADARIA PÃO BOM LTDA|PÃO BOM|12.345.678/0001-90|110042490114|PRAÇA DA SÉ|SÉ|SÃO PAULO|SP|contato@paobom.com.br|-23.5503|-46.6339|1",
                Banco.Consultar($"select codempr, codfunc, razaocli, nreduzcli, cgccpfcli, iecli, logrend, bairroend, cidadeend, coduf, email, latitudeend, longitudeend, flagativocli from cliente where codempr = {codEmpr}"));

            string codCli = Banco.Consultar($"select codcli from cliente where codempr = {codEmpr}");
            navegador.Abrir("Cliente_Action.aspx?id=" + codCli);
            Assert.Equal("PÃO BOM", navegador.Valor("txtNomeFantasia"));
            Assert.Equal(codFunc, navegador.Valor("ddlFuncionario"));
            // The edit form shows today as the registration date, in dd/MM/yyyy.
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), navegador.Valor("txtDataCadastro"));
            // Only three fields change, and the others keep what the form loaded. The
            // ddlFuncionario value "0" is the "Selecione" entry.
            navegador.Enviar(new() { { "txtNomeFantasia", "Pão Melhor" }, { "ddlClienteAtivo", "0" }, { "ddlFuncionario", "0" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Clientes.aspx", navegador.Redirecionamento);
            // Choosing "0" saves codfunc as NULL, which shows as an empty field between the '|'
            // separators.
            Assert.Equal($"{codEmpr}||PÃO MELHOR|PADARIA PÃO BOM LTDA|0",
                Banco.Consultar($"select codempr, codfunc, nreduzcli, razaocli, flagativocli from cliente where codcli = {codCli}"));
        }

        [Fact]
        public void RetornarClienteRespondeJson()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            CriarClientes(codEmpr, 1);
            string codCli = Banco.Consultar($"select codcli from cliente where codempr = {codEmpr}");
            // Json calls the page method RetornarCliente with a JSON body; for this session's
            // company, the client's fields come back serialized.
            string json = navegador.Json("Cliente_Action.aspx", "RetornarCliente", "{\"codCli\":\"" + codCli + "\",\"codEmpr\":\"" + codEmpr + "\"}");
            Assert.Contains("\"CodCli\":" + codCli + ",\"CodEmpr\":" + codEmpr, json);
            Assert.Contains("\"NReduzCli\":\"CLI 01\"", json);

            string outra = Banco.CriarEmpresa("OUTRA EMPRESA", "OUTRA");
            CriarClientes(outra, 1);
            string outroCli = Banco.Consultar($"select codcli from cliente where codempr = {outra}");
            // Asking for the client of a company the user is not logged into returns no client
            // data.
            json = navegador.Json("Cliente_Action.aspx", "RetornarCliente", "{\"codCli\":\"" + outroCli + "\",\"codEmpr\":\"" + outra + "\"}");
            Assert.DoesNotContain("NReduzCli", json);
        }
    }
}
