using Xunit;

namespace Torrinia.Tests
{
    public class EmpresaTests
    {
        /// <summary>
        /// "T" plus the first 8 hex digits of a new GUID in upper case, for example T1A2B3C4D,
        /// which marks one test's rows.
        /// </summary>
        public static string Marca() => "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        /// <summary>A company made straight in the database (5 users, e-mail through 127.0.0.1 at the port); returns its code.</summary>
        public static string CriarEmpresa(string nome, string porta = "2525") =>
            Banco.CriarEmpresa(nome + " LTDA", nome, ("qtdusers", "5"), ("servidorsmtp", "'127.0.0.1'"), ("porta", porta));

        [Fact]
        public void AdministradorPesquisaPaginaAlteraEExcluiEmpresas()
        {
            string marca = Marca();
            // Eleven companies, marca01 through marca11, make the search result span two pages of
            // 10.
            for (int i = 1; i <= 11; i++)
                CriarEmpresa(marca + i.ToString("00"));
            var navegador = new Navegador().Entrar();
            // The search is sent in lower case and still finds the upper-case names; the
            // administrator's own company, TORRINIA, does not match.
            navegador.Abrir("Empresa.aspx").Enviar(new() { { "txtPesquisar", marca.ToLower() } }, "btnPesquisar");
            Assert.Contains("<td>" + marca + "10</td>", navegador.Html);
            Assert.DoesNotContain("<td>" + marca + "11</td>", navegador.Html);
            Assert.DoesNotContain("<td>TORRINIA</td>", navegador.Html);

            // The same pager postback a GridView link makes, here with __EVENTTARGET posted as a
            // field.
            navegador.Enviar(new() { { "__EVENTTARGET", "ctl00$cphConteudoPrincipal$grdEmpresa" }, { "__EVENTARGUMENT", "Page$2" } });
            Assert.Contains("<td>" + marca + "11</td>", navegador.Html);
            Assert.DoesNotContain("<td>" + marca + "10</td>", navegador.Html);

            // The administrator may delete, and the company row is gone afterwards.
            navegador.ClicarNaLinha(marca + "11", "imgDeletar");
            Assert.Equal("0", Banco.Consultar($"select count(*) from empresa where nreduzempr = '{marca}11'"));

            string cod = Banco.Consultar($"select codempr from empresa where nreduzempr = '{marca}01'");
            navegador.Abrir("Empresa.aspx").Enviar(new() { { "txtPesquisar", marca + "01" } }, "btnPesquisar");
            navegador.ClicarNaLinha(marca + "01", "btnAlterar");
            // Only the page name and its query are compared, whatever path comes before the last
            // '/'.
            Assert.Equal("Empresa_Action.aspx?id=" + cod, navegador.Redirecionamento.Substring(navegador.Redirecionamento.LastIndexOf('/') + 1));
            // Removes the remaining ten companies by their marca prefix.
            Banco.Consultar($"delete from empresa where nreduzempr like '{marca}%'");
        }

        [Fact]
        public void OutroPerfilVeSoASuaEmpresaENaoExclui()
        {
            string marca = Marca(), cod = CriarEmpresa(marca);
            var navegador = LoginTests.Entrar(LoginTests.CriarUsuario(2, cod));
            // An empty search lists the user's own company and never TORRINIA.
            navegador.Abrir("Empresa.aspx").Enviar(new() { { "txtPesquisar", "" } }, "btnPesquisar");
            Assert.Contains("<td>" + marca + "</td>", navegador.Html);
            Assert.DoesNotContain("<td>TORRINIA</td>", navegador.Html);

            navegador.ClicarNaLinha(marca, "imgDeletar");
            Assert.Contains("Você não possui permissão para a exclusão!", navegador.Html);
            // The refused deletion keeps the company.
            Assert.Equal("1", Banco.Consultar($"select count(*) from empresa where codempr = {cod}"));
        }

        [Fact]
        public void AdministradorIncluiEAlteraUmaEmpresa()
        {
            string marca = Marca();
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Empresa_Action.aspx").Enviar(new()
            {
                { "txtCpfCnpj", "12.345.678/0001-99" }, { "txtRazaoSocial", marca + " LTDA" }, { "txtNomeFantasia", marca },
                { "txtTelefone", "(11) 3333-4444" }, { "txtQtdUsuarios", "7" }, { "txtprecoPadraoKm", "1,25" }, { "ddlEmpresaAtivo", "1" },
                { "txtLogradouro", "RUA A" }, { "txtCep", "01000-000" }, { "txtNumero", "10" }, { "txtComplemento", "SALA 1" },
                { "txtBairro", "CENTRO" }, { "txtCidade", "CAMPINAS" }, { "txtUf", "SP" },
                { "txtServidorSmtp", "smtp.example" }, { "txtPorta", "587" }, { "chkHabilitaSsl", "on" },
                { "txtUsuarioAutenticacao", "envio@example.com" }, { "txtSenhaAutenticacao", "segredo" }
            }, "btnSalvar");
            Assert.EndsWith("/Empresa.aspx", navegador.Redirecionamento);
            string cod = Banco.Consultar($"select codempr from empresa where nreduzempr = '{marca}'");
            // concat_ws skips NULLs, so the trailing empty field comes from coalesce on the
            // missing codemprmatriz. The price '1,25' is stored as 1.25, and the checkbox value
            // 'on' as true ('t').
            Assert.Equal("12.345.678/0001-99|CAMPINAS|SP|1.25|7|1|smtp.example|587|t|envio@example.com|segredo|",
                Banco.Consultar($"select concat_ws('|', cnpjempr, cidadeendempr, codufempr, precopadraokm, qtdusers, flagativoempr, servidorsmtp, porta, habilitassl, usuarioautenticacao, senhaautenticacao, coalesce(codemprmatriz::text, '')) from empresa where codempr = {cod}"));

            navegador.Abrir("Empresa_Action.aspx?id=" + cod);
            Assert.Equal("RUA A", navegador.Valor("txtLogradouro"));
            // The form shows the price back with a comma, the format it was typed in.
            Assert.Equal("1,25", navegador.Valor("txtprecoPadraoKm"));
            Assert.Equal("587", navegador.Valor("txtPorta"));
            // Company 1 is chosen as matriz and the user count is changed; the assertion below
            // checks that the stored SMTP password survives the edit.
            navegador.Enviar(new() { { "txtNomeFantasia", marca + "X" }, { "txtQtdUsuarios", "9" }, { "ddlEmpresaMatriz", "1" } }, "btnSalvar");
            Assert.EndsWith("/Empresa.aspx", navegador.Redirecionamento);
            Assert.Equal("9|1|segredo", Banco.Consultar($"select concat_ws('|', qtdusers, codemprmatriz, senhaautenticacao) from empresa where codempr = {cod}"));
            navegador.Abrir("Empresa.aspx").Enviar(new() { { "txtPesquisar", marca } }, "btnPesquisar");
            Assert.Contains("<td>" + marca + "X</td>", navegador.Html);
            // Removes the company this test created.
            Banco.Consultar($"delete from empresa where codempr = {cod}");
        }

        [Fact]
        public void SoAdministradorEGestorVeemOEmailESalvam()
        {
            string cod = CriarEmpresa(Marca());
            // Profile 4 sees neither the e-mail settings nor the save button.
            var navegador = LoginTests.Entrar(LoginTests.CriarUsuario(4, cod));
            navegador.Abrir("Empresa_Action.aspx?id=" + cod);
            Assert.DoesNotContain("txtServidorSmtp", navegador.Html);
            Assert.DoesNotContain("btnSalvar", navegador.Html);

            // Profile 6 sees the e-mail fields but cannot change the user count or the active
            // flag.
            navegador = LoginTests.Entrar(LoginTests.CriarUsuario(6, cod));
            navegador.Abrir("Empresa_Action.aspx?id=" + cod);
            Assert.Contains("txtServidorSmtp", navegador.Html);
            Assert.Matches("<input[^>]*readonly[^>]*txtQtdUsuarios", navegador.Html);
            Assert.Matches("<select[^>]*ddlEmpresaAtivo[^>]*disabled", navegador.Html);
            // With both boxes checked, the company becomes its own matriz (codemprmatriz = cod),
            // while qtdusers stays 5 and the active flag stays 1.
            navegador.Enviar(new() { { "txtRazaoSocial", "RAZAO NOVA" }, { "ckbMatriz", "on" }, { "ckbEmpresaAtual", "on" } }, "btnSalvar");
            Assert.EndsWith("/Empresa.aspx", navegador.Redirecionamento);
            Assert.Equal($"RAZAO NOVA|5|1|{cod}", Banco.Consultar($"select concat_ws('|', razaoempr, qtdusers, flagativoempr, codemprmatriz) from empresa where codempr = {cod}"));
            // Opening another company, code 1, sends this profile back to the list.
            Assert.Equal("/Torrinia/Empresa.aspx", navegador.Abrir("Empresa_Action.aspx?id=1").Redirecionamento);
        }

        [Fact]
        public void TestarEmailEnviaAMensagemDeTeste()
        {
            string marca = Marca(), cod = CriarEmpresa(marca);
            // The mail folder lies four levels above the test binaries.
            string pasta = Path.Combine(AppContext.BaseDirectory, "../../../../.run/mail/new");
            // Files that exist before the click are excluded. Single then fails if no new message,
            // or more than one, contains the marca.
            var antes = Directory.GetFiles(pasta).ToHashSet();
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Empresa_Action.aspx?id=" + cod).Enviar(new(), "btnTesteEmail");
            Assert.Equal("Email de teste enviado", navegador.Valor("lblAviso"));

            string mensagem = Directory.GetFiles(pasta).Where(f => !antes.Contains(f)).Select(File.ReadAllText).Single(m => m.Contains(marca));
            Assert.Contains("Subject: Envio de teste", mensagem);
            // The To and Cc lines must each list both test addresses, in this order.
            Assert.Matches("To: .*destino1@empresa.example.*destino2@empresa.example", mensagem);
            Assert.Matches("Cc: .*copia1@empresa.example.*copia2@empresa.example", mensagem);
            Banco.Consultar($"delete from empresa where codempr = {cod}");
        }

        [Fact]
        public void TestarEmailMostraOErroDoServidor()
        {
            // Port 1 makes sending fail, so lblAviso must show some error text instead of the
            // success message.
            string cod = CriarEmpresa(Marca(), "1");
            var navegador = new Navegador().Entrar();
            navegador.Abrir("Empresa_Action.aspx?id=" + cod).Enviar(new(), "btnTesteEmail");
            string aviso = navegador.Valor("lblAviso");
            Assert.False(string.IsNullOrWhiteSpace(aviso));
            Assert.NotEqual("Email de teste enviado", aviso);
            Banco.Consultar($"delete from empresa where codempr = {cod}");
        }

        [Fact]
        public void TrocarDeEmpresaNaEdicaoVoltaParaALista()
        {
            string cod = CriarEmpresa(Marca());
            var navegador = new Navegador().Entrar();
            // Changing ddlEmpresa posts back with itself as event target and returns to the list.
            navegador.Abrir("Empresa_Action.aspx?id=1").Enviar(new() { { "ddlEmpresa", cod } }, eventTarget: "ddlEmpresa");
            Assert.Equal("/Torrinia/Empresa.aspx", navegador.Redirecionamento);
        }
    }
}
