using System.Collections.Generic;
using Torrinia.DTO;
using Torrinia.Utilitarios;

namespace Torrinia.BLL
{
    public class PerfilBLL
    {
        // config.CodPerfil: that profile alone (Perfil_Action; an operator's own profile in Usuario_Action).
        // filtro.CodPerfil alone: the profiles below the caller's, the ones it may register (Usuario_Action).
        public List<PerfilDTO> RetornarTodosPerfils(PerfilDTO filtro, ConfiguracaoDTO config)
        {
            return ConexaoBanco.Consultar<PerfilDTO>(config,
                @"select codperfil, nomperfil, dthrcadperfil, flagativoperfil
                    from perfil
                   where (@codPerfil = 0 or codperfil = @codPerfil)
                     and (@codPerfil <> 0 or @codPerfilAcima = 0 or codperfil > @codPerfilAcima)
                   order by codperfil",
                new { codPerfil = config.CodPerfil, codPerfilAcima = filtro.CodPerfil });
        }
    }
}
