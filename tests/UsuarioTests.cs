/*
 * Covers the user list and the user form: which rows each profile sees, opens, creates or deletes,
 * grid search and paging, duplicate e-mail and phone checks, and password change. Each test
 * creates its own company with NovaEmpresa, so row counts see only that company's employees.
 * Formulario builds a complete valid post, Linhas counts grid rows by their edit buttons, and
 * Opcoes reads one select list. LoginTests members are imported statically, so a bare Entrar call
 * logs in as a named user.
 */
using System.Text.RegularExpressions;
using Xunit;
using static Torrinia.Tests.LoginTests;

namespace Torrinia.Tests
{
    public class UsuarioTests
    {
        /// <summary>
        /// Full control name of the company list; the form shows it when creating a user and must
        /// not show it when editing one.
        /// </summary>
        private const string EmpresaDaPagina = "ctl00$cphConteudoPrincipal$ddlEmpresa";

        private static string NovaEmpresa() => Banco.CriarEmpresa("EMPRESA DE USUARIOS", "USUARIOS");

        /// <summary>
        /// 119 plus eight random digits, eleven digits in all, such as 11912345678. The tests
        /// format that as (11) 91234-5678 using the slices [..2], [2..7] and [7..].
        /// </summary>
        private static string Celular() => "119" + Random.Shared.Next(10000000, 99999999);

        /// <summary>
        /// CPF, the password inicial1 and the comma-decimal coordinates are fixed values that
        /// reappear in the expected database row.
        /// </summary>
        private static Dictionary<string, string> Formulario(string nome, string email, string celular) => new()
        {
            { "txtNomeFuncionario", nome }, { "txtCpfCnpj", "123.456.789-00" }, { "txtCelular", celular },
            { "ddlAtivo", "1" }, { "txtEmail", email }, { "txtSenha", "inicial1" },
            { "txtLogradouroInicial", "RUA A, 1" }, { "txtLatitudeIni", "-23,5" }, { "txtLongitudeIni", "-46,6" },
            { "txtLogradouroFim", "RUA B, 2" }, { "txtLatitudeFim", "-23,6" }, { "txtLongitudeFim", "-46,7" }
        };

        /// <summary>
        /// Each grid row has one btnAlterar control, so the count is the number of rows on the
        /// current page.
        /// </summary>
        private static int Linhas(Navegador navegador) => Regex.Matches(navegador.Html, "\\$btnAlterar\"").Count;

        /// <summary>
        /// Finds the select whose name ends in $id and returns its numeric option values in page
        /// order.
        /// </summary>
        private static List<string> Opcoes(Navegador navegador, string id) =>
            Regex.Matches(Regex.Match(navegador.Html, "<select[^>]*\\$" + id + "\".*?</select>", RegexOptions.Singleline).Value, "value=\"(\\d+)\"")
                 .Select(m => m.Groups[1].Value).ToList();

        [Fact]
        public void SupervisorVeSeusSubordinadosEOperadorSoASiMesmo()
        {
            string codEmpr = NovaEmpresa();
            string supervisor = LoginTests.CriarUsuario(3, codEmpr), operador = LoginTests.CriarUsuario(4, codEmpr), outro = LoginTests.CriarUsuario(4, codEmpr);
            Banco.Consultar($"update funcionario set codgestorfunc = {Banco.CodFunc(supervisor)} where codfunc = {Banco.CodFunc(operador)}");

            var navegador = Entrar(supervisor).Abrir("Usuarios.aspx");
            // The supervisor's grid holds a single row, its subordinate: neither the supervisor
            // itself nor the unrelated operator.
            Assert.Equal(1, Linhas(navegador));
            Assert.Contains("<td>FUNCIONARIO " + operador + "</td>", navegador.Html);
            // A subordinate's form opens in place, while an outsider's id bounces back to the
            // list.
            Assert.Null(navegador.Abrir("Usuario_Action.aspx?id=" + Banco.CodFunc(operador)).Redirecionamento);
            Assert.Equal("/Torrinia/Usuarios.aspx", navegador.Abrir("Usuario_Action.aspx?id=" + Banco.CodFunc(outro)).Redirecionamento);

            navegador = Entrar(outro).Abrir("Usuarios.aspx");
            Assert.Equal(1, Linhas(navegador));
            Assert.Contains("<td>FUNCIONARIO " + outro + "</td>", navegador.Html);
            // An operator sees only itself and gets no include button.
            Assert.DoesNotContain("btnIncluir", navegador.Html);
            Assert.Equal("/Torrinia/Usuarios.aspx", navegador.Abrir("Usuario_Action.aspx?id=" + Banco.CodFunc(supervisor)).Redirecionamento);
        }

        [Fact]
        public void PesquisaPaginaAbreAEdicaoEExclui()
        {
            string codEmpr = NovaEmpresa();
            var navegador = Entrar(LoginTests.CriarUsuario(2, codEmpr));
            string operador = LoginTests.CriarUsuario(4, codEmpr);
            string codCargo = Banco.Consultar($"insert into cargo (codempr, nomecargo) values ({codEmpr}, 'CARGO ESPECIAL') returning codcargo");
            // Eleven extra employees, FUNC 01 to FUNC 11, with phones 11987650001 to 11987650011
            // and CPFs ending 01 to 11. Only FUNC 05 gets the new cargo.
            Banco.Consultar($@"insert into funcionario (codempr, codcargo, nomefunc, tel1func, cpffunc)
                select {codEmpr}, case when n = 5 then {codCargo} else 1 end, 'FUNC ' || lpad(n::text, 2, '0'), '1198765' || lpad(n::text, 4, '0'),
                       '123456789' || lpad(n::text, 2, '0') from generate_series(1, 11) n");

            navegador.Abrir("Usuarios.aspx");
            // Ten rows per page. The manager, the operator and eleven new rows make thirteen, so
            // page 2 holds three.
            Assert.Equal(10, Linhas(navegador));
            navegador.Enviar(new() { { "__EVENTARGUMENT", "Page$2" } }, eventTarget: "ctl00$cphConteudoPrincipal$grdUsuarios");
            Assert.Equal(3, Linhas(navegador));
            Assert.Contains("<td>FUNC 11</td>", navegador.Html);

            // Search is expected to match the cargo name and the employee name regardless of case,
            // and the formatted phone and CPF against digit-only stored values: (11)98765-0006
            // finds 11987650006.
            foreach (var (termo, nome) in new[] { ("cargo especial", "FUNC 05"), ("func 07", "FUNC 07"), ("(11)98765-0006", "FUNC 06"), ("123.456.789-08", "FUNC 08") })
            {
                navegador.Abrir("Usuarios.aspx").Enviar(new() { { "txtPesquisar", termo } }, "btnPesquisar");
                Assert.Equal(1, Linhas(navegador));
                Assert.Contains("<td>" + nome + "</td>", navegador.Html);
            }

            navegador.ClicarNaLinha("FUNC 08", "btnAlterar");
            string codFunc = Banco.Consultar($"select codfunc from funcionario where codempr = {codEmpr} and nomefunc = 'FUNC 08'");
            // The edit button redirects to the form with the chosen employee's codfunc.
            Assert.Equal("/Torrinia/Usuario_Action.aspx?id=" + codFunc, navegador.Redirecionamento);

            navegador.Abrir("Usuarios.aspx").Enviar(new() { { "txtPesquisar", "funcionario perfil4" } }, "btnPesquisar").ClicarNaLinha(operador, "imgDeletar");
            Assert.DoesNotContain(operador, navegador.Html);
            // The count adds the operator's funcionario rows to its usuario rows, so 0 means both
            // were removed.
            Assert.Equal("0", Banco.Consultar($"select (select count(*) from funcionario f join usuario u on u.codusu = f.codusu where u.loginusu = '{operador}') + (select count(*) from usuario where loginusu = '{operador}')"));
        }

        [Fact]
        public void TecnicoNaoExclui()
        {
            string codEmpr = NovaEmpresa();
            string operador = LoginTests.CriarUsuario(4, codEmpr);
            var navegador = Entrar(LoginTests.CriarUsuario(5, codEmpr)).Abrir("Usuarios.aspx").ClicarNaLinha(operador, "imgDeletar");
            Assert.Contains("Você não possui permissão para a exclusão!", navegador.Html);
            // The operator still has an employee code after the technician's attempt.
            Assert.NotEqual("", Banco.CodFunc(operador));
        }

        [Fact]
        public void CriaUsuarioNaEmpresaEscolhidaQueEntraEmSeguida()
        {
            string codEmpr = NovaEmpresa(), login = "novo." + Guid.NewGuid().ToString("N") + "@teste.com", celular = Celular();
            var navegador = new Navegador().Entrar().Abrir("Usuario_Action.aspx");
            // Choosing profile 2 reloads ddlSupervisor, which must then offer ADMINISTRADOR and no
            // option whose text contains perfil2 to perfil6.
            navegador.Enviar(new() { { "ddlPergil", "2" } }, eventTarget: "ddlPergil");
            string supervisores = Regex.Match(navegador.Html, "\\$ddlSupervisor\".*?</select>", RegexOptions.Singleline).Value;
            Assert.Contains("<option value=\"1\">ADMINISTRADOR</option>", supervisores);
            Assert.DoesNotMatch("perfil[2-6]\\.", supervisores);

            var formulario = Formulario("GERENTE NOVO", login, "(" + celular[..2] + ") " + celular[2..7] + "-" + celular[7..]);
            formulario[EmpresaDaPagina] = codEmpr;
            formulario["ddlSupervisor"] = "1";
            formulario["ddlCargo"] = "1";
            navegador.Enviar(formulario, "btnSalvar");
            Assert.Equal("/Torrinia/Usuarios.aspx", navegador.Redirecionamento);
            // The selected columns are joined with '|'. Both company codes must equal the chosen
            // company, the phone is stored as digits only, and the coordinates keep decimal
            // commas.
            Assert.Equal($"{codEmpr}|{codEmpr}|2|1|GERENTE NOVO|{celular}|123.456.789-00|1|RUA A, 1|-23,5|-46,6|RUA B, 2|-23,6|-46,7",
                Banco.Consultar($@"select u.codempr, f.codempr, u.codperfil, f.codgestorfunc, f.nomefunc, f.tel1func, f.cpffunc, f.codcargo, u.logradouroini,
                    u.latitudelogini, u.longitudelogini, u.logradourofim, u.latitudelogfim, u.longitudelogfim
                    from funcionario f join usuario u on u.codusu = f.codusu where u.loginusu = '{login}'"));

            // The new user logs in with the password typed in the form and lands on Tarefas.
            Assert.Equal("/Torrinia/Tarefas.aspx", new Navegador().Entrar(login, "inicial1").Redirecionamento);
        }

        [Fact]
        public void AlteraUsuarioComASenhaGuardada()
        {
            string codEmpr = NovaEmpresa();
            var navegador = Entrar(LoginTests.CriarUsuario(2, codEmpr));
            string supervisor = LoginTests.CriarUsuario(3, codEmpr), operador = LoginTests.CriarUsuario(4, codEmpr), celular = Celular();
            Banco.Consultar($"update funcionario set codgestorfunc = {Banco.CodFunc(supervisor)} where codfunc = {Banco.CodFunc(operador)}");

            navegador.Abrir("Usuario_Action.aspx?id=" + Banco.CodFunc(operador));
            Assert.Equal(operador, navegador.Valor("txtEmail"));
            // The password box loads empty; saving without it must keep the stored password, as
            // the login at the end shows.
            Assert.Equal("", navegador.Valor("txtSenha"));
            Assert.Equal("4", navegador.Valor("ddlPergil"));
            Assert.Equal(Banco.CodFunc(supervisor), navegador.Valor("ddlSupervisor"));
            Assert.DoesNotContain(EmpresaDaPagina, navegador.Html);

            // Profile and supervisor are not posted, and both must keep their values; ddlAtivo 0
            // must save flagativofunc as 0.
            navegador.Enviar(new() { { "txtNomeFuncionario", "OPERADOR ALTERADO" }, { "txtCelular", celular }, { "ddlAtivo", "0" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Usuarios.aspx", navegador.Redirecionamento);
            Assert.Equal($"OPERADOR ALTERADO|{celular}|0|{Banco.CodFunc(supervisor)}|4",
                Banco.Consultar($"select nomefunc, tel1func, flagativofunc, codgestorfunc, codperfil from funcionario f join usuario u on u.codusu = f.codusu where loginusu = '{operador}'"));
            // Login still reaches Tarefas after the edit, even with flagativofunc now 0.
            Assert.Equal("/Torrinia/Tarefas.aspx", Entrar(operador).Redirecionamento);
        }

        [Fact]
        public void RecusaEmailDeOutroFuncionario()
        {
            var navegador = Entrar(LoginTests.CriarUsuario(2, NovaEmpresa())).Abrir("Usuario_Action.aspx");
            // Navegador.Admin is the e-mail of an existing account, so the save must be refused as
            // a duplicate.
            navegador.Enviar(Formulario("REPETIDO", Navegador.Admin, Celular()), "btnSalvar");
            Assert.Contains("O e-mail informado já existe! Por favor, digite outro e-mail.", navegador.Html);
            Assert.Equal("0", Banco.Consultar("select count(*) from funcionario where nomefunc = 'REPETIDO'"));
        }

        [Fact]
        public void RecusaCelularDeOutroFuncionario()
        {
            string codEmpr = NovaEmpresa(), gerente = LoginTests.CriarUsuario(2, codEmpr), celular = Celular();
            // The manager's own phone is set to the number the form will then try to reuse, in
            // formatted form.
            Banco.Consultar($"update funcionario set tel1func = '{celular}' where codfunc = {Banco.CodFunc(gerente)}");
            var navegador = Entrar(gerente).Abrir("Usuario_Action.aspx");
            navegador.Enviar(Formulario("REPETIDO", "r" + Guid.NewGuid().ToString("N") + "@teste.com", "(" + celular[..2] + ") " + celular[2..7] + "-" + celular[7..]), "btnSalvar");
            Assert.Contains("O DDD e número de celular informado já existe! Por favor, digite outro número.", navegador.Html);
            Assert.Equal("0", Banco.Consultar("select count(*) from funcionario where nomefunc = 'REPETIDO'"));
        }

        [Fact]
        public void CadaPerfilSoEscolheOsPerfisQuePodeCadastrar()
        {
            string codEmpr = NovaEmpresa();
            List<string> Perfis(int perfil) => Opcoes(Entrar(LoginTests.CriarUsuario(perfil, codEmpr)).Abrir("Usuario_Action.aspx"), "ddlPergil");
            // Take checks only the leading options. A profile 2 user may pick 3 to 6, a profile 3
            // user 4 to 6, and a profile 4 user only 4, each list starting with 0.
            Assert.Equal(new[] { "0", "3", "4", "5", "6" }, Perfis(2).Take(5));
            Assert.Equal(new[] { "0", "4", "5", "6" }, Perfis(3).Take(4));
            Assert.Equal(new[] { "0", "4" }, Perfis(4));

            var navegador = Entrar(LoginTests.CriarUsuario(3, codEmpr)).Abrir("Usuario_Action.aspx");
            var formulario = Formulario("SUPERVISOR FORJADO", "f" + Guid.NewGuid().ToString("N") + "@teste.com", Celular());
            // A supervisor who posts profile 3 anyway must create nothing, so the server applies
            // the same limit as the list.
            formulario["ddlPergil"] = "3";
            navegador.Enviar(formulario, "btnSalvar");
            Assert.Equal("0", Banco.Consultar("select count(*) from funcionario where nomefunc = 'SUPERVISOR FORJADO'"));
        }

        [Fact]
        public void AlteraASenhaEOUsuarioSoEntraComANova()
        {
            string login = LoginTests.CriarUsuario(4);
            // The password page is opened by codusu, not codfunc.
            var navegador = new Navegador().Entrar().Abrir("UsuarioAlterarSenha.aspx?id=" + Banco.Consultar($"select codusu from usuario where loginusu = '{login}'"));
            Assert.Equal("FUNCIONARIO " + login, navegador.Valor("txtNomeFuncionario"));

            navegador.Enviar(new() { { "txtNovaSenha", "nova456" } }, "btnSalvar");
            Assert.Equal("/Torrinia/Usuarios.aspx", navegador.Redirecionamento);
            // Login with nova456 succeeds.
            Assert.Equal("/Torrinia/Tarefas.aspx", new Navegador().Entrar(login, "nova456").Redirecionamento);
            // The one-argument Entrar, which does not pass nova456, now gets no redirect.
            Assert.Null(Entrar(login).Redirecionamento);
        }
    }
}
