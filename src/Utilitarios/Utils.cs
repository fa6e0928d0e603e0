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
    }
}
