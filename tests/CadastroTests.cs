/*
 * End-to-end tests of the client-type, expense-type and task-reason pages. Each test starts a
 * fresh company with EntrarEmNovaEmpresa, drives the pages through a Navegador, and then checks
 * the rows directly with Banco.Consultar. A profile 2 user creates, edits, lists, searches and
 * deletes. A profile 5 user gets the no-permission message, and the row stays. When a query
 * selects several columns, the result comes back joined by '|', as the assertions expect.
 */
using Xunit;
using static Torrinia.Tests.ClienteTests;

namespace Torrinia.Tests
{
    public class CadastroTests
    {
        [Fact]
        public void TiposDeClientesCriaAlteraListaEExclui()
        {
            // A fresh company keeps rows from other tests off its lists.
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            navegador.Abrir("TipoCliente_Action.aspx").Enviar(new() { { "txtTipoCliente", "Varejo" }, { "ddlTpoClienteAtivo", "1" } }, "btnSalvar");
            Assert.Equal("/Torrinia/TiposClientes.aspx", navegador.Redirecionamento);
            // The name is typed as "Varejo" but queried as 'VAREJO', so the page saves names in
            // upper case; active flag 1 comes from the dropdown.
            string codTipo = Banco.Consultar($"select codtipocliente from tipocliente where codempr = {codEmpr} and nometipocliente = 'VAREJO' and flagativotipocliente = 1");

            // Opening the page with ?id= loads that record into the form, and the following Enviar
            // posts back from that page.
            navegador.Abrir("TipoCliente_Action.aspx?id=" + codTipo);
            Assert.Equal("VAREJO", navegador.Valor("txtTipoCliente"));
            navegador.Enviar(new() { { "txtTipoCliente", "Atacado" }, { "ddlTpoClienteAtivo", "0" } }, "btnSalvar");
            Assert.Equal("/Torrinia/TiposClientes.aspx", navegador.Redirecionamento);
            // The edit upper-cased the new name and switched the active flag off.
            Assert.Equal("ATACADO|0", Banco.Consultar($"select nometipocliente, flagativotipocliente from tipocliente where codtipocliente = {codTipo}"));

            // One row is inserted for this company and one for company 1, so the list must show
            // this company's rows only.
            Banco.Consultar($"insert into tipocliente (codempr, nometipocliente) values ({codEmpr}, 'INDUSTRIA'), (1, 'DE OUTRA EMPRESA')");
            navegador.Abrir("TiposClientes.aspx");
            Assert.Contains(">ATACADO<", navegador.Html);
            Assert.Contains(">INDUSTRIA<", navegador.Html);
            Assert.DoesNotContain("DE OUTRA EMPRESA", navegador.Html);

            // Clicking the delete image in the ATACADO row posts the grid's Delete command, and
            // the page redraws without that row.
            navegador.ClicarNaLinha(">ATACADO<", "imgDeletar");
            Assert.DoesNotContain(">ATACADO<", navegador.Html);
            // string_agg over the company's rows proves that exactly one row, ATACADO, was deleted
            // and INDUSTRIA remains.
            Assert.Equal("INDUSTRIA", Banco.Consultar($"select string_agg(nometipocliente, ',') from tipocliente where codempr = {codEmpr}"));
        }

        [Fact]
        public void TecnicoNaoExcluiTipoDeCliente()
        {
            var navegador = EntrarEmNovaEmpresa(5, out string codEmpr);
            Banco.Consultar($"insert into tipocliente (codempr, nometipocliente) values ({codEmpr}, 'VAREJO')");
            navegador.Abrir("TiposClientes.aspx").ClicarNaLinha(">VAREJO<", "imgDeletar");
            Assert.Contains("Você não possui permissão para a exclusão!", navegador.Html);
            // The refused deletion leaves the row in place, so the company still has one row.
            Assert.Equal("1", Banco.Consultar($"select count(*) from tipocliente where codempr = {codEmpr}"));
        }

        [Fact]
        public void DespesasCriaAlteraListaPesquisaEExclui()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            navegador.Abrir("Despesa_Action.aspx").Enviar(new() { { "txtNomeDespesa", "Pedágio" }, { "ddlDespesaAtivo", "1" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Despesas.aspx", navegador.Redirecionamento);
            // 'Pedágio' is stored as 'PEDÁGIO', so upper-casing keeps the accents.
            string codTipo = Banco.Consultar($"select codtipodespesa from tipodespesa where codempr = {codEmpr} and nomedespesa = 'PEDÁGIO' and flagativotipodespesa = 1");

            navegador.Abrir("Despesa_Action.aspx?id=" + codTipo);
            Assert.Equal("PEDÁGIO", navegador.Valor("txtNomeDespesa"));
            navegador.Enviar(new() { { "txtNomeDespesa", "Estacionamento" }, { "ddlDespesaAtivo", "0" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Despesas.aspx", navegador.Redirecionamento);
            Assert.Equal("ESTACIONAMENTO|0", Banco.Consultar($"select nomedespesa, flagativotipodespesa from tipodespesa where codtipodespesa = {codTipo}"));

            Banco.Consultar($"insert into tipodespesa (codempr, nomedespesa) values ({codEmpr}, 'ALIMENTACAO')");
            navegador.Abrir("Despesas.aspx");
            Assert.Contains(">ESTACIONAMENTO<", navegador.Html);
            Assert.Contains(">ALIMENTACAO<", navegador.Html);
            // A fresh company has no QUILOMETRAGEM row, so none may appear on its list.
            Assert.DoesNotContain(">QUILOMETRAGEM<", navegador.Html);

            // The lower-case fragment 'estac' finds ESTACIONAMENTO, so the search ignores case and
            // matches part of the name.
            navegador.Enviar(new() { { "txtPesquisar", "estac" } }, "btnPesquisar");
            Assert.Contains(">ESTACIONAMENTO<", navegador.Html);
            Assert.DoesNotContain(">ALIMENTACAO<", navegador.Html);

            // The page is reopened so the click acts on the unfiltered list.
            navegador.Abrir("Despesas.aspx").ClicarNaLinha(">ESTACIONAMENTO<", "imgDeletar");
            Assert.DoesNotContain(">ESTACIONAMENTO<", navegador.Html);
            Assert.Equal("ALIMENTACAO", Banco.Consultar($"select string_agg(nomedespesa, ',') from tipodespesa where codempr = {codEmpr}"));
        }

        [Fact]
        public void QuilometragemNaoSeExcluiEAbreTravada()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            // The returning clause makes the insert yield the new code directly.
            string codTipo = Banco.Consultar($"insert into tipodespesa (codempr, nomedespesa) values ({codEmpr}, 'QUILOMETRAGEM') returning codtipodespesa");
            navegador.Abrir("Despesas.aspx").ClicarNaLinha(">QUILOMETRAGEM<", "imgDeletar");
            // An expense type named QUILOMETRAGEM is refused even for profile 2, with its own
            // message.
            Assert.Contains("Não é permitido excluir este tipo de despesa.", navegador.Html);
            Assert.Equal("1", Banco.Consultar($"select count(*) from tipodespesa where codtipodespesa = {codTipo}"));

            navegador.Abrir("Despesa_Action.aspx?id=" + codTipo);
            // On the edit page the name and active fields render disabled. Each regex needs the
            // disabled attribute before the field's name inside a single tag.
            Assert.Matches("<input[^>]*disabled=\"disabled\"[^>]*txtNomeDespesa", navegador.Html);
            Assert.Matches("<select[^>]*disabled=\"disabled\"[^>]*ddlDespesaAtivo", navegador.Html);
        }

        [Fact]
        public void TecnicoNaoExcluiDespesa()
        {
            var navegador = EntrarEmNovaEmpresa(5, out string codEmpr);
            Banco.Consultar($"insert into tipodespesa (codempr, nomedespesa) values ({codEmpr}, 'PEDAGIO')");
            navegador.Abrir("Despesas.aspx").ClicarNaLinha(">PEDAGIO<", "imgDeletar");
            Assert.Contains("Você não possui permissão para a exclusão!", navegador.Html);
            Assert.Equal("1", Banco.Consultar($"select count(*) from tipodespesa where codempr = {codEmpr}"));
        }

        [Fact]
        public void MotivosDeTarefaCriaAlteraListaEPesquisa()
        {
            var navegador = EntrarEmNovaEmpresa(2, out string codEmpr);
            navegador.Abrir("TarefaMotivo_Action.aspx");
            // A new reason's form has no active dropdown; it only appears when editing, as the
            // check below shows.
            Assert.DoesNotContain("ddTarefaMotivoAtivo", navegador.Html);
            // Here the save button is Button1. The description is stored as typed, not
            // upper-cased, and new reasons start with ativo = 1.
            navegador.Enviar(new() { { "txtDescricao", "Cliente ausente" } }, "Button1");
            Assert.Equal("/Torrinia/TarefaMotivo.aspx", navegador.Redirecionamento);
            string codMotivo = Banco.Consultar($"select codtarefamotivo from tarefamotivo where codemp = {codEmpr} and descricao = 'Cliente ausente' and ativo = 1");

            navegador.Abrir("TarefaMotivo_Action.aspx?id=" + codMotivo);
            Assert.Equal("1", navegador.Valor("ddTarefaMotivoAtivo"));
            navegador.Enviar(new() { { "txtDescricao", "Cliente fechado" }, { "ddTarefaMotivoAtivo", "0" } }, "Button1");
            Assert.Equal("/Torrinia/TarefaMotivo.aspx", navegador.Redirecionamento);
            Assert.Equal("Cliente fechado|0", Banco.Consultar($"select descricao, ativo from tarefamotivo where codtarefamotivo = {codMotivo}"));

            Banco.Consultar($"insert into tarefamotivo (codemp, descricao) values ({codEmpr}, 'Chuva'), (1, 'De outra empresa')");
            navegador.Abrir("TarefaMotivo.aspx");
            Assert.Contains(">Cliente fechado<", navegador.Html);
            Assert.Contains(">Chuva<", navegador.Html);
            Assert.DoesNotContain("De outra empresa", navegador.Html);

            // 'CHU' finds Chuva, so the reason search ignores case.
            navegador.Enviar(new() { { "txtPesquisar", "CHU" } }, "btnPesquisar");
            Assert.Contains(">Chuva<", navegador.Html);
            Assert.DoesNotContain(">Cliente fechado<", navegador.Html);
        }
    }
}
