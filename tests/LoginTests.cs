/*
 * Tests login, session redirects and the company selector on Home through a Navegador session,
 * with rows prepared directly through Banco. CriarUsuario inserts a user and its employee with the
 * shared password Senha, and Entrar logs that login in, so tests that need a given profile chain
 * the two. The client does not follow redirects, so tests assert on the Location target and on the
 * raw HTML.
 */
using Xunit;

namespace Torrinia.Tests
{
    public class LoginTests
    {
        public const string Senha = "senha123";

        /// <summary>A browser logged in with a login that CriarUsuario made.</summary>
        public static Navegador Entrar(string login) => new Navegador().Entrar(login, Senha);

        /// <summary>A company with an employee of the given profile; returns its login (password Senha).</summary>
        public static string CriarUsuario(int codPerfil, string codEmpr = "1")
        {
            string login = "perfil" + codPerfil + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@teste.com";
            // The CTE inserts the usuario and returns its codusu, which the outer insert uses for
            // the funcionario row (cargo 1, empty CPF and phone). The password is stored as the
            // literal Senha, so Entrar can log in with it. The employee is named 'FUNCIONARIO
            // <login>', the text ReembolsoTests expects in payment logs.
            Banco.Consultar($@"with u as (insert into usuario (codempr, codperfil, loginusu, senhausu) values ({codEmpr}, {codPerfil}, '{login}', '{Senha}') returning codusu)
                insert into funcionario (codempr, codusu, codcargo, nomefunc, cpffunc, tel1func) select {codEmpr}, codusu, 1, 'FUNCIONARIO {login}', '', '' from u");
            return login;
        }

        [Fact]
        public void AdministradorEntraEVaiParaOMapa()
        {
            var navegador = new Navegador().Entrar();
            Assert.Equal("/Torrinia/MapaClientes.aspx", navegador.Redirecionamento);

            navegador.Abrir("Home.aspx");
            Assert.Equal("ADMINISTRADOR - admin@torrinia.com.br", navegador.Valor("lblFuncionarioUsuario"));
        }

        [Fact]
        public void OutroPerfilVaiParaTarefas()
        {
            // A profile-4 user is expected to land on Tarefas rather than on the map.
            var navegador = Entrar(CriarUsuario(4));
            Assert.Equal("/Torrinia/Tarefas.aspx", navegador.Redirecionamento);
        }

        [Fact]
        public void SenhaErradaMostraAviso()
        {
            var navegador = new Navegador().Entrar(Navegador.Admin, "errada");
            // A failed login stays on the page, with no Location header and only the warning in
            // the HTML.
            Assert.Null(navegador.Redirecionamento);
            Assert.Contains("O login está incorreto. Verique se os dados de usuário e senha estão corretos.", navegador.Html);
        }

        [Fact]
        public void SemSessaoAPaginaVaiParaOLogin()
        {
            var navegador = new Navegador().Abrir("Home.aspx");
            Assert.Equal("/Torrinia/Login.aspx", navegador.Redirecionamento);
        }

        [Fact]
        public void HomeAbreNaMasterComAsEmpresasAtivas()
        {
            // One inactive and one active company, so the dropdown's filtering can be seen both
            // ways.
            Banco.Consultar("insert into empresa (razaoempr, nreduzempr, flagativoempr) values ('EMPRESA INATIVA', 'INATIVA', 0), ('EMPRESA ATIVA', 'ATIVA', 1)");
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Home.aspx");
            Assert.Equal(System.Net.HttpStatusCode.OK, navegador.Resposta.StatusCode);
            Assert.Contains("<h1>Torrinia</h1>", navegador.Html);
            Assert.Contains(">ATIVA</option>", navegador.Html);
            Assert.DoesNotContain(">INATIVA</option>", navegador.Html);
            // No "disabled" anywhere in the page, so the administrator can switch company.
            Assert.DoesNotContain("disabled", navegador.Html);
        }

        [Fact]
        public void OutroPerfilVeSoASuaEmpresaSemPoderTrocar()
        {
            var navegador = Entrar(CriarUsuario(3));
            navegador.Abrir("Home.aspx");
            // This counts "<option " across the whole page, so the company list must be the only
            // source of options and hold just the user's company.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(navegador.Html, "<option "));
            Assert.Contains("disabled=\"disabled\"", navegador.Html);
        }

        [Fact]
        public void TrocarDeEmpresaGuardaNaSessaoERecarrega()
        {
            string codEmpr = Banco.CriarEmpresa("OUTRA EMPRESA", "OUTRA");
            var navegador = new Navegador().Entrar();
            // Passing eventTarget makes the post look like ddlEmpresa's automatic postback rather
            // than a button click.
            navegador.Abrir("Home.aspx").Enviar(new() { { "ddlEmpresa", codEmpr } }, eventTarget: "ddlEmpresa");
            Assert.Equal("/Torrinia/Home.aspx", navegador.Redirecionamento);

            // A fresh GET shows that the choice was kept in the session.
            navegador.Abrir("Home.aspx");
            Assert.Matches("<option selected=\"selected\" value=\"" + codEmpr + "\">OUTRA</option>", navegador.Html);
        }
    }
}
