using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Torrinia.Tests
{
    /// <summary>A browser session on the running site: keeps the cookie, reads the form's fields and posts them back.</summary>
    public class Navegador
    {
        public const string Site = "http://127.0.0.1:8080/Torrinia/";
        public const string Admin = "admin@torrinia.com.br", SenhaAdmin = "admin123";

        private readonly HttpClient cliente = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });

        public HttpResponseMessage Resposta { get; private set; }
        public string Html { get; private set; } = "";
        public string Pagina { get; private set; }

        /// <summary>Where the last answer redirected to (a 302 or a Server.Transfer is not one), or null.</summary>
        public string Redirecionamento => Resposta.Headers.Location?.OriginalString;

        public Navegador Abrir(string pagina)
        {
            Pagina = pagina;
            return Guardar(cliente.GetAsync(Site + pagina).Result);
        }

        /// <summary>Posts the page's form back: every field as the page shows it, then the given values (names or control IDs).</summary>
        public Navegador Enviar(Dictionary<string, string> valores, string botao = null, string eventTarget = null, string pagina = null)
        {
            Dictionary<string, string> campos = Campos();
            foreach (var valor in valores)
                campos[Nome(valor.Key)] = valor.Value;
            if (botao != null)
                campos[Nome(botao)] = "x";
            if (eventTarget != null)
                campos["__EVENTTARGET"] = Nome(eventTarget);
            var conteudo = new MultipartFormDataContent();
            foreach (var campo in campos)
                conteudo.Add(new StringContent(campo.Value), campo.Key);
            foreach (var arquivo in Arquivos)
                conteudo.Add(new ByteArrayContent(arquivo.Value.Item2), Nome(arquivo.Key), arquivo.Value.Item1);
            Arquivos.Clear();
            Pagina = pagina ?? Acao();
            return Guardar(cliente.PostAsync(Site + Pagina, conteudo).Result);
        }

        /// <summary>Files to send with the next Enviar: control ID → (file name, bytes).</summary>
        public Dictionary<string, (string, byte[])> Arquivos { get; } = new Dictionary<string, (string, byte[])>();

        public Navegador Entrar(string login = Admin, string senha = SenhaAdmin)
        {
            Abrir("Login.aspx");
            return Enviar(new Dictionary<string, string> { { "txtEmail", login }, { "txtSenha", senha } }, "btnEntrar");
        }

        /// <summary>Clicks the image button with the given ID in the grid row that shows the text.</summary>
        public Navegador ClicarNaLinha(string texto, string botao)
        {
            Match linha = Regex.Matches(Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).FirstOrDefault(m => m.Value.Contains(texto))
                ?? throw new InvalidOperationException(texto + " não está na lista");
            Match imagem = Regex.Match(linha.Value, "name=\"([^\"]*\\$" + botao + ")\"");
            if (!imagem.Success)
                throw new InvalidOperationException(botao + " não está na linha de " + texto);
            string nome = WebUtility.HtmlDecode(imagem.Groups[1].Value);
            return Enviar(new() { { nome + ".x", "1" }, { nome + ".y", "1" } });
        }

        public string Json(string pagina, string metodo, string corpo)
        {
            var conteudo = new StringContent(corpo, System.Text.Encoding.UTF8, "application/json");
            return cliente.PostAsync(Site + pagina + "/" + metodo, conteudo).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The form field name of a control ID (inside the master page it carries its containers' prefix).</summary>
        public string Nome(string id)
        {
            if (id.StartsWith("__") || id.Contains('$'))
                return id;
            Match m = Regex.Match(Html, "<(?:input|select|textarea)[^>]*\\bname=\"([^\"]*?\\$" + id + "|" + id + ")\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : id;
        }

        /// <summary>The value a control shows: an input's value, a select's chosen option, a textarea's text or a span's text.</summary>
        public string Valor(string id)
        {
            Campos().TryGetValue(Nome(id), out string valor);
            if (valor != null)
                return valor;
            Match m = Regex.Match(Html, "id=\"(?:[^\"]*_)?" + id + "\"[^>]*>([^<]*)<");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        public Dictionary<string, string> Campos()
        {
            var campos = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                string nome = Atributo(m.Value, "name"), tipo = Atributo(m.Value, "type") ?? "text";
                if (nome == null || tipo == "submit" || tipo == "image" || tipo == "file")
                    continue;
                if ((tipo == "checkbox" || tipo == "radio") && !m.Value.Contains("checked"))
                    continue;
                campos[nome] = Atributo(m.Value, "value") ?? (tipo == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                var opcoes = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>");
                var escolhida = opcoes.FirstOrDefault(o => o.Value.Contains("selected")) ?? opcoes.FirstOrDefault();
                if (Atributo(m.Groups[1].Value, "name") != null && escolhida != null && !m.Groups[1].Value.Contains("disabled"))
                    campos[Atributo(m.Groups[1].Value, "name")] = Atributo(escolhida.Value, "value");
            }
            foreach (Match m in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                campos[Atributo(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
            return campos;
        }

        private string Acao()
        {
            string acao = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            return acao.StartsWith("./") ? acao.Substring(2) : acao;
        }

        private static string Atributo(string tag, string nome)
        {
            Match m = Regex.Match(tag, "\\b" + nome + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private Navegador Guardar(HttpResponseMessage resposta)
        {
            Resposta = resposta;
            Html = resposta.Content.ReadAsStringAsync().Result;
            return this;
        }
    }

    /// <summary>Rows the tests read or write directly in the site's PostgreSQL database (psql, as scripts/setup.sh loads it).</summary>
    public static class Banco
    {
        public static string Consultar(string sql)
        {
            var inicio = new ProcessStartInfo("psql", new[] { "-h", "127.0.0.1", "-U", "torrinia", "-d", "torrinia", "-qtAX", "-v", "ON_ERROR_STOP=1", "-c", sql })
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            inicio.Environment["PGPASSWORD"] = "torrinia";
            using Process processo = Process.Start(inicio);
            string saida = processo.StandardOutput.ReadToEnd();
            string erro = processo.StandardError.ReadToEnd();
            processo.WaitForExit();
            if (processo.ExitCode != 0)
                throw new InvalidOperationException(erro);
            return saida.Trim();
        }

        /// <summary>The codfunc of the employee whose user has the login.</summary>
        public static string CodFunc(string login) =>
            Consultar($"select f.codfunc from funcionario f join usuario u on u.codusu = f.codusu where u.loginusu = '{login}'");

        /// <summary>A company made straight in the database with its names and any other columns (column, SQL value); returns its code.</summary>
        public static string CriarEmpresa(string razaoSocial, string nomeFantasia, params (string coluna, string valor)[] outras)
        {
            string colunas = string.Concat(outras.Select(o => ", " + o.coluna)), valores = string.Concat(outras.Select(o => ", " + o.valor));
            return Consultar($"insert into empresa (razaoempr, nreduzempr{colunas}) values ('{razaoSocial}', '{nomeFantasia}'{valores}) returning codempr");
        }
    }
}
