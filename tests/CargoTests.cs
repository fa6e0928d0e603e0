/*
 * Tests the job-title pages of a company made with EmpresaTests.CriarEmpresa. A random marca keeps
 * the names unique across tests. A profile 2 user creates, searches, edits and deletes a title,
 * while a profile 5 user is refused the deletion.
 */
using Xunit;

namespace Torrinia.Tests
{
    public class CargoTests
    {
        [Fact]
        public void IncluiPesquisaAlteraEExcluiUmCargoDaEmpresa()
        {
            // Names built from the random marca are unique, so queries by name find only this
            // test's rows.
            string marca = EmpresaTests.Marca(), cod = EmpresaTests.CriarEmpresa(marca);
            var navegador = LoginTests.Entrar(LoginTests.CriarUsuario(2, cod));
            navegador.Abrir("Cargo_Action.aspx").Enviar(new() { { "txtNomeCargo", "vendedor " + marca }, { "ddlCargoAtivo", "1" }, { "dddPossuiSupervisor", "1" } }, "btnSalvar");
            Assert.EndsWith("/Cargo.aspx", navegador.Redirecionamento);
            string nome = "VENDEDOR " + marca;
            // The saved name comes back upper-cased, with both flags set to 1 as chosen in the
            // form.
            string codCargo = Banco.Consultar($"select codcargo from cargo where nomecargo = '{nome}' and codempr = {cod} and cargoativo = 1 and possuisupervisor = 1");
            Banco.Consultar($"insert into cargo (codempr, nomecargo) values ({cod}, 'GERENTE {marca}')");

            navegador.Abrir("Cargo.aspx");
            Assert.Contains("<td>GERENTE " + marca + "</td>", navegador.Html);
            // The list holds only this company's titles.
            Assert.DoesNotContain("<td>ADMINISTRADOR</td>", navegador.Html);
            navegador.Enviar(new() { { "txtPesquisar", "vendedor" } }, "btnPesquisar");
            // Searching 'vendedor' drops GERENTE, so the search matches part of the name and
            // ignores case.
            Assert.DoesNotContain("GERENTE", navegador.Html);
            // btnAlterar redirects to the edit page, with the row's code in ?id=.
            navegador.ClicarNaLinha(nome, "btnAlterar");
            Assert.EndsWith("/Cargo_Action.aspx?id=" + codCargo, navegador.Redirecionamento);

            navegador.Abrir("Cargo_Action.aspx?id=" + codCargo);
            Assert.Equal(nome, navegador.Valor("txtNomeCargo"));
            Assert.Equal("1", navegador.Valor("dddPossuiSupervisor"));
            navegador.Enviar(new() { { "txtNomeCargo", "tecnico " + marca }, { "ddlCargoAtivo", "0" }, { "dddPossuiSupervisor", "0" } }, "btnSalvar");
            Assert.EndsWith("/Cargo.aspx", navegador.Redirecionamento);
            // concat_ws joins the name and both flags with '|'; both flags were switched to 0.
            Assert.Equal($"TECNICO {marca}|0|0", Banco.Consultar($"select concat_ws('|', nomecargo, cargoativo, possuisupervisor) from cargo where codcargo = {codCargo}"));

            navegador.Abrir("Cargo.aspx");
            navegador.ClicarNaLinha("TECNICO " + marca, "imgDeletar");
            // The row is gone from the database, not only from the grid.
            Assert.Equal("0", Banco.Consultar($"select count(*) from cargo where codcargo = {codCargo}"));
            Assert.DoesNotContain("TECNICO " + marca, navegador.Html);
        }

        [Fact]
        public void TecnicoNaoExcluiCargo()
        {
            string marca = EmpresaTests.Marca(), cod = EmpresaTests.CriarEmpresa(marca);
            Banco.Consultar($"insert into cargo (codempr, nomecargo) values ({cod}, 'CARGO {marca}')");
            var navegador = LoginTests.Entrar(LoginTests.CriarUsuario(5, cod));
            navegador.Abrir("Cargo.aspx").ClicarNaLinha("CARGO " + marca, "imgDeletar");
            Assert.Contains("Você não possui permissão para a exclusão!", navegador.Html);
            // With the deletion refused for profile 5, the row is still there.
            Assert.Equal("1", Banco.Consultar($"select count(*) from cargo where nomecargo = 'CARGO {marca}'"));
        }
    }
}
