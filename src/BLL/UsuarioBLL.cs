using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class UsuarioBLL
    {
        // on success sets config.CodUsu and config.CodEmpr; both stay 0 otherwise
        public void ValidarLoginUsuario(UsuarioDTO usuario, ConfiguracaoDTO config)
        {
            foreach (UsuarioDTO encontrado in ConexaoBanco.Consultar<UsuarioDTO>(config,
                "select codusu, codempr from usuario where lower(loginusu) = lower(@login) and senhausu = @senha",
                new { login = (usuario.LoginUsu ?? "").Trim(), senha = usuario.SenhaUsu ?? "" }))
            {
                config.CodUsu = encontrado.CodUsu;
                config.CodEmpr = encontrado.CodEmpr;
            }
        }
    }
}
