using System;
using System.Web;
using Torrinia.DTO;

namespace Torrinia.Utilitarios
{
    public class Utils
    {
        // TipoBanco 1 / TipoConexao 2: the site's PostgreSQL database (connection string "Banco1Conexao2" in Web.config)
        public void PopularDadosConfiguracao(ConfiguracaoDTO config)
        {
            config.TipoBanco = 1;
            config.TipoConexao = 2;
        }

        // a page method's company: only the signed-in user's (Session["CodEmpr"]) is answered, any other is refused
        public static int EmpresaDaSessao(string codEmpr)
        {
            object sessao = HttpContext.Current.Session == null ? null : HttpContext.Current.Session["CodEmpr"];
            if (sessao == null || sessao.ToString() != codEmpr)
                throw new UnauthorizedAccessException("Acesso negado a esta empresa.");
            return Convert.ToInt32(codEmpr);
        }
    }
}
