/*
 * Drives the profile pages as the administrator through create, search, edit and delete, checking
 * each step against the perfil table. A second test checks that a profile-2 user neither sees nor
 * reaches any of it.
 */
using Xunit;

namespace Torrinia.Tests
{
    public class PerfilTests
    {
        [Fact]
        public void AdministradorIncluiPesquisaAlteraEExcluiUmPerfil()
        {
            string nome = "PERFIL " + EmpresaTests.Marca();
            var navegador = new Navegador().Entrar();
            // The profile is created inactive (0) so the later edit can show the flag changing to
            // 1.
            navegador.Abrir("Perfil_Action.aspx").Enviar(new() { { "txtNomePerfil", nome }, { "ddlPerfilAtivo", "0" } }, "btnSalvar");
            Assert.EndsWith("/Perfils.aspx", navegador.Redirecionamento);
            string cod = Banco.Consultar($"select codperfil from perfil where nomperfil = '{nome}' and flagativoperfil = 0");

            navegador.Abrir("Perfils.aspx");
            Assert.Contains("<td>ADMINISTRADOR</td>", navegador.Html);
            // Searching with the lower-cased name must still find the profile and hide the
            // ADMINISTRADOR row.
            navegador.Enviar(new() { { "txtPesquisar", nome.ToLower() } }, "btnPesquisar");
            Assert.DoesNotContain("<td>ADMINISTRADOR</td>", navegador.Html);
            // Clicking the row's image button must redirect to the edit form carrying the
            // profile's code.
            navegador.ClicarNaLinha(nome, "btnAlterar");
            Assert.EndsWith("/Perfil_Action.aspx?id=" + cod, navegador.Redirecionamento);

            navegador.Abrir("Perfil_Action.aspx?id=" + cod);
            Assert.Equal(nome, navegador.Valor("txtNomePerfil"));
            Assert.Equal("0", navegador.Valor("ddlPerfilAtivo"));
            navegador.Enviar(new() { { "txtNomePerfil", nome + "X" }, { "ddlPerfilAtivo", "1" } }, "btnSalvar");
            Assert.EndsWith("/Perfils.aspx", navegador.Redirecionamento);
            Assert.Equal(nome + "X|1", Banco.Consultar($"select nomperfil || '|' || flagativoperfil from perfil where codperfil = {cod}"));

            navegador.Abrir("Perfils.aspx");
            // After the delete, nome is a prefix of nome + X, so the last check covers both names.
            navegador.ClicarNaLinha(nome + "X", "imgDeletar");
            Assert.Equal("0", Banco.Consultar($"select count(*) from perfil where codperfil = {cod}"));
            Assert.DoesNotContain(nome, navegador.Html);
        }

        [Fact]
        public void OutroPerfilNaoVeOsPerfis()
        {
            var navegador = LoginTests.Entrar(LoginTests.CriarUsuario(2));
            navegador.Abrir("Perfils.aspx");
            Assert.DoesNotContain("<td>ADMINISTRADOR</td>", navegador.Html);
            Assert.DoesNotContain("btnIncluir", navegador.Html);

            // An empty search must not reveal the list either.
            navegador.Enviar(new() { { "txtPesquisar", "" } }, "btnPesquisar");
            Assert.DoesNotContain("<td>ADMINISTRADOR</td>", navegador.Html);
            // Opening the edit form directly sends this user back to the list.
            Assert.EndsWith("/Perfils.aspx", navegador.Abrir("Perfil_Action.aspx?id=1").Redirecionamento);
        }
    }
}
